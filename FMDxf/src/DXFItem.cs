using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

using FMLList;
using FMReflection;
using FMProperty;
using FMGeometry;

namespace FMDxf
{
	/// <summary>
	/// DXFItem Class
	/// </summary>
	[TypeConverter( typeof( DXFItemConverter ) )]
	public class DXFItem
	{
		/// <summary>
		/// DXFItem Constructor
		/// </summary>
		public DXFItem()
		{
			// get DXFTypeAttr, and if found (and it looks like a valid DXF type name), set TypeName (and possible Name)
			DXFTypeAttribute[] attr = (DXFTypeAttribute[])GetType().GetCustomAttributes( typeof( DXFTypeAttribute ), false );
			// A type name containing ":" marks a child-specific class (parent type:parent name),
			// and such a name is never used as the item's own type name.
			if ( attr != null && attr.Length > 0 && !attr[ 0 ].TypeName.Contains( ":" ) )
			{
				TypeName = attr[ 0 ].TypeName;
				if ( ! string.IsNullOrEmpty( attr[ 0 ].ItemName ) )
					Name = attr[ 0 ].ItemName;
			}
			else
				TypeName = "UNKNOWN";
	
			// cache our Reflected Type/Attribute/Default info?
			List<ItemPropData> pdlist = GetTypeAttrMap( GetType() );
			for ( int i = 0; i < pdlist.Count; i++ )
			{
				ItemPropData pd = pdlist[ i ];
				// Defaults come from the cached property map. Child lists (code -1) with no
				// default get a new instance from their first constructor, so GetChildList and Add
				// never see null on a constructed item.
				if ( pd.defValue != null )
					pd.pi.SetValue( this, pdlist[ i ].defValue );
				else if ( pd.codeAttr.Code == -1 )
					pd.pi.SetValue( this, pd.pi.PropertyType.GetConstructors()[ 0 ].Invoke( null ) );
			}
		}

		static DXFItem()
		{
			ExpandableTypeDescriptionProvider<List<DXFItem>>.AddProvider();
		}

		#region properties

		/// <summary>
		/// TokensList
		/// </summary>
		[Editor( typeof( NullEditor ), typeof( System.Drawing.Design.UITypeEditor ) )]	// don't allow the [Value..] button
		[TypeConverter( typeof( CustomExpandableObjectConverter ) )]
		public List<DXFToken> TokensList
		{
			get
			{
				// This returns a copy so the grid cannot change the linked token list.
				return ( Tokens != null ) ? new List<DXFToken>( Tokens ) : null;
			}
		}
		
		/// <summary>
		/// LList
		/// </summary>
		public LList<DXFToken> Tokens;

		/// <summary>
		/// Parent
		/// </summary>
		[Browsable( false )]
		public DXFItem Parent { get; internal set; }

		/// <summary>
		/// Root
		/// </summary>
		[Browsable( false )]
		public DXFItem Root
		{
			get
			{
				return ( Parent != null ) ? Parent.Root : this;
			}
		}

		/// <summary>
		/// item name
		/// </summary>
		[DXFCode( 2, false, 0 )]
		public string Name { get; set; }

		/// <summary>
		/// type name
		/// </summary>
		public string TypeName { get; set; }

		/// <summary>
		/// Tag
		/// </summary>
		[Browsable( false )]
		public object Tag { get; set; }
		#endregion

		/// <summary>
		/// utility routine
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="list"></param>
		/// <param name="name"></param>
		/// <param name="owner"></param>
		/// <returns></returns>
		protected static T FindOrCreateName<T>( DXFItemList<T> list, string name, DXFItem owner ) where T : DXFItem
		{ 
			T item = list.Find( name );
			if ( item == null )
			{
				// The item name is matched case-insensitively against the type table. The
				// resulting class must fit the list's element type, or the call throws.
				DXFTypeAttribute attr = ItemTypeMap.Find( a => string.Compare( a.ItemName, name, true) == 0 );
				if ( attr == null || ! typeof( T ).IsAssignableFrom( attr.ItemType ) )
					throw new ArgumentException( "name" );

				item = (T) Activator.CreateInstance( attr.ItemType );
				list.Add( item, owner );
				item.Name = name;
			}
			return item;
		}

