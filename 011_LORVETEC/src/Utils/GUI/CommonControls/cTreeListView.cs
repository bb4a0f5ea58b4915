/*
 * Shows a tree whose nodes have two columns: the node text on the left and, on the right, the
 * value held in a node's Tag when it is a cTreeListViewItemValue. Pressing the mouse on a node
 * selects it and calls RefreshGUI, which hides every editor and then, for an editable value in a
 * focused tree, chooses one editor by the value's type and lays it over the value column. The
 * editors' change handlers write into that value object and set a changed flag. When the editor
 * loses focus it is hidden and handed back to this control, and NodeValueChanged is raised if the
 * flag was set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using SP.Windows;

using LORVETEC.Utils;
using LORVETEC.Utils.GUI.Base;


namespace LORVETEC.Utils.GUI.CommonControls
{
	public class cTreeListView : cUserControEx
	{
		#region TreeView Extended Class

		/// <summary>
		/// Raises OnScroll after the base handler, so the tree has already scrolled when a handler
		/// runs.
		/// </summary>
		internal class cCustomTreeView : TreeView
		{
			private const int WM_HSCROLL = 0x0114;
			private const int WM_VSCROLL = 0x0115;

			protected override void WndProc(ref Message m)
			{
				// Intercept WM_VSCROLL/WM_HSCROLL messages
				base.WndProc(ref m);

				if (m.Msg == WM_VSCROLL || m.Msg == WM_HSCROLL)
				{
					if (OnScroll != null)
					{
						OnScroll(this, new EventArgs());
					}
				}
			}

			public event EventHandler OnScroll;
		}

		#endregion

		#region TreeListView Functions

		public cTreeListView()
		{
			InitializeComponent();

			this.RefreshGUI();

			// The header stays hidden, but its section widths still set the column bounds used for
			// drawing, hit testing and placing editors.
			m_hdColumnsHeader.Visible = false;
		}

		public event TreeViewEventHandler NodeValueChanged;

		public TreeView TreeView
		{
			get
			{ return m_tvTree; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		MergableProperty(false), Localizable(true)]
		public TreeNodeCollection Nodes
		{
			get
			{ return m_tvTree.Nodes; }
		}

		public string GetColumnText(int columnIndex)
		{ return m_hdColumnsHeader.Sections[columnIndex].Text; }

		public void SetColumnText(int columnIndex, string text)
		{ m_hdColumnsHeader.Sections[columnIndex].Text = text; }

		public int GetColumnWidth(int columnIndex)
		{ return m_hdColumnsHeader.Sections[columnIndex].Width; }

		public void SetColumnWidth(int columnIndex, int width)
		{
			m_hdColumnsHeader.Sections[columnIndex].Width = width;
			Invalidate();
		}

		#region Handlers

		private void header1_AfterSectionTrack(object sender, HeaderSectionWidthEventArgs ea)
		{
			m_tvTree.Invalidate();
		}

		private void m_hdColumnsHeader_BeforeSectionTrack(object sender, HeaderSectionWidthConformableEventArgs ea)
		{
			m_tvTree.Focus();
		}

		/// <summary>
		/// The item column's width is reduced by the node's indent so that every value starts at
		/// the same X. With m_clItems at 131 and a node at X 40, the text gets 91 pixels and the
		/// value starts at 131. An indent past the column clamps the width to 1.
		/// </summary>
		private void m_tvTree_DrawNode(object sender, DrawTreeNodeEventArgs e)
		{
			int	ItemsWidth = m_clItems.Width - e.Bounds.X;
			if (ItemsWidth < 0)
			{ ItemsWidth = 1; }
			int	ValuesWidth = m_clValues.Width;

			Rectangle r = e.Bounds;
			RectangleF itemBounds = new RectangleF(r.X, e.Bounds.Y, ItemsWidth, e.Bounds.Height);
			RectangleF valueBounds = new RectangleF(itemBounds.Right, itemBounds.Y, ValuesWidth, itemBounds.Height);
			StringFormat format = new StringFormat(StringFormatFlags.LineLimit);

			format.Trimming = StringTrimming.EllipsisCharacter;

			e.Graphics.DrawString(e.Node.Text, SystemFonts.DefaultFont, SystemBrushes.WindowText, itemBounds, format);

			// Only a cTreeListViewItemValue tag gets its value drawn, in gray when it is
			// read-only.
			if (e.Node.Tag != null)
			{
				if (e.Node.Tag is cTreeListViewItemValue)
				{
					string				str = e.Node.Tag.ToString();
					cTreeListViewItemValue		nprops = (cTreeListViewItemValue)e.Node.Tag;
					Brush				textBrush = SystemBrushes.WindowText;
		
					if (nprops.ReadOnly)
					{ textBrush = SystemBrushes.GrayText; }

					e.Graphics.DrawString(str, SystemFonts.DefaultFont, textBrush, valueBounds, format);
				}
			}
		}

		/// <summary>
		/// Moving to another node while an editor is open focuses the tree, which fires the
		/// editor's Leave and closes the edit.
		/// </summary>
		private void m_tvTree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (m_oCurrentNode != m_tvTree.SelectedNode)
			{ if (m_activeControl != null) m_tvTree.Focus(); }
		}

		/// <summary>
		/// A node is picked only on its label, image or the area right of the label, and only
		/// inside the two columns. Otherwise the selection is cleared. Capture is held until
		/// MouseUp, whose release makes MouseCaptureChanged focus the editor that RefreshGUI shows
		/// here.
		/// </summary>
		private void m_tvTree_MouseDown(object sender, MouseEventArgs e)
		{
			TreeViewHitTestInfo	info;
			TreeNode		newNode = null;

			info = m_tvTree.HitTest(e.Location);

			if (info != null)
			{
				if (	info.Location == TreeViewHitTestLocations.Label ||
					info.Location == TreeViewHitTestLocations.RightOfLabel ||
					info.Location == TreeViewHitTestLocations.Image)
				{
					if (e.Location.X <= m_clItems.Width + m_clValues.Width)
					{ newNode = info.Node; }
				}
			}

			m_tvTree.SelectedNode = newNode;
			m_tvTree.Capture = true;

			this.RefreshGUI();
		}

		private void m_tvTree_MouseUp(object sender, MouseEventArgs e)
		{ m_tvTree.Capture = false; }

		/// <summary>
		/// BeginInvoke postpones the editor's Focus until the current mouse message has been
		/// handled.
		/// </summary>
		private void m_tvTree_MouseCaptureChanged(object sender, EventArgs e)
		{
			if (!m_tvTree.Capture)
			{
				if (m_activeControl != null)
				{
					m_activeControl.BeginInvoke(new FocusDelegate(m_activeControl.Focus));
				}
			}
		}

		/// <summary>
		/// Shared Leave handler for all five editors. RefreshGUI moves an editor to the parent, so
		/// here it is moved back. The event is raised with m_oCurrentNode before the flag is reset.
		/// </summary>
		private void m_activeControl_Leave(object sender, EventArgs e)
		{
			((Control)sender).Visible = false;
			((Control)sender).Parent = this;
			m_activeControl = null;

			if (m_bCurrentNodeValueChanged && NodeValueChanged != null)
			{ NodeValueChanged(this, new TreeViewEventArgs(m_oCurrentNode)); }

			m_bCurrentNodeValueChanged = false;
		}

		private void m_edValue_TextChanged(object sender, EventArgs e)
		{
			if (m_currentNodeFormat != null)
			{
				m_currentNodeFormat.Value = m_edValue.Text;
				m_bCurrentNodeValueChanged = true;
			}
		}
		
		private void m_cbEnumValue_SelectionChanged(object sender, EventArgs e)
		{
			if (m_currentNodeFormat != null)
			{
				// The combo text must be a member name of EnumType for Enum.Parse to succeed.
				m_currentNodeFormat.Value = Enum.Parse(m_cbEnumValue.EnumType, m_cbEnumValue.Text);
				m_bCurrentNodeValueChanged = true;
			}

			m_tvTree.Focus();
		}

		private void m_chValue_CheckedChanged(object sender, EventArgs e)
		{
			if (m_currentNodeFormat != null)
			{
				m_currentNodeFormat.Value = m_chValue.Checked;
				// The check box caption follows the value object's own text.
				m_chValue.Text = m_currentNodeFormat.ToString();
				m_bCurrentNodeValueChanged = true;
			}

			m_tvTree.Focus();
		}

		private void m_nValue_ValueChanged(object sender, EventArgs e)
		{
			// The value is written only while the edited value is still an int.
			if (m_currentNodeFormat != null && m_currentNodeFormat.Value is int)
			{
				m_currentNodeFormat.Value = Convert.ToInt32(m_nValue.Value);
				m_bCurrentNodeValueChanged = true;
			}
		}

		private void m_cbValue_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_currentNodeFormat != null)
			{ m_currentNodeFormat.Value = m_cbValue.Text; ;
				m_bCurrentNodeValueChanged = true;
			}
			
			m_tvTree.Focus();
		}

		/// <summary>
		/// KeyDown handler for all five editors. Return focuses the tree, which ends the edit
		/// through Leave.
		/// </summary>
		private void m_edValue_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{ m_tvTree.Focus(); }
		}

		private void m_tvTree_AfterExpand(object sender, TreeViewEventArgs e)
		{
			Invalidate(true);
		}

		/// <summary>
		/// The empty body means this control paints nothing of its own; the child controls paint
		/// themselves.
		/// </summary>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
		}

		#endregion

		/// <summary>
		/// First clears all edit state, so the handlers that fire while an editor is being loaded
		/// below find m_currentNodeFormat null and do not change the value.
		/// </summary>
		private void RefreshGUI()
		{
			m_bCurrentNodeValueChanged = false;
			m_oCurrentNode = null;

			m_currentNodeFormat = null;
			m_activeControl = null;

			m_edValue.Visible = false;
			m_cbEnumValue.Visible = false;
			m_chValue.Visible = false;
			m_nValue.Visible = false;
			m_cbValue.Visible = false;

			TreeNode	node = m_tvTree.SelectedNode;

			if (node != null)
			{
				if (m_tvTree.Focused)
				{
					if (node.Tag is cTreeListViewItemValue)
					{
						// The node bounds go from tree client to screen to this control's client
						// coordinates, so X lines up with the header column widths.
						Rectangle	clientBounds = RectangleToClient(m_tvTree.RectangleToScreen(node.Bounds));
						int		ItemsWidth = m_clItems.Width - clientBounds.X;
						if (ItemsWidth < 0)
						{ ItemsWidth = 1; }
						int		ValuesWidth = m_clValues.Width;

						cTreeListViewItemValue		nprops = (cTreeListViewItemValue)node.Tag;

						if (!nprops.ReadOnly)
						{
							Rectangle	itemBounds = new Rectangle(clientBounds.X, clientBounds.Y, ItemsWidth, clientBounds.Height);
							Rectangle	valueBounds = new Rectangle(itemBounds.Right, itemBounds.Y, ValuesWidth, itemBounds.Height);

							if (nprops.Value is string)
							{
								if (nprops.StringList == null || nprops.StringList.Length == 0)
								{
									m_edValue.Text = (string)nprops.Value;
									m_activeControl = m_edValue;
								}
								else
								{
									// If the value is absent from StringList, index 0 stays
									// selected, and the value is replaced by the first entry and
									// marked changed. With duplicate entries, the last match wins.
									int	stringIndex = 0;

									m_cbValue.Items.Clear();

									foreach (string str in nprops.StringList)
									{
										if (str == (string)nprops.Value) stringIndex = m_cbValue.Items.Count;

										m_cbValue.Items.Add(str);
									}

									m_cbValue.SelectedIndex = stringIndex;
								
									if ((string)nprops.Value != m_cbValue.Text)
									{
										nprops.Value = m_cbValue.Text;
										m_bCurrentNodeValueChanged = true;
									}

									m_activeControl = m_cbValue;
								}
							}
							else if (nprops.Value is Enum)
							{
								m_cbEnumValue.EnumType = nprops.Value.GetType();
								// The enum combo takes the value as a long.
								m_cbEnumValue.Value = Convert.ToInt64(nprops.Value);

								m_activeControl = m_cbEnumValue;
							}
							else if (nprops.Value is bool)
							{
								m_chValue.Checked = (bool)nprops.Value;
								m_chValue.Text = nprops.ToString();

								m_activeControl = m_chValue;
							}
							else if (nprops.Value is int)
							{
								m_nValue.DecimalPlaces = 0;
								// The full Int32 range makes any int value fit the NumericUpDown
								// limits.
								m_nValue.Minimum = Convert.ToDecimal(Int32.MinValue);
								m_nValue.Maximum = Convert.ToDecimal(Int32.MaxValue);
								m_nValue.Value = Convert.ToDecimal(nprops.Value);

								m_activeControl = m_nValue;
							}

							// m_currentNodeFormat is set only now, after the editor holds the
							// value, so later user edits are written back.
							if (m_activeControl != null)
							{
								m_oCurrentNode = node;
								m_currentNodeFormat = nprops;

								// The editor is parented to this control's Parent, so valueBounds
								// is converted into the parent's client coordinates.
								valueBounds = RectangleToScreen(valueBounds);
								valueBounds = Parent.RectangleToClient(valueBounds);

								m_activeControl.Parent = Parent;
								m_activeControl.Bounds = valueBounds;
								m_activeControl.BringToFront();
								m_activeControl.Visible = true;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Scrolling moves the nodes under a placed editor, so focusing the tree makes the editor
		/// leave and close.
		/// </summary>
		private void m_tvTree_OnScroll(object sender, EventArgs e)
		{
			m_tvTree.Focus();
		}

		#endregion

		#region Objetos e Funçoes Auxiliares

		/// <summary>
		/// Matches the signature of Control.Focus so it can be passed to BeginInvoke.
		/// </summary>
		private delegate bool FocusDelegate();

		/// <summary>
		/// The node being edited. It is set together with m_currentNodeFormat and m_activeControl
		/// when an editor opens, and cleared by RefreshGUI.
		/// </summary>
		private TreeNode m_oCurrentNode = null;
		private cTreeListViewItemValue m_currentNodeFormat = null;
		/// <summary>
		/// Set by the editor handlers, and by RefreshGUI when a string is forced into StringList.
		/// It is consumed and reset in the Leave handler.
		/// </summary>
		bool m_bCurrentNodeValueChanged = false;
		private Control m_activeControl = null;

		#endregion

		#region Designer generated code
		/// <summary> 
		/// Clean up resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			m_tvTree = new cCustomTreeView();

			m_edValue = new System.Windows.Forms.TextBox();
			m_nValue = new System.Windows.Forms.NumericUpDown();
			m_chValue = new System.Windows.Forms.CheckBox();
			m_cbValue = new System.Windows.Forms.ComboBox();
			m_cbEnumValue = new cEnumComboBox();


			m_hdColumnsHeader = new Header();
			m_clItems = new HeaderSection();
			m_clValues = new HeaderSection();
			((System.ComponentModel.ISupportInitialize)(m_nValue)).BeginInit();
			this.SuspendLayout();
			// 
			// m_tvTree
			// 
			this.m_tvTree.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
			this.m_tvTree.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.m_tvTree.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
			this.m_tvTree.FullRowSelect = true;
			this.m_tvTree.HideSelection = false;
			this.m_tvTree.Location = new System.Drawing.Point(0, 20);
			this.m_tvTree.Name = "m_tvTree";
			this.m_tvTree.Size = new System.Drawing.Size(246, 194);
			this.m_tvTree.TabIndex = 2;
			this.m_tvTree.DrawNode += new DrawTreeNodeEventHandler(m_tvTree_DrawNode);
			this.m_tvTree.AfterSelect += new TreeViewEventHandler(m_tvTree_AfterSelect);
			this.m_tvTree.MouseUp += new System.Windows.Forms.MouseEventHandler(m_tvTree_MouseUp);
			this.m_tvTree.OnScroll += new System.EventHandler(m_tvTree_OnScroll);
			this.m_tvTree.AfterExpand += new TreeViewEventHandler(m_tvTree_AfterExpand);
			this.m_tvTree.MouseDown += new System.Windows.Forms.MouseEventHandler(m_tvTree_MouseDown);
			this.m_tvTree.MouseCaptureChanged += new EventHandler(m_tvTree_MouseCaptureChanged);
			// 
			// m_edValue
			// 
			this.m_edValue.Location = new System.Drawing.Point(115, 97);
			this.m_edValue.Name = "m_edValue";
			this.m_edValue.Size = new System.Drawing.Size(100, 20);
			this.m_edValue.TabIndex = 3;
			this.m_edValue.Leave += new EventHandler(m_activeControl_Leave);
			this.m_edValue.TextChanged += new EventHandler(m_edValue_TextChanged);
			this.m_edValue.KeyDown += new KeyEventHandler(m_edValue_KeyDown);
			// 
			// m_nValue
			//
			this.m_nValue.Location = new System.Drawing.Point(115, 177);
			this.m_nValue.Name = "m_nValue";
			this.m_nValue.Size = new System.Drawing.Size(100, 20);
			this.m_nValue.TabIndex = 5;
			this.m_nValue.ValueChanged += new EventHandler(m_nValue_ValueChanged);
			this.m_nValue.Leave += new EventHandler(m_activeControl_Leave);
			this.m_nValue.KeyDown += new KeyEventHandler(m_edValue_KeyDown);
			// 
			// m_cbValue
			//
			this.m_cbValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cbValue.FormattingEnabled = true;
			this.m_cbValue.Location = new System.Drawing.Point(115, 123);
			this.m_cbValue.Name = "m_cbValue";
			this.m_cbValue.Size = new System.Drawing.Size(100, 21);
			this.m_cbValue.TabIndex = 7;
			this.m_cbValue.Leave += new EventHandler(m_activeControl_Leave);
			this.m_cbValue.SelectedIndexChanged += new EventHandler(m_cbValue_SelectedIndexChanged);
			this.m_cbValue.KeyDown += new KeyEventHandler(m_edValue_KeyDown);
			// 
			// m_chValue
			//
			this.m_chValue.AutoSize = true;
			this.m_chValue.Location = new System.Drawing.Point(115, 77);
			this.m_chValue.Name = "m_chValue";
			this.m_chValue.Size = new System.Drawing.Size(15, 14);
			this.m_chValue.TabIndex = 6;
			this.m_chValue.UseVisualStyleBackColor = true;
			this.m_chValue.Leave += new EventHandler(m_activeControl_Leave);
			this.m_chValue.CheckedChanged += new EventHandler(m_chValue_CheckedChanged);
			this.m_chValue.KeyDown += new KeyEventHandler(m_edValue_KeyDown);
			// 
			// m_cbEnumValue
			// 
			this.m_cbEnumValue.AcceptedValues = null;
			this.m_cbEnumValue.EnumType = null;
			this.m_cbEnumValue.ItemsImageList = null;
			this.m_cbEnumValue.ItemsTexts = null;
			this.m_cbEnumValue.Location = new System.Drawing.Point(115, 150);
			this.m_cbEnumValue.Name = "m_cbEnumValue";
			this.m_cbEnumValue.RejectedValues = null;
			this.m_cbEnumValue.Size = new System.Drawing.Size(100, 21);
			this.m_cbEnumValue.Sorted = false;
			this.m_cbEnumValue.TabIndex = 4;
			this.m_cbEnumValue.ToolTip = "";
			this.m_cbEnumValue.Value = ((long)(-1));
			this.m_cbEnumValue.SelectionChanged += new EventHandler(m_cbEnumValue_SelectionChanged);
			this.m_cbEnumValue.Leave += new EventHandler(m_activeControl_Leave);
			this.m_cbEnumValue.KeyDown += new KeyEventHandler(m_edValue_KeyDown);
			// 
			// m_hdColumnsHeader
			// 
			this.m_hdColumnsHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_hdColumnsHeader.Location = new System.Drawing.Point(0, 0);
			this.m_hdColumnsHeader.Name = "m_hdColumnsHeader";
			this.m_hdColumnsHeader.Sections.Add(this.m_clItems);
			this.m_hdColumnsHeader.Sections.Add(this.m_clValues);
			this.m_hdColumnsHeader.Size = new System.Drawing.Size(246, 20);
			this.m_hdColumnsHeader.TabIndex = 1;
			this.m_hdColumnsHeader.BeforeSectionTrack += new HeaderSectionWidthConformableEventHandler(this.m_hdColumnsHeader_BeforeSectionTrack);
			this.m_hdColumnsHeader.AfterSectionTrack += new HeaderSectionWidthEventHandler(this.header1_AfterSectionTrack);
			// 
			// m_clItems
			// 
			this.m_clItems.Bitmap = null;
			this.m_clItems.ContentAlign = System.Windows.Forms.HorizontalAlignment.Left;
			this.m_clItems.ImageAlign = System.Windows.Forms.LeftRightAlignment.Left;
			this.m_clItems.RightToLeft = RightToLeft.No;
			this.m_clItems.SortMark = SP.Windows.HeaderSectionSortMarks.Non;
			this.m_clItems.Tag = null;
			this.m_clItems.Text = "";
			this.m_clItems.Width = 131;
			//
			// m_clValues
			//
			this.m_clValues.Bitmap = null;
			this.m_clValues.ContentAlign = System.Windows.Forms.HorizontalAlignment.Left;
			this.m_clValues.ImageAlign = System.Windows.Forms.LeftRightAlignment.Left;
			this.m_clValues.RightToLeft = RightToLeft.No;
			this.m_clValues.SortMark = SP.Windows.HeaderSectionSortMarks.Non;
			this.m_clValues.Tag = null;
			this.m_clValues.Text = "";
			this.m_clValues.Width = 115;
			// 
			// cTreeListView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.m_cbValue);
			this.Controls.Add(this.m_chValue);
			this.Controls.Add(this.m_nValue);
			this.Controls.Add(this.m_cbEnumValue);
			this.Controls.Add(this.m_edValue);
			this.Controls.Add(this.m_tvTree);
			this.Controls.Add(this.m_hdColumnsHeader);
			this.Name = "cTreeListView";
			this.Size = new System.Drawing.Size(246, 214);
			((System.ComponentModel.ISupportInitialize)(this.m_nValue)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private IContainer components;
		private Header m_hdColumnsHeader;
		private cCustomTreeView m_tvTree;

		/// <summary>
		/// Section widths of 131 and 115 define the item and value columns.
		/// </summary>
		private HeaderSection m_clItems;
		private HeaderSection m_clValues;
		private TextBox m_edValue;
		private cEnumComboBox m_cbEnumValue;
		private NumericUpDown m_nValue;
		private CheckBox m_chValue;
		private ComboBox m_cbValue;
		#endregion
	}
}
