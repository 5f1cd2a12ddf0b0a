using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

using FMGeometry;

namespace FMContour {
	/// <summary>
	/// Reads a Windows metafile (with or without the Aldus placeable header) into one contour, named
	/// after the file, of its lines, polylines, polygons, rectangles and round ellipses, y pointing up.
	/// </summary>
	public static class WmfReader {
		/// <summary>The drawing records that cannot be shown, by function number.</summary>
		private static readonly Dictionary<int, string> unsupported = new Dictionary<int, string> {
			{ 0x0817, "Arc" }, { 0x081A, "Pie" }, { 0x0830, "Chord" }, { 0x0521, "TextOut" }, { 0x0A32, "ExtTextOut" },
			{ 0x0F43, "StretchDIB" }, { 0x0B41, "DIBStretchBlt" }, { 0x0940, "DIBBitBlt" }, { 0x0922, "BitBlt" },
			{ 0x0B23, "StretchBlt" }, { 0x0D33, "SetDIBitsToDevice" }, { 0x061C, "RoundRect" }, { 0x041F, "SetPixel" },
			{ 0x0419, "FloodFill" }, { 0x0548, "ExtFloodFill" }, { 0x061D, "PatBlt" }, { 0x0228, "FillRegion" },
			{ 0x0429, "FrameRegion" }, { 0x012B, "PaintRegion" }, { 0x012A, "InvertRegion" }, { 0x0626, "Escape" },
		};

		/// <summary>Record functions that create a GDI object in the first free slot of the object table.</summary>
		private static readonly int[] creators = { 0x02FA, 0x02FC, 0x02FB, 0x00F7, 0x01F9, 0x0142, 0x06FF };

		/// <summary>
		/// Logical coordinates become (x - orgX, orgY - y), each axis flipped again where the window
		/// extent is negative. Records it cannot show go to LoadErrors as "N: message" (N = record number).
		/// </summary>
		public static ContourSet Load(string fileName, double closeness) {
			byte[] b = File.ReadAllBytes(fileName);
			int pos = b.Length >= 22 && BitConverter.ToUInt32(b, 0) == 0x9AC6CDD7 ? 22 : 0;
			if (b.Length < pos + 18 || BitConverter.ToUInt16(b, pos) > 2 || BitConverter.ToUInt16(b, pos + 2) != 9) {
				throw new InvalidDataException("not a Windows metafile: " + fileName);
			}
			pos += 18;
			ContourSet cs = new ContourSet { Closeness = closeness, LoadErrors = new List<string>() };
			Contour c = new Contour { Name = Path.GetFileNameWithoutExtension(fileName), Closeness = closeness };
			List<object> objects = new List<object>();
			Color pen = DrawContext.NonColor;
			double ox = 0, oy = 0, sx = 1, sy = 1;
			Vector2 cur = Vector2.Zero;
			Poly2 line = null;
			Func<double, double, Vector2> P = (x, y) => new Vector2((x - ox) * sx, (oy - y) * sy);
			Func<IEnumerable<Vector2>, bool, Poly2> poly = (pts, close) => {
				Poly2 p = new Poly2 { Color = pen };
				List<Vector2> l = pts.ToList();
				if (close && l.Count > 2) {
					l.Add(l[0]);
				}
				for (int k = 1; k < l.Count; k++) {
					if (l[k] != l[k - 1]) {
						p.AddLast(new LineSeg2(l[k - 1], l[k]));
					}
				}
				if (p.Count > 0) {
					c.AddLast(p);
				}
				return p;
			};
			for (int n = 1; pos + 6 <= b.Length; n++) {
				int size = (int)BitConverter.ToUInt32(b, pos), fn = BitConverter.ToUInt16(b, pos + 4), a = pos + 6;
				if (fn == 0 || size < 3 || pos + 2L * size > b.Length) {
					break;
				}
				pos += 2 * size;
				Func<int, int> w = k => BitConverter.ToInt16(b, a + 2 * k);
				Func<int, Vector2> pt = k => P(w(k), w(k + 1));
				switch (fn) {
					case 0x020B: // SetWindowOrg (y, x)
						ox = w(1);
						oy = w(0);
						break;
					case 0x020C: // SetWindowExt (y, x)
						sx = w(1) < 0 ? -1 : 1;
						sy = w(0) < 0 ? -1 : 1;
						break;
					case 0x0214: // MoveTo (y, x)
						cur = P(w(1), w(0));
						line = null;
						break;
					case 0x0213: // LineTo (y, x)
						if (line == null || line.Contour == null) {
							line = poly(new[] { cur, P(w(1), w(0)) }, false);
						}
						else {
							line.AddLast(new LineSeg2(cur, P(w(1), w(0))));
						}
						cur = P(w(1), w(0));
						break;
					case 0x0325: // Polyline
					case 0x0324: // Polygon
						poly(Enumerable.Range(0, w(0)).Select(k => pt(1 + 2 * k)), fn == 0x0324);
						break;
					case 0x0538: { // PolyPolygon: count, point counts, points
						int k = 1 + w(0);
						for (int j = 0; j < w(0); j++) {
							int at = k, m = w(1 + j);
							poly(Enumerable.Range(0, m).Select(q => pt(at + 2 * q)), true);
							k += 2 * m;
						}
						break;
					}
					case 0x041B: // Rectangle (bottom, right, top, left)
						poly(new[] { P(w(3), w(2)), P(w(1), w(2)), P(w(1), w(0)), P(w(3), w(0)) }, true);
						break;
					case 0x0418: // Ellipse (bottom, right, top, left)
						if (Math.Abs(w(1) - w(3)) == Math.Abs(w(0) - w(2))) {
							c.Add(new CircleSeg2(P((w(1) + w(3)) / 2.0, (w(0) + w(2)) / 2.0), Math.Abs(w(1) - w(3)) / 2.0));
							c.Polys.Last.Color = pen;
						}
						else {
							cs.LoadErrors.Add(n + ": WMF Ellipse: non-circular ellipse not supported");
						}
						break;
					case 0x012D: // SelectObject
						if (w(0) >= 0 && w(0) < objects.Count && objects[w(0)] is Color) {
							pen = (Color)objects[w(0)];
							line = null;
						}
						break;
					case 0x01F0: // DeleteObject
						if (w(0) >= 0 && w(0) < objects.Count) {
							objects[w(0)] = null;
						}
						break;
					default:
						if (creators.Contains(fn)) {
							// CreatePenIndirect: style, width (x, y), COLORREF (r, g, b, 0)
							object o = fn == 0x02FA ? (object)Color.FromArgb(b[a + 6], b[a + 7], b[a + 8]) : fn;
							int free = objects.IndexOf(null);
							if (free < 0) {
								objects.Add(o);
							}
							else {
								objects[free] = o;
							}
						}
						else if (unsupported.ContainsKey(fn)) {
							cs.LoadErrors.Add(string.Format("{0}: WMF {1} not supported", n, unsupported[fn]));
						}
						break;
				}
			}
			if (c.Count > 0) {
				c.Coalesce();
				c.NestPolys();
				cs.AddLast(c);
			}
			return cs;
		}
	}
}
