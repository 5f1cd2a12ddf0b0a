namespace FMDxf
{
	/// <summary>Source of DXF tokens.</summary>
	public interface IDXFReader
	{
		/// <summary>the next token, consumed; null at the end</summary>
		DXFToken NextToken();

		/// <summary>the next token, not consumed; null at the end</summary>
		DXFToken PeekToken();

		/// <summary>reports an error at the token</summary>
		void OnError( string message, DXFToken t );
	}
}
