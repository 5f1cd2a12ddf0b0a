/*
 * Reads a DXF file into a ContourSet. LoadDXF parses the file, then DoLayers makes one Contour per
 * layer, carrying the layer's color, dash pattern and visibility. DoEntities then sends each
 * entity to a handler chosen by its type name. The handler turns the entity into segments or polys
 * and appends them to the contour of the entity's layer, or to a block contour while a block is
 * being built. Unsupported features are reported through OnError, and reading goes on. The
 * contourSet field is the shared target, so every handler depends on LoadDXF having set it first.
 */
using FMDxf;
using FMGeometry;
using FMGraphics;
using FMMath;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using System.Linq;

namespace FMContour
{
    public class DXFReader : DXFio
    {
        /// <summary>
        /// Replaced on each LoadDXF call, so one reader can load several files in turn, each into a
        /// fresh set.
        /// </summary>
        private ContourSet contourSet;

        /// <summary>
        /// Closeness is stored on the set before anything is added. Contours whose Polys list ends
        /// up empty are dropped before the set is returned.
        /// </summary>
        public ContourSet LoadDXF(String FileName, double Closeness)
        {
            contourSet = new ContourSet();
            contourSet.Closeness = Closeness;
            // Load has to run first, because DoLayers and DoEntities read the tables and sections
            // of the loaded file.
            Load(FileName);

            // Layers come before entities so that a layer's contour already has its attributes
            // when entities are appended to it. An entity on a layer missing from the table gets a
            // plain contour from FindCreate.
            DoLayers();
            DoEntities();

            contourSet.LoadErrors = ErrorMessages;

            // Remove empty contours.
            while (true)
            {
                // Find is called again after each removal, so the list is never changed while it
                // is being enumerated. The loop ends when no empty contour is left.
                Contour c = contourSet.Contours.Find((Contour a) => { return a.Polys.Count == 0; });
                if (c == null)
                    break;
                contourSet.Contours.Remove(c);

            }
            // Runs only after the empty contours have been removed.
            foreach (Contour c in contourSet)
            {
                c.Coalesce();
                c.NestPolys();
            }

            return contourSet;
        }

        /// <summary>
        /// Maps a DXF color number to a Color. Null, 0 and 256 (the DXF ByBlock and ByLayer values)
        /// become DrawContext.NonColor. A negative number is reported and drawn magenta. Any other
        /// number goes to the palette lookup in DXFio.
        /// </summary>
        public Color ColorOfNumber(int? ColorNumber)
        {
            if (ColorNumber == null)
                return DrawContext.NonColor;

            int c = (int)ColorNumber;
            if (c < 0)
            {
                OnError("negative color; layer is turned off", -1);
                return Color.Magenta;
            }
            if (c == 256 || c == 0)
                return DrawContext.NonColor;
            return DXFio.ColorOfNumber(c);
        }

        /// <summary>
        /// Builds a pen from a linetype table entry. A missing linetype, a zero total pattern
        /// length or a null element list gives a default PenStyle with no dash pattern.
        /// </summary>
        public PenStyle PenStyleOfLinetypeName(String LinetypeName)
        {
            PenStyle penstyle = new PenStyle();

            DXFLinetype linetype = FindLinetype(LinetypeName);
            if (linetype != null && linetype.TotalPatternLength != 0 && linetype.Elements != null)
            {
                // Elements are expected to alternate in sign, starting with a positive dash and
                // then a negative gap. Checking stops at the first element whose sign breaks that
                // rhythm.
                int expectedSign = 1;
                foreach (DXFLinetypeElement e in linetype.Elements)
                {
                    if (Math.Sign(e.Length) != expectedSign)
                    {
                        OnError("unexpected sign of linestyle segment length", linetype);
                        break;
                    }
                    expectedSign = -expectedSign;
                    if (e.ComplexLinetype != 0)
                        OnError("unsupported linestyle complex linetype element type", linetype);
                    if (e.Xoffset != 0)
                        OnError("unsupported linestyle X offset", linetype);
                    if (e.Yoffset != 0)
                        OnError("unsupported linestyle Y offset", linetype);
                }

                // Only magnitudes are kept, so dashes and gaps become plain lengths. For example,
                // {0.5, -0.25} becomes {0.5, 0.25}.
                float[] pattern = Array.ConvertAll(linetype.Elements, (DXFLinetypeElement lt) => { return (float)Math.Abs(lt.Length); });
                float minimum = pattern.Where(p => p > 0).Min();
                // A dot (zero length) is drawn as long as the shortest dash or gap.
                pattern = Array.ConvertAll(pattern, p => Math.Max(p, minimum));
                // The pattern is scaled so its shortest element becomes 2. For example, {0.5,
                // 0.25} times 8 gives {4, 2}.
                if (minimum < 2f)
                {
                    float factor = 2f / minimum;
                    for (int k = 0; k < pattern.Length; k++)
                    {
                        pattern[k] *= factor;
                    }
                }

                // When the shortest element is already 2 or more, the lengths are kept as they are
                // after the dot adjustment.
                penstyle.DashPattern = pattern;
            }

            return penstyle;
        }

