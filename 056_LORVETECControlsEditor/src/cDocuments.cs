/*
 * Holds the open documents in an untyped list and ties additions and removals to the owning
 * application. Adding a document that has no views makes this collection its parent and creates
 * its default view; adding one that already has views just repaints it. Either way the addition is
 * then reported on the status bar and to the application. Removing asks to save a modified
 * document and puts it back if saving fails, while Clear disposes every document without asking.
 * Lookups by name, object id or source name scan the documents in list order.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Data;

using System.IO;

namespace LORVETEC.Controls.Editor
{
  [Serializable()]
  public class cDocuments : ArrayList
  {
    #region Class Member Declarations
    IApplication mi_Application;
    #endregion
    internal cDocuments(IApplication oApplication)
    {
      mi_Application = oApplication;
    }

    internal cDocuments(IApplication oApplication, int capacity) : base(capacity)
    {
      mi_Application = oApplication;
    }

    internal cDocuments(IApplication oApplication, cDocuments oDocuments) : base((ICollection)oDocuments)
    {
      mi_Application = oApplication;
    }

    ~cDocuments()
    {
      mi_Application = null;
      base.Clear();
    }

    internal IApplication Application
    {
      get { return mi_Application; }
    }

    #region Indexers 
    public cDocument this[int index]
    {
      get
      {
        return (cDocument) base[index];
      }
      set
      {
        base[index] = value;
      }
    }

    /// <summary>
    /// Name matching ignores case; the first match in list order wins, and null means no document
    /// has that name.
    /// </summary>
    public cDocument this[string name]
    {
        get
        {
            for (int ii = 0, iiMax = base.Count; ii < iiMax; ii++)
            {
                if (String.Compare(name, ((cDocument)base[ii]).Name, true) == 0)
                {
                    return (cDocument) base[ii];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Asks each document in turn and returns the first non-null object, so when two documents hold
    /// the same id the earlier one wins; returns null when none do.
    /// </summary>
    public c3dObject Object(Guid gid)
    {
      c3dObject oObj = null;

      for (int ii = 0, iiMax = base.Count; ii < iiMax; ii++)
      {
        oObj = ((cDocument) base[ii]).GetObject(gid);
        if (oObj != null)
        {
          return oObj;
        }
      }
      return null;
    }

    public c3dObject Object(String sSourceName)
    {
      c3dObject oObj = null;

      for (int ii = 0, iiMax = base.Count; ii < iiMax; ii++)
      {
        oObj = ((cDocument) base[ii]).GetObject(sSourceName);
        if (oObj != null)
        {
          return oObj;
        }
      }
      return null;
    }
    #endregion 

    #region Overwritting Collection Manipulations
    public void Add(object value)
    {
      // Only types whose immediate base class is cDocument pass: an instance of cDocument itself
      // or of a deeper subclass throws, and a null value throws on GetType.
      if (value.GetType().BaseType != typeof(cDocument))
      {
        throw new Exception(ResourceHelper.GetString("Documents.InvalidObject"));
      }
      base.Add(value);
      cDocument oDocument = (cDocument) value;
      // Parent is assigned before CreateDefDocumentView because the new view reaches the
      // application through the document's Parent.
      if (oDocument.Views.Count <= 0)
      {
        oDocument.Parent = this;
        oDocument.CreateDefDocumentView();
      }
      else
      {
        oDocument.Invalidate();
      }
      if (mi_Application !=  null)
      {
        mi_Application.StatusMessagePanel.Text = String.Format(ResourceHelper.GetString("Documents.PromptAdded"), oDocument.Name);
        mi_Application.mDoDocumentAdded(oDocument);
      }
    }

    public void Add(cDocument oDocument)
    {
      base.Add(oDocument);
      if (oDocument.Views.Count <= 0)
      {
        oDocument.Parent = this;
        oDocument.CreateDefDocumentView();
      }
      else
      {
        oDocument.Invalidate();
      }
      if (mi_Application !=  null)
      {
        mi_Application.StatusMessagePanel.Text = String.Format(ResourceHelper.GetString("Documents.PromptAdded"), oDocument.Name);
        mi_Application.mDoDocumentAdded(oDocument);
      }
    }

    /// <summary>
    /// Unlike Remove, this neither asks to save nor notifies the application; file deletion errors
    /// are swallowed so that one failure does not stop the remaining documents from being disposed.
    /// </summary>
    public void Clear()
    {
      foreach(cDocument oDocument in this)
      {
        if (oDocument != null)
        {
          // Gives an optional document the chance to cleanup when no longer used
          try
          {
            if (oDocument.RemoveFileOnDestroy && File.Exists(oDocument.FileName))
              File.Delete(oDocument.FileName);
          }
          catch{}

          oDocument.FileName = String.Empty;
          oDocument.Dispose(); 
        }
      }
      base.Clear();
    }

    public void Remove(cDocument oDocument)
    {
      if (oDocument == null || !base.Contains(oDocument))
      {
        return;
      }
      // Taken out of the list before the prompt; a failed save puts it back at its place and keeps it open.
      int iIndex = base.IndexOf(oDocument);
      base.Remove(oDocument);
      // The prompt appears only for dirty documents; answering No skips saving, and the document
      // is closed without saving.
      if (oDocument.IsDirty && MessageBox.Show(String.Format(ResourceHelper.GetString("Document.PromptSaveModified"), oDocument.Name), ResourceHelper.GetString("Application.Title"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
      {
        bool bSaved = false;
        try
        {
          // A false result and an exception, which is shown to the user, both count as not saved.
          bSaved = oDocument.QuerySave();
        }
        catch (Exception ex)
        {
          MessageBox.Show(ex.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        if (!bSaved)
        {
          base.Insert(iIndex, oDocument);
          return;
        }
      }
      // The application is notified before Close and Dispose run, while the document is still
      // open.
      if (mi_Application !=  null)
      {
        mi_Application.StatusMessagePanel.Text = String.Format(ResourceHelper.GetString("Documents.PromptClosed"), oDocument.Name);
        mi_Application.mDoDocumentRemoved(oDocument);
      }
      oDocument.FileName = String.Empty;
      oDocument.Close();
      oDocument.Dispose();
    }

    public void Remove(object obj)
    {
      if (obj.GetType().BaseType != typeof(cDocument))
      {
        throw new Exception(ResourceHelper.GetString("Documents.InvalidObject"));
      }
      Remove((cDocument) obj);
    }
    #endregion

    public void Invalidate()
    {
      for (int ii = 0; ii < base.Count; ii++)
      {
        this[ii].Invalidate();
      }
    }

    /// <summary>
    /// Returns the application's default document file name with its directory and extension
    /// stripped.
    /// </summary>
    public string GetNewValidName()
    {
        return System.IO.Path.GetFileNameWithoutExtension(Application.DefDocumentFileName());
    }    
  }
}
