using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

using FMGeometry;
using FMGraphics;
using FMXml;

namespace FMContour {
	/// <summary>
	/// A text drawn with the strokes of an SHX shape font: open polylines, never filled. The font's
	/// "above" height is the text height; each glyph starts where the one before left the pen.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class VTextSeg2 : TextSeg2 {
		public VTextSeg2() {
		}

		public VTextSeg2(Vector2 pos, double height, double xscale, string text, double rotation,
			HorzAlignment horz, VertAlignment vert, string shxFileName)
			: base(pos, height, xscale, text, rotation, horz, vert) {
			ShxFileName = shxFileName;
		}

		/// <summary>The SHX font file, as the DXF style gives it: relative to the working directory or absolute.</summary>
		[SerializableProperty]
		public string ShxFileName { get; set; }

		public override string ToString() {
			return string.Format("VTextSeg \"{0}\" at {1} ({2})", text, pos, ShxFileName);
		}

		protected override Seg2 OnClone() {
			return new VTextSeg2(pos, height, xscale, text, rotation, horz, vert, ShxFileName);
		}

		protected override bool CanFill {
			get { return false; }
		}

		/// <summary>The font, or null when the file cannot be read: the text is then not drawn.</summary>
		private ShxFont LoadFont() {
			try {
				return File.Exists(ShxFileName) ? ShxFont.Load(ShxFileName) : null;
			}
			catch (Exception) {
				return null;
			}
		}

		/// <summary>
		/// The strokes as open figures in text space (cap height 1, baseline y = 0), aligned on the
		/// ink's right edge as TextSeg2 aligns, then placed in the world.
		/// </summary>
		protected override GraphicsPath BuildPath() {
			GraphicsPath gp = new GraphicsPath();
			ShxFont font = LoadFont();
			if (font == null) {
				return gp;
			}
			double h = font.Height;
			float right = 0;
			Vector2 at = Vector2.Zero;
			foreach (char ch in Decode(text)) {
				Vector2 adv;
				List<List<Vector2>> strokes = font.Strokes(ch, out adv);
				if (strokes == null) {
					continue;
				}
				foreach (List<Vector2> l in strokes) {
					PointF[] pts = l.Select(p => new PointF((float)((p.x + at.x) / h), (float)((p.y + at.y) / h))).ToArray();
					gp.StartFigure();
					gp.AddLines(pts);
					right = Math.Max(right, pts.Max(p => p.X));
				}
				at += adv;
			}
			using (Matrix m = PlacementMatrix(new RectangleF(0, 0, right, 1))) {
				gp.Transform(m);
			}
			return gp;
		}

		/// <summary>
		/// Resolves the DXF codes %%d, %%p, %%c (degree, plus-minus, diameter), %%% and %%nnn;
		/// drops %%u, %%o (underline, overline) and other unknown ones.
		/// </summary>
		private static string Decode(string s) {
			return Regex.Replace(s ?? "", "%%(\\d{3}|.)", m => {
				string c = m.Groups[1].Value.ToLowerInvariant();
				return c.Length == 3 ? ((char)int.Parse(c)).ToString()
					: c == "d" ? "\u00B0" : c == "p" ? "\u00B1" : c == "c" ? "\u2300" : c == "%" ? "%" : "";
			});
		}
	}
}