        /// <summary>
        /// Does nothing when the file has no LAYER table.
        /// </summary>
        public void DoLayers()
        {
            DXFLayerTable LayerTable = FindTable(TableEntityName.LAYER.ToString()) as DXFLayerTable;
            if (LayerTable == null)
                return;

            foreach (DXFLayer layer in LayerTable.Layers)
            {
                Contour contour = contourSet.FindCreate(layer.Name);
                // The layer and its contour point at each other through Tag, so either one can be
                // reached from the other.
                contour.Tag = layer;
                layer.Tag = contour;
                contour.Color = ColorOfNumber(layer.ColorNumber);
                contour.PenStyle = PenStyleOfLinetypeName(layer.LinetypeName);
                // A frozen layer gives a hidden contour.
                contour.Visible = !layer.Frozen;
                // Only bits 1, 4 and 64 are accepted. For example, flags 5 passes, while flags 2
                // or 16 is reported. The contour is still set up either way.
                if (layer.Flags != 0
                    && (layer.Flags & ~(1 | 4 | 64)) != 0)
                {
                    OnError("LAYER flags not supported", layer);
                }
            }

        }

        public void DoEntities()
        {
            // Top-level entities are built with no block, so each one lands in the contour of its
            // own layer.
            DXFEntities Entities = (DXFEntities)Sections[SectionHeaderName.ENTITIES.ToString()];
            foreach (DXFEntity e in Entities.Entities)
            {
                OnEntity(new EntityContext(this, e));
            }
        }

        /// <summary>
        /// Carries one entity through the handlers, together with the reader and, for entities
        /// inside a block definition, the block contour they belong to and the block's layer name.
        /// </summary>
        public class EntityContext
        {
            protected String BlockLayerName;
            public DXFEntity e { get; protected set; }
            public DXFReader dxf { get; protected set; }
            public Contour block { get; protected set; }

            public EntityContext(DXFReader dxfReader, DXFEntity entity, Contour block = null, String blockLayerName = null)
            {
                this.dxf = dxfReader;
                this.e = entity;
                this.block = block;
                this.BlockLayerName = blockLayerName;
            }
            /// <summary>
            /// A non-blank block layer name takes precedence over the entity's own layer name.
            /// </summary>
            public String LayerName { get { return !String.IsNullOrWhiteSpace(BlockLayerName) ? BlockLayerName : e.LayerName; } }
            public Contour LayerContour
            {
                get
                {
                    // Inside a block, everything goes into the block contour. Otherwise the
                    // contour is found or created by LayerName, so an unknown layer name creates a
                    // new contour.
                    return block != null ? block : dxf.contourSet.FindCreate(LayerName);
                }
            }
            public PenStyle PenStyle
            {
                // Uses the entity's own linetype, not the layer's. An unknown name gives a default
                // pen.
                get { return dxf.PenStyleOfLinetypeName(e.LinetypeName); }
            }
            /// <summary>
            /// ByLayer and ByBlock colors come back as NonColor here.
            /// </summary>
            public Color Color { get { return dxf.ColorOfNumber(e.ColorNumber); } }
            public Boolean ExtrDirInvert
            {
                get 
                {
                    // A zero vector or +Z means no flip, and exactly -Z means a flip. Any other
                    // direction is reported and gives true only when z is exactly -1. For example,
                    // (0, 0.6, -0.8) is reported and gives false.
                    if (e.ExtrusionDirection.IsZero || e.ExtrusionDirection == new Vector3(0, 0, 1))
                        return false;
                    else if (e.ExtrusionDirection == new Vector3(0, 0, -1))
                        return true;
                    else
                    {
                        Error("unsupported extrusion direction");
                        return e.ExtrusionDirection.z == -1;
                    }
                }
            }

