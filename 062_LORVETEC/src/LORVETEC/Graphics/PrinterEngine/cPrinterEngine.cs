/*
 * Drives printing and print preview of a template's items through one cPrintDocument. Each job
 * first pushes state: PushPrintDocumentState reopens the template if its path changed, configures
 * the document and subscribes the BeginPrint, PrintPage and EndPrint handlers. The job then shows
 * an editor dialog when there are editable items, prepares item resources, prints or previews, and
 * pops the state, which unsubscribes the handlers and releases resources. Printer and page
 * settings are static, so every engine and the setup dialogs share them. A cancel recorded during
 * the page is kept in m_bWorkCanceled and becomes the false result of PrintDocument.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.Threading;
using LORVETEC.Graphics.PrinterEngine;
using LORVETEC.Data;

namespace LORVETEC.Graphics.PrinterEngine
{
	/// <summary>
	/// Descripción breve de PrinterEngine.
	/// </summary>
	public class cPrinterEngine
	{
		/// <summary>
		/// Creates its own empty collection with no designer context; that collection also creates
		/// the cPrintDocument used for every job.
		/// </summary>
		public cPrinterEngine()
		{
			m_oTemplateItems	= new cTemplateItems(null);
		}

		/// <summary>
		/// Uses the caller's collection, so jobs print whatever items that collection holds and
		/// share its document.
		/// </summary>
		public cPrinterEngine(cTemplateItems oTemplateItems)
		{
			m_oTemplateItems	= oTemplateItems;
		}

		/// <summary>
		/// Clears the cancel flag at the start of each job so a cancel from an earlier job is not
		/// reported again.
		/// </summary>
		private void document_BeginPrint(object sender, PrintEventArgs e)
		{
			m_bWorkCanceled = false;
		}

		/// <summary>
		/// Renders the whole template on a single page: the cell size is fixed, while the paper
		/// scale is derived from the page bounds measured against a 210 by 297 sheet.
		/// </summary>
		private void document_PrintPage(object sender, PrintPageEventArgs e)
		{
			#region Calculo del rectangulo en relacion a la máquina física

			// Tamaño en puntos de una celda.
			const	float	MM__to_CPD_ = 3.937f;
			// The fixed cell size is the same constant on both axes and does not depend on the
			// printer or page.
			float			cw = MM__to_CPD_;
			float			ch = MM__to_CPD_;

			// Calculamos a cuanto equivale por mm realmente si la máquina impose un
			// desplazamiento en mm para poder imprimir por completo toda la superficie del papel.
			// Por ejemplo, una en una zona de la cama solo podemos imprimir 203 en vez de
			//              una superficie de     210.
			// Entonces debemos de tener la precaución de tener en cuenta que por mm hay
			// que imprimir aún menos de lo que fisicamente podemos.
			Rectangle oPrinterPageUnits = e.PageBounds;
			// For example, a page 827 wide and 1169 high gives about 3.94 per unit on each axis;
			// Render may then shrink both scales by the printer's physical offsets.
			float cwApp = oPrinterPageUnits.Width  / 210f;
			float chMed = e.PageBounds.Height / 297f;

			#endregion

			IPrinterGraphics oPrinterGraphics = m_oTemplateItems.m_oDocument.m_oGraphics;
			// Preview pushes a null graphics, so a wrapper around the page's own Graphics is built
			// here for each page.
			if (oPrinterGraphics == null)
			{
				oPrinterGraphics = IPrinterGraphics.CreateGraphics(e.Graphics);
			}
			m_oTemplateItems.Render(oPrinterGraphics, e, m_oTemplateItems.m_oDocument.m_bPrinting, false, new SizeF(cw, ch), new SizeF(cwApp, chMed));

			// Only one page is ever produced per job.
			e.HasMorePages	= false;
			// Render leaves e.Cancel set when the graphics' BeginPrint cancels; copying it here
			// lets PrintDocument return false.
			m_bWorkCanceled = e.Cancel;
		}

		private void document_EndPrint(object sender, PrintEventArgs e)
		{
			cPrintDocument oDocument = m_oTemplateItems.m_oDocument;

			// After any pass the document is marked as printing, so a later pass on the same
			// document, such as printing from the preview window, is rendered as printing.
			oDocument.m_bPrinting = true;
			// A supplied graphics that is not a cDrawingGraphics makes the end event report a
			// cancel; a cancel already set is always kept.
			e.Cancel = (e.Cancel || (oDocument.m_oGraphics != null && !(oDocument.m_oGraphics is cDrawingGraphics)));
		}

		#region Propiedades

		public delegate void BeginPrintEventHandler(cPrintDocument oDocument);
		public event BeginPrintEventHandler OnBeginPrint;

		public delegate void EndPrintEventHandler(cPrintDocument oDocument);
		public event EndPrintEventHandler OnEndPrint;

		public delegate void PrepareItemEventHandler(cPrintDocument oDocument, ITemplateItem oItem);
		public event PrepareItemEventHandler OnPrepareItem;

		public delegate void FinalizeItemEventHandler(cPrintDocument oDocument, ITemplateItem oItem);
		public event FinalizeItemEventHandler OnFinalizeItem;

		internal cTemplateItems	TemplateItems { get { return m_oTemplateItems; } }
		#endregion

		#region Manejadores apertura/cierre de la impresión

		// Elementos privados
		private bool							m_bWorkCanceled						= false;
		/// <summary>
		/// Static settings shared by all engines, the print dialog and SetupPrinter, so a choice
		/// made in one place applies to every later job.
		/// </summary>
		internal static	PageSettings			ms_oPageSettings					= null;
		internal static	PrinterSettings			ms_oPrinterSettings					= null;
		/// <summary>
		/// Owns the items and, through m_oDocument, the print document that the handlers are
		/// attached to.
		/// </summary>
		private			cTemplateItems			m_oTemplateItems					= null;

		static cPrinterEngine()
		{
			// Resource strings are registered once per process, before any message such as the
			// missing-template prompt is built.
			ResourceHelper.InitResourceHelper("LORVETEC.Graphics.PrinterEngine");

			cPrinterEngine.ms_oPrinterSettings  = new PrinterSettings();
			cPrinterEngine.ms_oPageSettings		= cPrinterEngine.ms_oPrinterSettings.DefaultPageSettings;

			// Margins start at zero, and SetupPrinter does not let the user change them.
			cPrinterEngine.ms_oPageSettings.Margins = new Margins(0,0,0,0);
		}

		/// <summary>
		/// Prepares the shared document for one job and must be paired with PopsPrintDocumentState,
		/// which removes the three handlers subscribed here; a second push without a pop would
		/// attach them twice. Returns false only when a changed template fails to open, before the
		/// document is touched.
		/// </summary>
		internal bool PushPrintDocumentState(IPrinterGraphics oPrinterGraphics, string sDocumentName, string sTemplateFile, bool bPrinting, bool bEnableScale, double dCurrentScale)
		{
			#region Abrir la plantilla
			bool bTemplateFileExits = File.Exists(sTemplateFile);
			// A missing file only shows a message: the items already loaded are kept and the job
			// goes on with them.
			if (!bTemplateFileExits)
			{
				MessageBox.Show(String.Format(ResourceHelper.GetString("TemplateDesigner.PromptNoExistsFile"), sTemplateFile), "Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			// The template is reopened only when the path differs from the one last stored, so
			// repeated jobs with the same file reuse the loaded items.
			if (bTemplateFileExits && sTemplateFile != m_oTemplateItems.m_oDocument.m_sTemplateFile &&
				!cTemplateDesignerCtrl.OpenFromFile(sTemplateFile, null, m_oTemplateItems))
			{
				return false;
			}
			#endregion

			#region Antes de la impresión
			cPrintDocument oDocument	= m_oTemplateItems.m_oDocument;
			oDocument.EnableScale		= bEnableScale;
			oDocument.SelectedScale		= dCurrentScale;
			oDocument.DocumentName		= sDocumentName;
			oDocument.m_sTemplateFile	= sTemplateFile;
			oDocument.m_bPrinting		= bPrinting;
			oDocument.m_bDesignMode		= false;
			oDocument.m_oGraphics		= oPrinterGraphics;
			oDocument.PrinterSettings	= cPrinterEngine.ms_oPrinterSettings;
			oDocument.DefaultPageSettings= cPrinterEngine.ms_oPageSettings;
			// Delegates built from the same method and instance compare equal, which lets the pop
			// remove these handlers with new delegate objects.
			oDocument.BeginPrint		+= new PrintEventHandler(document_BeginPrint);
			oDocument.PrintPage			+= new PrintPageEventHandler(document_PrintPage);
			oDocument.EndPrint			+= new PrintEventHandler(document_EndPrint);

			int i = 0;
			int n = m_oTemplateItems.Count;
			// OnBeginPrint fires once, then OnPrepareItem once per item in list order.
			if (OnBeginPrint != null)
			{
				OnBeginPrint(oDocument);
			}

			if (OnPrepareItem != null)
			{
				for (i = 0; i < n; ++i)
				{
					OnPrepareItem(oDocument, m_oTemplateItems[i]);
				}
			}
			#endregion

			return true;
		}

		/// <summary>
		/// Undoes a push in a fixed order: handlers off, OnFinalizeItem per item, DisposeResources
		/// on every item, OnEndPrint, then EndPrint on the supplied graphics.
		/// </summary>
		internal void PopsPrintDocumentState()
		{
			cPrintDocument oDocument		= m_oTemplateItems.m_oDocument;
			oDocument.BeginPrint	-= new PrintEventHandler(document_BeginPrint);
			oDocument.PrintPage		-= new PrintPageEventHandler(document_PrintPage);
			oDocument.EndPrint		-= new PrintEventHandler(document_EndPrint);

			int i = 0;
			int n = m_oTemplateItems.Count;
			if (OnFinalizeItem != null)
			{
				for (i = 0; i < n; ++i)
				{
					OnFinalizeItem(oDocument, m_oTemplateItems[i]);
				}
			}

			for (i = 0; i < n; ++i)
			{
				m_oTemplateItems[i].DisposeResources();
			}

			if (OnEndPrint != null)
			{
				OnEndPrint(oDocument);
			}
			if (oDocument.m_oGraphics != null)
			{
				// Any exception from the graphics' EndPrint is caught here, and the reference is
				// still cleared so the next job starts without a graphics.
				try
				{
					oDocument.m_oGraphics.EndPrint(oDocument);
				}
				catch (Exception e)
				{
					string s = e.Message;
				}
				oDocument.m_oGraphics = null;
			}
		}
		#endregion

		#region Métodos Públicos
		/// <summary>
		/// Imprime el documento
		/// </summary>
		/// <param name="sTemplateFile">Fichero de plantilla</param>
		/// <returns>Devuelve verdadero si todo ha ido correctamente. Falso en caso contrario (aborto del trabajo...)</returns>
		public bool PrintDocument(IPrinterGraphics oPrinterGraphics, string sDocumentName, string sTemplateFile, bool bShowPrintDialog, bool bEnableScale, double dCurrentScale)
		{
			// Returns false when either dialog is cancelled, the template fails to open, the
			// editor dialog is cancelled, a page reports a cancel, or an exception is caught;
			// every such exit after a successful push also pops the state.
			if (bShowPrintDialog)
			{
				PrintDialog oPrintDialog   = new PrintDialog();
				// The dialog edits the shared settings in place, so the chosen printer stays
				// selected for later jobs.
				oPrintDialog.PrinterSettings = cPrinterEngine.ms_oPrinterSettings;
				if (oPrintDialog.ShowDialog() != DialogResult.OK)
				{
					return false;
				}
				// Imprimir a archivo: en Windows la cola pide el nombre del archivo; Mono no lo
				// pide y, sin nombre, cae dentro de libcups (cupsPrintFile).
				if (cPrinterEngine.ms_oPrinterSettings.PrintToFile)
				{
					SaveFileDialog oSaveFileDialog = new SaveFileDialog();
					oSaveFileDialog.Filter = "PostScript (*.ps)|*.ps";
					oSaveFileDialog.FileName = cPrinterEngine.ms_oPrinterSettings.PrintFileName;
					if (oSaveFileDialog.ShowDialog() != DialogResult.OK)
					{
						return false;
					}
					cPrinterEngine.ms_oPrinterSettings.PrintFileName = oSaveFileDialog.FileName;
				}
			}

			// Tracks whether a pop is still owed; it is cleared before each explicit pop so the
			// catch block never pops twice.
			bool bStatePushed = false;
			try
			{
				// The state is pushed as printing. A cancel in the edit dialog or an exception
				// still restores it through PopsPrintDocumentState.
				if (!PushPrintDocumentState(oPrinterGraphics, sDocumentName, sTemplateFile, true, bEnableScale, dCurrentScale))
				{
					return false;
				}
				bStatePushed = true;

				if (m_oTemplateItems.HasEditableItems())
				{
					cTemplateEditorDlg oEditorDlg = new cTemplateEditorDlg(string.Empty, m_oTemplateItems.m_oDocument);
					if (oEditorDlg.ShowDialog() != DialogResult.OK)
					{
						bStatePushed = false;
						PopsPrintDocumentState();
						return false;
					}

					// Yields the rest of the thread's time slice after the dialog closes.
					Thread.Sleep(0);
				}
				int i = 0;
				int n = m_oTemplateItems.Count;
				// Resources are prepared after the editor dialog closes and are released by
				// DisposeResources during the pop.
				for (i = 0; i < n; ++i)
				{
					m_oTemplateItems[i].PrepareResources(m_oTemplateItems.m_oDocument);
				}

				m_oTemplateItems.m_oDocument.Print();

				bStatePushed = false;
				PopsPrintDocumentState();

				// Read after the pop and then reset, so the flag does not carry into the next job.
				bool bSuccess = !m_bWorkCanceled;
				m_bWorkCanceled = false;

				return bSuccess;
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message, "Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
				m_bWorkCanceled = false;
				if (bStatePushed)
				{
					PopsPrintDocumentState();
				}

				return false;
			}
		}

		public bool PrintDocument(IPrinterGraphics oPrinterGraphics, string sDocumentName, string sTemplateFile, bool bShowPrintDialog, double dCurrentScale)
		{
			// A positive scale turns scaling on: 1.5 enables it, while 0 or a negative value
			// passes scaling off together with that value.
			return PrintDocument(oPrinterGraphics, sDocumentName, sTemplateFile, bShowPrintDialog, dCurrentScale > 0, dCurrentScale);
		}

		public bool PrintDocument(IPrinterGraphics oPrinterGraphics, string sDocumentName, string sTemplateFile, bool bShowPrintDialog)
		{
			// Scaling off, with a scale of 0.
			return PrintDocument(oPrinterGraphics, sDocumentName, sTemplateFile, bShowPrintDialog, false, 0);
		}

		public bool PrintDocument(string sDocumentName, string sTemplateFile, bool bShowPrintDialog, bool bEnableScale, double dCurrentScale)
		{
			return PrintDocument(null, sDocumentName, sTemplateFile, bShowPrintDialog, bEnableScale, dCurrentScale);
		}

		public bool PrintDocument(string sDocumentName, string sTemplateFile, bool bShowPrintDialog, double dCurrentScale)
		{
			return PrintDocument(null, sDocumentName, sTemplateFile, bShowPrintDialog, dCurrentScale > 0, dCurrentScale);
		}

		public bool PrintDocument(string sDocumentName, string sTemplateFile, bool bShowPrintDialog)
		{
			return PrintDocument(null, sDocumentName, sTemplateFile, bShowPrintDialog, false, 0);
		}

		/// <summary>
		/// Previsualiza el documento para su impresión
		/// </summary>
		/// <returns>Devuelve verdadero si todo ha ido correctamente. Falso en caso contrario (aborto del trabajo...)</returns>
		public bool PreviewDocument(string sDocumentName, string sTemplateFile, bool bEnableScale, double dCurrentScale)
		{
			// Same flow as PrintDocument, but pushed as not printing and with a null graphics, so
			// each page builds its own graphics; returns true only when the preview dialog closes
			// with OK.
			bool bStatePushed = false;
			try
			{
				if (!PushPrintDocumentState(null, sDocumentName, sTemplateFile, false, bEnableScale, dCurrentScale))
				{
					return false;
				}
				bStatePushed = true;

				if (m_oTemplateItems.HasEditableItems())
				{
					cTemplateEditorDlg oEditorDlg = new cTemplateEditorDlg(string.Empty, m_oTemplateItems.m_oDocument);
					if (oEditorDlg.ShowDialog() != DialogResult.OK)
					{
						bStatePushed = false;
						PopsPrintDocumentState();
						return false;
					}
					Thread.Sleep(0);
				}

				int i = 0;
				int n = m_oTemplateItems.Count;
				for (i = 0; i < n; ++i)
				{
					m_oTemplateItems[i].PrepareResources(m_oTemplateItems.m_oDocument);
				}

				// Previsualizar. Mono deja en el documento el controlador de la vista previa: se
				// repone el anterior, o una impresión posterior no llegaría a la impresora.
				PrintController oPrintController		= m_oTemplateItems.m_oDocument.PrintController;
				PrintPreviewDialog oPrintPreviewDialog	= new PrintPreviewDialog();
				oPrintPreviewDialog.Document			= m_oTemplateItems.m_oDocument;
				oPrintPreviewDialog.WindowState			= FormWindowState.Maximized;
				bool bSuccess							= (oPrintPreviewDialog.ShowDialog() == DialogResult.OK);
				// Cleared before the pop so a failure during it is not followed by a second pop in
				// the catch.
				bStatePushed = false;
				m_oTemplateItems.m_oDocument.PrintController = oPrintController;
				
				PopsPrintDocumentState();

				return bSuccess;
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message, "Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
				if (bStatePushed)
				{
					PopsPrintDocumentState();
				}
				return false;
			}
		}

		public bool PreviewDocument(string sDocumentName, string sTemplateFile, double dCurrentScale)
		{
			return PreviewDocument(sDocumentName, sTemplateFile, dCurrentScale > 0, dCurrentScale);
		}

		public bool PreviewDocument(string sDocumentName, string sTemplateFile)
		{
			return PreviewDocument(sDocumentName, sTemplateFile, false, 0);
		}
		
		/// <summary>
		/// Edits the shared page and printer settings in place and returns true when the user
		/// confirms; an exception is shown and gives false.
		/// </summary>
		public static bool SetupPrinter()
		{
			try
			{
				// Muestra el cuadro de configuración de páginas.
				PageSetupDialog oPageSetupDialog = new PageSetupDialog();
				oPageSetupDialog.PrinterSettings = cPrinterEngine.ms_oPrinterSettings;
				oPageSetupDialog.PageSettings	 = cPrinterEngine.ms_oPageSettings;
				oPageSetupDialog.ShowNetwork	 = true;
				// Keeps the zero margins set in the static constructor.
				oPageSetupDialog.AllowMargins	 = false;
				return oPageSetupDialog.ShowDialog() == DialogResult.OK;
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message, "Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}
		}
		#endregion
	}
}
