using System.ComponentModel;
using System.Linq;

using FMGeometry;

namespace FMDxf
{
	/// <summary>MTEXT; the defaults are those of a plain MTEXT.</summary>
	[DXFType( "MTEXT", null, null )]
	public class DXFMText : DXFEntity
	{
		[DXFCode( 10, true, 0 )]
		public Vector3 InsertionPoint { get; set; }

		/// <summary>nominal text height</summary>
		[DXFCode( 40, true, 0 )]
		public double InitialHeight { get; set; }

		/// <summary>reference rectangle width</summary>
		[DXFCode( 41, false, 0 )]
		public double Width { get; set; }

		/// <summary>attachment point 1-9: top left ... bottom right</summary>
		[DXFCode( 71, false, 0 )]
		[DefaultValue( 1 )]
		public int AttachmentPoint { get; set; }

		/// <summary>drawing direction: 1 left to right</summary>
		[DXFCode( 72, false, 0 )]
		[DefaultValue( 1 )]
		public int DrawingDirection { get; set; }

		/// <summary>the code 1 text (the tail of a long text)</summary>
		[DXFCode( 1, true, 0 )]
		[Browsable( false )]
		public string TextString { get; set; }

		[DXFCode( 11, false, 0 )]
		public Vector3 XaxisDirection { get; set; }

		/// <summary>rotation, degrees</summary>
		[DXFCode( 50, false, 0 )]
		public double Rotation { get; set; }

		/// <summary>line spacing style: 1 at least</summary>
		[DXFCode( 73, false, 0 )]
		[DefaultValue( 1 )]
		public int LineSpacingStyle { get; set; }

		[DXFCode( 44, false, 0 )]
		[DefaultValue( 1.0 )]
		public double LineSpacingFactor { get; set; }

		/// <summary>background fill setting</summary>
		[DXFCode( 90, false, 0 )]
		public int BackgroundFill { get; set; }

		/// <summary>the whole text: the code 3 chunks read, then the code 1 text; setting it drops the tokens read</summary>
		public string Text
		{
			get
			{
				string chunks = ( Tokens == null ) ? "" : string.Concat( Tokens.Where( t => t.Code == 3 ).Select( t => (string)t.Value ) );
				return chunks + TextString;
			}
			set
			{
				TextString = value;
				Tokens = null;
			}
		}
	}
}