            /// <summary>
            /// Reports the message against this entity, so the message is tied to the entity that
            /// caused it.
            /// </summary>
            public void Error(String p)
            {
                dxf.OnError(p, e);
            }
        }


        // Below: ENTITIES -------------------------------------------------------------
        public void OnEntity(EntityContext ec)
        {
            // INSERT recurses back into this method for each entity of the block. An unknown type
            // is reported and skipped.
            switch (ec.e.TypeName)
            {
                case "3DFACE": On3DFace(ec); break;
                case "ARC": OnArc(ec); break;
                case "CIRCLE": OnCircle(ec); break;
                case "ELLIPSE": OnEllipse(ec); break;
                case "HATCH": OnHatch(ec); break;
                case "INSERT": OnInsert(ec); break;
                case "LINE": OnLine(ec); break;
                case "LWPOLYLINE": OnLWPolyline(ec); break;
                case "MTEXT": OnMText(ec); break;
                case "POLYLINE": OnPolyline(ec); break;
                case "TEXT": OnText(ec); break;
                default: ec.Error(String.Format("unsupported entity [{0}]", ec.e.TypeName)); break;
            }
        }

        public void On3DFace(EntityContext ec)
        {
            // Edge flag bits 1, 2, 4 and 8 mark edges one to four as invisible, and only visible
            // edges become segments. Corners are reduced to 2D by the Vector2 cast.
            DXF3DFace d = (DXF3DFace)ec.e;
            Poly2 p = new Poly2();
            if ((d.EdgeFlags & 1) == 0)
                p.AddLast(new LineSeg2((Vector2)d.Corner0, (Vector2)d.Corner1));
            if ((d.EdgeFlags & 2) == 0)
                p.AddLast(new LineSeg2((Vector2)d.Corner1, (Vector2)d.Corner2));
            // When the fourth corner repeats the third, the face is a triangle, and bit 4 then
            // controls the closing edge back to corner 0. For example, flags 2 on a triangle gives
            // edges 0-1 and 2-0.
            if (d.Corner3 == d.Corner2)
            {
                if ((d.EdgeFlags & 4) == 0)
                    p.AddLast(new LineSeg2((Vector2)d.Corner2, (Vector2)d.Corner0));
            }
            else
            {
                if ((d.EdgeFlags & 4) == 0)
                    p.AddLast(new LineSeg2((Vector2)d.Corner2, (Vector2)d.Corner3));
                if ((d.EdgeFlags & 8) == 0)
                    p.AddLast(new LineSeg2((Vector2)d.Corner3, (Vector2)d.Corner0));
            }
            AddPoly(ec, p);
        }

        public void OnArc(EntityContext ec)
        {
            DXFArc a = (DXFArc)ec.e;
            AddArc(ec, (Vector2)a.Center, a.Radius, a.StartAngle, a.EndAngle);
        }

        public void OnCircle(EntityContext ec)
        {
            DXFCircle a = (DXFCircle)ec.e;
            // A 0 to 360 span makes AddArc produce a full CircleSeg2.
            AddArc(ec, (Vector2)a.Center, a.Radius, 0, 360);
        }

        public void OnEllipse(EntityContext ec)
        {
            DXFEllipse e = (DXFEllipse)ec.e;
            // A ratio within 0.01 of 1 is treated as a circle. Any other ratio is reported, but
            // the shape is still drawn as a circular arc of the major radius.
            if (!Math2.ApproxEQ(1, e.Ratio, 0.01))
            {
                ec.Error("ELLIPSE: Non-circular ellipse not supported.");
            }
            AddArc(ec, (Vector2)e.Center, e.MajorRadius, e.StartAngle, e.EndAngle);
        }

