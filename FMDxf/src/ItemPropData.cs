using System.Reflection;

namespace FMDxf
{
	/// <summary>A [DXFCode] property of a type, with its attribute and [DefaultValue] (null when none).</summary>
	public class ItemPropData
	{
		/// <summary>code attribute</summary>
		public DXFCodeAttribute codeAttr;

		/// <summary>property</summary>
		public PropertyInfo pi;

		/// <summary>default value, null when none</summary>
		public object defValue;

		public ItemPropData( DXFCodeAttribute codeAttr, PropertyInfo pi, object defValue )
		{
			this.codeAttr = codeAttr;
			this.pi = pi;
			this.defValue = defValue;
		}
	}
}
