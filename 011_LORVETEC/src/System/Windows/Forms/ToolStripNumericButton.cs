/*
 * Hosts a composite control in a tool strip: a panel holding a one-button tool strip, with a
 * NumericUpDown and an "Auto" check box docked to the right. Text, image, alignments, checked
 * state and Click are all forwarded to the inner button. Value converts between double and the
 * numeric control's decimal. OnLayout sizes the button's panel from the button height, and
 * SetBounds widens it up to the numeric control's left edge.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace System.Windows.Forms {
    class ToolStripNumericButton : ToolStripControlHost {

        private Panel m_oPanel;
        ToolStripButton m_oButton = new ToolStripButton();
        ToolStrip m_oToolStrip = new ToolStripEx();
        Panel m_oToolStripPanel = new Panel();
        NumericUpDown m_oNumeric = new NumericUpDown();
        CheckBox m_oAutoIncrement = new CheckBox();

        public ToolStripNumericButton()
            : base(new Panel()) {

            // The base constructor stores the new panel as Control, and the cast recovers it so
            // the child controls can be parented to it.
            m_oPanel = this.Control as Panel;

            m_oToolStrip.Parent = m_oToolStripPanel;
            m_oToolStrip.Dock = DockStyle.Fill;
            m_oToolStrip.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
            m_oToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            // With overflow off, the single button always stays on the strip and is never moved
            // into an overflow menu.
            m_oToolStrip.CanOverflow = false;
            m_oToolStrip.Margin = new Padding(0);
            m_oToolStrip.GripMargin = new Padding(0);
            m_oToolStrip.MinimumSize = new Size();
            m_oToolStrip.Items.Add(m_oButton);

            m_oToolStripPanel.Parent = m_oPanel;

            m_oNumeric.Parent = m_oPanel;
            m_oNumeric.Dock = DockStyle.Right;

            m_oAutoIncrement.Text = "Auto";
            m_oAutoIncrement.AutoSize = true;
            m_oAutoIncrement.Parent = m_oPanel;
            m_oAutoIncrement.Dock = DockStyle.Right;


        }

        public NumericUpDown NumericUpDown {
            get {
                return m_oNumeric;
            }
        }

        public CheckBox AutoIncrementCheck {
            get {
                return m_oAutoIncrement;
            }
        }

        public int NumericUpDownWidth {
            get {
                return m_oNumeric.Width;
            }
            set {
                m_oNumeric.Width = value;
            }
        }

        protected override void OnLayout(LayoutEventArgs e) {
            // Items[0] is m_oButton, the only item added in the constructor, so the panel ends up
            // one pixel taller than the button.
            m_oToolStripPanel.Height = m_oToolStrip.Items[0].Height + 1;
            base.OnLayout(e);
        }

        protected override void SetBounds(Rectangle bounds) {
            base.SetBounds(bounds);
            // Runs after the host is resized, so the panel fills the space from its own left edge
            // to wherever the right-docked numeric control now starts.
            m_oToolStripPanel.Width = m_oNumeric.Left - m_oToolStripPanel.Left;
            // Adds 10 pixels to the panel's current height; OnLayout recomputes the height from
            // the button.
            m_oToolStripPanel.Height += 10;
        }

        public bool Checked {
            get {
                return m_oButton.Checked;
            }
            set {
                m_oButton.Checked = value;
            }
        }

        /// <summary>
        /// Handlers attach to the inner button, so they fire only on button clicks, not on clicks
        /// in the numeric box or the check box.
        /// </summary>
        public event EventHandler Click {
            add {
                m_oButton.Click += value;
            }
            remove {
                m_oButton.Click -= value;
            }
        }

        public override string Text {
            get {
                return m_oButton.Text;
            }
            set {
                m_oButton.Text = value;
            }
        }

        public override Image Image {
            get {
                return m_oButton.Image;
            }
            set {
                m_oButton.Image = value;
            }
        }

        public ContentAlignment TextAlign {
            get {
                return this.m_oButton.TextAlign;
            }
            set {
                this.m_oButton.TextAlign = value;
            }
        }

        public ContentAlignment ImageAlign {
            get {
                return this.m_oButton.ImageAlign;
            }
            set {
                this.m_oButton.ImageAlign = value;
            }
        }

        public double Value {
            get {
                return Convert.ToDouble(m_oNumeric.Value);
            }
            set {
                // Setting 2.5 stores 2.5m; values outside the control's Minimum..Maximum are
                // rejected by NumericUpDown.
                m_oNumeric.Value = Convert.ToDecimal(value);
            }
        }

    }
}
