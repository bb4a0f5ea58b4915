namespace System.Collections.Generic
{
    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices;

    /// <summary>
    /// A special dictionary which can list its keys and values in the sequence they were added.
    /// </summary>
    [Serializable, ComVisible(false), DebuggerTypeProxy(typeof(CollectionDebugView<>)), DebuggerDisplay("Count = {Count}")]
    internal class DictionaryList<TKey, TValue> : IDictionary<TKey, TValue>, ICollection<KeyValuePair<TKey, TValue>>, IEnumerable<KeyValuePair<TKey, TValue>>, IEnumerable
    {
        /// <summary>
        /// Consturctor
        /// </summary>
        public DictionaryList()
        {
        }

        /// <summary>
        /// Copies a dictionary into a new one.
        /// </summary>
        /// <param name="oRef"></param>
        public DictionaryList(IDictionary<TKey, TValue> oRef)
        {
            // Copies in the source's enumeration order, and that order becomes the key order.
            foreach (KeyValuePair<TKey, TValue> kvp in oRef)
            {
                this.Add(kvp.Key, kvp.Value);
            }
        }

        /// <summary>
        /// m_mItems gives the lookups, and m_lKeys records each key once, in the order it was first
        /// added; the two must always hold the same keys.
        /// </summary>
        Dictionary<TKey, TValue> m_mItems = new Dictionary<TKey, TValue>();
        List<TKey> m_lKeys = new List<TKey>();

        /// <summary>
        /// Clears the dictionary
        /// </summary>
        public void Clear()
        {
            m_lKeys.Clear();
            m_mItems.Clear();
        }

        /// <summary>
        /// Makes list of keys in order which they were added
        /// into the dictionary.
        /// </summary>
        public IEnumerable<TKey> Keys
        {
            get
            {
                return m_lKeys;
            }
        }

        /// <summary>
        /// Makes list of values in order which their keys were added
        /// into the dictionary.
        /// </summary>
        public IEnumerable<TValue> Values
        {
            get
            {
                // A value lookup happens on each step, so changing the dictionary while this
                // enumerates breaks the enumeration.
                foreach (TKey oKey in m_lKeys)
                {
                    yield return m_mItems[oKey];
                }
            }
        }

        /// <summary>
        /// Add item into the dictionary.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void Add(TKey key, TValue value)
        {
            // The key is recorded first; on a duplicate key the list is unchanged, and
            // m_mItems.Add then throws ArgumentException.
            if (!m_mItems.ContainsKey(key))
            {
                m_lKeys.Add(key);
            }
            // A null key throws here, so nothing is added to either collection.
            m_mItems.Add(key, value);
        }

        /// <summary>
        /// Does this dictionary contain this key?
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool ContainsKey(TKey key)
        {
            return m_mItems.ContainsKey(key);
        }

        ICollection<TKey> System.Collections.Generic.IDictionary<TKey, TValue>.Keys
        {
            // Returns the live key list, so a caller that changes it through ICollection puts the
            // two stores out of step.
            get { return m_lKeys; }
        }

        ICollection<TValue> System.Collections.Generic.IDictionary<TKey, TValue>.Values
        {
            get 
            {
                // Builds a snapshot in key order; changes to the returned list have no effect on
                // the dictionary.
                List<TValue> vRH = new List<TValue>();
                foreach (TKey oKey in m_lKeys)
                {
                    vRH.Add(m_mItems[oKey]);
                }
                return vRH;
            }
        }

        /// <summary>
        /// Remove this key and its value.
        /// </summary>
        /// <param name="key">key being removed, and therefore any valud associated to it.</param>
        /// <returns>Return false is there is no key.</returns>
        public bool Remove(TKey key)
        {
            // List.Remove is a linear search, so removal costs O(n) in the number of keys.
            m_lKeys.Remove(key);
            return m_mItems.Remove(key);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return m_mItems.TryGetValue(key, out value);
        }

        public TValue this[TKey key]
        {
            get
            {
                return m_mItems[key];
            }
            set
            {
                // When the key is new it is added to the end of the order; assigning to an
                // existing key keeps its position.
                if (!m_mItems.ContainsKey(key))
                {
                    m_lKeys.Add(key);
                }
                m_mItems[key] = value;
            }
        }

        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
        {
            this.Add(item.Key, item.Value);
        }

        void ICollection<KeyValuePair<TKey, TValue>>.Clear()
        {
            this.Clear();
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
        {
            // Matches both the key and the value, using the default value comparer.
            return ((ICollection<KeyValuePair<TKey, TValue>>)m_mItems).Contains(item);
        }

        /// <summary>
        /// Copy orginal dictionary into another array.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">fired if array index or other issues rise.</exception>
        /// <param name="array">target array.</param>
        /// <param name="arrayIndex">target index.</param>
        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<TKey, TValue>>)m_mItems).CopyTo(array, arrayIndex);
            foreach (TKey oKey in m_lKeys)
            {
                array[arrayIndex++] = new KeyValuePair<TKey, TValue>(oKey, m_mItems[oKey]);
            }
        }

        /// <summary>
        /// The count comes from the dictionary, which matches m_lKeys only while the two stay in
        /// step.
        /// </summary>
        int ICollection<KeyValuePair<TKey, TValue>>.Count
        {
            get
            {
                return m_mItems.Count;
            }
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly
        {
            get { return ((ICollection<KeyValuePair<TKey, TValue>>)m_mItems).IsReadOnly; }
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            // The key is dropped from the order only when the key and the value both matched and
            // the dictionary removed the pair.
            bool bRH = ((ICollection<KeyValuePair<TKey, TValue>>)m_mItems).Remove(item);
            if (bRH)
            {
                m_lKeys.Remove(item.Key);
            }
            return bRH;
        }

        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
        {
            // Enumerates in insertion order, the same order CopyTo uses.
            foreach (TKey oKey in m_lKeys)
            {
                yield return new KeyValuePair<TKey, TValue>(oKey, m_mItems[oKey]);
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<KeyValuePair<TKey, TValue>>)this).GetEnumerator();
        }
    }
}
