namespace FMDxf
{
	/// <summary>ARC: a circle from StartAngle counter-clockwise to EndAngle (degrees).</summary>
	[DXFType( "ARC", null, null )]
	public class DXFArc : DXFCircle
	{
		/// <summary>start angle, degrees</summary>
		[DXFCode( 50, true, 0 )]
		public double StartAngle { get; set; }

		/// <summary>end angle, degrees</summary>
		[DXFCode( 51, true, 0 )]
		public double EndAngle { get; set; }
	}
}
