namespace FMDxf
{
	/// <summary>The LTYPE table.</summary>
	[DXFType( "TABLE", "LTYPE", "ENDTAB" )]
	public class DXFLinetypeTable : DXFTable
	{
		[DXFCode( -1, false, 70 )]
		public DXFItemList<DXFLinetype> Linetypes { get; set; }

		/// <summary>the linetype of that name, created when missing</summary>
		public DXFLinetype FindOrCreate( string name )
		{
			return FindOrCreateType( Linetypes, name, this );
		}
	}
}
