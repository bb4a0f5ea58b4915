/*
 * Property page that lets the user edit cGpcFilter's 'SQLWhere' parameter through an embedded SQL
 * builder control. Initialize opens the first context source of a known type as a GIS file, so the
 * builder can show that recordset's fields; when no source opens, it falls back to a small sample
 * schema. UpdateData writes the builder's expression back to the parameter, while CancelData
 * discards it. Both close the GIS file held in m_oGisFile, which the page owns between Initialize
 * and those calls.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Data;


namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	/// <summary>
	/// Summary description for GpcFilterPage.
	/// </summary>
	internal class cGpcFilterPage : LORVETEC.Graphics.GeomEngine.IPropertyPage
	{
		private LORVETEC.Graphics.GeomEngine.cGeoSQLBuilderCtrl oBuilderCtrl;

		private System.ComponentModel.Container components = null;

		protected cGpcFilter m_oRefObject = null;
		/// <summary>
		/// Stays open between Initialize and UpdateData or CancelData, and is closed and disposed
		/// by whichever of those runs.
		/// </summary>
		protected LORVETEC.Graphics.GeomEngine.cGisFile m_oGisFile = null;
		
		public cGpcFilterPage(cGpcFilter oRefObject)
		{
			LORVETEC.Data.ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine.GpcPrograms");
			
			InitializeComponent();
			m_oRefObject=oRefObject;
		}

		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose (disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.oBuilderCtrl = new LORVETEC.Graphics.GeomEngine.cGeoSQLBuilderCtrl();
			this.SuspendLayout();
			// 
			// oBuilderCtrl
			// 
			this.oBuilderCtrl.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.oBuilderCtrl.Location = new System.Drawing.Point(0, 8);
			this.oBuilderCtrl.Name = "oBuilderCtrl";
			this.oBuilderCtrl.Size = new System.Drawing.Size(336, 320);
			this.oBuilderCtrl.TabIndex = 0;
			// 
			// cGpcFilterPage
			// 
			this.Controls.Add(this.oBuilderCtrl);
			this.Name = "cGpcFilterPage";
			this.Size = new System.Drawing.Size(336, 328);
			this.ResumeLayout(false);

		}
		#endregion

		//IPropertyPage implementation
		public override string GetTitle()
		{
			return LORVETEC.Data.ResourceHelper.GetString("Application.Description");
		}

		public override bool IsDirty()
		{
			LORVETEC.Graphics.GeomEngine.cProperty oProp = m_oRefObject.GetParameter("SQLWhere");
			// The comparison ignores case, so changing only letter case does not mark the page
			// dirty.
			return (string.Compare((string)oProp.Value, oBuilderCtrl.GetSQLWhere(), true)!=0);
		}

		public override void Initialize()
		{
			if (m_oRefObject==null) return;

			LORVETEC.Graphics.GeomEngine.IGisRecordset oRecordset=null;
			try
			{
				foreach(string s in m_oRefObject.ContextSourceNames)
				{
					if (LORVETEC.Graphics.GeomEngine.IGisRecordset.TypeOfSource(s)!=eSourceTypes.Unknown)
					{
						// A file left open for a different source by an earlier Initialize is
						// closed first; a file for the same source is reused.
						if (m_oGisFile!=null && m_oGisFile.IsOpen() && (string.Compare(m_oGisFile.SourceName,s,true)!=0))
						{
							m_oGisFile.Close();
							m_oGisFile.Dispose();
							m_oGisFile=null;
						}
						if (m_oGisFile==null && LORVETEC.Graphics.GeomEngine.IGisRecordset.TypeOfSource(s)!=eSourceTypes.Unknown)
						{
							m_oGisFile = new LORVETEC.Graphics.GeomEngine.cGisFile();
							m_oGisFile.Open(s,true,false);
						}
						if (m_oGisFile!=null)
						{
							oRecordset = m_oGisFile.Recordset;
							// Stops at the first source that yields a file, so any later sources
							// are ignored.
							break;
						}
					}
				}
			}
			catch(Exception ex)
			{
				// Errors are shown but not rethrown, and the code below still initializes the
				// builder.
				MessageBox.Show(ex.Message,"Error",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
			}

			{
				// With no usable source, a throwaway in-memory recordset with fields Fd1 (string)
				// and Fd2 (integer) gives the builder a schema to display.
				if (oRecordset == null)
				{
					//Example	
					LORVETEC.Graphics.GeomEngine.cFieldsDef oFieldsDef = new LORVETEC.Graphics.GeomEngine.cFieldsDef();
					oFieldsDef.Add(new LORVETEC.Graphics.GeomEngine.cFieldDef("Fd1",ePropertyTypes.String,100,0));
					oFieldsDef.Add(new LORVETEC.Graphics.GeomEngine.cFieldDef("Fd2",ePropertyTypes.Integer,11,0));				
					oRecordset = new LORVETEC.Graphics.GeomEngine.IMemRecordset(new LORVETEC.Graphics.GeomEngine.cElements(),false,oFieldsDef);
					oBuilderCtrl.Initialize(oRecordset,string.Empty,null);		
				}
				else
					oBuilderCtrl.Initialize(oRecordset,string.Empty,null);

				// Loaded after the builder is initialized, so it starts from the parameter's
				// current expression.
				oBuilderCtrl.SetSQLWhere((string)m_oRefObject.GetParameter("SQLWhere").Value);
			}
		}

		public override void UpdateData()
		{
			// Only this method changes the parameter; CancelData leaves it as it was.
			if (m_oRefObject!=null)
				m_oRefObject.GetParameter("SQLWhere").Value = oBuilderCtrl.GetSQLWhere();
			if (m_oGisFile!=null)
			{															   
				m_oGisFile.Close();
				m_oGisFile.Dispose();
				m_oGisFile=null;
			}
		}

		public override void CancelData()
		{
			if (m_oGisFile!=null)
			{															   
				m_oGisFile.Close();
				m_oGisFile.Dispose();
				m_oGisFile=null;
			}
		}

		public override bool HandleObject(object oRefObject)
		{
			// Uses reference equality, so the page only claims the exact filter instance it was
			// built for.
			return (m_oRefObject==oRefObject);
		}

	}
}
