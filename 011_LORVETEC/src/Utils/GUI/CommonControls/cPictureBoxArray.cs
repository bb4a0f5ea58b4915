#region Usings

using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

#endregion

namespace LORVETEC.Utils.GUI.CommonControls
{
	/// <summary>
	/// Extends PictureBox with array of images and especial relationship with 
	/// cEnumComboBox. This is useful to display related images with a enum.
	/// </summary>
	[DefaultProperty("Image")]
	public class cPictureBoxArray : PictureBox
	{
		/// <summary>
		/// Initializes a new instance of the cPictureBoxArray class.
		/// </summary>
		public cPictureBoxArray()
		{
		}

		/// <summary>
		/// Clean resources
		/// </summary>
		/// <param name="disposing">Indicates whether the instance is necessary to clean</param>
		protected override void Dispose(bool disposing)
		{
			// Setting this to null unhooks the combo handler, so the combo does not keep this
			// control alive or call it after disposal.
			EnumComboBox = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Default image
		/// </summary>
		[DefaultValue((string)null), Localizable(true)]
		public Image DefaultImage
		{
			get {return m_defaultImage; }
			set
			{
				m_defaultImage = value;
				RefreshDialog();
			}
		}

		/// <summary>
		/// Image to index
		/// </summary>
		[DefaultValue((string)null), Localizable(true)]
		public Image[] Images
		{
			get {return m_pImages; }
			set
			{
				m_pImages = value;
				RefreshDialog();
			}
		}

		/// <summary>
		/// Current index
		/// </summary>
		[DefaultValue(-1)]
		public long Index
		{
			get { return m_index; }
			set
			{
				m_index = value;
				RefreshDialog();
			}
		}

		/// <summary>
		/// Related cEnumComboBox
		/// Useful to connect a control of selection of a member of an enumeration
		/// with a member of the PictureBoxArray per correspondence of the indexes
		/// </summary>
		public cEnumComboBox EnumComboBox
		{
			get { return m_cbEnumComboBox; }
			set
			{	
				// Assigning the same combo again is ignored, so the handler is never attached
				// twice.
				if (m_cbEnumComboBox == value)
					return;

				// Deactivates the old connection
				if (m_cbEnumComboBox != null)
					m_cbEnumComboBox.SelectionChanged -= new EventHandler(OnComboSelectionChanged);

				m_cbEnumComboBox = value;

				// Estabilishes the new connection
				if (m_cbEnumComboBox != null)
					m_cbEnumComboBox.SelectionChanged += new EventHandler(OnComboSelectionChanged);
			}
		}

		//
		// PictureBoxArray methods
		//

		/// <summary>
		/// Refresh the component image from the current index, or from
		/// DefaultImage when the index is out of range.
		/// </summary>
		public void RefreshDialog()
		{
			Image oImage = m_defaultImage;

			// Any index outside 0..Length-1, or a null array, shows DefaultImage and resets Index
			// to -1. For example, Index 5 with 3 images reads back as -1.
			if (m_index >= 0 && m_pImages != null && m_index < m_pImages.Length)
			{
				// An element that is null gives an empty picture, not DefaultImage.
				oImage = m_pImages[m_index];
			}
			else
			{
				m_index = -1;
			}

			Image = oImage;
		}

		#region OnComboSelectionChanged event-handler

		/// <summary>
		/// Handles the event of change of the state of the associated control cEnumComboBox
		/// </summary>
		/// <param name="sender">Object reference</param>
		/// <param name="e">Reference to event information</param>
		private void OnComboSelectionChanged(object sender, EventArgs e)
		{
			cEnumComboBox oComboBox = sender as cEnumComboBox;
			if(oComboBox != null)
			{
				// The combo's value index maps position by position to the Images array, so both
				// must list entries in the same order.
				m_index = oComboBox.ValueIndex;
				RefreshDialog();
			}
		}

		#endregion

		#region Local variables

		private Image m_defaultImage;
		private Image[] m_pImages;
		private cEnumComboBox m_cbEnumComboBox;
		private long m_index = -1;

		#endregion
	}
}
