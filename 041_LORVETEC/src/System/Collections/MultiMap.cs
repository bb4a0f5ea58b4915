using System;
using System.Collections;
using System.Collections.Generic;

namespace System.Collections
{
	/// <summary>
	/// Multi map is a special class for allowing a map with multiple keys and
	/// values.
	/// </summary>
    [Serializable()]
	[System.Diagnostics.DebuggerDisplay("Count = {Count}")]
	internal class MultiMap
	{
		/// <summary>
		/// MultimapPair is a special helper class which links a key
		/// with a list of values.
		/// </summary>
		private class MultiMapPair
		{
			/// <summary>
			/// The key is stored alongside its list but lookups go through the hashtable.
			/// </summary>
			public object m_oKey;
			public ArrayList m_lElements = new ArrayList();

			public MultiMapPair(object key)
			{
				m_oKey = key;
			}

			/// <summary>
			/// This constructor stores a first value with the key; InsertElement uses only the
			/// key-only constructor.
			/// </summary>
			public MultiMapPair(object key, object inserter)
			{
				m_oKey = key;
				m_lElements.Add(inserter);
			}

		}

		Hashtable m_mMultimap = new Hashtable();

		public MultiMap()
		{
		}

		/// <summary>
		/// Insert the selected value which uses the key supplied.  Inserting 
		/// multiple values into the same key will cause multiple entries in 
		/// the accessor list.
		/// </summary>
		/// <param name="key">Key which can be supplied later to gain a list of values</param>
		/// <param name="inserter">Value which can be seen later if the correct key is supplied.</param>
		public void InsertElement(object key, object inserter)
		{
			// Uses the Hashtable indexer, which returns null for a missing key instead of
			// throwing; a null key throws.
			MultiMapPair mmPair = (MultiMapPair)m_mMultimap[key];
			if (mmPair == null)
			{
				mmPair = new MultiMapPair(key);
				m_mMultimap[key] = mmPair;
			}

			// Duplicate values under one key are kept, in the order they were inserted.
			mmPair.m_lElements.Add(inserter);
		}

		/// <summary>
		/// Gain the list of values which are to do with the supplied key.
		/// Returns null if not found.
		/// </summary>
		/// <param name="key">accessor key</param>
		/// <returns>List of values asscociated with key, null if not found.</returns>
		public ArrayList WithKey(object key)
		{
			ArrayList lRH = null;

			MultiMapPair mmPair = (MultiMapPair)m_mMultimap[key];
			if (mmPair != null)
			{
				// Returns the live inner list, so changes made by the caller go straight into the
				// map.
				lRH = mmPair.m_lElements;
			}
			return lRH;
		}

		/// <summary>
		/// Returns a list of keys which are supported by this multi map.
		/// </summary>
		/// <returns></returns>
		public ArrayList Keys()
		{
			// The keys are copied into a new list; their order follows the hashtable and is not
			// insertion order.
			return new ArrayList(m_mMultimap.Keys);
		}
	}
}
