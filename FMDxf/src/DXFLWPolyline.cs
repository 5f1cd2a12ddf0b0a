/*
 * LWPOLYLINE entity whose properties map to group codes; the vertex array names code 90, the
 * vertex count, and Closed views bit 1 of Flags.
 */
namespace FMDxf
{
	/// <summary>LWPOLYLINE</summary>
	[DXFType( "LWPOLYLINE", null, null )]
	public class DXFLWPolyline : DXFEntity
	{
		/// <summary>number of vertices</summary>
		[DXFCode( 90, true, 0 )]
		public int VertexCount { get; set; }

		/// <summary>flags: 1 closed</summary>
		[DXFCode( 70, false, 0 )]
		public int Flags { get; set; }

		[DXFCode( 43, false, 0 )]
		public double ConstantWidth { get; set; }

		[DXFCode( 38, false, 0 )]
		public double Elevation { get; set; }

		/// <summary>the vertices</summary>
		[DXFCode( 10, false, 90 )]
		public DXFLWPolyPoint[] LWPolyPoints { get; set; }

		/// <summary>flag bit 1</summary>
		public bool Closed
		{
			get { return ( Flags & 1 ) != 0; }
			// Changes only bit 1 and keeps the other bits; for example, Flags 129 with Closed set
			// to false becomes 128.
			set { Flags = value ? ( Flags | 1 ) : ( Flags & ~1 ); }
		}
	}
}
