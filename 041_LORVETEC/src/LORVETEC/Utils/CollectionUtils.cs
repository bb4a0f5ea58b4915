using System;
using System.Collections;
using System.Collections.Generic;

namespace LORVETEC.Utils
{
    /// <summary>
    /// Common useful methods for application and plugin development.
    /// </summary>
    static class CollectionUtils
    {
        /// <summary>
        /// Klont eine Liste vom Typ T und gibt eine Kopie der Liste zurück.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lRef"></param>
        /// <returns></returns>
        public static List<T> CloneList<T>(List<T> lRef) where T : class, ICloneable
        {
            List<T> lTempList = new List<T>();
            // A null entry stays null in the copy, so the result has the same count and order as
            // the source.
            foreach (T oObj in lRef)
            {
                T oClone;
                oClone = null;
                if (oObj != null)
                {
                    oClone = oObj.Clone() as T;
                }
                lTempList.Add(oClone);
            }
            return lTempList;
        }

        /// <summary>
        /// Erzeugt eine typisierte Liste von einem nicht typisierte Liste, wobei die Objekte der nicht typisierten Liste keinem generischen Typ entsprechen müssen.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lRef"></param>
        /// <returns></returns>
        public static List<T> ConvertList<T>(IList lRef) where T : class
        {
            List<T> lTempList = new List<T>();
            foreach (object oObj in lRef)
            {
                // Elements that are not T, and nulls, are silently dropped, so the result can be
                // shorter than the source.
                T oTemp = oObj as T;
                if (oTemp != null)
                {
                    lTempList.Add(oTemp);
                }
            }
            return lTempList;
        }

        /// <summary>
        /// Fügt einer typisierte Liste Objekte von einer nicht typisierte Liste hinzu, 
        /// wobei die Objekte der nicht typisierten Liste keinem generischen Typ entsprechen müssen.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lRef"></param>
        /// <param name="lData"></param>
        /// <returns></returns>
        public static int AddRange<T>(IList<T> lRef, IEnumerable lData) where T : class
        {
            int nAddedDataCount = 0;
            foreach (object oObj in lData)
            {
                // Only the elements that are T are added; the return value counts those, not the
                // input size.
                T oTemp = oObj as T;
                if (oTemp != null)
                {
                    lRef.Add(oTemp);
                    nAddedDataCount++;
                }
            }
            return nAddedDataCount;
        }

        /// <summary>
        /// Liefert zu einem gegebenen Key den Wert in der übergeben Dictionary aus.
        /// </summary>
        /// <typeparam name="TK"></typeparam>
        /// <typeparam name="TV"></typeparam>
        /// <param name="mDictionary"></param>
        /// <param name="oKey"></param>
        /// <returns></returns>
        public static TV GetValue<TK, TV>(IDictionary<TK, TV> mDictionary, TK oKey) where TV : class
        {
            TV oValue;
            oValue = null;
            // A missing key yields null instead of throwing, so null is returned both for an
            // absent key and for a key stored with null.
            mDictionary.TryGetValue(oKey, out oValue);
            return oValue;
        }

        /// <summary>
        /// Liefert zu einem gegebenen Key den Wert in der übergeben Dictionary aus.
        /// </summary>
        /// <typeparam name="TK"></typeparam>
        /// <param name="mDictionary"></param>
        /// <param name="oKey"></param>
        /// <returns></returns>
        public static string GetValue<TK>(IDictionary<TK, string> mDictionary, TK oKey)
        {
            string sValue = null;
            mDictionary.TryGetValue(oKey, out sValue);
            return sValue;
        }

        /// <summary>
        /// Liefert zu einem gegebenen Key den String in der übergeben Dictionary aus.
        /// </summary>
        /// <param name="mDictionary"></param>
        /// <param name="oKey"></param>
        /// <returns></returns>
        public static string GetStringValue(IDictionary mDictionary, object oKey)
        {
            string sValue = "";
            try
            {
                // A missing key in Hashtable-like dictionaries gives null, which Convert.ToString
                // turns into ""; any exception is swallowed and also gives "".
                sValue = Convert.ToString(mDictionary[oKey]);
            }
            catch
            {
            }
            return sValue;
        }

