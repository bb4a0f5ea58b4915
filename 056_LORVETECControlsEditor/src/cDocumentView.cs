/*
 * Ties one document to the dockable form that displays it. The constructor builds the form from
 * the application's main form, titles it with the document's name, links it back to this view and
 * docks it into the main form's dock panel. The remaining members hand out the form with its
 * legend, toolbar and map window, and pass repaint requests to it.
 */
using System;

namespace LORVETEC.Controls.Editor
{
    [Serializable()]
    public class cDocumentView
    {
        protected cDocument							m_oDocument;
        private cDocumentForm						m_oMapForm;

        /// <summary>
        /// The application is reached through the document's parent collection, so the document
        /// must already have its Parent set before a view is made.
        /// </summary>
        internal cDocumentView(cDocument oDocument)
        {
            IApplication		oParent = oDocument.Parent.Application;
            cMainForm			oMainForm = oParent.MainForm;
            m_oDocument = oDocument;
            m_oMapForm = new cDocumentForm(oMainForm);
            m_oMapForm.Text = m_oDocument.Name;
            m_oMapForm.DocumentView = this;
            m_oMapForm.Show(oMainForm.DockPanel);
        }

        /// <summary>
        /// Runs on the finalizer thread, so the form's disposal is posted to the UI thread.
        /// </summary>
        ~cDocumentView()
        {
            m_oDocument = null;
            // BeginInvoke needs a window handle, hence the handle check; the catch covers the
            // handle being destroyed between the check and the call.
            if (m_oMapForm != null && m_oMapForm.IsHandleCreated && !m_oMapForm.IsDisposed)
            {
                try
                {
                    m_oMapForm.BeginInvoke(new System.Windows.Forms.MethodInvoker(m_oMapForm.Dispose));
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        public cDocument Document
        {
            get
            {
                return m_oDocument;
            }
        }

        internal cDocumentForm Form
        {
            get
            {
                return m_oMapForm;
            }
        }

        /// <summary>
        /// Passing true repaints the form's child controls as well as the form.
        /// </summary>
        public void Invalidate()
        {
            m_oMapForm.Invalidate(true);
        }

        public bool HasLegend()
        {
            return (m_oMapForm != null && m_oMapForm.Legend != null);
        }

        public Controls.MapEngine.cMapLegendCtrl Legend
        {
            get
            {
                return m_oMapForm.Legend;
            }
        }

        public bool HasToolBar()
        {
            return (m_oMapForm != null && m_oMapForm.ToolBar != null);
        }

        public Controls.MapEngine.cMapToolBarCtrl ToolBar
        {
            get
            {
                return m_oMapForm.ToolBar;
            }
        }

        public Controls.MapEngine.cMapWndCtrl MapWindow
        {
            get
            {
                return m_oMapForm.MapWindow;
            }
        }

        public WinFormsUI.DockContent Content
        {
            get
            {
                return m_oMapForm;
            }
        }
    }
}
