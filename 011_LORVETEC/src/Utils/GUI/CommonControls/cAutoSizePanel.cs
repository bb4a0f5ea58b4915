/*
 * Keeps a panel exactly as tall as its lowest child and can stretch its parent's client area to
 * match. Each added child is docked to the top, and a top-docked spacer panel is created with it,
 * tagged with that child and tracked in m_lPaddings. Removing the child removes its spacer. Bounds
 * changes, layout passes and the ResizeParentBottom setter all lead to FitToContents, which sets
 * Height from CalculateHeight. Collapsible group boxes in radio-button mode are linked so that
 * checking one unchecks the others and raises CheckedChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace LORVETEC.Utils.GUI.CommonControls
{
    [DefaultEvent("CheckedChanged")]
    public partial class cAutoSizePanel : Panel
    {
        /// <summary>
        /// Spacer panels, one per real child, each with its Tag set to that child; this list is how
        /// spacers are told apart from real children.
        /// </summary>
        private List<Panel> m_lPaddings = new List<Panel>();

        public cAutoSizePanel()
        {
            InitializeComponent();
        }

        #region Properties

        [DefaultValue(false)]
        public bool ResizeParentBottom
        {
            get { return m_bResizeParentBottom; }
            set
            {
                m_bResizeParentBottom = value;
                // Refit at once so the parent is resized under the new setting without waiting for
                // a layout pass.
                FitToContents();
            }
        }

        [DefaultValue(0)]
        public int VerticalPadding
        {
            get { return m_nVerticalPadding; }
            set
            {
                m_nVerticalPadding = value;
                // Only spacers that already exist are resized here; spacers made later take the
                // value when OnControlAdded creates them.
                foreach (Panel p in m_lPaddings)
                    p.Height = m_nVerticalPadding;
            }
        }

        #endregion

        #region Events

        public event EventHandler CheckedChanged;

        #endregion

        #region Overrides

        /// <summary>
        /// The getter always reports true while the setter forces the base AutoSize off; height is
        /// driven by SetBoundsCore and FitToContents instead.
        /// </summary>
        [DefaultValue(true)]
        public new bool AutoSize
        {
            get { return true; }
            set { base.AutoSize = false; }
        }

        [DefaultValue(DockStyle.None)]
        public new DockStyle Dock
        {
            get { return base.Dock; }
            set
            {
                // Docking to Bottom turns parent resizing off; docking elsewhere later does not
                // turn it back on.
                if (value == DockStyle.Bottom)
                    m_bResizeParentBottom = false;
                base.Dock = value;
            }
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // The requested height is ignored; e.g. a request of 300 with the lowest child bottom
            // at 120 gives 120 (140 in design mode).
            height = CalculateHeight();
            base.SetBoundsCore(x, y, width, height, specified);
            FitToContents();
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            // Spacers are added through this same override, so the Contains check stops each
            // spacer from getting a spacer of its own.
            if (!(e.Control is Panel && m_lPaddings.Contains((Panel)e.Control)))
            {
                Panel padding = new Panel();
                padding.Height = m_nVerticalPadding;
                padding.Dock = DockStyle.Top;
                padding.Tag = e.Control;
                m_lPaddings.Add(padding);
                padding.Parent = this;

                base.OnControlAdded(e);

                e.Control.Dock = DockStyle.Top;

                cCollapsableGroupBox colbox = e.Control as cCollapsableGroupBox;
                if (colbox != null)
                {
                    colbox.CheckedChanged += new EventHandler(OnCheckedChanged);
                    if (colbox.Mode == cCollapsableGroupBox.eMode.RadioButton)
                        OnCheckedChanged(colbox, null);
                }
            }
            else
            {
                base.OnControlAdded(e);
            }
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            if (!(e.Control is Panel && m_lPaddings.Contains((Panel)e.Control)))
            {
                // Matches the spacer by its Tag reference; if none is found, only the base
                // handling runs.
                Panel padding = m_lPaddings.Find(delegate(Panel p) { return p.Tag == e.Control; });
                if (padding != null)
                {
                    Controls.Remove(padding);
                    m_lPaddings.Remove(padding);
                }
            }
            base.OnControlRemoved(e);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            FitToContents();
        }

        #endregion

        #region Handlers

        protected void OnCheckedChanged(object sender, EventArgs e)
        {
            cCollapsableGroupBox colbox = (cCollapsableGroupBox)sender;
            if (colbox.Mode == cCollapsableGroupBox.eMode.RadioButton && colbox.Checked)
            {
                // Every other radio-mode box is unchecked. CheckedChanged is raised only when a
                // radio-mode box becomes checked, never on uncheck.
                foreach (Control c in Controls)
                {
                    cCollapsableGroupBox rcolbox = c as cCollapsableGroupBox;
                    if (rcolbox != null && rcolbox.Mode == cCollapsableGroupBox.eMode.RadioButton
                        && !rcolbox.Equals(sender))
                        rcolbox.Checked = false;
                }

                if (CheckedChanged != null)
                    CheckedChanged(sender, e);
            }
        }

        #endregion

        #region Fields

        private bool m_bResizeParentBottom;
        private int m_nVerticalPadding;

        #endregion

        #region Common Code

        private int CalculateHeight()
        {
            // Despite its name, this holds the largest Bottom among the children; with no children
            // it stays 0, or 20 in design mode.
            int maxWidth = 0;
            foreach (Control c in Controls)
            {
                if (c.Bottom > maxWidth)
                    maxWidth = c.Bottom;
            }

            if (DesignMode)
            {
                maxWidth += 20;
            }
            return maxWidth;
        }

        private void FitToContents()
        {
            Control parent = Parent;
            if (parent != null)
            {
                // Climb to the top-level control; if it is a minimized form, skip resizing
                // entirely.
                while (parent.Parent != null)
                    parent = parent.Parent;
                Form parentForm = parent as Form;
                if (parentForm != null && parentForm.WindowState == FormWindowState.Minimized)
                    return;
            }

            Height = CalculateHeight();

            if (m_bResizeParentBottom)
            {
                Control parentc = Parent;
                if (parentc != null)
                {
                    Size newsize = parentc.ClientSize;
                    // For example, a Bottom of 200 and a parent bottom padding of 10 give a parent
                    // client height of 210.
                    newsize.Height = Bottom + Parent.Padding.Bottom;
                    Parent.ClientSize = newsize;
                }
            }
        }

        #endregion
    }
}
