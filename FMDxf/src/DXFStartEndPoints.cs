using FMGeometry;

namespace FMDxf
{
	/// <summary>A HATCH boundary edge (a line for EdgeType 1).</summary>
	public class DXFStartEndPoints
	{
		/// <summary>edge type: 1 line, 2 arc, 3 ellipse, 4 spline</summary>
		[DXFCode( 72, true, 0 )]
		public int EdgeType { get; set; }

		[DXFCode( 10, true, 0 )]
		public Vector2 StartPoint { get; set; }

		[DXFCode( 11, true, 0 )]
		public Vector2 EndPoint { get; set; }
	}
}
