/*
 * Lets the user edit an expression, inserting field names and caller-supplied functions with a
 * double click. The constructor lays out fixed-size controls and fills the field list from the
 * table definition and the function list from the names array. It keeps the prototype and
 * description arrays, which are read by list position, so they must line up with the names. The
 * caller reads Expression once the dialog closes; Accept and Cancel only set DialogResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Expression builder: the expression text, the table's fields and the custom functions
	/// the caller offers; a double click inserts a field or function at the caret.
	/// </summary>
	public class cGeoXPRBuilderDlg : Form
	{
		private TextBox		txtExpression	= new TextBox();
		private ListBox		lstFields		= new ListBox();
		private ListBox		lstFunctions	= new ListBox();
		private Label		lblDescription	= new Label();
		private Button		cmdAccept		= new Button();
		private Button		cmdCancel		= new Button();
		private string[]	m_pFunctionsPrototypes;
		private string[]	m_pFunctionsDescriptions;

		/// <summary>
		/// Without functions the function list stays empty, so its handlers never look up a
		/// prototype or description.
		/// </summary>
		public cGeoXPRBuilderDlg(string sTitle, cFieldsDef oTableDef, string sExpression)
			: this(sTitle, oTableDef, sExpression, null, null, null)
		{
		}

		public cGeoXPRBuilderDlg(string sTitle, cFieldsDef oTableDef, string sExpression,
			string[] pFunctionsNames, string[] pFunctionsPrototypes, string[] pFunctionsDescriptions)
		{
			// A null or empty title falls back to the default caption.
			this.Text				= (sTitle != null && sTitle.Length > 0) ? sTitle : "Expresión";
			this.ClientSize			= new Size(480, 320);
			this.FormBorderStyle	= FormBorderStyle.FixedDialog;
			this.MaximizeBox		= this.MinimizeBox = false;
			this.StartPosition		= FormStartPosition.CenterParent;

			txtExpression.Multiline	= true;
			txtExpression.ScrollBars = ScrollBars.Vertical;
			txtExpression.Bounds	= new Rectangle(8, 8, 464, 80);
			txtExpression.Text		= sExpression != null ? sExpression : string.Empty;
			lstFields.Bounds		= new Rectangle(8, 96, 228, 160);
			lstFunctions.Bounds		= new Rectangle(244, 96, 228, 136);
			lblDescription.Bounds	= new Rectangle(244, 236, 228, 20);
			cmdAccept.Text			= "Aceptar";
			cmdAccept.DialogResult	= DialogResult.OK;
			cmdAccept.Bounds		= new Rectangle(316, 284, 75, 24);
			cmdCancel.Text			= "Cancelar";
			cmdCancel.DialogResult	= DialogResult.Cancel;
			cmdCancel.Bounds		= new Rectangle(397, 284, 75, 24);
			this.AcceptButton		= cmdAccept;
			this.CancelButton		= cmdCancel;

			// A null table definition leaves the field list empty, and each field adds only its
			// Name.
			if(oTableDef != null)
				foreach(cFieldDef oFieldDef in oTableDef)
					lstFields.Items.Add(oFieldDef.Name);
			if(pFunctionsNames != null)
				lstFunctions.Items.AddRange(pFunctionsNames);
			m_pFunctionsPrototypes		= pFunctionsPrototypes;
			m_pFunctionsDescriptions	= pFunctionsDescriptions;

			lstFields.DoubleClick		+= new EventHandler(lstFields_DoubleClick);
			lstFunctions.DoubleClick	+= new EventHandler(lstFunctions_DoubleClick);
			lstFunctions.SelectedIndexChanged += new EventHandler(lstFunctions_SelectedIndexChanged);
			this.Controls.AddRange(new Control[]{txtExpression, lstFields, lstFunctions, lblDescription, cmdAccept, cmdCancel});
		}

		/// <summary> The expression as edited </summary>
		public string Expression
		{
			get { return txtExpression.Text; }
			set { txtExpression.Text = value; }
		}

		private void Insert(string sText)
		{
			// Setting SelectedText replaces the selection, or inserts at the caret when nothing is
			// selected, so repeated double clicks build the expression in place. Focus goes back
			// to the box so typing can continue.
			txtExpression.SelectedText = sText;
			txtExpression.Focus();
		}

		private void lstFields_DoubleClick(object sender, EventArgs e)
		{
			// A field is inserted in brackets, so a field named Area becomes "[Area]".
			if(lstFields.SelectedItem != null)
				Insert("[" + lstFields.SelectedItem + "]");
		}

		private void lstFunctions_DoubleClick(object sender, EventArgs e)
		{
			int i = lstFunctions.SelectedIndex;
			if(i < 0) return;
			// The prototype at the same index as the name is used when there is one, otherwise the
			// name with empty parentheses, so "Len" with no prototypes gives "Len()".
			Insert(m_pFunctionsPrototypes != null && i < m_pFunctionsPrototypes.Length ? m_pFunctionsPrototypes[i] : lstFunctions.SelectedItem + "()");
		}

		private void lstFunctions_SelectedIndexChanged(object sender, EventArgs e)
		{
			int i = lstFunctions.SelectedIndex;
			// The label is cleared when nothing is selected (-1) or the descriptions array is
			// missing or shorter than the list.
			lblDescription.Text = (m_pFunctionsDescriptions != null && i >= 0 && i < m_pFunctionsDescriptions.Length) ? m_pFunctionsDescriptions[i] : string.Empty;
		}
	}
}
