namespace FMDxf
{
	/// <summary>names of the sections of a DXF file</summary>
	public enum SectionHeaderName
	{
		HEADER, CLASSES, TABLES, BLOCKS, ENTITIES, OBJECTS, THUMBNAILIMAGE
	}
}
