namespace FMDxf
{
	/// <summary>The TABLES section: its tables.</summary>
	[DXFType( "SECTION", "TABLES", "ENDSEC" )]
	public class DXFTables : DXFSection
	{
		[DXFCode( -1, false, 0 )]
		public DXFItemList<DXFTable> Tables { get; set; }

		/// <summary>the table of that name (LAYER, LTYPE, STYLE), created when missing</summary>
		public DXFTable FindOrCreate( string name )
		{
			return FindOrCreateName( Tables, name, this );
		}
	}
}
