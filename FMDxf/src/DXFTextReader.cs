using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace FMDxf
{
	/// <summary>Reads the tokens of an ASCII DXF file: pairs of lines, group code then value (invariant culture).</summary>
	public class DXFTextReader : IDXFReader, IDisposable
	{
		private TextReader reader;
		private Action<string, DXFToken> errorHandler;
		private DXFToken peeked;
		private int line;

		/// <summary>DXFTextReader Constructor; errors go to errorHandler</summary>
		public DXFTextReader( string fileName, Action<string, DXFToken> errorHandler )
		{
			reader = new StreamReader( fileName, Encoding.Default, true );
			this.errorHandler = errorHandler;
		}

		/// <summary>the next token, consumed; null at the end</summary>
		public DXFToken NextToken()
		{
			DXFToken t = PeekToken();
			peeked = null;
			return t;
		}

		/// <summary>the next token, not consumed; null at the end</summary>
		public DXFToken PeekToken()
		{
			if ( peeked == null )
				peeked = ReadToken();
			return peeked;
		}

		/// <summary>reports an error at the token</summary>
		public void OnError( string message, DXFToken t )
		{
			if ( errorHandler != null )
				errorHandler( message, t );
		}

		/// <summary>closes the file</summary>
		public void Dispose()
		{
			reader.Dispose();
		}

		private DXFToken ReadToken()
		{
			while ( true )
			{
				string codeText = reader.ReadLine();
				string text = ( codeText == null ) ? null : reader.ReadLine();
				if ( text == null )
					return null;
				line += 2;

				int code;
				if ( ! int.TryParse( codeText.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out code ) )
				{
					OnError( string.Format( "bad group code [{0}]", codeText ), new DXFToken( 999, codeText ) { LineNumber = line - 1 } );
					continue;
				}

				// text values keep their spaces, all others are trimmed
				Type type = DXFToken.TypeOfCode( code );
				if ( code != 1 && code != 3 && code != 1000 )
					text = text.Trim();

				double d = 0;
				long l = 0;
				bool ok = ( type == typeof( string ) ) || ( ( type == typeof( double ) )
					? double.TryParse( text, NumberStyles.Float, CultureInfo.InvariantCulture, out d )
					: long.TryParse( text, NumberStyles.Integer, CultureInfo.InvariantCulture, out l ) );
				object value = ( type == typeof( string ) ) ? text : ( type == typeof( double ) ) ? d : ( type == typeof( bool ) ) ? (object)( l != 0 )
					: ( l >= int.MinValue && l <= int.MaxValue ) ? (object)(int)l : l;

				DXFToken t = new DXFToken( code, value ) { LineNumber = line - 1 };
				if ( ! ok )
					OnError( string.Format( "bad value [{0}] for group code {1}", text, code ), t );
				return t;
			}
		}
	}
}
