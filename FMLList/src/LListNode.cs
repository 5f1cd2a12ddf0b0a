using System;
using System.ComponentModel;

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
        [Browsable(false)]
        public T Next { get { return next; } }
        /// <summary>The preceding item, null at the start.</summary>
        [Browsable(false)]
        public T Previous { get { return previous; } }
        /// <summary>The list that holds this item, null when none.</summary>
        [Browsable(false)]
        public LList<T> List { get { return list; } }
    }
}
