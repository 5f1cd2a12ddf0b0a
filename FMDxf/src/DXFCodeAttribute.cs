using System;

namespace FMDxf
{
	/// <summary>
	/// Marks a property read from and written to a DXF group code. Code -1 marks the child list;
	/// CountCode names the code of the property that holds the element count of an array or child list.
	/// A property that is not Required is left out when it holds its default value.
	/// </summary>
	[AttributeUsage( AttributeTargets.Property )]
	public class DXFCodeAttribute : Attribute
	{
		public DXFCodeAttribute( int code, bool required, int countCode )
		{
			Code = code;
			Required = required;
			CountCode = countCode;
		}

		/// <summary>group code (-1: child list)</summary>
		public int Code { get; private set; }

		/// <summary>written even when it holds the default value</summary>
		public bool Required { get; private set; }

		/// <summary>group code of the count property (0: none)</summary>
		public int CountCode { get; private set; }
	}
}
