namespace FMDxf
{
	/// <summary>The LAYER table.</summary>
	[DXFType( "TABLE", "LAYER", "ENDTAB" )]
	public class DXFLayerTable : DXFTable
	{
		[DXFCode( -1, false, 70 )]
		public DXFItemList<DXFLayer> Layers { get; set; }

		/// <summary>the layer of that name, created when missing</summary>
		public DXFLayer FindOrCreate( string name )
		{
			return FindOrCreateType( Layers, name, this );
		}
	}
}
