// Stand-in for the AdvancedInspector package's UDictionary<K,V>: a serializable dictionary kept as two lists
// (keys and values), so the engine's Instantiate deep-copies it like any [Serializable] class.
using System;
using System.Collections;
using System.Collections.Generic;

namespace AdvancedInspector
{
    /// <summary>
    /// A dictionary kept as two lists whose entries pair by index. Each lookup scans the keys in
    /// order with the default equality comparer, so every keyed call is linear in Count, and a null
    /// key throws from any keyed member. Enumeration yields pairs in insertion order, and Remove
    /// shifts later entries down.
    /// </summary>
    [Serializable]
    public class UDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        private List<TKey> keys = new List<TKey>();
        private List<TValue> values = new List<TValue>();

        public int Count { get { return keys.Count; } }

        public ICollection<TKey> Keys { get { return keys.AsReadOnly(); } }

        public ICollection<TValue> Values { get { return values.AsReadOnly(); } }

        public TValue this[TKey key]
        {
            get
            {
                int index = IndexOf(key);
                if (index < 0)
                {
                    throw new KeyNotFoundException("The key " + key + " is not in the dictionary.");
                }
                return values[index];
            }
            set
            {
                int index = IndexOf(key);
                if (index < 0)
                {
                    keys.Add(key);
                    values.Add(value);
                }
                else
                {
                    values[index] = value;
                }
            }
        }

        private int IndexOf(TKey key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            EqualityComparer<TKey> comparer = EqualityComparer<TKey>.Default;
            for (int i = 0; i < keys.Count; i++)
            {
                if (comparer.Equals(keys[i], key))
                {
                    return i;
                }
            }
            return -1;
        }

        public bool ContainsKey(TKey key)
        {
            return IndexOf(key) >= 0;
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            int index = IndexOf(key);
            value = index < 0 ? default(TValue) : values[index];
            return index >= 0;
        }

        public void Add(TKey key, TValue value)
        {
            if (IndexOf(key) >= 0)
            {
                throw new ArgumentException("The key " + key + " is already in the dictionary.");
            }
            keys.Add(key);
            values.Add(value);
        }

        public bool Remove(TKey key)
        {
            int index = IndexOf(key);
            if (index < 0)
            {
                return false;
            }
            keys.RemoveAt(index);
            values.RemoveAt(index);
            return true;
        }

        public void Clear()
        {
            keys.Clear();
            values.Clear();
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            for (int i = 0; i < keys.Count; i++)
            {
                yield return new KeyValuePair<TKey, TValue>(keys[i], values[i]);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
