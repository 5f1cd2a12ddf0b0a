/*
 * One BLOCK-to-ENDBLK definition: layer, type flags and base point as group codes, with its
 * entities as the child list.
 */
using System.ComponentModel;

using FMGeometry;

namespace FMDxf
{
	/// <summary>A block: BLOCK, its entities, ENDBLK.</summary>
	[DXFType( "BLOCK", null, "ENDBLK" )]
	public class DXFBlock : DXFItem
	{
		[DXFCode( 8, true, 0 )]
		[DefaultValue( "0" )]
		public string LayerName { get; set; }

		/// <summary>block type flags</summary>
		[DXFCode( 70, true, 0 )]
		public int Flags { get; set; }

		[DXFCode( 10, true, 0 )]
		public Vector3 BasePoint { get; set; }

		/// <summary>
		/// Code -1: the entities read between BLOCK and ENDBLK.
		/// </summary>
		[DXFCode( -1, false, 0 )]
		public DXFItemList<DXFEntity> Entities { get; set; }
	}
}
