namespace FMDxf
{
	/// <summary>An entry of the STYLE table: a text style.</summary>
	[DXFType( "TABLE:STYLE", null, null )]
	public class DXFStyle : DXFItem
	{
		/// <summary>DXFStyle Constructor</summary>
		public DXFStyle()
		{
			TypeName = "STYLE";
		}

		/// <summary>flags</summary>
		[DXFCode( 70, true, 0 )]
		public int Flags { get; set; }

		/// <summary>primary font file name</summary>
		[DXFCode( 3, false, 0 )]
		public string PrimaryFontFileName { get; set; }
	}
}
