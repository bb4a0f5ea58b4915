/*
 * Builds a scrollable list of editable rows inside a panel, one row per cProperty, each with a
 * check box showing the property name and an editor control chosen by the property's type.
 * Assigning Properties rebuilds every row and disposes the old controls. It keeps a row checked
 * when a previously checked property has the same name, ignoring case. Edits are written straight
 * into the cProperty objects that were passed in, and each edit raises the entry's ValueChanged,
 * which this control forwards to PropertyChanged. Reading Properties returns new cProperty objects
 * whose Value is null for unchecked rows.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	internal class cAttributesEditorControl : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Panel m_stPanel;

		/// <summary>
		/// Rows in the order of the array last assigned to Properties; null when nothing was
		/// assigned or the array was empty.
		/// </summary>
		private cAttributesEditorControl._cAttributesEditorEntry[] m_pEntries = null;

		public EventHandler PropertyChanged = null;

		private void InitializeComponent()
		{
			this.m_stPanel = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// m_stPanel
			// 
			this.m_stPanel.AutoScroll = true;
			this.m_stPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_stPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_stPanel.Location = new System.Drawing.Point(0, 0);
			this.m_stPanel.Name = "m_stPanel";
			this.m_stPanel.Size = new System.Drawing.Size(258, 244);
			this.m_stPanel.TabIndex = 0;
			// 
			// cAttributesEditorControl
			// 
			this.AutoScroll = true;
			this.Controls.Add(this.m_stPanel);
			this.Name = "cAttributesEditorControl";
			this.Size = new System.Drawing.Size(258, 244);
			this.ResumeLayout(false);
		}

		public cAttributesEditorControl()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Relays row events unchanged, so the sender seen by PropertyChanged is the row entry, not
		/// the editor control.
		/// </summary>
		private void OnValueChanged(object  sender, EventArgs e)
		{
			if(PropertyChanged != null)
			{
				PropertyChanged(sender, e);
			}
		}

		#region Properties
		public cProperty[] Properties
		{
			get
			{
				// Yields null rather than an empty array when there are no rows; for example, with
				// rows A checked and B unchecked, the result holds A's value and a null Value for
				// B.
				cProperty[] properties = null;

				if(m_pEntries != null && m_pEntries.Length > 0)
				{
					properties = new cProperty[m_pEntries.Length];

					for(int i=0; i<m_pEntries.Length; i++)
					{
						properties[i] = new cProperty(m_pEntries[i].Property);
						if(!m_pEntries[i].Selected)
						{
							properties[i].Value = null;
						}
					}
				}
				return properties;
			}
			set
			{
				//Save selected properties status.
				Hashtable htSelected = new Hashtable();
				
				if(m_pEntries != null)
				{
					foreach(_cAttributesEditorEntry entry in m_pEntries)
					{
						if(entry.Selected)
						{
							// Names are lowercased so that "Width" and "width" match; two checked
							// rows whose names differ only in case would make Add throw.
							htSelected.Add(entry.Property.Name.ToLower(), entry.Property);
						}
					}
				}
				
				m_pEntries=null;
				// The controls are copied out first because Clear empties the collection without
				// disposing the removed controls.
				Control[] oldControls = new Control[m_stPanel.Controls.Count];
				m_stPanel.Controls.CopyTo(oldControls, 0);
				m_stPanel.Controls.Clear();
				foreach(Control oldControl in oldControls)
				{
					oldControl.Dispose();
				}

				if(value != null && value.Length>0)
				{
					m_pEntries = new _cAttributesEditorEntry[value.Length];

					for(int i=0; i<value.Length; i++)
					{
						// Each new row places itself below the lowest existing control, so rows
						// stack in array order.
						_cAttributesEditorEntry entry = new _cAttributesEditorEntry(m_stPanel, value[i]);
						m_pEntries[i] = entry;

						if(htSelected.ContainsKey(entry.Property.Name.ToLower()))
						{
							// Checking the box enables the editor, and it raises the row's
							// ValueChanged before OnValueChanged is attached, so restoring a
							// selection does not fire PropertyChanged.
							entry.Selected = true;
						}
						
						entry.ValueChanged += new EventHandler(OnValueChanged);
					}
				}
			}
		}
		#endregion

		private class _cAttributesEditorEntry
		{
			private const int m_nControlsSeparation = 2;
			private const int m_nRowHeight = 20;
			private const int m_nLabelWidth = 100;
			private cProperty m_oProperty = null;
			private CheckBox m_chCheck = null;
			private TextBox m_edValue = null;
			private CheckBox m_chValue = null;
			private NumericUpDown m_nmValue = null;
			private Control m_editorControl = null;

			public EventHandler ValueChanged = null;

			public _cAttributesEditorEntry(Panel panel, cProperty oProperty)
			{
				m_oProperty = oProperty;
				// For example, on an empty panel y is 2 and the check box top is 4; the next row
				// sees a bottom of 24, so y is 26 and its top is 28.
				int y = GetPanelLowerControlY(panel) + m_nControlsSeparation;

				panel.SuspendLayout();

				m_chCheck = new CheckBox();
				panel.Controls.Add(m_chCheck);
				m_chCheck.Left = 4;
				m_chCheck.Top = y + 2;
				m_chCheck.Width = m_nLabelWidth;
				m_chCheck.Height = m_nRowHeight;
				m_chCheck.Text = m_oProperty.Name;

				switch(m_oProperty.Type)
				{
					case ePropertyTypes.String:
						m_edValue = new TextBox();
						m_edValue.Text = (m_oProperty.Value == null) ? string.Empty : m_oProperty.Value.ToString();
						m_edValue.TextChanged += new EventHandler(OnValueChanged);
						m_editorControl = m_edValue;
					break;
					case ePropertyTypes.Integer:
						m_nmValue = new NumericUpDown();
						// Integer editors span the full Int32 range with no decimals, so
						// converting back with ToInt32 cannot overflow.
						m_nmValue.Maximum = System.Convert.ToDecimal(Int32.MaxValue);
						m_nmValue.Minimum = System.Convert.ToDecimal(Int32.MinValue);
						m_nmValue.DecimalPlaces = 0;
						m_nmValue.TextAlign = HorizontalAlignment.Right;
						m_nmValue.Value = (m_oProperty.Value == null) ? 0 : System.Convert.ToInt32(m_oProperty.Value);
						m_nmValue.ValueChanged += new EventHandler(OnValueChanged);
						m_editorControl = m_nmValue;
					break;
					case ePropertyTypes.Double:
						m_nmValue = new NumericUpDown();
						// A stored double outside the decimal range makes Convert.ToDecimal throw
						// OverflowException.
						m_nmValue.Maximum = Decimal.MaxValue;
						m_nmValue.Minimum = Decimal.MinValue;
						m_nmValue.DecimalPlaces = 4;
						m_nmValue.TextAlign = HorizontalAlignment.Right;
						m_nmValue.Value = (m_oProperty.Value == null) ? 0 : System.Convert.ToDecimal(m_oProperty.Value);
						m_nmValue.ValueChanged += new EventHandler(OnValueChanged);
						m_editorControl = m_nmValue;
					break;
					case ePropertyTypes.Boolean:
						m_chValue = new CheckBox();
						m_chValue.Checked = (m_oProperty.Value == null) ? false : System.Convert.ToBoolean(m_oProperty.Value);
						m_chValue.CheckedChanged += new EventHandler(OnValueChanged);
						m_editorControl = m_chValue;
					break;
					default:
						m_edValue = new TextBox();
						// Any other type is shown and edited as text through cFieldDef's string
						// conversions.
						m_edValue.Text = (m_oProperty.Value == null) ? string.Empty : cFieldDef.ToStringValue(m_oProperty.Value);
						m_edValue.TextChanged += new EventHandler(OnValueChanged);
						m_editorControl = m_edValue;
					break;
				}
				if(m_editorControl != null)
				{
					panel.Controls.Add(m_editorControl);
					m_editorControl.Left = 104;
					m_editorControl.Top = m_chCheck.Top;
					m_editorControl.Width = panel.Width - m_editorControl.Left - 4;
					m_editorControl.Height = m_chCheck.Height;
					m_editorControl.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right);
					// A new CheckBox starts unchecked, so the editor starts disabled until the row
					// is selected.
					m_editorControl.Enabled = m_chCheck.Checked;

					m_chCheck.CheckedChanged += new EventHandler(m_chCheck_CheckedChanged);
				}

				panel.ResumeLayout(true);
			}

			private int GetPanelLowerControlY(Panel panel)
			{
				// Returns 0 for an empty panel; it measures editors as well as check boxes.
				int dist = 0;
				foreach(Control control in panel.Controls)
				{
					if(control.Bottom>dist)
					{
						dist = control.Bottom;
					}
				}
				return dist;
			}

			/// <summary>
			/// Toggling selection raises ValueChanged even though the property value is unchanged,
			/// so listeners can re-read Properties.
			/// </summary>
			private void m_chCheck_CheckedChanged(object sender, EventArgs e)
			{
				if(m_editorControl != null)
				{
					m_editorControl.Enabled = m_chCheck.Checked;

					if(ValueChanged != null)
					{
						ValueChanged(this, new EventArgs());
					}
				}
			}

			/// <summary>
			/// Copies the editor's current content back into the property using the same type
			/// switch as the constructor; for other types, the text is parsed by
			/// cFieldDef.ToPropertyValue.
			/// </summary>
			private void OnValueChanged(object sender,EventArgs e)
			{
				switch(m_oProperty.Type)
				{
					case ePropertyTypes.String:
						m_oProperty.Value = m_edValue.Text;
					break;
					case ePropertyTypes.Integer:
						m_oProperty.Value = System.Convert.ToInt32(m_nmValue.Value);
					break;
					case ePropertyTypes.Double:
						m_oProperty.Value = System.Convert.ToDouble(m_nmValue.Value);
					break;
					case ePropertyTypes.Boolean:
						m_oProperty.Value = m_chValue.Checked;
					break;
					default:
						m_oProperty.Value = cFieldDef.ToPropertyValue(m_oProperty.Type, m_edValue.Text);
					break;
				}
						
				if(ValueChanged != null)
				{
					ValueChanged(this, new EventArgs());
				}
			}

			#region Properties
			
			public cProperty Property
			{
				get
				{
					return m_oProperty;
				}
			}

			public bool Selected
			{
				get
				{
					return m_chCheck.Checked;
				}
				set
				{
					m_chCheck.Checked = value;
				}
			}

			#endregion
		}
	}
}
