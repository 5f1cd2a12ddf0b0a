/*
 * LINE entity: start and end points as 3D vectors, read from group codes 10 and 11.
 */
using FMGeometry;

namespace FMDxf
{
	/// <summary>LINE</summary>
	[DXFType( "LINE", null, null )]
	public class DXFLine : DXFEntity
	{
		[DXFCode( 10, true, 0 )]
		public Vector3 StartPoint { get; set; }

		[DXFCode( 11, true, 0 )]
		public Vector3 EndPoint { get; set; }
	}
}
