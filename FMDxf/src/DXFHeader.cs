using System.Collections.Generic;

using FMGeometry;

namespace FMDxf
{
	/// <summary>The HEADER section: its variables.</summary>
	[DXFType( "SECTION", "HEADER", "ENDSEC" )]
	public class DXFHeader : DXFSection
	{
		private List<DXFHeaderVariable> variables;

		/// <summary>the variables (of a loaded header: as read from its tokens)</summary>
		public List<DXFHeaderVariable> Variables
		{
			get
			{
				if ( variables == null )
					variables = ReadVariables();
				return variables;
			}
		}

		/// <summary>tokenize the section and its variables</summary>
		public override void Tokenize()
		{
			List<DXFHeaderVariable> vars = Variables;
			base.Tokenize();
			foreach ( DXFHeaderVariable v in vars )
			{
				Put( 9, v.Name );
				Put( v.Code, v.Value );
			}
		}

		private List<DXFHeaderVariable> ReadVariables()
		{
			List<DXFHeaderVariable> list = new List<DXFHeaderVariable>();
			DXFToken t = ( Tokens != null ) ? Tokens.First : null;
			while ( t != null )
			{
				if ( t.Code != 9 || t.Next == null )
				{
					t = t.Next;
					continue;
				}
				string name = t.Value;
				t = t.Next;
				int code = t.Code;

				// a point is code, code + 10 (and code + 20)
				int n = 1;
				for ( DXFToken c = t.Next; n < 3 && c != null && c.Code == code + 10 * n; c = c.Next )
					n++;
				object value;
				if ( n == 1 )
				{
					value = t.Value;
					t = t.Next;
				}
				else
				{
					Vector3 v = DXFToken.Vector( ref t, n );
					value = ( n == 2 ) ? (object)(Vector2)v : v;
				}
				list.Add( new DXFHeaderVariable( name, code, value ) );
			}
			return list;
		}
	}
}
