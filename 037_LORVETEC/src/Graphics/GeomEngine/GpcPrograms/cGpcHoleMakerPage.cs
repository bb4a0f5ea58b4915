/*
 * A property page that edits cGpcHoleMaker's two parameters through two check boxes: Initialize
 * loads them, UpdateData writes them back and IsDirty compares them. The auto-null box is
 * inverted, so checked means NonAutonulled is 0, while the report box maps checked to
 * RptAutonulled 1.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	internal class cGpcHoleMakerPage : IPropertyPage
	{
		#region PRIVATE ATTRIBUTES
		private System.Windows.Forms.CheckBox chkRptAutonulled;
		private System.Windows.Forms.CheckBox chkYesAutonulled;
		private System.ComponentModel.Container components= null;
		protected cGpcHoleMaker m_oRefObject;
		#endregion

		public cGpcHoleMakerPage( cGpcHoleMaker oRefObject)
		{
			// Does nothing if the resource manager already exists.
			LORVETEC.Data.ResourceHelper.InitResourceHelper( "LORVETEC.Graphics.GeomEngine.GpcPrograms");
			InitializeComponent( );
			m_oRefObject= oRefObject;
		}

		protected override void Dispose( bool disposing)
		{
			if( disposing && components != null)
				components.Dispose( );
			base.Dispose( disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// All control text, layout and visibility come from this page's culture-specific
		/// resources.
		/// </summary>
		private void InitializeComponent( )
		{
			System.Resources.ResourceManager resources= new System.Resources.ResourceManager( typeof( cGpcHoleMakerPage));
			this.chkYesAutonulled= new System.Windows.Forms.CheckBox( );
			this.chkRptAutonulled= new System.Windows.Forms.CheckBox( );
			this.SuspendLayout( );
			// 
			// chkYesAutonulled
			// 
			this.chkYesAutonulled.AccessibleDescription= resources.GetString( "chkYesAutonulled.AccessibleDescription");
			this.chkYesAutonulled.AccessibleName= resources.GetString( "chkYesAutonulled.AccessibleName");
			this.chkYesAutonulled.Anchor= ((System.Windows.Forms.AnchorStyles)(resources.GetObject( "chkYesAutonulled.Anchor")));
			this.chkYesAutonulled.Appearance= ((System.Windows.Forms.Appearance)(resources.GetObject( "chkYesAutonulled.Appearance")));
			this.chkYesAutonulled.BackgroundImage= ((System.Drawing.Image)(resources.GetObject( "chkYesAutonulled.BackgroundImage")));
			this.chkYesAutonulled.CheckAlign= ((System.Drawing.ContentAlignment)(resources.GetObject( "chkYesAutonulled.CheckAlign")));
			this.chkYesAutonulled.Dock= ((System.Windows.Forms.DockStyle)(resources.GetObject( "chkYesAutonulled.Dock")));
			this.chkYesAutonulled.Enabled= ((bool)(resources.GetObject( "chkYesAutonulled.Enabled")));
			this.chkYesAutonulled.FlatStyle= ((System.Windows.Forms.FlatStyle)(resources.GetObject( "chkYesAutonulled.FlatStyle")));
			this.chkYesAutonulled.Font= ((System.Drawing.Font)(resources.GetObject( "chkYesAutonulled.Font")));
			this.chkYesAutonulled.Image= ((System.Drawing.Image)(resources.GetObject( "chkYesAutonulled.Image")));
			this.chkYesAutonulled.ImageAlign= ((System.Drawing.ContentAlignment)(resources.GetObject( "chkYesAutonulled.ImageAlign")));
			this.chkYesAutonulled.ImageIndex= ((int)(resources.GetObject( "chkYesAutonulled.ImageIndex")));
			this.chkYesAutonulled.ImeMode= ((System.Windows.Forms.ImeMode)(resources.GetObject( "chkYesAutonulled.ImeMode")));
			this.chkYesAutonulled.Location= ((System.Drawing.Point)(resources.GetObject( "chkYesAutonulled.Location")));
			this.chkYesAutonulled.Name= "chkYesAutonulled";
			this.chkYesAutonulled.RightToLeft= ((System.Windows.Forms.RightToLeft)(resources.GetObject( "chkYesAutonulled.RightToLeft")));
			this.chkYesAutonulled.Size= ((System.Drawing.Size)(resources.GetObject( "chkYesAutonulled.Size")));
			this.chkYesAutonulled.TabIndex= ((int)(resources.GetObject( "chkYesAutonulled.TabIndex")));
			this.chkYesAutonulled.Text= resources.GetString( "chkYesAutonulled.Text");
			this.chkYesAutonulled.TextAlign= ((System.Drawing.ContentAlignment)(resources.GetObject( "chkYesAutonulled.TextAlign")));
			this.chkYesAutonulled.Visible= ((bool)(resources.GetObject( "chkYesAutonulled.Visible")));
			// 
			// chkRptAutonulled
			// 
			this.chkRptAutonulled.AccessibleDescription= resources.GetString( "chkRptAutonulled.AccessibleDescription");
			this.chkRptAutonulled.AccessibleName= resources.GetString( "chkRptAutonulled.AccessibleName");
			this.chkRptAutonulled.Anchor= ((System.Windows.Forms.AnchorStyles)(resources.GetObject( "chkRptAutonulled.Anchor")));
			this.chkRptAutonulled.Appearance= ((System.Windows.Forms.Appearance)(resources.GetObject( "chkRptAutonulled.Appearance")));
			this.chkRptAutonulled.BackgroundImage= ((System.Drawing.Image)(resources.GetObject( "chkRptAutonulled.BackgroundImage")));
			this.chkRptAutonulled.CheckAlign= ((System.Drawing.ContentAlignment)(resources.GetObject( "chkRptAutonulled.CheckAlign")));
			this.chkRptAutonulled.Dock= ((System.Windows.Forms.DockStyle)(resources.GetObject( "chkRptAutonulled.Dock")));
			this.chkRptAutonulled.Enabled= ((bool)(resources.GetObject( "chkRptAutonulled.Enabled")));
			this.chkRptAutonulled.FlatStyle= ((System.Windows.Forms.FlatStyle)(resources.GetObject( "chkRptAutonulled.FlatStyle")));
			this.chkRptAutonulled.Font= ((System.Drawing.Font)(resources.GetObject( "chkRptAutonulled.Font")));
			this.chkRptAutonulled.Image= ((System.Drawing.Image)(resources.GetObject( "chkRptAutonulled.Image")));
			this.chkRptAutonulled.ImageAlign= ((System.Drawing.ContentAlignment)(resources.GetObject( "chkRptAutonulled.ImageAlign")));
			this.chkRptAutonulled.ImageIndex= ((int)(resources.GetObject( "chkRptAutonulled.ImageIndex")));
			this.chkRptAutonulled.ImeMode= ((System.Windows.Forms.ImeMode)(resources.GetObject( "chkRptAutonulled.ImeMode")));
			this.chkRptAutonulled.Location= ((System.Drawing.Point)(resources.GetObject( "chkRptAutonulled.Location")));
			this.chkRptAutonulled.Name= "chkRptAutonulled";
			this.chkRptAutonulled.RightToLeft= ((System.Windows.Forms.RightToLeft)(resources.GetObject( "chkRptAutonulled.RightToLeft")));
			this.chkRptAutonulled.Size= ((System.Drawing.Size)(resources.GetObject( "chkRptAutonulled.Size")));
			this.chkRptAutonulled.TabIndex= ((int)(resources.GetObject( "chkRptAutonulled.TabIndex")));
			this.chkRptAutonulled.Text= resources.GetString( "chkRptAutonulled.Text");
			this.chkRptAutonulled.TextAlign= ((System.Drawing.ContentAlignment)(resources.GetObject( "chkRptAutonulled.TextAlign")));
			this.chkRptAutonulled.Visible= ((bool)(resources.GetObject( "chkRptAutonulled.Visible")));
			// 
			// cGpcHoleMakerPage
			// 
			this.AccessibleDescription= resources.GetString( "$this.AccessibleDescription");
			this.AccessibleName= resources.GetString( "$this.AccessibleName");
			this.AutoScroll= ((bool)(resources.GetObject( "$this.AutoScroll")));
			this.AutoScrollMargin= ((System.Drawing.Size)(resources.GetObject( "$this.AutoScrollMargin")));
			this.AutoScrollMinSize= ((System.Drawing.Size)(resources.GetObject( "$this.AutoScrollMinSize")));
			this.BackgroundImage= ((System.Drawing.Image)(resources.GetObject( "$this.BackgroundImage")));
			this.Controls.Add( this.chkRptAutonulled);
			this.Controls.Add( this.chkYesAutonulled);
			this.Enabled= ((bool)(resources.GetObject( "$this.Enabled")));
			this.Font= ((System.Drawing.Font)(resources.GetObject( "$this.Font")));
			this.ImeMode= ((System.Windows.Forms.ImeMode)(resources.GetObject( "$this.ImeMode")));
			this.Location= ((System.Drawing.Point)(resources.GetObject( "$this.Location")));
			this.Name= "cGpcHoleMakerPage";
			this.RightToLeft= ((System.Windows.Forms.RightToLeft)(resources.GetObject( "$this.RightToLeft")));
			this.Size= ((System.Drawing.Size)(resources.GetObject( "$this.Size")));
			this.ResumeLayout( false);
		}
		#endregion

		#region INHERITED METHODS
		override public string GetTitle( )
		{
			return LORVETEC.Data.ResourceHelper.GetString( "Application.Description");
		}

		/// <summary>
		/// Dirty when the value UpdateData would write differs from the stored one, e.g. a checked
		/// auto-null box while NonAutonulled is 1.
		/// </summary>
		override public bool IsDirty( )
		{
			cProperty oNonAutonulledProperty= m_oRefObject.GetParameter( "NonAutonulled");
			cProperty oRptAutonulledProperty= m_oRefObject.GetParameter( "RptAutonulled");

			return Convert.ToInt32( oNonAutonulledProperty.Value) != ( chkYesAutonulled.Checked == true ? 0 : 1)
					|| Convert.ToInt32( oRptAutonulledProperty.Value) != ( chkRptAutonulled.Checked == true ? 1 : 0);
		}

		override public void Initialize( )
		{
			if( m_oRefObject == null)
				return;

			// Any nonzero NonAutonulled leaves the box unchecked.
			chkYesAutonulled.Checked= Convert.ToInt32( m_oRefObject.GetParameter( "NonAutonulled").Value) == 0 ? true : false;
			chkRptAutonulled.Checked= Convert.ToInt32( m_oRefObject.GetParameter( "RptAutonulled").Value) == 0 ? false : true;
		}

		override public void UpdateData( )
		{
			if( m_oRefObject == null)
				return;

			m_oRefObject.GetParameter( "NonAutonulled").Value= chkYesAutonulled.Checked == true ? 0 : 1;
			m_oRefObject.GetParameter( "RptAutonulled").Value= chkRptAutonulled.Checked == true ? 1 : 0;
		}

		override public void CancelData( )
		{
		}

		/// <summary>
		/// Matches only the same cGpcHoleMaker instance, compared by reference.
		/// </summary>
		override public bool HandleObject( object oRefObject)
		{
			return m_oRefObject == oRefObject;
		}
		#endregion
	}
}
