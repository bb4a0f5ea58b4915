/*
 * An embedded expression editor: a multiline text box beside a narrow "..." button that opens
 * cGeoXPRBuilderDlg. The dialog receives the current text and the title, fields and function
 * arrays stored by Initialize, and its expression is taken back only on OK. Every text change,
 * whether typed or set through Expression, is forwarded as ExpressionChanged with the control as
 * sender. Call Initialize before the button can be clicked; otherwise the dialog is built with a
 * null table, null function arrays and an empty title.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Constructor de expresiones incrustable: el texto de la expresión y un botón que abre
	/// cGeoXPRBuilderDlg con los campos y funciones dados en Initialize.
	/// </summary>
	public class cGeoXPRBuilderCtrl : UserControl
	{
		private TextBox		txtExpression	= new TextBox();
		private Button		cmdBuilder		= new Button();
		private string		m_sTitle		= string.Empty;
		private cFieldsDef	m_oTableDef;
		private string[]	m_pFunctionsNames, m_pFunctionsPrototypes, m_pFunctionsDescriptions;

		public event EventHandler ExpressionChanged;

		public cGeoXPRBuilderCtrl()
		{
			cmdBuilder.Text		= "...";
			cmdBuilder.Width	= 24;
			cmdBuilder.Dock		= DockStyle.Right;
			txtExpression.Multiline	= true;
			txtExpression.ScrollBars = ScrollBars.Vertical;
			txtExpression.Dock	= DockStyle.Fill;
			txtExpression.TextChanged += new EventHandler(txtExpression_TextChanged);
			cmdBuilder.Click	+= new EventHandler(cmdBuilder_Click);
			// The text box is added first, so it is docked last and fills whatever the
			// right-docked button leaves.
			this.Controls.AddRange(new Control[]{txtExpression, cmdBuilder});
		}

		public void Initialize(cFieldsDef oTableDef, string sTitle, string[] pFunctionsNames, string[] pFunctionsPrototypes, string[] pFunctionsDescriptions)
		{
			m_oTableDef = oTableDef;
			m_sTitle = sTitle;
			m_pFunctionsNames = pFunctionsNames;
			m_pFunctionsPrototypes = pFunctionsPrototypes;
			m_pFunctionsDescriptions = pFunctionsDescriptions;
		}

		public string Expression
		{
			get { return txtExpression.Text; }
			// A null value is stored as empty text.
			set { txtExpression.Text = (value != null ? value : string.Empty); }
		}

		private void txtExpression_TextChanged(object sender, EventArgs e)
		{
			if (ExpressionChanged != null) ExpressionChanged(this, e);
		}

		private void cmdBuilder_Click(object sender, EventArgs e)
		{
			cGeoXPRBuilderDlg oDlg = new cGeoXPRBuilderDlg(m_sTitle, m_oTableDef, Expression, m_pFunctionsNames, m_pFunctionsPrototypes, m_pFunctionsDescriptions);
			// Setting Expression goes through TextChanged, so an accepted dialog also raises
			// ExpressionChanged. A form shown with ShowDialog is not disposed when it closes,
			// hence the explicit Dispose.
			if (oDlg.ShowDialog(this) == DialogResult.OK) Expression = oDlg.Expression;
			oDlg.Dispose();
		}
	}
}
