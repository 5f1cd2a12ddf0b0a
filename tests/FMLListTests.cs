/*
 * Checks the linked list whose nodes derive from LListNode and carry their own Next and Previous
 * links, so moving a node into another list takes it out of the first one.
 */
using System.Linq;
using FMLList;
using Xunit;

namespace Tests
{
    public class FMLListTests
    {
        private class N : LListNode<N> { public int v; public N(int v) { this.v = v; } }

        [Fact]
        public void ItemsRelinkWhenRemovedOrMoved()
        {
            N a = new N(1), b = new N(2), c = new N(3);
            LList<N> l = new LList<N>(new[] { a, b });
            l.AddFirst(c);
            Assert.Equal(new[] { 3, 1, 2 }, l.Select(n => n.v));
            // Removing the current node while enumerating is allowed and joins its neighbours c
            // and b.
            foreach (N n in l)
                if (n.v == 1) l.Remove(n);
            Assert.Same(b, c.Next);
            Assert.Same(c, b.Previous);
            LList<N> other = new LList<N>();
            // Adding b to another list removes it from l, leaving only c.
            other.AddLast(b);
            Assert.Equal(1, l.Count);
            Assert.Same(c, l.Last);
            Assert.False(l.Contains(b));
            Assert.Same(b, other.Find(n => n.v == 2));
        }
    }
}
