using System.Collections.Generic;

namespace FMDxf
{
	/// <summary>A child list of DXF items.</summary>
	public class DXFItemList<T> : List<T> where T : DXFItem
	{
		/// <summary>adds the item and makes owner its parent</summary>
		public void Add( T item, DXFItem owner )
		{
			item.Parent = owner;
			Add( item );
		}

		/// <summary>the first item of that name (case-insensitive), or null</summary>
		public T Find( string name )
		{
			if ( name == null )
				return null;
			return Find( i => string.Compare( i.Name, name, true ) == 0 );
		}
	}
}