		/// <summary>
		/// utility routine
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="list"></param>
		/// <param name="name"></param>
		/// <param name="owner"></param>
		/// <returns></returns>
		protected static T FindOrCreateType<T>( DXFItemList<T> list, string name, DXFItem owner ) where T : DXFItem
		{
			T item = list.Find( name );
			if ( item == null )
			{
				// Unlike FindOrCreateName, this always creates T itself, whatever the name is.
				item = (T)Activator.CreateInstance( typeof( T ) ); 
				list.Add( item, owner );
				item.Name = name;
			}
			return item;
		}

		#region property reflection helper stuff

		internal static Dictionary<Type, List<ItemPropData>>	DictCache = new Dictionary<Type, List<ItemPropData>>();

		internal static List<ItemPropData> GetTypeAttrMap( Type type )
		{
			if ( DictCache == null )
				DictCache = new Dictionary<Type, List<ItemPropData>>();
			
			// already cached?
			List<ItemPropData> list;
			if ( ! DictCache.TryGetValue( type, out list ) )
			{
				// build the reflected info and cache it...
				
				// get the attribute-tagged properties
				list = new List<ItemPropData>();

				// properties come back derived class first; each class's group is inserted at the front
				// of the list, so base class properties end up ahead of derived ones when things get built.
				List<ItemPropData> revlist = new List<ItemPropData>();
				Type lastType = null;

				foreach ( PropertyInfo pi in type.GetProperties( BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance ) )
				{
					// if we've hit the base class, move the collected group to the front of the class list
					if ( pi.DeclaringType != lastType )
					{
						if ( revlist.Count != 0 )
						{
							// GetProperties lists the derived class first. Each group is pushed to
							// the front, so for C : B : A the final order is A, B, C. Parsing and
							// tokenizing rely on this order, since base codes are matched and
							// written first.
							list.InsertRange( 0, revlist );
							revlist.Clear();
						}
						lastType = pi.DeclaringType;
					}

					// get our per prop attributes
					DXFCodeAttribute[] codeAttr = (DXFCodeAttribute[])pi.GetCustomAttributes( typeof( DXFCodeAttribute ), true );
					if ( codeAttr != null && codeAttr.Length > 0 )
					{
						DefaultValueAttribute[] valAttr = (DefaultValueAttribute[])pi.GetCustomAttributes( typeof( DefaultValueAttribute ), true );
						object defValue = null;
						if ( valAttr != null && valAttr.Length > 0 )
							defValue = valAttr[ 0 ].Value;
						revlist.Add( new ItemPropData( codeAttr[ 0 ], pi, defValue ) );

						// is this a public list item we need to expand?
						if ( codeAttr[ 0 ].Code == -1 )
						{
							// List properties (code -1) get an expandable descriptor so the
							// property grid can open their elements. This runs once per item type,
							// because the result is cached.
							Type genType = typeof( ExpandableTypeDescriptionProvider<> ).MakeGenericType( new Type[]{ pi.PropertyType } );
							TypeDescriptionProvider provider = (TypeDescriptionProvider)Activator.CreateInstance( genType );
				            TypeDescriptor.AddProvider( provider, pi.PropertyType );
						}
					}
				}
				
				// the last group belongs to the most basic class, it goes in front of all the others
				if ( revlist.Count > 0 )
					list.InsertRange( 0, revlist );
					
				// cache it
				DictCache.Add( type, list );
			}
			return list;
		}
		
		internal static List<DXFTypeAttribute> _ItemTypeMap;

		internal static List<DXFTypeAttribute> ItemTypeMap
		{
			get
			{
				// build if it doesn't exist
				if ( _ItemTypeMap == null )
				{
					_ItemTypeMap = new List<DXFTypeAttribute>();
					
					// go through all DXF types and find classes with the proper type information
					foreach ( Type type in Assembly.GetExecutingAssembly().GetExportedTypes() )
					{
						DXFTypeAttribute[] attrs = (DXFTypeAttribute[])type.GetCustomAttributes( typeof( DXFTypeAttribute ), false );
						if ( attrs != null && attrs.Length > 0 )
						{
							// lets cache our derived item type so we don't have to keep getting it later
							attrs[ 0 ].ItemType = type;
							_ItemTypeMap.Add( attrs[ 0 ] );
						}
					}
				}
				return _ItemTypeMap;
			}
		}

