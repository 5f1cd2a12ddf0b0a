namespace FMDxf
{
	/// <summary>A table no other class reads (VPORT, APPID, ...): its entries as read.</summary>
	[DXFType( "TABLE", "*", "ENDTAB" )]
	public class DXFGenericTable : DXFTable
	{
		[DXFCode( -1, false, 70 )]
		public DXFItemList<DXFItem> Entries { get; set; }
	}
}
