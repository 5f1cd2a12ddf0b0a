namespace FMDxf
{
	/// <summary>The root of a DXF file: its sections, up to EOF.</summary>
	[DXFType( "ROOT", null, "EOF" )]
	public class DXFSections : DXFItem
	{
		[DXFCode( -1, false, 0 )]
		public DXFItemList<DXFSection> Sections { get; set; }

		/// <summary>the section of that name, or null</summary>
		public DXFSection this[ string name ]
		{
			get { return Sections.Find( name ); }
		}

		/// <summary>the section of that name (HEADER, TABLES, BLOCKS, ENTITIES), created when missing</summary>
		public DXFSection FindOrCreate( string name )
		{
			return FindOrCreateName( Sections, name, this );
		}
	}
}
