/*
 * Picker dialog that shows items either as a sorted flat list or as a sorted tree built from
 * slash-separated paths, with OK and Cancel set as its accept and cancel buttons. AddItems fills
 * one view through the matching property, whose getter shows that control and hides the other.
 * Selected reads and writes through the tree whenever it has nodes and through the list otherwise,
 * matching names case-insensitively. Tree paths are compared via FullPath, whose separator is set
 * to '/'.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace LORVETEC.Forms
{
	/// <summary>
	/// Summary description for ListItemsDlg.
	/// </summary>
	internal class ListItemsDlg: System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button cmdAccept;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.PictureBox pctPictureBox;
		private System.Windows.Forms.Label	lblMessage;
		/// <summary>
		/// Visible to subclasses but kept out of the designer's property grid; reading ListView or
		/// TreeView makes exactly one of these two controls visible.
		/// </summary>
		[Browsable(false)] protected System.Windows.Forms.ListBox lstElements;
		[Browsable(false)] protected System.Windows.Forms.TreeView treElements;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		// .............................................................................
		public ListItemsDlg()
		{
			InitializeComponent();
		}

		//  .............................................................................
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

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ListItemsDlg));
            this.cmdAccept = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.lstElements = new System.Windows.Forms.ListBox();
            this.pctPictureBox = new System.Windows.Forms.PictureBox();
            this.lblMessage = new System.Windows.Forms.Label();
            this.treElements = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // cmdAccept
            // 
            this.cmdAccept.AccessibleDescription = resources.GetString("cmdAccept.AccessibleDescription");
            this.cmdAccept.AccessibleName = resources.GetString("cmdAccept.AccessibleName");
            this.cmdAccept.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdAccept.Anchor")));
            this.cmdAccept.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdAccept.BackgroundImage")));
            this.cmdAccept.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.cmdAccept.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdAccept.Dock")));
            this.cmdAccept.Enabled = ((bool)(resources.GetObject("cmdAccept.Enabled")));
            this.cmdAccept.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdAccept.FlatStyle")));
            this.cmdAccept.Font = ((System.Drawing.Font)(resources.GetObject("cmdAccept.Font")));
            this.cmdAccept.Image = ((System.Drawing.Image)(resources.GetObject("cmdAccept.Image")));
            this.cmdAccept.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdAccept.ImageAlign")));
            this.cmdAccept.ImageIndex = ((int)(resources.GetObject("cmdAccept.ImageIndex")));
            this.cmdAccept.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdAccept.ImeMode")));
            this.cmdAccept.Location = ((System.Drawing.Point)(resources.GetObject("cmdAccept.Location")));
            this.cmdAccept.Name = "cmdAccept";
            this.cmdAccept.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdAccept.RightToLeft")));
            this.cmdAccept.Size = ((System.Drawing.Size)(resources.GetObject("cmdAccept.Size")));
            this.cmdAccept.TabIndex = ((int)(resources.GetObject("cmdAccept.TabIndex")));
            this.cmdAccept.Text = resources.GetString("cmdAccept.Text");
            this.cmdAccept.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdAccept.TextAlign")));
            this.cmdAccept.Visible = ((bool)(resources.GetObject("cmdAccept.Visible")));
            // 
            // cmdCancel
            // 
            this.cmdCancel.AccessibleDescription = resources.GetString("cmdCancel.AccessibleDescription");
            this.cmdCancel.AccessibleName = resources.GetString("cmdCancel.AccessibleName");
            this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdCancel.Anchor")));
            this.cmdCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdCancel.BackgroundImage")));
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdCancel.Dock")));
            this.cmdCancel.Enabled = ((bool)(resources.GetObject("cmdCancel.Enabled")));
            this.cmdCancel.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdCancel.FlatStyle")));
            this.cmdCancel.Font = ((System.Drawing.Font)(resources.GetObject("cmdCancel.Font")));
            this.cmdCancel.Image = ((System.Drawing.Image)(resources.GetObject("cmdCancel.Image")));
            this.cmdCancel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdCancel.ImageAlign")));
            this.cmdCancel.ImageIndex = ((int)(resources.GetObject("cmdCancel.ImageIndex")));
            this.cmdCancel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdCancel.ImeMode")));
            this.cmdCancel.Location = ((System.Drawing.Point)(resources.GetObject("cmdCancel.Location")));
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdCancel.RightToLeft")));
            this.cmdCancel.Size = ((System.Drawing.Size)(resources.GetObject("cmdCancel.Size")));
            this.cmdCancel.TabIndex = ((int)(resources.GetObject("cmdCancel.TabIndex")));
            this.cmdCancel.Text = resources.GetString("cmdCancel.Text");
            this.cmdCancel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdCancel.TextAlign")));
            this.cmdCancel.Visible = ((bool)(resources.GetObject("cmdCancel.Visible")));
            // 
            // lstElements
            // 
            this.lstElements.AccessibleDescription = resources.GetString("lstElements.AccessibleDescription");
            this.lstElements.AccessibleName = resources.GetString("lstElements.AccessibleName");
            this.lstElements.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstElements.Anchor")));
            this.lstElements.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstElements.BackgroundImage")));
            this.lstElements.ColumnWidth = ((int)(resources.GetObject("lstElements.ColumnWidth")));
            this.lstElements.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstElements.Dock")));
            this.lstElements.Enabled = ((bool)(resources.GetObject("lstElements.Enabled")));
            this.lstElements.Font = ((System.Drawing.Font)(resources.GetObject("lstElements.Font")));
            this.lstElements.HorizontalExtent = ((int)(resources.GetObject("lstElements.HorizontalExtent")));
            this.lstElements.HorizontalScrollbar = ((bool)(resources.GetObject("lstElements.HorizontalScrollbar")));
            this.lstElements.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstElements.ImeMode")));
            this.lstElements.IntegralHeight = ((bool)(resources.GetObject("lstElements.IntegralHeight")));
            this.lstElements.ItemHeight = ((int)(resources.GetObject("lstElements.ItemHeight")));
            this.lstElements.Location = ((System.Drawing.Point)(resources.GetObject("lstElements.Location")));
            this.lstElements.Name = "lstElements";
            this.lstElements.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstElements.RightToLeft")));
            this.lstElements.ScrollAlwaysVisible = ((bool)(resources.GetObject("lstElements.ScrollAlwaysVisible")));
            this.lstElements.Size = ((System.Drawing.Size)(resources.GetObject("lstElements.Size")));
            this.lstElements.Sorted = true;
            this.lstElements.TabIndex = ((int)(resources.GetObject("lstElements.TabIndex")));
            this.lstElements.Visible = ((bool)(resources.GetObject("lstElements.Visible")));
            // 
            // pctPictureBox
            // 
            this.pctPictureBox.AccessibleDescription = resources.GetString("pctPictureBox.AccessibleDescription");
            this.pctPictureBox.AccessibleName = resources.GetString("pctPictureBox.AccessibleName");
            this.pctPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pctPictureBox.Anchor")));
            this.pctPictureBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pctPictureBox.BackgroundImage")));
            this.pctPictureBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pctPictureBox.Dock")));
            this.pctPictureBox.Enabled = ((bool)(resources.GetObject("pctPictureBox.Enabled")));
            this.pctPictureBox.Font = ((System.Drawing.Font)(resources.GetObject("pctPictureBox.Font")));
            this.pctPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("pctPictureBox.Image")));
            this.pctPictureBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pctPictureBox.ImeMode")));
            this.pctPictureBox.Location = ((System.Drawing.Point)(resources.GetObject("pctPictureBox.Location")));
            this.pctPictureBox.Name = "pctPictureBox";
            this.pctPictureBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pctPictureBox.RightToLeft")));
            this.pctPictureBox.Size = ((System.Drawing.Size)(resources.GetObject("pctPictureBox.Size")));
            this.pctPictureBox.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("pctPictureBox.SizeMode")));
            this.pctPictureBox.TabIndex = ((int)(resources.GetObject("pctPictureBox.TabIndex")));
            this.pctPictureBox.TabStop = false;
            this.pctPictureBox.Text = resources.GetString("pctPictureBox.Text");
            this.pctPictureBox.Visible = ((bool)(resources.GetObject("pctPictureBox.Visible")));
            // 
            // lblMessage
            // 
            this.lblMessage.AccessibleDescription = resources.GetString("lblMessage.AccessibleDescription");
            this.lblMessage.AccessibleName = resources.GetString("lblMessage.AccessibleName");
            this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblMessage.Anchor")));
            this.lblMessage.AutoSize = ((bool)(resources.GetObject("lblMessage.AutoSize")));
            this.lblMessage.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblMessage.Dock")));
            this.lblMessage.Enabled = ((bool)(resources.GetObject("lblMessage.Enabled")));
            this.lblMessage.Font = ((System.Drawing.Font)(resources.GetObject("lblMessage.Font")));
            this.lblMessage.Image = ((System.Drawing.Image)(resources.GetObject("lblMessage.Image")));
            this.lblMessage.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblMessage.ImageAlign")));
            this.lblMessage.ImageIndex = ((int)(resources.GetObject("lblMessage.ImageIndex")));
            this.lblMessage.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblMessage.ImeMode")));
            this.lblMessage.Location = ((System.Drawing.Point)(resources.GetObject("lblMessage.Location")));
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblMessage.RightToLeft")));
            this.lblMessage.Size = ((System.Drawing.Size)(resources.GetObject("lblMessage.Size")));
            this.lblMessage.TabIndex = ((int)(resources.GetObject("lblMessage.TabIndex")));
            this.lblMessage.Text = resources.GetString("lblMessage.Text");
            this.lblMessage.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblMessage.TextAlign")));
            this.lblMessage.Visible = ((bool)(resources.GetObject("lblMessage.Visible")));
            // 
            // treElements
            // 
            this.treElements.AccessibleDescription = resources.GetString("treElements.AccessibleDescription");
            this.treElements.AccessibleName = resources.GetString("treElements.AccessibleName");
            this.treElements.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("treElements.Anchor")));
            this.treElements.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("treElements.BackgroundImage")));
            this.treElements.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("treElements.Dock")));
            this.treElements.Enabled = ((bool)(resources.GetObject("treElements.Enabled")));
            this.treElements.Font = ((System.Drawing.Font)(resources.GetObject("treElements.Font")));
            this.treElements.ImageIndex = ((int)(resources.GetObject("treElements.ImageIndex")));
            this.treElements.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("treElements.ImeMode")));
            this.treElements.Indent = ((int)(resources.GetObject("treElements.Indent")));
            this.treElements.ItemHeight = ((int)(resources.GetObject("treElements.ItemHeight")));
            this.treElements.Location = ((System.Drawing.Point)(resources.GetObject("treElements.Location")));
            this.treElements.Name = "treElements";
            this.treElements.PathSeparator = "/";
            this.treElements.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("treElements.RightToLeft")));
            this.treElements.SelectedImageIndex = ((int)(resources.GetObject("treElements.SelectedImageIndex")));
            this.treElements.ShowRootLines = false;
            this.treElements.Size = ((System.Drawing.Size)(resources.GetObject("treElements.Size")));
            this.treElements.Sorted = true;
            this.treElements.TabIndex = ((int)(resources.GetObject("treElements.TabIndex")));
            this.treElements.Text = resources.GetString("treElements.Text");
            this.treElements.Visible = ((bool)(resources.GetObject("treElements.Visible")));
            // 
            // ListItemsDlg
            // 
            this.AcceptButton = this.cmdAccept;
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.CancelButton = this.cmdCancel;
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.Controls.Add(this.treElements);
            this.Controls.Add(this.pctPictureBox);
            this.Controls.Add(this.lstElements);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdAccept);
            this.Controls.Add(this.lblMessage);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
            this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
            this.Name = "ListItemsDlg";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
            this.Text = resources.GetString("$this.Text");
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Searches the whole dialog tree for a node whose FullPath equals the given path, ignoring
		/// case, and returns null if none matches.
		/// </summary>
		public TreeNode GetTreeNode(string sItemName)
		{
			return GetTreeNode(treElements, sItemName);
		}

		protected static TreeNode GetTreeNode(TreeView oTreeView, string sItemName)
		{
			TreeNode pTreeNode = null;
			foreach (TreeNode pChildNode in oTreeView.Nodes)
			{
				if( (pTreeNode = GetTreeNode(pChildNode, sItemName)) != null)
				{
					return pTreeNode;
				}
			}

			return null;
		}

		/// <summary>
		/// Depth-first: a node is tested before its children and the first match in child order
		/// wins, so with duplicate paths the earlier sibling is returned.
		/// </summary>
		protected static TreeNode GetTreeNode(TreeNode oTreeNode, string sItemName)
		{
			if (string.Compare(oTreeNode.FullPath, sItemName, true) == 0)
			{
				return oTreeNode;
			}

			TreeNode pTreeNode = null;
			if (oTreeNode.Nodes != null)
			{
				foreach (TreeNode pChildNode in oTreeNode.Nodes)
				{
					if( (pTreeNode = GetTreeNode(pChildNode, sItemName)) != null)
					{
						return pTreeNode;
					}
				}
			}

			return null;
		}

		protected static TreeNode AddItemNode(TreeView oTreeView, string sItemName)
		{
			TreeNode pTreeNode = null, pParentNode = null;
			// Backslashes become slashes, so "a\b/c" yields tokens a, b and c; empty tokens from a
			// doubled or leading slash are skipped.
			sItemName = sItemName.Replace('\\', '/');
			if (sItemName.IndexOf('/') != -1)
			{
				string[] pTokens = sItemName.Split('/');
				sItemName = string.Empty;
				foreach (string sToken in pTokens)
				{
					if (sToken.Length > 0)
					{
						// The path grows one token at a time, "a" then "a/b" then "a/b/c", and
						// each prefix is looked up so existing nodes are reused and only missing
						// levels are added.
						sItemName += sItemName.Length > 0 ? "/" + sToken : sToken;
						pTreeNode = pParentNode != null ?
							GetTreeNode(pParentNode, sItemName) : GetTreeNode(oTreeView, sItemName);

						if (pTreeNode != null)
						{
							pParentNode = pTreeNode;
						}
						else if (pParentNode != null)
						{
							pParentNode.Nodes.Add(pParentNode = new TreeNode(sToken));
						}
						else
						{
							oTreeView.Nodes.Add(pParentNode = new TreeNode(sToken));
						}
					}
				}

				pTreeNode = pParentNode;
				// Root lines are switched on once any nested path is added, since the designer
				// starts with them off.
				oTreeView.ShowRootLines = true;
			}
			else
			{
				// A name without a slash is added as a new top-level node, even if one with that
				// text already exists.
				pTreeNode = new TreeNode(sItemName);
				oTreeView.Nodes.Add(pTreeNode);
			}

			return pTreeNode;
		}

		public Label Message
		{
			get { return lblMessage; }
		}

		public ListBox ListView
		{
			get 
			{ 
				// Reading this property switches the dialog to list mode as a side effect.
				treElements.Visible = false;
				lstElements.Visible = true; 
				return lstElements; }
		}

		public TreeView TreeView
		{
			get 
			{ 
				treElements.Visible = true;
				lstElements.Visible = false; 
				return treElements; }
		}

		public string Selected
		{
			get
			{
				// The tree takes precedence whenever it has nodes, even if the list is the visible
				// control.
				if (treElements.Nodes.Count > 0)
				{
					TreeNode pNode = treElements.SelectedNode;
					if (pNode == null) return null;
					return pNode.FullPath;
				}
				else
				{
					if (lstElements.SelectedIndex < 0) return null;
					return lstElements.Items[lstElements.SelectedIndex].ToString();
				}
			}
			set
			{
				if (treElements.Nodes.Count > 0)
				{
					TreeNode pNode = GetTreeNode(value);
					if (pNode != null)
					{
						treElements.SelectedNode = pNode;
						pNode.Expand();
					}
				}
				else
				{
					for (int index = 0, count = lstElements.Items.Count; index < count; index++)
					{
						// The first case-insensitive match is selected; an unknown value leaves
						// the selection as it was.
						if (string.Compare(value, lstElements.Items[index].ToString(), true) == 0)
						{
							lstElements.SelectedIndex = index;
							break;
						}
					}
				}
			}
		}

		public void AddItems(string[] pItems, bool bTreeViewMode)
		{
			if (bTreeViewMode)
			{
				TreeView _treeView = TreeView;
				_treeView.Nodes.Clear();
				_treeView.BeginUpdate();
				// A null array counts as empty.
				for (int index = 0, count = pItems != null ? pItems.GetLength(0) : 0; index < count; index++)
				{
					// An entry containing '+' is split into several items, e.g. "a/b+c" adds the
					// paths a/b and c, and empty parts are skipped.
					if (pItems[index].IndexOf('+') != -1)
					{
						string[] sTokens = pItems[index].Split('+');
						foreach (string sToken in sTokens)
						{
							if (sToken.Length > 0)
							{
								AddItemNode(_treeView, sToken);
							}
						}
					}
					else
					{
						AddItemNode(_treeView, pItems[index]);
					}
				}

				_treeView.EndUpdate();
				if ( _treeView.Nodes.Count > 0)
				{
					_treeView.SelectedNode = _treeView.Nodes[0];
				}
				else
				{
					// With nothing to pick, the accept button is disabled.
					cmdAccept.Enabled = false; 
				}

				_treeView.Focus();
			}
			else
			{
				ListBox _listBox	= this.ListView;
				_listBox.Items.Clear();
				_listBox.BeginUpdate();
				for (int index = 0, count = pItems != null ? pItems.GetLength(0) : 0; index < count; index++)
				{
					_listBox.Items.Add(pItems[index]);
				}

				_listBox.EndUpdate();
				if (_listBox.Items.Count > 0)
				{
					_listBox.SelectedIndex = 0;
				}
				else
				{
					cmdAccept.Enabled = false;
				}

				_listBox.Focus();
			}
		}
	}
}
