using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using FMGeometry;

namespace FMContour {
	/// <summary>
	/// An AutoCAD SHX shape font ("shapes 1.0" or "unifont 1.0"), parsed once and cached by full path.
	/// Its glyphs come out as pen-down polylines in font units; arcs are tessellated.
	/// </summary>
	public class ShxFont {
		private static readonly Dictionary<string, ShxFont> cache = new Dictionary<string, ShxFont>();
		private readonly Dictionary<int, byte[]> shapes = new Dictionary<int, byte[]>();
		private double height = -1;

		public string Name { get; private set; }
		public bool IsUnifont { get; private set; }
		/// <summary>Font units above the baseline (0 when the font does not say).</summary>
		public double Above { get; private set; }
		public double Below { get; private set; }
		public IEnumerable<int> Codes { get { return shapes.Keys.OrderBy(k => k); } }

		/// <summary>Above, or the tallest glyph when the font gives no Above.</summary>
		public double Height {
			get {
				if (height < 0) {
					Vector2 adv;
					height = Above > 0 ? Above : Codes.Select(c => Strokes(c, out adv)).SelectMany(s => s)
						.SelectMany(l => l).Select(p => p.y).DefaultIfEmpty(1).Max();
					if (height <= 0) {
						height = 1;
					}
				}
				return height;
			}
		}

		public static ShxFont Load(string fileName) {
			string full = Path.GetFullPath(fileName);
			lock (cache) {
				ShxFont f;
				if (!cache.TryGetValue(full, out f)) {
					f = new ShxFont(File.ReadAllBytes(full));
					cache[full] = f;
				}
				return f;
			}
		}

		private ShxFont(byte[] b) {
			int h = Array.IndexOf(b, (byte)0x1A, 0, Math.Min(b.Length, 40));
			string sig = h < 0 ? "" : Encoding.ASCII.GetString(b, 0, h).Trim();
			BinaryReader r = new BinaryReader(new MemoryStream(b, h + 1, b.Length - h - 1));
			if (sig == "AutoCAD-86 shapes 1.0") {
				r.ReadUInt16();
				r.ReadUInt16();
				int n = r.ReadUInt16();
				var index = Enumerable.Range(0, n).Select(i => new[] { r.ReadUInt16(), r.ReadUInt16() }).ToList();
				foreach (ushort[] e in index) {
					Add(e[0], r.ReadBytes(e[1]));
				}
				byte[] info;
				if (shapes.TryGetValue(0, out info) && shapes.Remove(0) && info.Length >= 2) {
					Above = info[0];
					Below = info[1];
				}
			}
			else if (sig == "AutoCAD-86 unifont 1.0") {
				IsUnifont = true;
				r.ReadUInt32();
				Add(0, r.ReadBytes(r.ReadUInt16()));
				Above = shapes[0][0];
				Below = shapes[0][1];
				shapes.Remove(0);
				while (r.BaseStream.Length - r.BaseStream.Position >= 4) {
					int code = r.ReadUInt16();
					Add(code, r.ReadBytes(r.ReadUInt16()));
				}
			}
			else {
				throw new InvalidDataException("not an SHX shapes 1.0 or unifont 1.0 font");
			}
		}

		/// <summary>Keeps the shape bytes after the zero-terminated name; shape 0 names the font.</summary>
		private void Add(int code, byte[] def) {
			int z = Array.IndexOf(def, (byte)0);
			if (z < 0) {
				throw new InvalidDataException("SHX shape without name");
			}
			if (code == 0) {
				Name = Encoding.ASCII.GetString(def, 0, z);
			}
			shapes[code] = def.Skip(z + 1).ToArray();
		}

		/// <summary>
		/// The pen-down polylines of a glyph in font units and its advance (the final pen position);
		/// null when the font has no such glyph. °, ± and ⌀ fall back to shapes 127..129.
		/// </summary>
		public List<List<Vector2>> Strokes(int code, out Vector2 advance) {
			advance = Vector2.Zero;
			int alt = Array.IndexOf(new[] { 0xB0, 0xB1, 0x2300 }, code);
			if (!shapes.ContainsKey(code) && alt >= 0) {
				code = 127 + alt;
			}
			if (!shapes.ContainsKey(code)) {
				return null;
			}
			Plotter p = new Plotter();
			Run(code, p, 0);
			advance = p.Pos;
			return p.Strokes;
		}

		/// <summary>The plotter state while a shape runs.</summary>
		private class Plotter {
			public Vector2 Pos;
			public bool Down = true;
			public double Scale = 1;
			public Stack<Vector2> Stack = new Stack<Vector2>();
			public List<List<Vector2>> Strokes = new List<List<Vector2>>();
			public List<Vector2> Cur;

			public void To(Vector2 p) {
				if (Down) {
					if (Cur == null) {
						Strokes.Add(Cur = new List<Vector2> { Pos });
					}
					Cur.Add(p);
				}
				Pos = p;
			}

			/// <summary>Arc about c from angle a0 through sweep degrees (positive = counter-clockwise).</summary>
			public void Arc(Vector2 c, double r, double a0, double sweep) {
				int n = Math.Max(2, (int)Math.Ceiling(Math.Abs(sweep) / 7.5));
				for (int i = 1; i <= n; i++) {
					double a = (a0 + sweep * i / n) * Math.PI / 180;
					To(c + new Vector2(Math.Cos(a), Math.Sin(a)) * r);
				}
			}

