using FMGeometry;

namespace FMDxf
{
	/// <summary>A vertex of an LWPOLYLINE; Bulge shapes the segment to the next vertex.</summary>
	public class DXFLWPolyPoint
	{
		/// <summary>position</summary>
		[DXFCode( 10, true, 0 )]
		public Vector2 Vertex { get; set; }

		[DXFCode( 40, false, 0 )]
		public double StartWidth { get; set; }

		[DXFCode( 41, false, 0 )]
		public double EndWidth { get; set; }

		/// <summary>bulge: tangent of a quarter of the included angle</summary>
		[DXFCode( 42, false, 0 )]
		public double Bulge { get; set; }
	}
}
