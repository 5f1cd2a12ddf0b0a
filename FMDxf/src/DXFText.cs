using System.ComponentModel;

using FMGeometry;

namespace FMDxf
{
	/// <summary>TEXT</summary>
	[DXFType( "TEXT", null, null )]
	public class DXFText : DXFEntity
	{
		/// <summary>first alignment point</summary>
		[DXFCode( 10, true, 0 )]
		public Vector3 AlignPoint1 { get; set; }

		/// <summary>text height</summary>
		[DXFCode( 40, true, 0 )]
		public double Height { get; set; }

		/// <summary>the text</summary>
		[DXFCode( 1, true, 0 )]
		public string TextString { get; set; }

		/// <summary>rotation, degrees</summary>
		[DXFCode( 50, false, 0 )]
		public double Rotation { get; set; }

		/// <summary>relative X scale factor</summary>
		[DXFCode( 41, false, 0 )]
		[DefaultValue( 1.0 )]
		public double XScale { get; set; }

		/// <summary>text style name</summary>
		[DXFCode( 7, false, 0 )]
		public string StyleName { get; set; }

		/// <summary>horizontal justification: 0 left, 1 center, 2 right, 5 fit</summary>
		[DXFCode( 72, false, 0 )]
		public int HorzJust { get; set; }

		/// <summary>second alignment point</summary>
		[DXFCode( 11, false, 0 )]
		public Vector3 AlignPoint2 { get; set; }

		/// <summary>vertical justification: 0 baseline, 1 bottom, 2 middle, 3 top</summary>
		[DXFCode( 73, false, 0 )]
		public int VertJust { get; set; }
	}
}
