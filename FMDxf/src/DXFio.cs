using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using FMLList;

namespace FMDxf
{
	/// <summary>Holds the item tree of one DXF file, loads and saves it as ASCII DXF, and collects errors.</summary>
	public class DXFio
	{
		private static readonly int[] BasicColors = { 0, 0xFF0000, 0xFFFF00, 0x00FF00, 0x00FFFF, 0x0000FF, 0xFF00FF, 0x000000, 0x808080, 0xC0C0C0 };

		private static readonly double[] ColorValues = { 255, 204, 153, 127, 76 };

		/// <summary>DXFio Constructor: an empty tree</summary>
		public DXFio()
		{
			Sections = new DXFSections();
			ErrorMessages = new List<string>();
		}

		/// <summary>the root of the tree</summary>
		public DXFSections Sections { get; set; }

		/// <summary>errors, each "N: message" where N is the line of the file</summary>
		public List<string> ErrorMessages { get; private set; }

		/// <summary>read an ASCII DXF file into Sections</summary>
		public void Load( string fileName )
		{
			using ( DXFTextReader rdr = new DXFTextReader( fileName, OnError ) )
				Sections = (DXFSections)DXFItem.Read( rdr, null );
		}

		/// <summary>write Sections as an ASCII DXF file; items without tokens are tokenized, loaded items keep theirs</summary>
		public void Save( string fileName )
		{
			List<DXFItem> items = new List<DXFItem>();
			Collect( Sections, items );

			// Tokenize redoes the whole subtree, so the tokens of loaded items are put back afterwards
			Dictionary<DXFItem, LList<DXFToken>> kept = items.Where( i => i.Tokens != null ).ToDictionary( i => i, i => i.Tokens );
			// (items come parent first, and Where tests each one when it is reached)
			foreach ( DXFItem item in items.Where( i => i.Tokens == null ) )
				item.Tokenize();
			foreach ( KeyValuePair<DXFItem, LList<DXFToken>> k in kept )
				k.Key.Tokens = k.Value;

			using ( DXFTextWriter wr = new DXFTextWriter( fileName ) )
				Sections.Write( wr );
		}

		private static void Collect( DXFItem item, List<DXFItem> items )
		{
			items.Add( item );
			ItemPropData pd = DXFItem.GetTypeAttrMap( item.GetType() ).Find( a => a.codeAttr.Code == -1 );
			IEnumerable children = ( pd != null ) ? (IEnumerable)pd.pi.GetValue( item, null ) : null;
			if ( children != null )
			{
				foreach ( DXFItem child in children )
					Collect( child, items );
			}
		}

		/// <summary>the table of that name (LAYER, LTYPE, ...), or null</summary>
		public DXFTable FindTable( string name )
		{
			DXFTables tables = Sections[ SectionHeaderName.TABLES.ToString() ] as DXFTables;
			return ( tables != null ) ? tables.Tables.Find( name ) : null;
		}

		/// <summary>the linetype of that name, or null</summary>
		public DXFLinetype FindLinetype( string name )
		{
			DXFLinetypeTable table = FindTable( TableEntityName.LTYPE.ToString() ) as DXFLinetypeTable;
			return ( table != null ) ? table.Linetypes.Find( name ) : null;
		}

		/// <summary>the linetype of that name, created (with its table) when missing</summary>
		public DXFLinetype FindOrCreateLinetype( string name )
		{
			return ( (DXFLinetypeTable)TablesSection.FindOrCreate( TableEntityName.LTYPE.ToString() ) ).FindOrCreate( name );
		}

		/// <summary>the layer of that name, created (with its table) when missing</summary>
		public DXFLayer FindOrCreateLayer( string name )
		{
			return ( (DXFLayerTable)TablesSection.FindOrCreate( TableEntityName.LAYER.ToString() ) ).FindOrCreate( name );
		}

		private DXFTables TablesSection
		{
			get { return (DXFTables)Sections.FindOrCreate( SectionHeaderName.TABLES.ToString() ); }
		}

		/// <summary>the block of that name, or null</summary>
		public DXFBlock FindBlock( string name )
		{
			DXFBlocks blocks = Sections[ SectionHeaderName.BLOCKS.ToString() ] as DXFBlocks;
			return ( blocks != null ) ? blocks.Blocks.Find( name ) : null;
		}

		/// <summary>the text style of that name, or null</summary>
		public DXFStyle FindStyle( string name )
		{
			DXFStyleTable table = FindTable( TableEntityName.STYLE.ToString() ) as DXFStyleTable;
			return ( table != null ) ? table.Styles.Find( name ) : null;
		}

		/// <summary>adds "N: message" to ErrorMessages; place is a line number (int), a DXFToken or a DXFItem</summary>
		public virtual void OnError( string message, object place )
		{
			DXFItem item = place as DXFItem;
			int n = ( place is int ) ? (int)place : 0;
			if ( place is DXFToken )
				n = ( (DXFToken)place ).LineNumber;
			else if ( item != null && item.Tokens != null && item.Tokens.First != null )
				n = item.Tokens.First.LineNumber;
			ErrorMessages.Add( n + ": " + message );
		}

		/// <summary>the colour of an AutoCAD colour index 1-255 (7 is black), Color.Empty for others</summary>
		public static Color ColorOfNumber( int number )
		{
			if ( number < 1 || number > 255 )
				return Color.Empty;
			if ( number < 10 )
				return Color.FromArgb( 255, Color.FromArgb( BasicColors[ number ] ) );
			if ( number >= 250 )
			{
				int g = (int)( 51 + ( number - 250 ) * 40.8 );
				return Color.FromArgb( g, g, g );
			}

			// 24 hues 15 degrees apart, 10 numbers each: 5 values falling in pairs, the odd one half saturated
			double h = ( number / 10 - 1 ) * 15 / 60.0;
			double max = ColorValues[ number % 10 / 2 ];
			double chroma = ( number % 2 == 0 ) ? max : max / 2;
			Func<int, int> channel = n => (int)( max - chroma * Math.Max( 0, Math.Min( 1, Math.Min( ( n + h ) % 6, 4 - ( n + h ) % 6 ) ) ) );
			return Color.FromArgb( channel( 5 ), channel( 3 ), channel( 1 ) );
		}

		/// <summary>the AutoCAD colour index of a colour (black and white: 7), -1 when none matches</summary>
		public static int NumberOfColor( Color color )
		{
			if ( color.IsEmpty )
				return -1;
			if ( color.R == color.G && color.G == color.B && ( color.R == 0 || color.R == 255 ) )
				return 7;
			for ( int i = 1; i < 256; i++ )
			{
				Color c = ColorOfNumber( i );
				if ( c.R == color.R && c.G == color.G && c.B == color.B )
					return i;
			}
			return -1;
		}
	}
}