		/// <summary>
		/// read next element of type specified and advance the start pointer
		/// </summary>
		/// <param name="type"></param>
		/// <param name="t">note, this gets updated/advanced, so pass in by ref</param>
		/// <returns></returns>
		internal static object Element( Type type, ref DXFToken t )
		{
			// parse Vector2 and Vector3 in a generic way, since we can
			if ( type == typeof( Vector2 ) || type == typeof( Vector3 ) )
			{
				// Vectors read consecutive tokens, for example x at code 10, y at 20, z at 30. A
				// Vector2 is read as a Vector3 with two components and then converted.
				Vector3 v3 = DXFToken.Vector( ref t, ( type == typeof( Vector2 ) ? 2 : 3 ) );
				return ( type == typeof( Vector3 ) ? (object)v3 : (object)(Vector2)v3 );
			}
			
			// tough-to-parse compound elements have explicit parsing classes
			if ( type.IsClass && type != typeof( string ) )
				return FillStruct( type, ref t );
			
			object v = t.Value;
			t = t.Next;
			return v;
		}
		
		/// <summary>
		/// build object of type specified by parsing potentially multiple tokens
		/// </summary>
		/// <param name="type"></param>
		/// <param name="start"></param>
		/// <returns></returns>
		internal static object FillStruct( Type type, ref DXFToken start )
		{
			object ret = Activator.CreateInstance( type );
			return FillStruct( ret, ref start ) ? ret : null;
		}
		
		/// <summary>
		/// fill specified structure from tokens
		/// </summary>
		/// <param name="o"></param>
		/// <param name="start"></param>
		/// <returns></returns>
		internal static bool FillStruct( object o, ref DXFToken start )
		{	
			Type type = o.GetType();
				
			// get our cached properties or build our cache if it doesn't exist...
			List<ItemPropData> pdlist = GetTypeAttrMap( type );

			// track the parsed properties, so we can find omitted fields that required default initialization
			bool[] bFound = new bool[ pdlist.Count ];
				
			DXFToken t = start;

			// walk only the tokens necessary
			while ( t != null )
			{
				// find next matching property
				ItemPropData d = null;
				int pos = 0;
				bool bHasCode = false;

				while ( true )
				{
					// Properties may share a code; this scan takes the first one not yet filled,
					// so repeated codes fill matching properties in declaration order, base class
					// first.
					pos = pdlist.FindIndex( pos, i => ( i.codeAttr.Code == t.Code ) );
					if ( pos < 0 )
						break;
					bHasCode = true;

					if ( ! bFound[ pos ] )
					{
						d = pdlist[ pos ];
						break;
					}
					else
						++pos;
				}

				// not parsed???
				if ( d == null )
				{
					// A code this type knows but whose properties are all filled means the token
					// belongs to the next structure or array element, so parsing stops here and
					// start stays on it.
					if ( bHasCode )
						break;
					
					// go past
					t = t.Next;
					continue;
				}

				// define it...
				bFound[ pos ] = true;
				
				object v;
				if ( d.pi.PropertyType.IsArray )
				{
					// array values are built from the array description provided
					Type etype = d.pi.PropertyType.GetElementType();
					List<object> vlist = new List<object>();
					// With no count code the array runs until Element returns null, which only
					// FillStruct can do, so arrays of simple values need a count code.
					int CountFixup = int.MaxValue;

					// is there a counter we need to track?  remember it, since we may need to 
					// fill out a bunch of "missing counts" initialized with default values...
					if ( d.codeAttr.CountCode != 0 )
					{
						// lookup the CountCode item we need to synch
						ItemPropData cd = pdlist.Find( i => ( i.codeAttr.Code == d.codeAttr.CountCode ) );
						// The count property must have been parsed already, so its property has to
						// come earlier in the list than the array. If the count is 0 or negative
						// the array ends up empty.
						CountFixup = (int)cd.pi.GetValue( o );
					}

					// add sub-elements...
					while ( CountFixup-- > 0 )
					{
						// parse next element of this type
						object item = Element( etype, ref t );
						if ( item == null )
							break;
						vlist.Add( item );
					}
					
					// make an array for our data
					v = d.pi.PropertyType.GetConstructors()[ 0 ].Invoke( new object[]{ vlist.Count } );
					for ( int x = 0; x < vlist.Count; x++ )
					    ((Array)v).SetValue( vlist[ x ], x );
				}
				else
				{
					// non-arrays are simple to parse
					v = Element( d.pi.PropertyType, ref t );
				}
				
				// set our new property on our object
				d.pi.SetValue( o, v, null );

				// the next time we wake up, start where we left off scanning
				start = t;
			}
			
			// final step - do we have any tokens left that we haven't parsed by our dictionary yet?  can't be...
			if ( ! typeof( DXFItem ).IsAssignableFrom( type ) )
			{
				// A non-item structure that matched no token at all returns false, so
				// FillStruct(Type) gives null and the array loop in the caller stops.
				if ( Array.FindIndex( bFound, f => f ) < 0 )
					return false;
			}
			
			// however, go through all our descriptions, we may have required parameters that weren't specified
			// by default, we have to use default values in such a case...
			for ( int i = 0; i < pdlist.Count; i++ )
			{
				// Defaults are applied only to properties not seen in the tokens. Properties with
				// no DefaultValue keep whatever the constructor set.
				if ( ! bFound[ i ] && pdlist[ i ].defValue != null )
					pdlist[ i ].pi.SetValue( o, pdlist[ i ].defValue );
			}
			
			return true;
		}

