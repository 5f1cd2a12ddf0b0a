/*
 * Exercises the DXF reader and writer with xUnit facts. DXF text is written to a temporary file as
 * alternating code and value lines, then loaded through DXFio. The tests then check the resulting
 * section tree for typed values, defaults, unknown items, round trips through Save, error
 * reporting with line numbers, and the color index mapping. Load builds or reuses the file, and
 * Entity picks out the single entity of one exact type from the ENTITIES section, so each entity
 * type must appear exactly once there.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using FMDxf;
using FMGeometry;
using Xunit;

namespace Tests
{
	public class FMDxfTests
	{
		/// <summary>
		/// loads DXF text given as "code value" pairs joined by ';' (pair k has its code on line 2k+1)
		/// </summary>
		private static DXFio Load( string pairs, string path = null )
		{
			// With no path a fresh temp file is used; passing a path with null pairs reloads an
			// existing file without overwriting it, which the round-trip tests rely on.
			path = path ?? Path.GetTempFileName();
			// Each pair is split at its first space only, so a value may contain spaces: "3 __ __"
			// gives code 3 and value "__ __", and "3 Hello " keeps its trailing space.
			if ( pairs != null )
				File.WriteAllLines( path, pairs.Split( ';' ).SelectMany( p => new[] { p.Substring( 0, p.IndexOf( ' ' ) ), p.Substring( p.IndexOf( ' ' ) + 1 ) } ) );
			DXFio dxf = new DXFio();
			dxf.Load( path );
			return dxf;
		}

		/// <summary>
		/// Single throws unless exactly one entity has type T, and comparing with GetType means an
		/// entity of a type derived from T would not match.
		/// </summary>
		private static T Entity<T>( DXFio dxf ) where T : DXFEntity
		{
			return (T)( (DXFEntities)dxf.Sections[ "ENTITIES" ] ).Entities.Single( e => e.GetType() == typeof( T ) );
		}

		[Fact]
		public void LoadReadsEveryKindWithTypedValuesAndDefaults()
		{
			// Several group codes are left out, such as the INSERT's 43 and 70, the MTEXT's 71 to
			// 73 and the TEXT's 41, so the assertions below see default values.
			DXFio dxf = Load( "0 SECTION;2 HEADER;9 $ACADVER;1 AC1009;9 $INSBASE;10 1.5;20 2.5;30 0;9 $MEASUREMENT;70 1;0 ENDSEC;" +
				"0 SECTION;2 TABLES;0 TABLE;2 LTYPE;70 1;0 LTYPE;2 DASHED;70 0;3 __ __;72 65;73 2;40 0.75;49 0.5;49 -0.25;0 ENDTAB;" +
				"0 TABLE;2 LAYER;70 1;0 LAYER;2 WALLS;70 1;62 3;6 DASHED;0 ENDTAB;0 TABLE;2 STYLE;70 1;0 STYLE;2 STANDARD;70 0;3 txt.shx;0 ENDTAB;0 ENDSEC;" +
				"0 SECTION;2 BLOCKS;0 BLOCK;8 0;2 B1;70 0;10 0;20 0;30 0;0 LINE;8 0;10 0;20 0;30 0;11 1;21 0;31 0;0 ENDBLK;0 ENDSEC;0 SECTION;2 ENTITIES;" +
				"0 3DFACE;8 WALLS;10 0;20 0;30 0;11 1;21 0;31 0;12 1;22 1;32 0;13 1;23 1;33 0;70 4;0 ARC;8 WALLS;62 1;10 5;20 5;30 0;40 2;50 0;51 90;" +
				"0 CIRCLE;8 0;10 1;20 2;30 0;40 3;210 0;220 0;230 -1;0 ELLIPSE;8 0;10 0;20 0;30 0;11 0;21 2;31 0;40 1;41 0;42 3.141592653589793;" +
				"0 HATCH;8 0;10 0;20 0;30 0;2 SOLID;70 1;71 1;91 1;92 1;93 3;72 1;10 0;20 0;11 4;21 0;72 1;10 4;20 0;11 0;21 3;" +
				"72 1;10 0;20 3;11 0;21 0;97 0;75 0;76 1;98 1;10 1;20 1;0 INSERT;8 0;2 B1;10 10;20 20;30 0;41 2;42 2;50 90;" +
				"0 LINE;8 0;60 1;10 0;20 0;30 0;11 1;21 1;31 0;0 LWPOLYLINE;8 0;90 3;70 1;10 0;20 0;42 1;10 2;20 0;10 2;20 2;40 0.1;41 0.2;" +
				"0 MTEXT;8 0;10 1;20 1;30 0;40 2.5;3 Hello ;1 world;0 POLYLINE;8 0;66 1;70 1;" +
				"0 VERTEX;8 0;10 0;20 0;30 0;42 0.5;0 VERTEX;8 0;10 3;20 0;30 0;0 SEQEND;8 0;" +
				"0 TEXT;8 0;10 1;20 2;30 0;40 0.5;1 Hi;72 1;11 3;21 4;31 0;0 ENDSEC;0 EOF" );
			Assert.Empty( dxf.ErrorMessages );

			DXFHeader header = (DXFHeader)dxf.Sections[ "HEADER" ];
			// Variable 0 is $ACADVER, so index 1 is $INSBASE with its 10/20/30 values combined
			// into one Vector3, and index 2 is $MEASUREMENT read as an int from code 70.
			Assert.Equal( new object[] { "$INSBASE", new Vector3( 1.5, 2.5, 0 ), 1 }, new[] { header.Variables[ 1 ].Name, header.Variables[ 1 ].Value, header.Variables[ 2 ].Value } );
			// The lookup is by "dashed" while the table holds DASHED, so names are expected to
			// match regardless of case.
			DXFLinetype lt = dxf.FindLinetype( "dashed" );
			// TotalPatternLength comes from code 40, and each code 49 becomes one element,
			// negative for a gap.
			Assert.Equal( new[] { 0.75, 0.5, -0.25 }, new[] { lt.TotalPatternLength }.Concat( lt.Elements.Select( e => e.Length ) ) );
			DXFLayer layer = ( (DXFLayerTable)dxf.FindTable( "LAYER" ) ).Layers.Single();
			// Flag 70 = 1 reads back as Frozen, code 62 as the color number and code 6 as the
			// linetype name.
			Assert.Equal( new object[] { "LAYER", "WALLS", true, 3, "DASHED" }, new object[] { layer.TypeName, layer.Name, layer.Frozen, layer.ColorNumber, layer.LinetypeName } );
			Assert.Equal( "txt.shx", dxf.FindStyle( "standard" ).PrimaryFontFileName );
			// FindBlock is also called in lower case; the block's single LINE ends at (1,0,0).
			Assert.Equal( new Vector3( 1, 0, 0 ), ( (DXFLine)dxf.FindBlock( "b1" ).Entities.Single() ).EndPoint );

			DXF3DFace face = Entity<DXF3DFace>( dxf );
			// Corner2 holds codes 12/22/32, the third corner counting from Corner0.
			Assert.Equal( new object[] { new Vector3( 1, 1, 0 ), 4 }, new object[] { face.Corner2, face.EdgeFlags } );
			DXFArc arc = Entity<DXFArc>( dxf );
			Assert.Equal( new object[] { "WALLS", 1, 2.0, 90.0 }, new object[] { arc.LayerName, arc.ColorNumber, arc.Radius, arc.EndAngle } );
			DXFCircle circle = Entity<DXFCircle>( dxf );
			// The CIRCLE has no code 62, so ColorNumber stays null rather than 0, while
			// 210/220/230 fill the extrusion direction.
			Assert.Equal( new object[] { new Vector3( 0, 0, -1 ), null }, new object[] { circle.ExtrusionDirection, circle.ColorNumber } );
			DXFEllipse ellipse = Entity<DXFEllipse>( dxf );
			// MajorRadius is the length of the axis end point (0,2). The expected 90 and 270 equal
			// the parameters 0 and pi in degrees plus that axis's 90 degree direction.
			Assert.Equal( new[] { 2.0, 90, 270 }, new[] { ellipse.MajorRadius, ellipse.StartAngle, ellipse.EndAngle } );

			DXFHatch hatch = Entity<DXFHatch>( dxf );
			// The one boundary path has three line edges (93 3, each 72 1), the second ending at
			// (0,3); code 76 1 gives HatchPatternType 1, and 98 1 precedes the single seed point.
			Assert.Equal( new object[] { "SOLID", 3, new Vector2( 0, 3 ), 1 }, new object[] { hatch.Name, hatch.StartEndPoints.Length, hatch.StartEndPoints[ 1 ].EndPoint, hatch.HatchPatternType } );
			Assert.Equal( new[] { new Vector2( 1, 1 ) }, hatch.SeedPoints );

			DXFInsert insert = Entity<DXFInsert>( dxf );
			Assert.Equal( new object[] { "B1", 1.0, 1 }, new object[] { insert.Name, insert.Zscale, insert.ColCount } );
			PointF[] pt = { new PointF( 1, 0 ) };
			// The insert at (10,20) with scale 2 and rotation 90 maps block point (1,0) to (2,0),
			// then to (0,2), then to (10,22); rounding absorbs float error from the rotation.
			insert.Transform.TransformPoints( pt );
			Assert.Equal( new[] { 10.0, 22 }, new[] { System.Math.Round( pt[ 0 ].X, 4 ), System.Math.Round( pt[ 0 ].Y, 4 ) } );

			// Code 60 1 on the LINE makes it invisible.
			Assert.False( Entity<DXFLine>( dxf ).Visible );
			DXFLWPolyline lw = Entity<DXFLWPolyline>( dxf );
			Assert.True( lw.Closed );
			// The 42 bulge follows only the first vertex, so later points keep bulge 0; the 40/41
			// after the third vertex set that vertex's widths.
			Assert.Equal( new[] { 1.0, 0, 0 }, lw.LWPolyPoints.Select( p => p.Bulge ) );
			Assert.Equal( new object[] { new Vector2( 2, 2 ), 0.2 }, new object[] { lw.LWPolyPoints[ 2 ].Vertex, lw.LWPolyPoints[ 2 ].EndWidth } );

			DXFMText mtext = Entity<DXFMText>( dxf );
			// The code 3 chunk comes before the final code 1 chunk, so "Hello " and "world" join
			// into "Hello world"; the absent 71/72/73/44 give 1, 1, 1 and 1.0.
			Assert.Equal( new object[] { "Hello world", 1, 1, 1, 1.0 }, new object[] { mtext.Text, mtext.AttachmentPoint, mtext.DrawingDirection, mtext.LineSpacingStyle, mtext.LineSpacingFactor } );
			DXFPolyline poly = Entity<DXFPolyline>( dxf );
			Assert.True( poly.Closed );
			// VERTEX items up to SEQEND become the polyline's Vertexes in file order.
			Assert.Equal( new[] { 0.5, 0 }, poly.Vertexes.Select( v => v.Bulge ) );
			// Each vertex is linked back to the polyline that holds it.
			Assert.Same( poly, poly.Vertexes[ 1 ].Parent );
			DXFText text = Entity<DXFText>( dxf );
			// Code 72 1 sets HorzJust and 11/21/31 the second alignment point; with no code 41,
			// XScale stays 1.
			Assert.Equal( new object[] { "Hi", 1, 1.0, new Vector3( 3, 4, 0 ) }, new object[] { text.TextString, text.HorzJust, text.XScale, text.AlignPoint2 } );
		}

		[Fact]
		public void UnknownItemsSurviveLoadSaveLoad()
		{
			// The same temp file is loaded, saved over and loaded again, so the second Load reads
			// only what Save wrote.
			string path = Path.GetTempFileName();
			Load( "0 SECTION;2 CLASSES;0 CLASS;1 ACDBPLACEHOLDER;90 0;0 ENDSEC;0 SECTION;2 ENTITIES;" +
				"0 POINT;8 0;10 1;20 2;30 3;999 note;0 LINE;8 0;10 0;20 0;30 0;11 1;21 1;31 0;0 ENDSEC;0 EOF", path ).Save( path );
			DXFio dxf = Load( null, path );

			Assert.Empty( dxf.ErrorMessages );
			// The POINT is kept as a DXFUnknown holding every token in order, the 999 comment
			// included, each shown as "code: value".
			Assert.Equal( "0: POINT|8: 0|10: 1|20: 2|30: 3|999: note", string.Join( "|", Entity<DXFUnknown>( dxf ).Tokens ) );
			// The CLASSES section is held as a generic section whose items keep their type name.
			Assert.Equal( "CLASS", ( (DXFGenericSection)dxf.Sections[ "CLASSES" ] ).Items.Single().TypeName );
			// The LINE after the unknown item still parses, so keeping the POINT's tokens does not
			// swallow the next entity.
			Assert.Equal( new Vector3( 1, 1, 0 ), Entity<DXFLine>( dxf ).EndPoint );
		}

		[Fact]
		public void TreeBuiltInCodeSavesAndLoadsBack()
		{
			// The tree is built in code from an empty DXFio through the FindOrCreate helpers, and
			// each Add call also passes the container it adds to.
			DXFio dxf = new DXFio();
			( (DXFHeader)dxf.Sections.FindOrCreate( "HEADER" ) ).Variables.Add( new DXFHeaderVariable( "$MEASUREMENT", 70, 1 ) );
			dxf.FindOrCreateLinetype( "DASHED" ).Elements = new[] { new DXFLinetypeElement { Length = 2 }, new DXFLinetypeElement { Length = -1 } };
			dxf.FindOrCreateLayer( "L1" ).ColorNumber = 5;
			DXFBlock blk = ( (DXFBlocks)dxf.Sections.FindOrCreate( "BLOCKS" ) ).FindOrCreate( "B" );
			blk.Entities.Add( new DXFCircle { Radius = 1, ColorNumber = 0 }, blk );
			DXFEntities ents = (DXFEntities)dxf.Sections.FindOrCreate( "ENTITIES" );
			// Only LayerName, EndPoint and ColorNumber are set; the start point keeps its default.
			ents.Entities.Add( new DXFLine { LayerName = "L1", EndPoint = new Vector3( 1, 2, 0 ), ColorNumber = 1 }, ents );
			// The first point keeps the default Vertex and carries bulge -0.5.
			ents.Entities.Add( new DXFLWPolyline { Closed = true, LWPolyPoints = new[] { new DXFLWPolyPoint { Bulge = -0.5 }, new DXFLWPolyPoint { Vertex = new Vector2( 3, 0 ) } } }, ents );
			ents.Entities.Add( new DXFInsert { Name = "B", Xscale = 2 }, ents );
			DXFPolyline poly = new DXFPolyline();
			poly.Vertexes.Add( new DXFVertex(), poly );
			poly.Vertexes.Add( new DXFVertex { Vertex = new Vector3( 1, 1, 0 ) }, poly );
			ents.Entities.Add( poly, ents );
			string path = Path.GetTempFileName();
			dxf.Save( path );

			DXFio back = Load( null, path );
			Assert.Empty( back.ErrorMessages );
			// Sections come back as HEADER, TABLES, BLOCKS, ENTITIES, with TABLES present because
			// the linetype and layer helpers created it.
			Assert.Equal( new[] { "HEADER", "TABLES", "BLOCKS", "ENTITIES" }, back.Sections.Sections.Select( s => s.Name ) );
			Assert.Equal( 1, ( (DXFHeader)back.Sections[ "HEADER" ] ).Variables.Single().Value );
			Assert.Equal( new[] { 2.0, -1 }, back.FindLinetype( "DASHED" ).Elements.Select( e => e.Length ) );
			DXFLayerTable layers = (DXFLayerTable)back.FindTable( "LAYER" );
			// MaxEntries reads back as 1 for the single layer, and a layer created without a
			// linetype reads back as CONTINUOUS.
			Assert.Equal( new object[] { 1, "L1", 5, "CONTINUOUS" }, new object[] { layers.MaxEntries, layers.Layers[ 0 ].Name, layers.Layers[ 0 ].ColorNumber, layers.Layers[ 0 ].LinetypeName } );
			DXFCircle circle = (DXFCircle)back.FindBlock( "B" ).Entities.Single();
			// ColorNumber 0 survives as 0, distinct from the null seen when code 62 is absent.
			Assert.Equal( new object[] { 1.0, 0 }, new object[] { circle.Radius, circle.ColorNumber } );
			DXFLine line = Entity<DXFLine>( back );
			Assert.Equal( new object[] { "L1", 1, new Vector3( 1, 2, 0 ) }, new object[] { line.LayerName, line.ColorNumber, line.EndPoint } );
			DXFLWPolyline lw = Entity<DXFLWPolyline>( back );
			Assert.Equal( new object[] { true, 2, -0.5, new Vector2( 3, 0 ) }, new object[] { lw.Closed, lw.VertexCount, lw.LWPolyPoints[ 0 ].Bulge, lw.LWPolyPoints[ 1 ].Vertex } );
			DXFInsert insert = Entity<DXFInsert>( back );
			// Yscale was never set and reads back as 1.0.
			Assert.Equal( new object[] { "B", 2.0, 1.0 }, new object[] { insert.Name, insert.Xscale, insert.Yscale } );
			Assert.Equal( new Vector3( 1, 1, 0 ), Entity<DXFPolyline>( back ).Vertexes[ 1 ].Vertex );

			// The tree is then written straight through DXFTextWriter after ClearTokens, and the
			// linetype elements must still load back, so they are written even with the loaded
			// tokens cleared.
			back.Sections.ClearTokens();
			using ( DXFTextWriter wr = new DXFTextWriter( path ) )
				back.Sections.Write( wr );
			Assert.Equal( new[] { 2.0, -1 }, Load( null, path ).FindLinetype( "DASHED" ).Elements.Select( e => e.Length ) );
		}

		[Fact]
		public void ErrorsGoToErrorMessagesWithTheirLine()
		{
			DXFio dxf = Load( "0 SECTION;2 TABLES;0 LINE;10 x;0 ENDSEC;0 EOF" );
			dxf.OnError( "late", dxf.Sections[ "TABLES" ] );
			Assert.Equal( new[] { "7: bad value [x] for group code 10", "5: unexpected item type [LINE]", "1: late" }, dxf.ErrorMessages );
		}

		[Fact]
		public void ColorNumbersFollowTheAutoCADIndex()
		{
			// These are the expected colors for the indexes on the next line, in the same order;
			// the alpha byte is masked off before comparing.
			int[] rgb = { 0xFF0000, 0xFFFF00, 0x00FF00, 0x00FFFF, 0x0000FF, 0xFF00FF, 0x000000, 0x808080, 0xC0C0C0, 0xFF7F7F, 0xFF3F00, 0x4C2626, 0xFFFFFF };
			Assert.Equal( rgb, new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 11, 20, 19, 255 }.Select( i => DXFio.ColorOfNumber( i ).ToArgb() & 0xFFFFFF ) );
			// For every index from 1 to 254, mapping to a color, to a number and back to a color
			// gives the same color, so the test compares colors, not numbers.
			Assert.All( Enumerable.Range( 1, 254 ), i => Assert.Equal( DXFio.ColorOfNumber( i ), DXFio.ColorOfNumber( DXFio.NumberOfColor( DXFio.ColorOfNumber( i ) ) ) ) );
			// White maps to 7, and a color that is not in the table gives -1.
			Assert.Equal( new[] { 7, -1 }, new[] { DXFio.NumberOfColor( Color.White ), DXFio.NumberOfColor( Color.FromArgb( 1, 2, 3 ) ) } );
		}
	}
}
