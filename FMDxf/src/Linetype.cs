namespace FMDxf
{
	/// <summary>linetype names</summary>
	public enum Linetype
	{
		Continuous
	}
}
