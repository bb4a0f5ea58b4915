/*
 * Keeps values in insertion order in a list, while a hash table maps each key to that value's list
 * position, so items can be read by key or by index. Nothing is sorted, and entries are only
 * removed all at once, which keeps every stored position valid.
 */
using System;
using System.Collections;

namespace LORVETEC.Data
{
	internal class cSortedList : IDisposable
	{
		protected ArrayList m_oArrayList;
		protected Hashtable m_oHashIndex;

		public cSortedList()
		{
			m_oArrayList = new ArrayList();
			m_oHashIndex = new Hashtable();
		}

		public cSortedList(int capacity)
		{
			m_oArrayList = new ArrayList(capacity);
			m_oHashIndex = new Hashtable(capacity);
		}

		public void Dispose()
		{
			Clear();
		}

		public virtual void Clear()
		{
			m_oArrayList.Clear();
			m_oHashIndex.Clear();
		}

		public virtual void Add(object key, object value)
		{
			// The key is indexed first, so a duplicate key throws before its value is appended,
			// and the list and the index stay in step.
			m_oHashIndex.Add(key, m_oArrayList.Count);
			m_oArrayList.Add(value);
		}

		public virtual IEnumerator GetEnumerator()
		{
			return m_oArrayList.GetEnumerator();
		}

		public int Count
		{
			get
			{
				return m_oArrayList.Count;
			}
		}

		public virtual object this[object key]
		{
			get 
			{
				return m_oArrayList[IndexOfKey(key)];
			}
			set 
			{
				m_oArrayList[IndexOfKey(key)] = value;
			}
		}

		public virtual object this[int index]
		{
			get 
			{
				return m_oArrayList[index];
			}
			set 
			{
				m_oArrayList[index] = value;
			}
		}

		public virtual void SetByIndex(int index, object value)
		{
			m_oArrayList[index] = value;
		}

		public virtual object GetByIndex(int index)
		{
			return m_oArrayList[index];
		}

		public virtual object GetByKey(object key)
		{
			return m_oArrayList[IndexOfKey(key)];
		}

		public virtual int IndexOfKey(object key)
		{
			// A missing key yields null from the hash table, and unboxing null to int throws.
			return (int)m_oHashIndex[key];
		}

		public bool ContainsKey(object key)
		{
			return m_oHashIndex.ContainsKey(key);
		}
	}
}
