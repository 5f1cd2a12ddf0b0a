using System;
using System.Collections;
using System.Collections.Generic;

namespace FMLList
{
    /// <summary>
    /// Doubly linked list whose items are their own nodes; an item belongs to one list at a time.
    /// </summary>
    [Serializable]
    public class LList<T> : IEnumerable<T> where T : LListNode<T>
    {
        public T First { get; private set; }
        public T Last { get; private set; }
        public int Count { get; private set; }

        public LList() { }

        public LList(IEnumerable<T> items)
        {
            foreach (T item in items)
                AddLast(item);
        }

        /// <summary>
        /// Links item before node; a null node appends. The item leaves any list it was in; before itself it stays.
        /// </summary>
        public void AddBefore(T node, T item)
        {
            if (item == node)
                return;
            if (item.list != null)
                item.list.Remove(item);
            T prev = node == null ? Last : node.previous;
            item.previous = prev;
            item.next = node;
            if (prev != null) prev.next = item; else First = item;
            if (node != null) node.previous = item; else Last = item;
            item.list = this;
            Count++;
        }

        public void AddFirst(T item) { AddBefore(First, item); }
        public void AddLast(T item) { AddBefore(null, item); }

        public bool Remove(T item)
        {
            if (item == null || item.list != this)
                return false;
            if (item.previous != null) item.previous.next = item.next; else First = item.next;
            if (item.next != null) item.next.previous = item.previous; else Last = item.previous;
            item.list = null;
            item.next = item.previous = null;
            Count--;
            return true;
        }

        public void Clear()
        {
            while (First != null)
                Remove(First);
        }

        public T Find(Predicate<T> match)
        {
            foreach (T item in this)
                if (match(item))
                    return item;
            return null;
        }

        public bool Contains(T item) { return item != null && item.list == this; }

        public T this[int index]
        {
            get
            {
                T item = First;
                while (item != null && index-- > 0)
                    item = item.next;
                if (item == null)
                    throw new ArgumentOutOfRangeException("index");
                return item;
            }
        }

        /// <summary>
        /// The next item is fetched before the current one is handed out, so the current one may be removed.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            T item = First;
            while (item != null)
            {
                T next = item.next;
                yield return item;
                item = next;
            }
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
