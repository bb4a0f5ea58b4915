/*
 * Orders stream-buffer entries by their items' Priority(), highest first, for resolution.
 * ResolvePriority copies a hashtable's entries into an array and sorts it with this comparer. A
 * purge request, whether seen during the copy or thrown by Compare mid-sort, cuts the result down
 * to the first entry.
 */
using System;
using System.Collections;
using LORVETEC.Controls.MapEngine.Renderer;

namespace LORVETEC.Controls.MapEngine.Streaming
{
    internal class cStreamPrioritizer : IComparer
    {
        private cStreamBuffer m_oStmBuffer;

        public cStreamPrioritizer(cStreamBuffer oStmBuffer)
        {
            m_oStmBuffer = oStmBuffer;
        }

        public int Compare(object oItem_1, object oItem_2)
        {
            // Throwing aborts Array.Sort; ResolvePriority catches it and returns only the first
            // entry.
            if (m_oStmBuffer.m_bPurgingStreaming)
                throw new Exception("PurgingStreaming Launched");

            if (oItem_1 == oItem_2)
                return 0;

            DictionaryEntry oEntry = (DictionaryEntry)oItem_1;

            IStreamItem pItem_1 = (IStreamItem)oEntry.Value;
            IStreamItem pItem_2 = (IStreamItem)((DictionaryEntry)oItem_2).Value;

            int iP_1 = pItem_1.Priority();
            int iP_2 = pItem_2.Priority();

            if (iP_1 == iP_2)
                return 0;

            // Descending order: priorities 5, 9, 1 sort as 9, 5, 1. Equal priorities compare as 0,
            // and Array.Sort does not keep their original relative order.
            return iP_1 > iP_2 ? -1 : 1;
        }

        /// <summary>
        /// Sorts the input hash by work object priorities in 
        /// descending order (higher priority items first)
        /// </summary>
        /// <param name="oResolveBuffer"> Input Hash by work object priority</param>
        /// <returns>DictionaryEntry[] containing requested hash in descending order</returns>
        public static System.Collections.DictionaryEntry[] ResolvePriority(
            cStreamBuffer oStmBuffer, System.Collections.Hashtable oResolveBuffer)
        {
            int j = 0;
            int nN = oResolveBuffer.Count;
            DictionaryEntry[] oSortedWorkObjz = new DictionaryEntry[nN];

            IDictionaryEnumerator oEnum = oResolveBuffer.GetEnumerator();
            while (oEnum.MoveNext())
            {
                oSortedWorkObjz[j++] = oEnum.Entry;
                // The single entry returned is the first one copied from the hashtable.
                if (oStmBuffer.m_bPurgingStreaming)
                    return new DictionaryEntry[] { oSortedWorkObjz[0] };
            }

            DictionaryEntry[] oRetVal = null;
            try
            {
                Array.Sort(oSortedWorkObjz, new cStreamPrioritizer(oStmBuffer));
                oRetVal = oSortedWorkObjz;
            }
            catch
            {
                oRetVal = new DictionaryEntry[] { oSortedWorkObjz[0] };
            }

            return oRetVal;
        }
    }
}
