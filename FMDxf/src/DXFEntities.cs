namespace FMDxf
{
	/// <summary>The ENTITIES section: its entities.</summary>
	[DXFType( "SECTION", "ENTITIES", "ENDSEC" )]
	public class DXFEntities : DXFSection
	{
		[DXFCode( -1, false, 0 )]
		public DXFItemList<DXFEntity> Entities { get; set; }
	}
}
