namespace FMDxf
{
	/// <summary>The STYLE table.</summary>
	[DXFType( "TABLE", "STYLE", "ENDTAB" )]
	public class DXFStyleTable : DXFTable
	{
		/// <summary>the text styles</summary>
		[DXFCode( -1, false, 70 )]
		public DXFItemList<DXFStyle> Styles { get; set; }
	}
}