			/// <summary>The arc of radius r that starts at the pen, at angle a0 on its circle.</summary>
			public void ArcFrom(double r, double a0, double sweep) {
				double a = a0 * Math.PI / 180;
				Arc(Pos - new Vector2(Math.Cos(a), Math.Sin(a)) * r, r, a0, sweep);
			}

			/// <summary>To Pos + d along a bulge of b/127 (tan of a quarter of the included angle).</summary>
			public void Bulge(Vector2 d, int b) {
				if (b == 0 || d.IsZero) {
					To(Pos + d);
					return;
				}
				double t = 4 * Math.Atan(b / 127.0), r = d.Length / 2 / Math.Sin(t / 2);
				Vector2 c = Pos + d / 2 + d.Perp.Normal * (d.Length / 2 / Math.Tan(t / 2));
				Vector2 s = Pos - c;
				Arc(c, Math.Abs(r), Math.Atan2(s.y, s.x) * 180 / Math.PI, t * 180 / Math.PI);
			}
		}

		private static readonly double[] dirX = { 1, 1, 1, .5, 0, -.5, -1, -1, -1, -1, -1, -.5, 0, .5, 1, 1 };

		private static Vector2 Dir(int d) {
			return new Vector2(dirX[d], dirX[(d + 12) % 16]);
		}

		/// <summary>Runs a shape's bytes; after 0x0E the next command is read but not done (text is horizontal).</summary>
		private void Run(int code, Plotter p, int depth) {
			byte[] b;
			if (depth > 8 || !shapes.TryGetValue(code, out b)) {
				return;
			}
			int i = 0;
			Func<int> u = () => i < b.Length ? b[i++] : 0;
			Func<int> s = () => (sbyte)u();
			bool skip = false;
			for (int op = u(); op != 0; op = u()) {
				bool run = !skip;
				skip = false;
				if (op >= 0x10) {
					if (run) {
						p.To(p.Pos + Dir(op & 15) * ((op >> 4) * p.Scale));
					}
					continue;
				}
				switch (op) {
					case 1: case 2:
						if (run) {
							p.Down = op == 1;
							p.Cur = null;
						}
						break;
					case 3: case 4: {
						int n = u();
						if (run && n != 0) {
							p.Scale = op == 3 ? p.Scale / n : p.Scale * n;
						}
						break;
					}
					case 5:
						if (run) {
							p.Stack.Push(p.Pos);
						}
						break;
					case 6:
						if (run && p.Stack.Count > 0) {
							p.Pos = p.Stack.Pop();
							p.Cur = null;
						}
						break;
					case 7: {
						int n = IsUnifont ? u() << 8 | u() : u();
						if (run) {
							Run(n, p, depth + 1);
						}
						break;
					}
					case 8: case 9:
						for (;;) {
							Vector2 d = new Vector2(s(), s());
							if (op == 9 && d.IsZero) {
								break;
							}
							if (run) {
								p.To(p.Pos + d * p.Scale);
							}
							if (op == 8) {
								break;
							}
						}
						break;
					case 10: {
						double r = u() * p.Scale;
						int sc = u(), so = sc >> 4 & 7, n = (sc & 7) == 0 ? 8 : sc & 7;
						if (run) {
							p.ArcFrom(r, so * 45, (sc & 0x80) != 0 ? -n * 45 : n * 45);
						}
						break;
					}
					case 11: {
						double a0 = u() * 45 / 256.0, a1 = u() * 45 / 256.0, r = (u() << 8 | u()) * p.Scale;
						int sc = u(), so = sc >> 4 & 7, n = (sc & 7) == 0 ? 8 : sc & 7;
						bool cw = (sc & 0x80) != 0;
						double sa = so * 45 + a0, ea = (so + (cw ? 1 - n : n - 1)) * 45 + a1;
						double sweep = ((cw ? sa - ea : ea - sa) % 360 + 360) % 360;
						if (run) {
							p.ArcFrom(r, sa, cw ? -sweep : sweep);
						}
						break;
					}
					case 12: case 13:
						for (;;) {
							Vector2 d = new Vector2(s(), s());
							if (op == 13 && d.IsZero) {
								break;
							}
							int bulge = s();
							if (run) {
								p.Bulge(d * p.Scale, bulge);
							}
							if (op == 12) {
								break;
							}
						}
						break;
					case 14:
						skip = true;
						break;
				}
			}
		}

		/// <summary>One contour per glyph with strokes, named by its character, laid side by side in font units.</summary>
		public ContourSet ToContourSet(double closeness) {
			ContourSet cs = new ContourSet { Closeness = closeness };
			double x = 0;
			foreach (int code in Codes) {
				Vector2 adv;
				List<List<Vector2>> strokes = Strokes(code, out adv);
				Contour c = new Contour { Name = ((char)code).ToString(), Closeness = closeness };
				double right = adv.x;
				foreach (List<Vector2> l in strokes) {
					Poly2 poly = new Poly2();
					for (int k = 1; k < l.Count; k++) {
						poly.AddLast(new LineSeg2(l[k - 1] + new Vector2(x, 0), l[k] + new Vector2(x, 0)));
						right = Math.Max(right, l[k].x);
					}
					if (poly.Count > 0) {
						c.AddLast(poly);
					}
				}
				if (c.Count > 0) {
					cs.AddLast(c);
				}
				x += Math.Max(right, 0) + Height / 4;
			}
			return cs;
		}
	}
}
