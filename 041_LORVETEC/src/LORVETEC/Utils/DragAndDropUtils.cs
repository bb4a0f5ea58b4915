/*
 * Extracts data from a drag-and-drop payload: one method scans every offered format for the first
 * value castable to the requested type, the other reads the dropped file paths. Both return null
 * for a null payload.
 */
using System.Windows.Forms;

namespace LORVETEC.Utils
{
    /// <summary>
    /// Common useful methods for application and plugin development.
    /// </summary>
    static class DragAndDropUtils
    {
        /// <summary>
        /// Liefert die DragDatenObjekte, welche DragEventArgs mitliefert.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="piData"></param>
        /// <returns></returns>
        public static T GetData<T>(IDataObject piData) where T : class
        {
            T oData;
            oData = null;

            if (piData != null)
            {
                string[] lFormats = piData.GetFormats();
                // Formats are tried in the order GetFormats returns them, so the first one whose
                // value casts to T wins.
                foreach (string sFormat in lFormats)
                {
                    oData = piData.GetData(sFormat) as T;
                    if (oData != null)
                    {
                        break;
                    }
                }
            }

            return oData;
        }

        public static string[] GetFiles(IDataObject piData)
        {
            string[] lFormat = null;

            if (piData != null)
            {
                // The as cast yields null when the payload is not a string array.
                lFormat = piData.GetData(DataFormats.FileDrop) as string[];
            }

            return lFormat;
        }
    }
}
