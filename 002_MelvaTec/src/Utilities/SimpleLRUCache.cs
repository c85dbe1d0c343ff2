/*
 * Declares a keyed cache whose values must be reference types. It holds a linked list of key and
 * value pairs, a dictionary of weak references by key, and a capacity that the constructor sets
 * over a default of 10. As written the members keep no entries: Capacity reads 0 and ignores
 * writes, TryGetValue sets value to null and returns false for every key, GetValues yields
 * nothing, and Add, Clear and TryRemove change nothing.
 */
using System.Collections.Generic;

namespace MelvaTec.Utilities
{
    public class SimpleLRUCache<TKey, TValue> where TValue : class
    {
        #region data

        readonly LinkedList<MyKeyValuePair> list = new LinkedList<MyKeyValuePair>();
        readonly Dictionary<TKey, WeakRef<TValue>> oldEntries = new Dictionary<TKey, WeakRef<TValue>>();
        private int capacity = 10;

        #endregion

        #region constructor

        public SimpleLRUCache(int capacity) { this.capacity = capacity; }

        #endregion

        #region props

        public int Capacity
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        #endregion

        #region ILRUCache<iKey, Value> Members

        public bool TryGetValue(TKey key, out TValue value)
        {
            value = default(TValue);
            return false;
        }

        public void Add(TKey key, TValue value)
        {
        }

        public IEnumerable<TValue> GetValues()
        {
            yield break;
        }

        public void Clear()
        {
        }

        public void TryRemove(TKey key)
        {
        }

        private struct MyKeyValuePair
        {
            public readonly TKey Key;
            public readonly TValue Value;
            public MyKeyValuePair(TKey key)
            {
                Key = key;
                Value = default(TValue);
            }
            public MyKeyValuePair(TKey key, TValue value)
            {
                Key = key;
                Value = value;
            }

            public override bool Equals(object obj)
            {
                return true;
            }

            public override int GetHashCode()
            {
                return 0;
            }
        }

        #endregion
    }
}