		/// <summary>
		/// from our reflected cache, find the ChildList property
		/// </summary>
		/// <returns></returns>
		protected object GetChildList()
		{
			ItemPropData pd = GetTypeAttrMap( GetType() ).Find( a => a.codeAttr.Code == -1 );
			return ( pd != null ) ? pd.pi.GetValue( this, null ) : null;
		}

		#endregion

		#region tokenization and read/write DXF services

		/// <summary>
		/// clears out cached tokens (for this item only), so the next write operation
		/// will trigger a retokenization of this item and it's children...
		/// </summary>
		public void ClearTokens()
		{
			Tokens = null;
			
			dynamic child = GetChildList();
			if ( child != null )
			{
				foreach ( DXFItem o in child )
					o.ClearTokens();
			}
		}
		
		/// <summary>
		/// put codes and values
		/// </summary>
		/// <param name="code"></param>
		/// <param name="v"></param>
		public void Put( int code, object v )
		{
			if ( v is Vector2 )
			{
				Vector2 v2 = (Vector2)v;
				Tokens.AddLast( new DXFToken( code, v2.x ) );
				// The y and z codes are the base code plus 10 and plus 20, which mirrors
				// DXFToken.Vector on reading.
				Tokens.AddLast( new DXFToken( code + 10, v2.y ) );
			}
			else if ( v is Vector3 )
			{
				Vector3 v3 = (Vector3)v;
				Tokens.AddLast( new DXFToken( code, v3.x ) );
				Tokens.AddLast( new DXFToken( code + 10, v3.y ) );
				Tokens.AddLast( new DXFToken( code + 20, v3.z ) );
			}
			else
				Tokens.AddLast( new DXFToken( code, v ) );
		}

		/// <summary>
		/// tokenizes a single element - override this function to provide a decent 
		/// user experience with tokenizing additional attributes beyond the base class
		/// </summary>
		/// <param name="o"></param>
		/// <param name="type"></param>
		/// <param name="item"></param>
		/// <param name="b"></param>
		internal static void TokenizeElement( object o, Type type, DXFItem item, ItemPropData b )
		{
			// parse Vector2 and Vector3 in a generic way, since we can
			if ( type == typeof( Vector3 ) )
			{
				// An optional vector that is all zero is left out entirely.
				if ( ! b.codeAttr.Required  && ((Vector3)o).IsZero )
					return;
				item.Put( b.codeAttr.Code, o );
			}
			else if ( type == typeof( Vector2 ) )
			{
				if ( ! b.codeAttr.Required && ((Vector2)o).IsZero )
					return;
				item.Put( b.codeAttr.Code, o );
			}
			else if ( type.IsClass && type != typeof( string ) )
			{
				// tough-to-parse compound elements have explicit parsing classes
				TokenizeStruct( o, item );
			}
			else
			{
				if ( ! b.codeAttr.Required )
				{
					// suppress any items that have the default specified value
					if ( b.defValue != null && b.defValue.Equals( o ) )
						return;
					// suppress any items that have the same default value as our api thinks we should zero up
					// (nullable types are exempt from this)
					if ( ! type.IsGenericType && o.Equals( DXFToken.DefaultValueOfCode( b.codeAttr.Code ) ) )
						return;
				}
				item.Put( b.codeAttr.Code, o );
			}
		}

