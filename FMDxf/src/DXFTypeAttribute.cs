using System;

namespace FMDxf
{
	/// <summary>
	/// Ties a DXFItem class to the DXF items it reads: TypeName is the code 0 value (or "PARENT:NAME"
	/// for the children of the parent item of that type and name), ItemName the code 2 value it needs
	/// (empty: any, "*": any not claimed by another class), Terminator the code 0 value that ends its children.
	/// </summary>
	[AttributeUsage( AttributeTargets.Class, Inherited = false )]
	public class DXFTypeAttribute : Attribute
	{
		public DXFTypeAttribute( string typeName, string itemName, string terminator )
		{
			TypeName = typeName;
			ItemName = itemName;
			Terminator = terminator;
		}

		/// <summary>code 0 value, or "PARENT:NAME"</summary>
		public string TypeName { get; private set; }

		/// <summary>code 2 value matched, empty for any, "*" for any other</summary>
		public string ItemName { get; private set; }

		/// <summary>code 0 value that ends the children, null for an item without children</summary>
		public string Terminator { get; private set; }

		/// <summary>the class that carries the attribute (set when the type map is built)</summary>
		public Type ItemType { get; set; }
	}
}