        public void OnHatch(EntityContext ec)
        {
            DXFHatch h = (DXFHatch)ec.e;
            // Each unsupported field is reported separately. Drawing goes ahead with whatever
            // boundary edges are present.
            if (h.SolidFillFlag != 1)
                ec.Error("HATCH: unsupported solid fill flag");
            if (h.AssociativityFlag != 1)
                ec.Error("HATCH: unsupported associativity flag");
            if (h.CntBoundaryLoops != 1)
                ec.Error("HATCH: unsupported number of boundary paths (!= 1)");
            if (h.BoundaryPathTypeFlag != 1)
                ec.Error("HATCH: unsupported boundary path type flag (!= 1)");
            if (h.HatchStyle != 0)
                ec.Error("HATCH: unsupported hatch style");
            if (h.HatchPatternType != 1)
                ec.Error("HATCH: unsupported hatch pattern type");
            if (h.SeedPoints != null)
            {
                foreach (Vector2 v in h.SeedPoints)
                {
                    if (!v.IsZero)
                        ec.Error("HATCH: non-zero seed point");
                }
            }
            if (h.SolidOrGradient != 0 || h.NumberOfColors != 0)
                ec.Error("HATCH: gradients not supported");
            if (h.Rotation != 0)
                ec.Error("HATCH: rotation not 0");
            if (h.GradientDefinition != 0)
                ec.Error("HATCH: Gradient definition not 0");
            // Every boundary edge becomes a straight segment, even one reported as not being a
            // line. All edges go into one solid-filled poly. No poly is added when there are no
            // edges.
            if (h.StartEndPoints != null)
            {
                Poly2 p = new Poly2();
                foreach (DXFStartEndPoints se in h.StartEndPoints)
                {
                    if (se.EdgeType != 1)
                        ec.Error("HATCH: unsupported edge type (other than line)");
                    p.AddLast(new LineSeg2(se.StartPoint, se.EndPoint));
                }
                p.HatchBrush.Type = BrushStyle.BrushType.SolidBrush;
                AddPoly(ec, p);
            }
        }

        public void OnInsert(EntityContext ec)
        {
            DXFInsert insert = (DXFInsert)ec.e;
            // A z scale other than 1 and row or column repeats are reported. The insert is still
            // placed once, with its transform.
            if (insert.Zscale != 1)
                ec.Error("z values not supported");
            if (insert.ColCount > 1 || insert.RowCount > 1)
                ec.Error("row and column replication not supported");

            // A block contour is built only on the first insert that finds none named the same in
            // contourSet.Blocks. Later inserts reuse it.
            Contour bc = contourSet.Blocks == null ? null : contourSet.Blocks.Find((Contour c) => { return c.Name == insert.Name; });
            if (bc == null)
            {
                DXFBlock blk = FindBlock(insert.Name);
                // A missing block definition is reported, and nothing is added for this insert.
                if (blk == null)
                {
                    ec.Error("block not found");
                    return;
                }
                bc = contourSet.CreateBlock(blk.Name);
                bc.Tag = blk;
                blk.Tag = bc;
                foreach (var e in blk.Entities)
                {
                    // The block's entities are sent with bc as their target, so they fill the
                    // block contour and not a layer contour. A nested INSERT repeats this process
                    // for its own block.
                    OnEntity(new EntityContext(ec.dxf, e, bc, blk.LayerName));
                }
            }

            // The insert itself becomes one Block segment in the insert's layer contour. It refers
            // to the shared block contour through the insert's transform.
            AddSeg(ec, new Block(bc, insert.Transform));
        }

        public void OnLine(EntityContext ec)
        {
            DXFLine a = (DXFLine)ec.e;
            AddLine(ec, (Vector2)a.StartPoint, (Vector2)a.EndPoint);
        }

