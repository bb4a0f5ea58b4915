/*
 * Edits the five text fields of a cRelGeoDBInfo link, either the feature's or, when no feature is
 * given, the owner file's, all through the Info property. Initialize copies the current values
 * into the boxes, IsDirty compares the boxes with them, and UpdateData writes them back, creating
 * a link object when there is none.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Catalog.GeoModel
{
	/// <summary>
	/// Property page of a feature's link to an outside database (cRelGeoDBInfo): link and
	/// index databases, table, key field and attribute. Empty boxes remove the link. With no
	/// feature the page edits the owner file's link.
	/// </summary>
	internal class cRelGeoDBInfoPage : IPropertyPage
	{
		private cMapFeature	m_oFeature;
		private cGisFile	m_oOwnerFile;
		/// <summary>
		/// There is one box per caption, in the same order as GetValues and the fields UpdateData
		/// writes.
		/// </summary>
		private TextBox[]	m_pBoxes = new TextBox[5];
		private static readonly string[] ms_pCaptions = {"Base de datos enlazada", "Base de datos índice", "Tabla", "Campo", "Atributo"};

		public cRelGeoDBInfoPage(cMapFeature oFeature, cGisFile oOwnerFile)
		{
			m_oFeature = oFeature;
			m_oOwnerFile = oOwnerFile;
			this.Size = new Size(360, 190);
			for(int i = 0; i < m_pBoxes.Length; i++)
			{
				Label oLabel = new Label();
				oLabel.Text = ms_pCaptions[i];
				// Rows are 34 pixels apart, and each label sits 4 pixels lower than its box.
				oLabel.Bounds = new Rectangle(8, 12 + 34 * i, 140, 20);
				m_pBoxes[i] = new TextBox();
				m_pBoxes[i].Bounds = new Rectangle(152, 8 + 34 * i, 196, 20);
				this.Controls.Add(oLabel);
				this.Controls.Add(m_pBoxes[i]);
			}
		}

		private string[] GetValues(cRelGeoDBInfo oInfo)
		{
			// With no link, all five boxes show empty.
			if(oInfo == null) return new string[]{"", "", "", "", ""};
			return new string[]{oInfo.LkDatabase, oInfo.IxDatabase, oInfo.TableName, oInfo.FieldName, oInfo.AttrbName};
		}

		private cRelGeoDBInfo Info
		{
			get { return m_oFeature != null ? m_oFeature.RelGeoDBInfo : m_oOwnerFile.RelGeoDBInfo; }
			set { if(m_oFeature != null) m_oFeature.RelGeoDBInfo = value; else m_oOwnerFile.RelGeoDBInfo = value; }
		}

		private string[] GetTexts()
		{
			string[] pTexts = new string[m_pBoxes.Length];
			for(int i = 0; i < pTexts.Length; i++)
				pTexts[i] = m_pBoxes[i].Text;
			return pTexts;
		}

		public override string GetTitle()
		{
			return "Base de datos";
		}

		public override void Initialize()
		{
			string[] pValues = GetValues(Info);
			for(int i = 0; i < pValues.Length; i++)
				m_pBoxes[i].Text = pValues[i] != null ? pValues[i] : string.Empty;
		}

		public override bool IsDirty()
		{
			string[] pValues = GetValues(Info), pTexts = GetTexts();
			for(int i = 0; i < pTexts.Length; i++)
				if(string.Compare(pValues[i] != null ? pValues[i] : string.Empty, pTexts[i]) != 0)
					return true;
			return false;
		}

		public override void UpdateData()
		{
			string[] pTexts = GetTexts();
			// If every box is empty or holds only spaces, the link is removed; five blank boxes
			// set Info to null.
			if(string.Join("", pTexts).Trim().Length == 0)
			{
				Info = null;
				return;
			}
			// An existing link object is updated in place and assigned back through Info, so the
			// feature or file ends up holding it.
			cRelGeoDBInfo oInfo = Info != null ? Info : new cRelGeoDBInfo();
			oInfo.LkDatabase	= pTexts[0];
			oInfo.IxDatabase	= pTexts[1];
			oInfo.TableName		= pTexts[2];
			oInfo.FieldName		= pTexts[3];
			oInfo.AttrbName		= pTexts[4];
			Info = oInfo;
		}

		public override void CancelData()
		{
		}

		public override bool HandleObject(object oRefObject)
		{
			// Matches the same object that Info edits: the feature, or the owner file when there
			// is no feature.
			return (m_oFeature != null ? (object) m_oFeature : m_oOwnerFile) == oRefObject;
		}
	}
}
