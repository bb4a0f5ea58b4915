/*
 * Keeps an ordered list of bookmarks and the index of the current one, where -1 means none is
 * selected. The list is a plain array that is replaced by a freshly copied array on every add or
 * remove. Adding selects the new bookmark, while removing or clearing leaves none selected.
 */
namespace LORVETEC.Controls.MapEngine.Extensions
{
    internal class cDocumentBookmarks
    {
        #region Public

        public cBookmark[] m_pBookmarks;
        public int m_nCurrentBookmarkIndex = -1;

        #endregion

        public cDocumentBookmarks()
        {
            m_pBookmarks = new cBookmark[0];
            m_nCurrentBookmarkIndex = -1;
        }

        /// <summary>
        /// Returns null for any index outside 0..Length-1, including -1, so the current index can
        /// be passed in directly when nothing is selected.
        /// </summary>
        public cBookmark GetBookmark(int index)
        {
            if (index >= 0 && index < m_pBookmarks.Length)
                return m_pBookmarks[index];
            return null;
        }

        public void AddBookmark(cBookmark bookmark)
        {
            cBookmark[] tmpArray = new cBookmark[m_pBookmarks.Length + 1];

            for (int i = 0; i < m_pBookmarks.Length; i++)
                tmpArray[i] = m_pBookmarks[i];
            tmpArray[m_pBookmarks.Length] = bookmark;
            m_pBookmarks = tmpArray;

            // Example: adding to a list of 2 gives an array of length 3, and the new bookmark at
            // index 2 becomes current.
            m_nCurrentBookmarkIndex = m_pBookmarks.Length - 1;
        }

        public void RemoveBookmark(int index)
        {
            if (index >= 0 && index < m_pBookmarks.Length)
            {
                int n = m_pBookmarks.Length - 1;
                cBookmark[] tmpArray = new cBookmark[n];

                if (n > 0)
                {
                    int m = 0;
                    for (int i = 0; i < m_pBookmarks.Length; i++)
                    {
                        if (i != index)
                        {
                            tmpArray[m] = m_pBookmarks[i];
                            m++;
                        }
                    }
                }
                m_pBookmarks = tmpArray;

            }
            // The selection is cleared even when the index was out of range and nothing was
            // removed.
            m_nCurrentBookmarkIndex = -1;
        }

        public void RemoveAllBookmarks()
        {
            m_pBookmarks = new cBookmark[0];
            m_nCurrentBookmarkIndex = -1;
        }
    }
}
