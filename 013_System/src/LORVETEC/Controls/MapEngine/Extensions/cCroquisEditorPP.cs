/*
 * Property page of the sketch editor that edits the path of its configuration file. Initialize
 * copies cCroquisEditor.ConfigFile into the text box, the browse button only changes the text box,
 * and UpdateData writes the text back to the editor when it differs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	/// <summary>
	/// Página de configuración del editor de croquis: el fichero CROQUISCONFIG que se carga.
	/// </summary>
	internal class cCroquisEditorPP : IPropertyPage
	{
		cCroquisEditor m_oParent;
		Label m_lbConfigFile;
		TextBox m_txtConfigFile;
		Button m_btBrowse;

		public cCroquisEditorPP(cCroquisEditor oParent)
		{
			m_oParent = oParent;

			m_lbConfigFile = new Label();
			m_lbConfigFile.Location = new Point(8, 12);
			m_lbConfigFile.Size = new Size(300, 16);
			m_lbConfigFile.Text = ResourceHelper.GetString("ConfigPage_ConfigFile");
			m_txtConfigFile = new TextBox();
			m_txtConfigFile.Location = new Point(8, 32);
			m_txtConfigFile.Size = new Size(270, 20);
			m_btBrowse = new Button();
			m_btBrowse.Location = new Point(284, 31);
			m_btBrowse.Size = new Size(28, 22);
			m_btBrowse.Text = "...";
			m_btBrowse.Click += new EventHandler(m_btBrowse_Click);
			Controls.AddRange(new Control[] { m_lbConfigFile, m_txtConfigFile, m_btBrowse });
			Size = new Size(320, 80);
		}

		public override string GetTitle()
		{
			return ResourceHelper.GetString("ConfigPage_Title");
		}

		public override void Initialize()
		{
			m_txtConfigFile.Text = m_oParent.ConfigFile;
		}

		public override bool IsDirty()
		{
			// The page is dirty whenever the text differs from the editor's current file, so after
			// a rejected file it stays dirty.
			return m_txtConfigFile.Text != m_oParent.ConfigFile;
		}

		/// <summary>Carga el fichero elegido; si el editor lo rechaza se avisa y sigue el anterior.</summary>
		public override void UpdateData()
		{
			if (!IsDirty())
				return;
			try
			{
				// Assigning ConfigFile loads the file; any exception it throws is shown as an
				// error message instead of being passed on.
				m_oParent.ConfigFile = m_txtConfigFile.Text;
			}
			catch (Exception oEx)
			{
				MessageBox.Show(oEx.Message, GetTitle(), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		public override void CancelData()
		{
		}

		public override bool HandleObject(object oRefObject)
		{
			// The page applies only to the editor it was created for.
			return oRefObject == m_oParent;
		}

		void m_btBrowse_Click(object sender, EventArgs e)
		{
			OpenFileDialog oDlg = new OpenFileDialog();
			oDlg.Filter = "XML (*.xml)|*.xml|*.*|*.*";
			oDlg.FileName = m_txtConfigFile.Text;
			// Only the text box changes here; nothing is loaded until UpdateData runs.
			if (oDlg.ShowDialog(this) == DialogResult.OK)
				m_txtConfigFile.Text = oDlg.FileName;
		}
	}
}