		/// <summary>
		/// tokenize a struct...
		/// </summary>
		/// <param name="o"></param>
		/// <param name="item"></param>
		internal static void TokenizeStruct( object o, DXFItem item )
		{
			List<ItemPropData> pdlist = GetTypeAttrMap( o.GetType() );
			
			// go through all items
			foreach ( ItemPropData b in pdlist )
			{
				// get this value and skip it if null
				dynamic vo = b.pi.GetValue( o, null );
				if ( vo == null )
					continue;
				
				// handle nested/derivation objects specially
				if ( b.codeAttr.Code == -1 )
				{
					// backfill counter if necessary
					BackFillCount( item, o, pdlist, b.codeAttr.CountCode, vo.Count );
					
					// tokenize anything derived...
					foreach ( DXFItem child in vo )
						child.Tokenize();
				}
				// handle arrays
				else if ( b.pi.PropertyType.IsArray )
				{
					Type etype = b.pi.PropertyType.GetElementType();
					int count = (int)vo.Length;
					
					// backfill counter if necessary
					if ( b.codeAttr.CountCode != 0 )
						BackFillCount( item, o, pdlist, b.codeAttr.CountCode, count );

					// add sub-elements...
					for ( int i = 0; i < count; i++ )
						TokenizeElement( vo[ i ], etype, item, b );
				}
				else
					TokenizeElement( vo, b.pi.PropertyType, item, b );
			}
		}
		
		private static void BackFillCount( DXFItem item, object o, List<ItemPropData> pdlist, int CountCode, int Count )
		{
			if ( CountCode == 0 )
				return;

			// lookup the CountCode item we need to synch
			ItemPropData d = pdlist.Find( i => ( i.codeAttr.Code == CountCode ) );

			// but we could tokenize multiple times...just because we figured it out to
			// tokenize the first time, doesn't mean we shouldn't fix the count up later

			// update the related count in the object
			d.pi.SetValue( o, Count );

			// mark the last backfill destination with the actual number
			DXFToken t = item.Tokens.Last;
			// The search goes backwards from the end, so only the most recent token with the count
			// code is patched.
			while ( t != null && t.Code != CountCode )
				t = t.Previous;
			if ( t != null )
				t.Value = Count;
		}

