namespace FMDxf
{
	/// <summary>Base of the tables (TABLE ... ENDTAB).</summary>
	public abstract class DXFTable : DXFItem
	{
		/// <summary>number of entries (set from the entries when written)</summary>
		[DXFCode( 70, true, 0 )]
		public int MaxEntries { get; set; }
	}
}
