namespace FMDxf
{
	/// <summary>A dash (positive length) or gap (negative length) of a linetype.</summary>
	public class DXFLinetypeElement
	{
		[DXFCode( 49, true, 0 )]
		public double Length { get; set; }

		/// <summary>complex linetype element type</summary>
		[DXFCode( 74, false, 0 )]
		public int ComplexLinetype { get; set; }

		[DXFCode( 44, false, 0 )]
		public double Xoffset { get; set; }

		[DXFCode( 45, false, 0 )]
		public double Yoffset { get; set; }
	}
}
