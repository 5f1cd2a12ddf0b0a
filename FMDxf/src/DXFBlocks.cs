namespace FMDxf
{
	/// <summary>The BLOCKS section: its blocks.</summary>
	[DXFType( "SECTION", "BLOCKS", "ENDSEC" )]
	public class DXFBlocks : DXFSection
	{
		[DXFCode( -1, false, 0 )]
		public DXFItemList<DXFBlock> Blocks { get; set; }

		/// <summary>the block of that name, created when missing</summary>
		public DXFBlock FindOrCreate( string name )
		{
			return FindOrCreateType( Blocks, name, this );
		}
	}
}
