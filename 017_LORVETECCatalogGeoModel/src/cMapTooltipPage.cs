/*
 * Property page where the user picks which attributes of a map feature its tooltip shows, either
 * by checking field names in a list or by entering an expression from a builder dialog. The
 * private ToolTipAttributes property turns the page state into one string and back. Initialize
 * loads the feature's stored string into the controls, IsDirty compares it with the current
 * encoding ignoring case, and UpdateData writes the encoding back. A non-empty expression takes
 * precedence over any checked fields.
 */
using System.Text;
using System.ComponentModel;
using System;
using System.Drawing;
using System.Windows.Forms;

using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Catalog.GeoModel
{
	internal class cMapTooltipPage : IPropertyPage
	{
		private System.Windows.Forms.Label lblCaption0;
		private System.Windows.Forms.CheckedListBox lstTooltipAttrs;
		private System.Windows.Forms.TextBox txtExpression;
		private System.Windows.Forms.Button cmdDelExpression;
		private System.Windows.Forms.Button cmdAddExpression;
		private System.ComponentModel.IContainer components;

		protected cMapFeature  m_oRefObject;
		protected cFieldsDef   m_oTableDef;

		//==========================================================
		public cMapTooltipPage(cMapFeature oRefObject, cGisFile oOwnerFile)
		{
			ResourceHelper.InitResourceHelper("LORVETEC.Catalog.GeoModel");
			InitializeComponent();
			
			m_oRefObject = oRefObject;

			m_oTableDef = m_oRefObject.GetTableDef(oOwnerFile);

			int			i, iCount = m_oTableDef.Count;

			for ( i=0; i<iCount; i++ )
			{
				// Only fields whose IsNormalType returns true are listed, and the list is Sorted,
				// so item order is alphabetical rather than field order.
				if ( m_oTableDef[i].IsNormalType() )
					lstTooltipAttrs.Items.Add(m_oTableDef[i].Name);
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if (components != null)
					components.Dispose();

			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cMapTooltipPage));
			this.lblCaption0 = new System.Windows.Forms.Label();
			this.lstTooltipAttrs = new System.Windows.Forms.CheckedListBox();
			this.txtExpression = new System.Windows.Forms.TextBox();
			this.cmdDelExpression = new System.Windows.Forms.Button();
			this.cmdAddExpression = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblCaption0
			// 
			this.lblCaption0.AccessibleDescription = resources.GetString("lblCaption0.AccessibleDescription");
			this.lblCaption0.AccessibleName = resources.GetString("lblCaption0.AccessibleName");
			this.lblCaption0.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCaption0.Anchor")));
			this.lblCaption0.AutoSize = ((bool)(resources.GetObject("lblCaption0.AutoSize")));
			this.lblCaption0.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCaption0.Dock")));
			this.lblCaption0.Enabled = ((bool)(resources.GetObject("lblCaption0.Enabled")));
			this.lblCaption0.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption0.Font")));
			this.lblCaption0.Image = ((System.Drawing.Image)(resources.GetObject("lblCaption0.Image")));
			this.lblCaption0.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption0.ImageAlign")));
			this.lblCaption0.ImageIndex = ((int)(resources.GetObject("lblCaption0.ImageIndex")));
			this.lblCaption0.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCaption0.ImeMode")));
			this.lblCaption0.Location = ((System.Drawing.Point)(resources.GetObject("lblCaption0.Location")));
			this.lblCaption0.Name = "lblCaption0";
			this.lblCaption0.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCaption0.RightToLeft")));
			this.lblCaption0.Size = ((System.Drawing.Size)(resources.GetObject("lblCaption0.Size")));
			this.lblCaption0.TabIndex = ((int)(resources.GetObject("lblCaption0.TabIndex")));
			this.lblCaption0.Text = resources.GetString("lblCaption0.Text");
			this.lblCaption0.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCaption0.TextAlign")));
			this.lblCaption0.Visible = ((bool)(resources.GetObject("lblCaption0.Visible")));
			// 
			// lstTooltipAttrs
			// 
			this.lstTooltipAttrs.AccessibleDescription = resources.GetString("lstTooltipAttrs.AccessibleDescription");
			this.lstTooltipAttrs.AccessibleName = resources.GetString("lstTooltipAttrs.AccessibleName");
			this.lstTooltipAttrs.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstTooltipAttrs.Anchor")));
			this.lstTooltipAttrs.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstTooltipAttrs.BackgroundImage")));
			this.lstTooltipAttrs.CheckOnClick = true;
			this.lstTooltipAttrs.ColumnWidth = ((int)(resources.GetObject("lstTooltipAttrs.ColumnWidth")));
			this.lstTooltipAttrs.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstTooltipAttrs.Dock")));
			this.lstTooltipAttrs.Enabled = ((bool)(resources.GetObject("lstTooltipAttrs.Enabled")));
			this.lstTooltipAttrs.Font = ((System.Drawing.Font)(resources.GetObject("lstTooltipAttrs.Font")));
			this.lstTooltipAttrs.HorizontalExtent = ((int)(resources.GetObject("lstTooltipAttrs.HorizontalExtent")));
			this.lstTooltipAttrs.HorizontalScrollbar = ((bool)(resources.GetObject("lstTooltipAttrs.HorizontalScrollbar")));
			this.lstTooltipAttrs.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstTooltipAttrs.ImeMode")));
			this.lstTooltipAttrs.IntegralHeight = ((bool)(resources.GetObject("lstTooltipAttrs.IntegralHeight")));
			this.lstTooltipAttrs.Location = ((System.Drawing.Point)(resources.GetObject("lstTooltipAttrs.Location")));
			this.lstTooltipAttrs.Name = "lstTooltipAttrs";
			this.lstTooltipAttrs.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstTooltipAttrs.RightToLeft")));
			this.lstTooltipAttrs.ScrollAlwaysVisible = ((bool)(resources.GetObject("lstTooltipAttrs.ScrollAlwaysVisible")));
			this.lstTooltipAttrs.Size = ((System.Drawing.Size)(resources.GetObject("lstTooltipAttrs.Size")));
			this.lstTooltipAttrs.Sorted = true;
			this.lstTooltipAttrs.TabIndex = ((int)(resources.GetObject("lstTooltipAttrs.TabIndex")));
			this.lstTooltipAttrs.Visible = ((bool)(resources.GetObject("lstTooltipAttrs.Visible")));
			// 
			// txtExpression
			// 
			this.txtExpression.AcceptsReturn = true;
			this.txtExpression.AccessibleDescription = resources.GetString("txtExpression.AccessibleDescription");
			this.txtExpression.AccessibleName = resources.GetString("txtExpression.AccessibleName");
			this.txtExpression.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtExpression.Anchor")));
			this.txtExpression.AutoSize = ((bool)(resources.GetObject("txtExpression.AutoSize")));
			this.txtExpression.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtExpression.BackgroundImage")));
			this.txtExpression.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtExpression.Dock")));
			this.txtExpression.Enabled = ((bool)(resources.GetObject("txtExpression.Enabled")));
			this.txtExpression.Font = ((System.Drawing.Font)(resources.GetObject("txtExpression.Font")));
			this.txtExpression.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.txtExpression.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtExpression.ImeMode")));
			this.txtExpression.Location = ((System.Drawing.Point)(resources.GetObject("txtExpression.Location")));
			this.txtExpression.MaxLength = ((int)(resources.GetObject("txtExpression.MaxLength")));
			this.txtExpression.Multiline = ((bool)(resources.GetObject("txtExpression.Multiline")));
			this.txtExpression.Name = "txtExpression";
			this.txtExpression.PasswordChar = ((char)(resources.GetObject("txtExpression.PasswordChar")));
			this.txtExpression.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtExpression.RightToLeft")));
			this.txtExpression.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtExpression.ScrollBars")));
			this.txtExpression.Size = ((System.Drawing.Size)(resources.GetObject("txtExpression.Size")));
			this.txtExpression.TabIndex = ((int)(resources.GetObject("txtExpression.TabIndex")));
			this.txtExpression.Text = resources.GetString("txtExpression.Text");
			this.txtExpression.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtExpression.TextAlign")));
			this.txtExpression.Visible = ((bool)(resources.GetObject("txtExpression.Visible")));
			this.txtExpression.WordWrap = ((bool)(resources.GetObject("txtExpression.WordWrap")));
			this.txtExpression.TextChanged += new System.EventHandler(this.txtExpression_TextChanged);
			// 
			// cmdDelExpression
			// 
			this.cmdDelExpression.AccessibleDescription = resources.GetString("cmdDelExpression.AccessibleDescription");
			this.cmdDelExpression.AccessibleName = resources.GetString("cmdDelExpression.AccessibleName");
			this.cmdDelExpression.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdDelExpression.Anchor")));
			this.cmdDelExpression.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdDelExpression.BackgroundImage")));
			this.cmdDelExpression.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdDelExpression.Dock")));
			this.cmdDelExpression.Enabled = ((bool)(resources.GetObject("cmdDelExpression.Enabled")));
			this.cmdDelExpression.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdDelExpression.FlatStyle")));
			this.cmdDelExpression.Font = ((System.Drawing.Font)(resources.GetObject("cmdDelExpression.Font")));
			this.cmdDelExpression.Image = ((System.Drawing.Image)(resources.GetObject("cmdDelExpression.Image")));
			this.cmdDelExpression.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdDelExpression.ImageAlign")));
			this.cmdDelExpression.ImageIndex = ((int)(resources.GetObject("cmdDelExpression.ImageIndex")));
			this.cmdDelExpression.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdDelExpression.ImeMode")));
			this.cmdDelExpression.Location = ((System.Drawing.Point)(resources.GetObject("cmdDelExpression.Location")));
			this.cmdDelExpression.Name = "cmdDelExpression";
			this.cmdDelExpression.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdDelExpression.RightToLeft")));
			this.cmdDelExpression.Size = ((System.Drawing.Size)(resources.GetObject("cmdDelExpression.Size")));
			this.cmdDelExpression.TabIndex = ((int)(resources.GetObject("cmdDelExpression.TabIndex")));
			this.cmdDelExpression.Text = resources.GetString("cmdDelExpression.Text");
			this.cmdDelExpression.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdDelExpression.TextAlign")));
			this.cmdDelExpression.Visible = ((bool)(resources.GetObject("cmdDelExpression.Visible")));
			this.cmdDelExpression.Click += new System.EventHandler(this.cmdDelExpression_Click);
			// 
			// cmdAddExpression
			// 
			this.cmdAddExpression.AccessibleDescription = resources.GetString("cmdAddExpression.AccessibleDescription");
			this.cmdAddExpression.AccessibleName = resources.GetString("cmdAddExpression.AccessibleName");
			this.cmdAddExpression.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdAddExpression.Anchor")));
			this.cmdAddExpression.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdAddExpression.BackgroundImage")));
			this.cmdAddExpression.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdAddExpression.Dock")));
			this.cmdAddExpression.Enabled = ((bool)(resources.GetObject("cmdAddExpression.Enabled")));
			this.cmdAddExpression.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdAddExpression.FlatStyle")));
			this.cmdAddExpression.Font = ((System.Drawing.Font)(resources.GetObject("cmdAddExpression.Font")));
			this.cmdAddExpression.Image = ((System.Drawing.Image)(resources.GetObject("cmdAddExpression.Image")));
			this.cmdAddExpression.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdAddExpression.ImageAlign")));
			this.cmdAddExpression.ImageIndex = ((int)(resources.GetObject("cmdAddExpression.ImageIndex")));
			this.cmdAddExpression.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdAddExpression.ImeMode")));
			this.cmdAddExpression.Location = ((System.Drawing.Point)(resources.GetObject("cmdAddExpression.Location")));
			this.cmdAddExpression.Name = "cmdAddExpression";
			this.cmdAddExpression.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdAddExpression.RightToLeft")));
			this.cmdAddExpression.Size = ((System.Drawing.Size)(resources.GetObject("cmdAddExpression.Size")));
			this.cmdAddExpression.TabIndex = ((int)(resources.GetObject("cmdAddExpression.TabIndex")));
			this.cmdAddExpression.Text = resources.GetString("cmdAddExpression.Text");
			this.cmdAddExpression.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdAddExpression.TextAlign")));
			this.cmdAddExpression.Visible = ((bool)(resources.GetObject("cmdAddExpression.Visible")));
			this.cmdAddExpression.Click += new System.EventHandler(this.cmdAddExpression_Click);
			// 
			// cMapTooltipPage
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackColor = System.Drawing.SystemColors.Control;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.cmdDelExpression);
			this.Controls.Add(this.cmdAddExpression);
			this.Controls.Add(this.txtExpression);
			this.Controls.Add(this.lstTooltipAttrs);
			this.Controls.Add(this.lblCaption0);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "cMapTooltipPage";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.ResumeLayout(false);

		}
		#endregion

		//----------------------------------------------------------
		private void	cmdAddExpression_Click(object sender, System.EventArgs e)
		{
			// The builder starts from the current text, and the text changes only on OK, which
			// raises TextChanged.
			cGeoXPRBuilderDlg  oExpressionBuilder = new cGeoXPRBuilderDlg(string.Empty, m_oTableDef, txtExpression.Text);

			if ( oExpressionBuilder.ShowDialog(this) == DialogResult.OK )
			{
				txtExpression.Text = oExpressionBuilder.Expression;
			}
		}

		//----------------------------------------------------------
		private void	cmdDelExpression_Click(object sender, System.EventArgs e)
		{
			txtExpression.Text = string.Empty;
		}

		//----------------------------------------------------------
		private void txtExpression_TextChanged(object sender, System.EventArgs e)
		{
			// The getter ignores checked items while an expression exists, so the list is disabled
			// then, and the delete button is enabled only when there is text to clear.
			lstTooltipAttrs.Enabled   = (txtExpression.Text.Length > 0 ? false : true);
			cmdDelExpression.Enabled = (txtExpression.Text.Length > 0 ? true : false);
		}

		//==========================================================
		private string	ToolTipAttributes
		{
			get
			{
			int					iCount;
			StringBuilder		strBuilder;

				if ( txtExpression.Text.Length > 0 )
				{		// expression
					// For example, the expression "A+B" is stored as "§(A+B)".
					return "§(" + txtExpression.Text + ")";
				}

				iCount = lstTooltipAttrs.CheckedIndices.Count;

				// If every item is checked, or the list is empty (0 equals 0), the result is
				// "_ALL". Otherwise each checked name is followed by ';', so checking X and Y out
				// of three gives "X;Y;", and checking none gives an empty string.
				if ( iCount != lstTooltipAttrs.Items.Count )
				{		// atzimēti noskaņojh attribūti
					strBuilder = new StringBuilder();

					foreach( object oCheckedItem in lstTooltipAttrs.CheckedItems )
					{
						strBuilder.Append(oCheckedItem.ToString() + ";");
					}
					return strBuilder.ToString();
				}
				else
				{
					return "_ALL";
				}
			}

			set
			{
			int					i, iCount, ii, iiCount;
			string[]			arSubStr; 

				iCount = lstTooltipAttrs.Items.Count;

				if ( (value != null) && (value.Length > 2) && (value[0] == '§') && (value[1] == '(') )
				{
					// Drops the two-character prefix and the last character. For example, "§(A+B)"
					// has length 6, so Substring(2, 3) gives "A+B".
					txtExpression.Text = value.Substring(2, value.Length - 3);
					lstTooltipAttrs.Enabled  = false;
					return;
				}
				else
				{
					txtExpression.Text = string.Empty;
					lstTooltipAttrs.Enabled  = true;
				}

				 // visas noņem pārtaisījmam pirms
				 for ( i=0; i<iCount; i++ )
				 {
					// Clearing every check first means checks from an earlier value don't survive
					// a new one.
					lstTooltipAttrs.SetItemChecked(i, false);
				 }

				// A null or empty value leaves every item unchecked.
				if ( (value == null) || (value.Length <= 0) )
				{
					return;
				}

				if ( value == "_ALL" )
				{		// visi ir ierādīti
					for ( i=0; i<iCount; i++ )
					{
						lstTooltipAttrs.SetItemChecked(i, true);
					}
					return;
				}

				// Each list item is compared, ignoring case, with every non-empty piece split at
				// ';'. For example, "A;B;" checks A and B.
				arSubStr = value.Split( new char[] { ';' } );
				iiCount  = arSubStr.GetLength(0);

				for ( i = 0; i < iCount; i++ )
				{
					for ( ii = 0; ii<iiCount; ii++ )
					{
						if ( (arSubStr[ii].Length > 0) && (string.Compare((string)lstTooltipAttrs.Items[i], arSubStr[ii], true) == 0) )
						{
							lstTooltipAttrs.SetItemChecked(i, true);
							break;
						}
					}
				}
			}
		}

		//==========================================================
		public override string GetTitle()
		{
			return ResourceHelper.GetString("Application.PromptTooltip");
		}

		//----------------------------------------------------------
		public override bool IsDirty()
		{
		string s;

			s = m_oRefObject.ToolTipAttributes;

			// A null stored value always counts as changed. Otherwise the stored and current
			// encodings are compared ignoring case, so "_ALL" against "_ALL" is unchanged.
			return ( (s == null) || (string.Compare(s, ToolTipAttributes, true) != 0) );
		}

		//----------------------------------------------------------
		public override void Initialize()
		{
			if  ( m_oRefObject == null )	return;

			// Setting the property fills the expression box or the checks from the stored string.
			ToolTipAttributes = m_oRefObject.ToolTipAttributes;
		}

		//----------------------------------------------------------
		public override void UpdateData()
		{
			if  ( m_oRefObject == null )	return;

			m_oRefObject.ToolTipAttributes = ToolTipAttributes;
		}

		//----------------------------------------------------------
		public override void CancelData()
		{
		}
		
		//----------------------------------------------------------
		public override bool HandleObject(object oRefObject)
		{
			// Reference equality, so only the exact feature instance given to the constructor
			// matches.
			return (m_oRefObject == oRefObject);
		}
	}
}
