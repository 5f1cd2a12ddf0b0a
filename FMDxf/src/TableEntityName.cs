namespace FMDxf
{
	/// <summary>names of the tables of a DXF file</summary>
	public enum TableEntityName
	{
		VPORT, LTYPE, LAYER, STYLE, VIEW, UCS, APPID, DIMSTYLE, BLOCK_RECORD
	}
}
