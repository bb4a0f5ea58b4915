/*
 * Shows a modal box where the user picks a coordinate type and enters X and Y values. Callers set
 * the X, Y, Type and EnableTypeChange properties, then call ShowDialog, which copies them into the
 * controls and refreshes the labels; pressing OK copies the edited values back into the
 * properties. RefreshDialog is shared by the constructor, both ShowDialog overloads, the OK
 * handler and the combo's selection change.
 */
using System;
using System.Windows.Forms;
using LORVETEC.Utils.GUI.CommonControls;

namespace LORVETEC.Utils.GUI.CommonDialogs
{
    public partial class cCoordinateInputBox : Form
    {
        private cCoordinateBox.eType m_type = cCoordinateBox.eType.UTM;
        private double m_x = 0;
        private double m_y = 0;
        private bool m_bEnableTypeChange = true;

        #region Constructors
        public cCoordinateInputBox()
        {
            InitializeComponent();
            m_cbType.EnumType = typeof(LORVETEC.Utils.GUI.CommonControls.cCoordinateBox.eType);
            m_nX.Value = X;
            m_nY.Value = Y;
            m_cbType.Value = (int)Type;
            RefreshDialog();
        }

        #endregion

        #region Properties
        public double X { get { return m_x; } set { m_x = value; } }                    
        public double Y { get { return m_y; } set { m_y = value; } }                   
        public cCoordinateBox.eType Type { get { return m_type; } set { m_type = value; } }
        public bool EnableTypeChange { get { return m_bEnableTypeChange; } set { m_bEnableTypeChange = value; } }

        #endregion

        #region Public methods
        /// <summary>
        /// These hide rather than override Form.ShowDialog, so a call through a Form-typed
        /// reference skips loading the properties into the controls.
        /// </summary>
        public DialogResult ShowDialog()
        {
            m_nX.Value = X;
            m_nY.Value = Y;
            m_cbType.Value = (int)Type;
            RefreshDialog();
            return base.ShowDialog();
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            m_nX.Value = X;
            m_nY.Value = Y;
            m_cbType.Value = (int)Type;
            RefreshDialog();
            return base.ShowDialog(owner);
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Only OK writes back into X, Y and Type; Cancel leaves them at the values loaded before
        /// showing.
        /// </summary>
        private void m_btOk_Click(object sender, EventArgs e)
        {
            X = m_nX.Value;
            Y = m_nY.Value;
            RefreshDialog();
            Type = (cCoordinateBox.eType)m_cbType.Value;
        }
        private void m_btCancel_Click(object sender, EventArgs e)
        {
        }

        private void m_cbtype_SelectionChanged(object sender, EventArgs e)
        {
            RefreshDialog();
        }
        #endregion

        private void RefreshDialog()
        {
            // The combo's current selection, not the Type property, decides the boxes' type and
            // the labels, so a choice not yet confirmed with OK is reflected.
            cCoordinateBox.eType type = (cCoordinateBox.eType)m_cbType.Value;
            m_nX.Type = type;
            m_nY.Type = type;
            if (type == cCoordinateBox.eType.UTM )
            {
                m_stXLabel.Text = "X :";
                m_stYLabel.Text = "Y :"; ;
            }
            else
            {
                m_stXLabel.Text = LORVETEC.Data.ResourceHelper.GetString("Longitude") + " :";
                m_stYLabel.Text = LORVETEC.Data.ResourceHelper.GetString("Latitude") + " :"; ;
            }
            // Re-applied on each refresh, so a change to EnableTypeChange shows at the next
            // ShowDialog.
            m_cbType.Enabled = EnableTypeChange;
        }
    }
}