        public void OnLWPolyline(EntityContext ec)
        {
            DXFLWPolyline p = (DXFLWPolyline)ec.e;
            // Flags 0 (open) and 1 (closed) are the only values accepted.
            if (p.Flags != 0
                    && p.Flags != 1)
                ec.Error("LWPOLYLINE flags value not supported");
            if (p.Elevation != 0)
                ec.Error("LWPOLYLINE elevation not supported");

            Poly2 poly = new Poly2();
            bool sameWidths = true;
            // Vertex i gives the segment from vertex i to vertex i+1. The last vertex joins vertex
            // 0 only when the polyline is closed; otherwise the loop stops there. So three open
            // points give two segments, and three closed points give three.
            for (int i = 0; i < p.LWPolyPoints.Length; i++)
            {
                DXFLWPolyPoint pv = p.LWPolyPoints[i];
                Vector2 end;
                if (i == p.LWPolyPoints.Length - 1)
                {
                    if (p.Closed)
                        end = p.LWPolyPoints[0].Vertex;
                    else
                    {
                        // An open polyline has no segment after its last vertex, so a bulge there
                        // has nothing to bend. It is reported and ignored.
                        if (pv.Bulge == 0)
                            break;
                        else
                        {
                            ec.Error("an unclosed LWPOLYLINE specifies a bulge with its last vector");
                            break;
                        }
                    }
                }
                else
                    end = p.LWPolyPoints[i + 1].Vertex;

                Seg2 s = LWPolySeg(pv.Vertex, end, pv.Bulge);
                // Per-segment widths are kept on each segment. A segment whose width differs from
                // the first vertex's start width clears sameWidths.
                if (pv.StartWidth != 0 || pv.EndWidth != 0)
                {
                    if (pv.EndWidth != pv.StartWidth)
                        ec.Error("LWPOLYLINE different start/end widths not supported");
                    s.LineWidth = (float)pv.StartWidth;
                    if (p.LWPolyPoints[0].StartWidth != pv.StartWidth)
                        sameWidths = false;
                }
                poly.AddLast(s);
            }
            // When every non-zero width matches the first vertex, that width is written back into
            // the entity's ConstantWidth. For example, widths 0.5 and 0.5 give 0.5. Widths 0.5 and
            // 0.3 leave ConstantWidth as it was read.
            if (sameWidths && p.LWPolyPoints[0].StartWidth != 0)
                p.ConstantWidth = p.LWPolyPoints[0].StartWidth;

            // A non-zero constant width makes the whole poly wide and drawn as a path.
            if (p.ConstantWidth != 0)
            {
                poly.LineWidth = (float)p.ConstantWidth;
                poly.RenderAsPath = true;
            }
            AddPoly(ec, poly);
        }

        /// <summary>
        /// A DXF bulge is the tangent of a quarter of the included angle, so 4·atan(bulge) gives
        /// that angle back. For example, bulge 1 gives 4·45° = 180°, a half circle. A negative
        /// bulge gives a negative angle.
        /// </summary>
        private static Seg2 LWPolySeg(Vector2 start, Vector2 end, double bulge)
        {
            if (bulge == 0)
                return new LineSeg2(start, end);
            else
                return new ArcSeg2(start, end, 4 * Math.Atan(bulge).RadToDeg());
        }

        public void OnMText(EntityContext ec)
        {
            DXFMText mtext = (DXFMText)ec.e;
            if (mtext.Width != 0)
                ec.Error("MTEXT: Width != 0");
            if (mtext.DrawingDirection != 1)
                ec.Error("MTEXT: DrawingDirection != 1");
            double ang = 0;
            // A non-zero X axis direction takes precedence over Rotation, and its 2D polar angle
            // becomes the text angle.
            if (!mtext.XaxisDirection.IsZero)
            {
                if (mtext.XaxisDirection.z != 0)
                    ec.Error("MTEXT: non-zero Z in XaxisDirection");
                ang = ((Vector2)mtext.XaxisDirection).PolarAngle;
            }
            else
            {
                ang = mtext.Rotation;
            }
            if (mtext.LineSpacingStyle != 1)
                ec.Error("MTEXT: LineSpacingStyle != 1");
            if (mtext.LineSpacingFactor != 1)
                ec.Error("MTEXT: LineSpacingFactor != 1");
            if (mtext.BackgroundFill != 0)
                ec.Error("MTEXT: BackgroundFill != 0");

            // AttachmentPoint is cast straight to TextPlacement, so the numeric values of the two
            // must line up.
            MText t = new MText((Vector2)mtext.InsertionPoint, mtext.InitialHeight, mtext.Text, ang, (TextPlacement)mtext.AttachmentPoint);
            AddSeg(ec, t);

        }