		/// <summary>
		/// read a DXF item and return it (which will hold it's children, etc.)
		/// </summary>
		/// <param name="rdr"></param>
		/// <param name="parent"></param>
		/// <returns></returns>
		public static DXFItem Read( IDXFReader rdr, DXFItem parent )
		{
			List<DXFToken> plist = new List<DXFToken>();	// list of properties
			
			string TypeName = null;
			string Name = null;
			DXFItem item = null;
			DXFTypeAttribute attr = null;
			ItemPropData pdChildList = null;

			// for some apps, the root object might not be enclosed by sections
			if ( parent == null )
			{	
				// the root is a sections object, use it's type information...
				item = new DXFSections();

				attr = Reflection2.GetCustomAttribute<DXFTypeAttribute>( item.GetType() );
				TypeName = attr.TypeName;
				
				pdChildList = GetTypeAttrMap( item.GetType() ).Find( i => ( i.codeAttr.Code == -1 ) );
			}
			else
			{
				DXFToken t = rdr.NextToken();
				TypeName = t.Value;
				plist.Add( t );
			}

			// read properties that apply to this item
			while ( true )
			{
				DXFToken t = rdr.PeekToken();
				if ( t == null ) break;

				// Every non-zero code belongs to the current item. A code-0 token starts a child
				// item or a terminator.
				if ( t.Code != 0 )
				{
					// remember our name...
					if ( t.Code == 2 && Name == null )
						Name = t.Value;
					plist.Add( rdr.NextToken() );
				}
				else
				{
					// if our item is not known, then based on it's type name
					if ( item == null )
					{
						foreach ( DXFTypeAttribute a in ItemTypeMap )
						{
							// Derived-class entries match on the parent's type and name. A later
							// match overwrites an earlier one, and matching goes on.
							if ( a.TypeName.Contains( ":" ) )
							{
								// these are derived classes, so needs to match our parent item or pass
								if ( parent != null )
								{
									string[] names = a.TypeName.Split( new char[]{':'} );
									if ( string.Compare( names[ 0 ], parent.TypeName, true ) == 0
									&&   string.Compare( names[ 1 ], parent.Name, true ) == 0 )
										attr = a;
								}
							}
							// match case-insensitive item name
							else if ( string.Compare( a.TypeName, TypeName, true ) == 0 )
							{
								// if name matches, you get special hits
								if ( string.IsNullOrEmpty( a.ItemName ) || string.Compare( a.ItemName, Name, true ) == 0 )
								{
									attr = a;
									break;
								}

								// if name is wildcard, only match last (because the special keywords come first)
								if ( a.ItemName == "*" ) attr = a;
							}
						}

						// An unmatched type becomes DXFUnknown. Its tokens are kept so it can
						// still be written back out.
						item = (DXFItem)Activator.CreateInstance( ( attr == null ) ? typeof( DXFUnknown ) : attr.ItemType );
						
						item.Tokens = new LList<DXFToken>( plist );
						item.Name = Name;
						item.TypeName = TypeName;

						{
							// let the item have another chance to parse values into the item...
							DXFToken start = item.Tokens.First;
							FillStruct( item, ref start );
								
							// cache our child list property
							pdChildList = GetTypeAttrMap( item.GetType() ).Find( i => ( i.codeAttr.Code == -1 ) );
						}
					}
					
					// we could have a single item only (line, point, etc)
					if ( attr == null || string.IsNullOrEmpty( attr.Terminator ) )
						return item;

					// if this is the end of the section, we're done
					if ( string.Compare( t.Value, attr.Terminator, true ) == 0 )
					{
						// swallow token
						rdr.NextToken();
						return item;
					}
					else
					{
						// otherwise, process the derived DXF item
						dynamic child = Read( rdr, item );

						{
							if ( pdChildList != null )
							{
								dynamic childlist = pdChildList.pi.GetValue( item, null );
								Type genType = pdChildList.pi.PropertyType.GetProperty( "Item" ).PropertyType;
								
								// only accept children the list can hold
								if ( ! genType.IsAssignableFrom( child.GetType() ) )
									rdr.OnError( string.Format( "unexpected item type [{0}]", t.Value ), t );
								else
									childlist.Add( child, item );
							}
							else
							{
								rdr.OnError( string.Format( "unexpected item type [{0}]", t.Value ), t );
							}
						}
					}
				}
			}
			return item;
		}

		/// <summary>
		/// tokenize object instance
		/// </summary>
		public virtual void Tokenize()
		{
			Tokens = new LList<DXFToken>();

			// all DXF items have a type/start marker except the root...
			if ( TypeName != "ROOT" )
				Put( 0, TypeName );
			
			// tokenize our data
			TokenizeStruct( this, this );
		}
		
		/// <summary>
		/// write to DXF object
		/// </summary>
		/// <param name="dxf"></param>
		public void Write( IDXFWriter dxf )
		{
			// NOTE: no DXF Token type is ever written that has a default value and therefore is omitted.
			
			// write the token information (retokenized after ClearTokens)
			if ( Tokens == null )
				Tokenize();
			foreach ( DXFToken t in Tokens )
				t.Write( dxf );
			
			// write any child elements...
			dynamic child = GetChildList();
			if ( child != null )
			{
				foreach ( DXFItem o in child )
					o.Write( dxf );
			}

			DXFTypeAttribute attr = Reflection2.GetCustomAttribute<DXFTypeAttribute>( GetType() );
			if ( attr != null )
			{
				// write a terminator indicating we are done with this object...
				string Terminator = attr.Terminator;
				if ( ! string.IsNullOrEmpty( Terminator ) )
					new DXFToken( 0, attr.Terminator ).Write( dxf );
			}
		}
		
		/// <summary>
		/// OnCreate
		/// </summary>
		/// <param name="rdr"></param>
		protected virtual void OnCreate( IDXFReader rdr )
		{
		}
		
		/// <summary>
		/// ToString() Override
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return TypeName + ": " + Name;
		}
		#endregion
	}
}
