using System;

using FMLList;
using FMGeometry;

namespace FMDxf
{
	/// <summary>A group code and its value, typed by the code: string, double, int or bool.</summary>
	public class DXFToken : LListNode<DXFToken>
	{
		public DXFToken( int code, object value )
		{
			Code = code;
			Value = value;
		}

		/// <summary>group code</summary>
		public int Code { get; set; }

		public dynamic Value { get; set; }

		/// <summary>line of the group code in the file read, 0 for a token made in code</summary>
		public int LineNumber { get; set; }

		/// <summary>write this token</summary>
		public void Write( IDXFWriter dxf )
		{
			dxf.Write( Code, (object)Value );
		}

		/// <summary>
		/// read n coordinates from the codes code, code + 10, code + 20 and advance t past them;
		/// a coordinate that is left out is 0
		/// </summary>
		public static Vector3 Vector( ref DXFToken t, int n )
		{
			int code = t.Code;
			double[] v = new double[ 3 ];
			for ( int i = 0; i < n && t != null && t.Code == code + 10 * i; i++, t = t.Next )
				v[ i ] = (double)t.Value;
			return new Vector3( v[ 0 ], v[ 1 ], v[ 2 ] );
		}

		/// <summary>the type of the values of a group code</summary>
		public static Type TypeOfCode( int code )
		{
			if ( In( code, 10, 59 ) || In( code, 110, 149 ) || In( code, 210, 239 ) || In( code, 460, 469 ) || In( code, 1010, 1059 ) )
				return typeof( double );
			if ( In( code, 60, 99 ) || In( code, 160, 179 ) || In( code, 270, 289 ) || In( code, 370, 389 ) || In( code, 400, 409 )
			||   In( code, 420, 429 ) || In( code, 440, 459 ) || In( code, 1060, 1071 ) )
				return typeof( int );
			if ( In( code, 290, 299 ) )
				return typeof( bool );
			return typeof( string );
		}

		/// <summary>the value a group code holds when it is left out: "", 0.0, 0 or false</summary>
		public static object DefaultValueOfCode( int code )
		{
			Type type = TypeOfCode( code );
			return ( type == typeof( string ) ) ? "" : Activator.CreateInstance( type );
		}

		private static bool In( int code, int first, int last )
		{
			return code >= first && code <= last;
		}

		public override string ToString()
		{
			return Code + ": " + Value;
		}
	}
}
