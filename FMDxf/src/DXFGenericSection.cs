namespace FMDxf
{
	/// <summary>A section no other class reads (CLASSES, OBJECTS, ...): its items as read.</summary>
	[DXFType( "SECTION", "*", "ENDSEC" )]
	public class DXFGenericSection : DXFSection
	{
		[DXFCode( -1, false, 0 )]
		public DXFItemList<DXFItem> Items { get; set; }
	}
}