        public void OnPolyline(EntityContext ec)
        {
            DXFPolyline e = (DXFPolyline)ec.e;
            // Flags 0 (open) and 1 (closed) are the only values accepted. Mesh-related counts or
            // types are reported, but the vertices are still read as a plain polyline.
            if (e.Flags != 0 && e.Flags != 1)
                ec.Error("POLYLINE: unsupported flag");
            if (e.StartWidth != 0d || e.EndWidth != 0d)
            {
                if (e.EndWidth != e.StartWidth)
                    ec.Error("POLYLINE different start/end widths not supported");
            }
            if (e.PolyfaceMeshMVertexCount != 0
                || e.PolyfaceMeshNVertexCount != 0
                || e.SmoothSurfaceMDensity != 0
                || e.SmoothSurfaceNDensity != 0
                || e.CurvesAndSmoothSurfaceType != 0)
                ec.Error("POLYLINE: meshes not supported");            
            if (e.Vertexes != null)
            {
                // Walks the vertices the same way as OnLWPolyline. Each 3D vertex is reduced to 2D
                // by the cast.
                Poly2 poly = new Poly2();
                bool sameWidths = true;
                for (int i = 0; i < e.Vertexes.Count; i++)
                {
                    DXFVertex pv = e.Vertexes[i];
                    // Per-vertex widths are reported as unsupported, but the code below still
                    // applies them to the segments.
                    if (pv.StartWidth != 0)
                        ec.Error("start width not supported");
                    if (pv.EndWidth != 0)
                        ec.Error("end width not supported");
                    Vector2 end;
                    if (i == e.Vertexes.Count - 1)
                    {
                        if (e.Closed)
                            end = (Vector2)e.Vertexes[0].Vertex;
                        else
                        {
                            if (pv.Bulge == 0)
                                break;
                            else
                            {
                                ec.Error("an unclosed LWPOLYLINE specifies a bulge with its last vector");
                                break;
                            }
                        }
                    }
                    else
                        end = (Vector2)e.Vertexes[i + 1].Vertex;

                    Seg2 s = LWPolySeg((Vector2)pv.Vertex, end, pv.Bulge);
                    if (pv.StartWidth != 0 || pv.EndWidth != 0)
                    {
                        if (pv.EndWidth != pv.StartWidth)
                            ec.Error("POLYLINE different start/end widths not supported");
                        s.LineWidth = (float)pv.StartWidth;
                        if (e.Vertexes[0].StartWidth != pv.StartWidth)
                            sameWidths = false;
                    }
                    poly.AddLast(s);
                }
                // When all non-zero vertex widths match the first vertex, both entity widths are
                // overwritten with that value. A non-zero StartWidth then makes the whole poly
                // wide and drawn as a path.
                if (sameWidths && e.Vertexes[0].StartWidth != 0)
                    e.StartWidth = e.EndWidth = e.Vertexes[0].StartWidth;

                if (e.StartWidth != 0)
                {
                    poly.LineWidth = (float)e.StartWidth;
                    poly.RenderAsPath = true;
                }

                AddPoly(ec, poly);
            }
        }

        /// <summary>
        /// Values 0 to 15 cover every mix of the Bold, Italic, Underline and Strikeout bits. The
        /// first style the family supports is returned. For example, a bold-only family lacks
        /// Regular (0), so Bold (1) is returned.
        /// </summary>
        protected static FontStyle FindAvailableStyle(FontFamily family)
        {
            for (int i = 0; i < 16; i++)
            {
                if (family.IsStyleAvailable((FontStyle)i))
                    return (FontStyle)i;
            }
            return FontStyle.Regular;
        }

