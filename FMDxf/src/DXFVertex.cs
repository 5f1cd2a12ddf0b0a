using FMGeometry;

namespace FMDxf
{
	/// <summary>VERTEX of a POLYLINE; Bulge shapes the segment to the next vertex.</summary>
	[DXFType( "VERTEX", null, null )]
	public class DXFVertex : DXFEntity
	{
		/// <summary>position</summary>
		[DXFCode( 10, true, 0 )]
		public Vector3 Vertex { get; set; }

		[DXFCode( 40, false, 0 )]
		public double StartWidth { get; set; }

		[DXFCode( 41, false, 0 )]
		public double EndWidth { get; set; }

		/// <summary>bulge: tangent of a quarter of the included angle</summary>
		[DXFCode( 42, false, 0 )]
		public double Bulge { get; set; }

		/// <summary>vertex flags</summary>
		[DXFCode( 70, false, 0 )]
		public int Flags { get; set; }
	}
}
