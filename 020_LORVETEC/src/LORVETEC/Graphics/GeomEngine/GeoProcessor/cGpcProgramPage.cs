/*
 * Edits a GPC program node's DLL path and description as a property page. Initialize copies the
 * node's values into the text boxes. IsDirty compares the boxes with the node, and UpdateData
 * writes them back. Typing or browsing a path refreshes a title label with the file name.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using LORVETEC.Data;

namespace LORVETEC.Graphics.GeomEngine.GeoProcessor
{
	/// <summary>
	/// Página general del nodo programa: la DLL del programa GPC y la descripción del nodo.
	/// </summary>
	internal class cGpcProgramPage : IPropertyPage
	{
		private cGpcProgram m_oRefObject;
		private Label lblProgram = new Label();
		private TextBox txtProgram = new TextBox();
		private Button cmdBrowse = new Button();
		private Label lblDescription = new Label();
		private TextBox txtDescription = new TextBox();
		private Label lblTitle = new Label();

		public cGpcProgramPage(cGpcProgram oRefObject)
		{
			m_oRefObject = oRefObject;
			lblProgram.SetBounds(8, 12, 100, 20);
			lblProgram.Text = ResourceHelper.GetString("GeoProcessor.PromptProgram");
			txtProgram.SetBounds(110, 10, 250, 20);
			// The handler is attached here, before Initialize fills the box, so the title label is
			// already set when the page first shows.
			txtProgram.TextChanged += new EventHandler(txtProgram_TextChanged);
			cmdBrowse.SetBounds(366, 9, 30, 22);
			cmdBrowse.Text = "...";
			cmdBrowse.Click += new EventHandler(cmdBrowse_Click);
			lblDescription.SetBounds(8, 42, 100, 20);
			lblDescription.Text = ResourceHelper.GetString("GeoProcessor.PromptDescription");
			txtDescription.SetBounds(110, 40, 286, 20);
			lblTitle.SetBounds(110, 70, 286, 40);
			Controls.AddRange(new Control[] { lblProgram, txtProgram, cmdBrowse, lblDescription, txtDescription, lblTitle });
			Size = new Size(410, 120);
		}

		private void txtProgram_TextChanged(object sender, EventArgs e)
		{
			// The file name without its extension is shown only when HasProgram accepts the path;
			// otherwise the label is cleared.
			lblTitle.Text = (cGpcProgram.HasProgram(txtProgram.Text) ? Path.GetFileNameWithoutExtension(txtProgram.Text) : string.Empty);
		}

		private void cmdBrowse_Click(object sender, EventArgs e)
		{
			OpenFileDialog oDlg = new OpenFileDialog();
			oDlg.Filter = "(*.dll)|*.dll";
			// Browsing opens in the current file's folder if that file exists, otherwise in the
			// controller's programs folder.
			oDlg.InitialDirectory = (txtProgram.Text.Length > 0 && File.Exists(txtProgram.Text) ? Path.GetDirectoryName(txtProgram.Text) : cGeoProcessorCtrl.ProgramsFolder);
			if (oDlg.ShowDialog() == DialogResult.OK) txtProgram.Text = oDlg.FileName;
		}

		public override string GetTitle()
		{
			return ResourceHelper.GetString("Application.PromptGeneral");
		}

		public override void Initialize()
		{
			txtProgram.Text = m_oRefObject.ProgramName;
			txtDescription.Text = m_oRefObject.Description;
		}

		public override bool IsDirty()
		{
			// The program path is compared ignoring case, so a change only in letter case does not
			// mark the page dirty; the description must match exactly.
			return string.Compare(txtProgram.Text, m_oRefObject.ProgramName, true) != 0 || txtDescription.Text != m_oRefObject.Description;
		}

		public override void UpdateData()
		{
			// The description goes first: ProgramName fills an empty description from the file name.
			m_oRefObject.Description = txtDescription.Text;
			m_oRefObject.ProgramName = txtProgram.Text;
		}

		public override void CancelData()
		{
		}

		public override bool HandleObject(object oRefObject)
		{
			// The page handles only the exact node instance it was built with, not an equal copy.
			return object.ReferenceEquals(m_oRefObject, oRefObject);
		}
	}
}
