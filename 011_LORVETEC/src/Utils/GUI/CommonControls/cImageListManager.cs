using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace LORVETEC.Utils.GUI.CommonControls
{
    /// <summary>
    /// Control class supplying a general image list with indexed images.
    /// </summary>
    [DefaultProperty("ImageList"), ToolboxItemFilter("System.Windows.Forms")]
    public class cImageListManager : System.ComponentModel.Component
    {
        #region Members
        private ImageList m_ilImageList = new ImageList();
        private Dictionary<Image, int> m_mCustomImages = new Dictionary<Image, int>();
        #endregion

        #region Constructors
        public cImageListManager()
            : base()
        {

        }
        #endregion

        #region Properties
        /// <summary>
        /// Get or set the current imagelist.
        /// </summary>
        public ImageList ImageList
        {
            get { return m_ilImageList; }
            // Cached indexes belonged to the old list, so they are dropped. Images already in the
            // new list get no cache entry, and new images are placed after them.
            set { m_ilImageList = value; m_mCustomImages.Clear(); }
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Operator redirecting all calls to the underlying imagelist.
        /// </summary>
        /// <param name="oRef">The object instance to refer to.</param>
        /// <returns>The underlying imagelist.</returns>
        public static implicit operator ImageList(cImageListManager oRef)
        {
            // A null manager throws NullReferenceException here instead of converting to null.
            return oRef.m_ilImageList;
        }

        /// <summary>
        /// Get the index of a given image in the image list. If the image is not found,
        /// the image is inserted only once.
        /// </summary>
        /// <param name="oImage">The image to get the index for.</param>
        /// <returns>The index of the given image.</returns>
        public int GetImageIndex(Image oImage)
        {
            //look it up...
            int iResult = 0;
            // Images are matched by reference, so a separate but identical Image object gets its
            // own slot. The new index is the list's count before adding, e.g. 3 existing images
            // give index 3. A null image throws ArgumentNullException.
            if (!m_mCustomImages.TryGetValue(oImage, out iResult))
            {
                //assign index...
                iResult = m_ilImageList.Images.Count;
                //remember index...
                m_mCustomImages[oImage] = iResult;
                //add item to the list...
                m_ilImageList.Images.Add(oImage);
            }

            //done...
            return iResult;
        }

        /// <summary>
        /// Clear all images.
        /// </summary>
        public void Clear()
        {
            m_ilImageList.Images.Clear();
            // Both are cleared together so indexes restart at 0 and no cached index points past
            // the emptied list.
            m_mCustomImages.Clear();
        }
        #endregion
    }
}
