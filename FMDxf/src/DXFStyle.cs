namespace FMDxf
{
	/// <summary>An entry of the STYLE table: a text style.</summary>
	[DXFType( "TABLE:STYLE", null, null )]
	public class DXFStyle : DXFItem
	{
		public DXFStyle()
		{
			TypeName = "STYLE";
		}

		[DXFCode( 70, true, 0 )]
		public int Flags { get; set; }

		[DXFCode( 3, false, 0 )]
		public string PrimaryFontFileName { get; set; }
	}
}
