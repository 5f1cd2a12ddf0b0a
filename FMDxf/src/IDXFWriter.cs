namespace FMDxf
{
	/// <summary>Sink of DXF tokens.</summary>
	public interface IDXFWriter
	{
		/// <summary>writes one group code and its value</summary>
		void Write( int code, object value );
	}
}
