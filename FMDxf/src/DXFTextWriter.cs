using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace FMDxf
{
	/// <summary>Writes the tokens of an ASCII DXF file: pairs of lines, group code then value (invariant culture).</summary>
	public class DXFTextWriter : IDXFWriter, IDisposable
	{
		private TextWriter writer;

		public DXFTextWriter( string fileName )
		{
			// the reader's encoding, without a byte order mark (Mono's default UTF-8 has one)
			Encoding enc = ( Encoding.Default.GetPreamble().Length > 0 ) ? new UTF8Encoding( false ) : Encoding.Default;
			writer = new StreamWriter( fileName, false, enc );
			writer.NewLine = "\r\n";
		}

		/// <summary>writes one group code and its value</summary>
		public void Write( int code, object value )
		{
			writer.WriteLine( code.ToString( CultureInfo.InvariantCulture ).PadLeft( 3 ) );
			if ( value is bool )
				writer.WriteLine( (bool)value ? "1" : "0" );
			else if ( value is double )
				writer.WriteLine( ( (double)value ).ToString( "R", CultureInfo.InvariantCulture ) );
			else
				writer.WriteLine( Convert.ToString( value, CultureInfo.InvariantCulture ) );
		}

		/// <summary>closes the file</summary>
		public void Dispose()
		{
			writer.Dispose();
		}
	}
}
