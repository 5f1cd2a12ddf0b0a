namespace FMDxf
{
	/// <summary>
	/// An item of a type no class reads. It keeps the tokens read, so it is written back as read;
	/// it is a DXFEntity so that an unknown entity can stay in an entity list.
	/// </summary>
	public class DXFUnknown : DXFEntity
	{
	}
}
