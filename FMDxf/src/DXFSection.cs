namespace FMDxf
{
	/// <summary>Base of the sections (SECTION ... ENDSEC).</summary>
	public abstract class DXFSection : DXFItem
	{
	}
}
