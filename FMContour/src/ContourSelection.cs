/*
 * Holds the selected objects as a list. Add and Remove build new selections instead of changing
 * this one, and Remove gives null when nothing is left, so null stands for an empty selection.
 * DescendPathEnumerator climbs the owner links from the first item.
 */
using System.Collections.Generic;
using System.Linq;

using FMGraphicView;

namespace FMContour {
    /// <summary>
    /// The selected elements of a ContourSet: contours, polys, segments or vertices.
    /// </summary>
    public class ContourSelection : ISelection {
        public ContourSelection(object o) {
            Items = new List<object> { o };
        }

        internal ContourSelection(IEnumerable<object> items) {
            Items = items.ToList();
        }

        public List<object> Items { get; private set; }

        /// <summary>
        /// The path from the top down to the first item: its Contour, Poly2, Seg2 and Vertex, as far
        /// as they apply.
        /// </summary>
        public IEnumerable<object> DescendPathEnumerator() {
            // Items are pushed leaf first, so the stack enumerates top-down. For a selected vertex
            // this gives Contour, Poly2, Seg2, Vertex; for a poly, Contour then Poly2; for an
            // empty Items, nothing.
            Stack<object> path = new Stack<object>();
            object o = Items.FirstOrDefault();
            if (o is Vertex) {
                path.Push(o);
                o = ((Vertex)o).Seg;
            }
            if (o is Seg2) {
                path.Push(o);
                o = ((Seg2)o).Poly;
            }
            if (o is Poly2) {
                path.Push(o);
                o = ((Poly2)o).Contour;
            }
            if (o is Contour) {
                path.Push(o);
            }
            return path;
        }

        public bool Contains(object o) {
            return Items.Contains(o);
        }

        public bool Contains(ISelection s) {
            ContourSelection cs = s as ContourSelection;
            // True only when every item of s is also here; a selection of another type never
            // counts.
            return cs != null && cs.Items.All(Items.Contains);
        }

        public ISelection Add(ISelection s) {
            ContourSelection cs = s as ContourSelection;
            // Union keeps this selection's items first and drops duplicates.
            return cs == null ? this : new ContourSelection(Items.Union(cs.Items));
        }

        public ISelection Remove(ISelection s) {
            ContourSelection cs = s as ContourSelection;
            if (cs == null) {
                return this;
            }
            List<object> left = Items.Where(o => !cs.Items.Contains(o)).ToList();
            return left.Count == 0 ? null : new ContourSelection(left);
        }

        public override string ToString() {
            return string.Join(", ", Items);
        }
    }
}
