using FMGeometry;

namespace FMDxf
{
	/// <summary>3DFACE: three or four corners.</summary>
	[DXFType( "3DFACE", null, null )]
	public class DXF3DFace : DXFEntity
	{
		/// <summary>first corner</summary>
		[DXFCode( 10, true, 0 )]
		public Vector3 Corner0 { get; set; }

		/// <summary>second corner</summary>
		[DXFCode( 11, true, 0 )]
		public Vector3 Corner1 { get; set; }

		/// <summary>third corner</summary>
		[DXFCode( 12, true, 0 )]
		public Vector3 Corner2 { get; set; }

		/// <summary>fourth corner (the third again for a triangle)</summary>
		[DXFCode( 13, true, 0 )]
		public Vector3 Corner3 { get; set; }

		/// <summary>invisible edge flags: 1, 2, 4, 8 for the edges from corner 0, 1, 2, 3</summary>
		[DXFCode( 70, false, 0 )]
		public int EdgeFlags { get; set; }
	}
}