        public static TV GetValueByIndex<TK, TV>(IDictionary<TK, TV> mDictionary, int index) where TV : class
        {
            TV oValue;
            oValue = null;

            IEnumerator<KeyValuePair<TK,TV>> oEnumerator = mDictionary.GetEnumerator();
            while (oEnumerator.MoveNext())
            {
                // The loop leaves the element at position index in enumeration order. An index
                // past the end returns the last value, and a negative index returns the first. An
                // empty dictionary gives null. Order is only as stable as the dictionary's own
                // enumeration.
                if (index < 0)
                {
                    break;
                }
                oValue = oEnumerator.Current.Value;
                index--;
            }
            return oValue;
        }

        public static TK GetKeyByIndex<TK, TV>(IDictionary<TK, TV> mDictionary, int index) where TK : class
        {
            TK oTemp;
            oTemp = null;

            IEnumerator<KeyValuePair<TK, TV>> oEnumerator = mDictionary.GetEnumerator();
            while (oEnumerator.MoveNext())
            {
                // Same positional rule as GetValueByIndex: an index past the end gives the last
                // key, and a negative index gives the first.
                if (index < 0)
                {
                    break;
                }
                oTemp = oEnumerator.Current.Key;
                index--;
            }
            return oTemp;
        }

        public static int? GetIntKeyByIndex<TV>(IDictionary<int, TV> mDictionary, int index)
        {
            int? oTemp;
            oTemp = null;

            IEnumerator<KeyValuePair<int, TV>> oEnumerator = mDictionary.GetEnumerator();
            while (oEnumerator.MoveNext())
            {
                // Null only for an empty dictionary; otherwise an out-of-range index clamps to the
                // first or last key.
                if (index < 0)
                {
                    break;
                }
                oTemp = oEnumerator.Current.Key;
                index--;
            }
            return oTemp;
        }

        /// <summary>
        /// Liefert den Index eines Keys einer angegeben Dictionary.
        /// </summary>
        /// <typeparam name="TK"></typeparam>
        /// <typeparam name="TV"></typeparam>
        /// <param name="mDictionary"></param>
        /// <param name="oKey"></param>
        /// <returns></returns>
        public static int GetKeyIndex<TK, TV>(IDictionary<TK, TV> mDictionary, TK oKey)
        {
            int nKeyIndex = -1;
            int nIndex = 0;
            foreach (TK oTempKey in mDictionary.Keys)
            {
                // oKey must not be null, since Equals is called on it.
                if (oKey.Equals(oTempKey))
                {
                    nKeyIndex = nIndex;
                    break;
                }
                nIndex++;
            }
            return nKeyIndex;
        }

        /// <summary>
        /// Liefert den Index eines Values einer angegeben Dictionary.
        /// </summary>
        /// <typeparam name="TK"></typeparam>
        /// <typeparam name="TV"></typeparam>
        /// <param name="mDictionary"></param>
        /// <param name="oValue"></param>
        /// <returns></returns>
        public static int GetValueIndex<TK, TV>(IDictionary<TK, TV> mDictionary, TV oValue)
        {
            int nValueIndex = -1;
            int nIndex = 0;
            foreach (KeyValuePair<TK, TV> oPair in mDictionary)
            {
                // The first matching value in enumeration order wins; duplicates later in the
                // order are never reported.
                if (object.Equals(oPair.Value, oValue))
                {
                    nValueIndex = nIndex;
                    break;
                }
                nIndex++;
            }
            return nValueIndex;
        }

        public static T GetValueByIndex<T>(IEnumerable<T> piEnumerable, int index)
        {
            T oValue;
            oValue = default(T);

            IEnumerator<T> oEnumerator = piEnumerable.GetEnumerator();
            while (oEnumerator.MoveNext())
            {
                // Positional lookup as above: the end clamps to the last element, and an empty
                // sequence gives default(T).
                if (index < 0)
                {
                    break;
                }
                oValue = oEnumerator.Current;
                index--;
            }
            return oValue;
        }
    }
}