        public void OnText(EntityContext ec)
        {
            DXFText t = (DXFText)ec.e;
            FontFamily family = null;
            FontStyle style = FontStyle.Regular;
            // Left and baseline text is placed at the first alignment point. Every other
            // justification starts from the second point.
            Vector2 pos = (t.HorzJust == 0 && t.VertJust == 0) ? (Vector2)t.AlignPoint1 : (Vector2)t.AlignPoint2;
            // An X scale of 0 is written back into the entity as 1.
            if (t.XScale == 0)
                t.XScale = 1;

            string StyleName = t.StyleName;
            // A blank style name falls back to the STANDARD style.
            if (String.IsNullOrWhiteSpace(StyleName))
                StyleName = "STANDARD";

            DXFStyle dxfStyle = ec.dxf.FindStyle(StyleName);
            bool isShape = false;

            string filename = dxfStyle != null ? dxfStyle.PrimaryFontFileName : null;
            if (dxfStyle != null && !String.IsNullOrWhiteSpace(filename))
            {
                String ext = Path.GetExtension(filename).ToLower();
                if (ext == ".ttf" || ext == ".otf")
                {
                    try
                    {
                        using PrivateFontCollection font_collection = new PrivateFontCollection();
                        // The first family in the file is used. A FontFamily is then built from
                        // that family's name. Any exception while loading or building it is
                        // reported, and family stays null.
                        font_collection.AddFontFile(filename);
                        FontFamily fam = font_collection.Families[0];
                        style = FindAvailableStyle(fam);
                        family = new FontFamily(fam.Name);
                    }
                    catch
                    {
                        ec.Error("could not map font");
                    }
                }
                else if (ext == ".shx" || ext == ".otf")
                {
                    // Shape fonts are not mapped to a GDI font. The font file name is handed to
                    // VTextSeg2 instead.
                    isShape = true;
                }
            }
            if (family == null)
            {
                // Text that is not shape text and has no mapped font is drawn with the generic
                // sans-serif family.
                if (!isShape)
                    family = FontFamily.GenericSansSerif;
            }

            HorzAlignment hor = HorzAlignment.Left;
            switch (t.HorzJust)
            {
                case 0: // left
                    hor = HorzAlignment.Left;
                    break;
                case 1: // center
                    hor = HorzAlignment.Center;
                    break;
                case 2: // right
                    hor = HorzAlignment.Right;
                    break;
                // Value 5 centers the text on the midpoint between the two alignment points.
                case 5: // mid
                    pos = new Line2((Vector2)t.AlignPoint1, (Vector2)t.AlignPoint2).MidPoint;
                    hor = HorzAlignment.Center;
                    break;
                // An unsupported value is reported, and the text stays left aligned.
                default:
                    ec.Error("TEXT: unsupported horizontal justification value");
                    break;
            }

            VertAlignment vert = VertAlignment.Baseline;
            switch (t.VertJust)
            {
                // Bottom is drawn the same way as baseline.
                case 0: // baseline
                case 1: // bottom
                    vert = VertAlignment.Baseline;
                    break;
                case 2: // middle
                    vert = VertAlignment.Center;
                    break;
                case 3: //top
                    vert = VertAlignment.Cap;
                    break;
                default:
                    ec.Error("TEXT: unsupported vertical justification value");
                    break;
            }

            if (isShape)
            {
                VTextSeg2 sh = new VTextSeg2(pos, t.Height, t.XScale, t.TextString, t.Rotation, hor, vert, filename);
                AddSeg(ec, sh);
            }
            else
            {
                // The font is always made at 100 pixels. The DXF text height goes to TextSeg2 as a
                // separate argument.
                Font font = new Font(family, 100, style, GraphicsUnit.Pixel);
                TextSeg2 s = new TextSeg2(pos, t.Height, t.XScale, t.TextString, t.Rotation, hor, vert, font);
                AddSeg(ec, s);
            }


        }
        // Above: ENTITIES -------------------------------------------------------------

        public void AddLine(EntityContext ec, Vector2 start, Vector2 end)
        {
            AddSeg(ec, new LineSeg2(start, end));
        }

        public void AddArc(EntityContext ec, Vector2 center, double radius, double startAngle, double endAngle)
        {
            // A span within 5e-9 of 360 in either direction becomes a full circle. For example, 0
            // to 360 and 90 to -270 both do.
            if (Math2.FuzzyEQ(Math.Abs(endAngle - startAngle), 360, 5e-9))
                AddSeg(ec, new CircleSeg2(center, radius));
            else
                AddSeg(ec, new ArcSeg2(center, radius, startAngle, endAngle));
        }

        /// <summary>
        /// Appends a segment to the entity's target contour and copies the entity's color, pen,
        /// visibility and a two-way Tag link onto it.
        /// </summary>
        public void AddSeg(EntityContext ec, Seg2 seg)
        {
            // With a -Z extrusion, the entity's own X axis points the other way, so x is mirrored
            // before the segment is stored.
            if (ec.ExtrDirInvert)
                seg.Scale(new Vector2(-1, 1));             
            Contour contour = ec.LayerContour;
            contour.Add(seg);
            if (seg is TextSeg2)
                seg.BrushStyle.Type = BrushStyle.BrushType.SolidBrush;

            seg.Color = ec.Color;
            seg.PenStyle = ec.PenStyle;
            seg.Tag = ec.e;
            ec.e.Tag = seg;
            seg.Visible = ec.e.Visible;
        }

        /// <summary>
        /// Does for a whole poly what AddSeg does for a single segment, including the X mirror for
        /// a -Z extrusion.
        /// </summary>
        public void AddPoly(EntityContext ec, Poly2 poly)
        {
            if (ec.ExtrDirInvert)
                poly.Scale(new Vector2(-1, 1));
            Contour contour = ec.LayerContour;
            contour.AddLast(poly);

            poly.Color = ec.Color;
            poly.PenStyle = ec.PenStyle;
            poly.Tag = ec.e;
            ec.e.Tag = poly;
            poly.Visible = ec.e.Visible;
        }
    }
}
