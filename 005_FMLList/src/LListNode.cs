using System;

namespace FMLList
{
    /// <summary>
    /// Base of an item of an intrusive LList: the item itself carries its links.
    /// </summary>
    [Serializable]
    public class LListNode<T> where T : LListNode<T>
    {
        [NonSerialized]
        internal LList<T> list;
        [NonSerialized]
        internal T next, previous;

        /// <summary>The following item, null at the end.</summary>
        public T Next { get { return next; } }
        /// <summary>The preceding item, null at the start.</summary>
        public T Previous { get { return previous; } }
        /// <summary>The list that holds this item, null when none.</summary>
        public LList<T> List { get { return list; } }
    }
}
