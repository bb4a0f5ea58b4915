/*
 * Records edits to GIS feature files, keeps their undo and redo buffers, and commits pending
 * changes on request. Edits arrive through the IEditorProvider members or through quick tools.
 * They are wrapped as an IMemRecordset tied to an owner file and passed to SaveOperation, which
 * writes the file, notifies the map window and appends an undo entry. SaveFeatureFiles gathers
 * open, writable feature files that need flushing, groups them by workspace and optionally lets
 * the user pick them in a checked tree. It then saves or cancels each file, purges buffer entries
 * and refreshes the interface. Preselection handlers store a tool delegate that a later left click
 * runs on the elements it picks.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
// geometric
using LORVETEC.Graphics.GeomEngine;
// catalog
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Data;
using System.Runtime.CompilerServices;
using System.Drawing.Drawing2D;
using LORVETEC.Utils;

namespace LORVETEC.Controls.MapEngine.Extensions
{
  /// <summary>
  /// Responsible for digitalizer's actions.
  /// </summary>
  public partial class cDigitalizer : IMapExtension, IEditorProvider
  {

    #region "buffer operations"
    enum _OperationToStrecthLine
    {
      None, Extends, Cutting
    }
    /// <summary>
    /// Pairs the undo and redo operation lists; the instance in use is read through the
    /// BufferOperations property.
    /// </summary>
    private class _cBufferOperations
    {
      public IOperations UndoBuffer = new IOperations();
      public IOperations RedoBuffer = new IOperations();
    }
    #endregion

    #region "private methods"
    /// <summary>
    /// Returns true only when the workspace has objects, the undo buffer is not empty, and some
    /// open, writable feature file is affected by a buffered undo operation. For example, a
    /// workspace holding only read-only files gives false even with undo entries present.
    /// </summary>
    private Boolean WorkspaceIsModified(c3dWorkspace oWorkspace)
    {
      // check if specified workspace
      if (oWorkspace == null || oWorkspace.Objects.Count <= 0)
      {
        return false;
      }
      // check if has any buffered operations
      _cBufferOperations _oBuffers = BufferOperations;
      // An empty undo buffer means no file can be affected, so the per-file scan is skipped.
      if (_oBuffers.UndoBuffer.Count <= 0)
      {
        return false;
      }
      // check if has file to commit
      foreach (c3dObject _o in oWorkspace.Objects)
      {
        if (_o != null && _o.IsOpen() && !_o.ReadOnly && _o is c3dFeatureFile)
        {
          c3dFeatureFile _f = _o as c3dFeatureFile;
          cGisFile _g = _f.GetGisFile();
          if (_oBuffers.UndoBuffer.AffectsFile(_g))
          {
            return true;
          }
        }
      }
      return false;
    }
    /// <summary>
    /// Returns false for a null or empty array, when no file needs flushing, or when the dialog is
    /// not confirmed. Otherwise it returns true only if at least one file was actually saved.
    /// </summary>
    private Boolean SaveFeatureFiles(c3dFeatureFile[] pObjects, Boolean bQueryWhatSaving, Boolean bEnableCancelButton)
    {
      // check if valid argument
      if (pObjects == null || pObjects.GetLength(0) <= 0)
      {
        return false;
      }
      // classify by workspaces
      Boolean _bVal = false;
      // Maps each workspace to an ArrayList of its files, so the dialog shows one parent node per
      // workspace.
      Hashtable _oFiles = new Hashtable();
      foreach (c3dFeatureFile _o in pObjects)
      {
        // Only open, writable files whose GIS file reports NeedFlushing are offered for saving.
        // The others are not saved here, but their buffer entries are still purged below.
        if (_o.IsOpen() && !_o.ReadOnly && _o.GetGisFile().NeedFlushing)
        {
          if (!_oFiles.ContainsKey(_o.Workspace))
          {
            ArrayList _l = new ArrayList();
            _l.Add(_o);
            _oFiles.Add(_o.Workspace, _l);
          }
          // add to existing list
          else
          {
            ((ArrayList)_oFiles[_o.Workspace]).Add(_o);
          }
          _bVal = true; // at least one file to commit
        }
      }
      if (!_bVal) // there is nothing to save
      {
        return false;
      }
      // ask if to commit, layer by layer
      CheckItemsDlg _oGUI = new CheckItemsDlg();
      // DoSavePendingOperations passes true here, allowing the user to back out of the dialog.
      _oGUI.ButtonCancel.Enabled = bEnableCancelButton;
      TreeView _tv = _oGUI.TreeView;
      _tv.CheckBoxes = true;
      foreach (DictionaryEntry _ws in _oFiles)
      {
        c3dWorkspace _o = _ws.Key as c3dWorkspace;
        // Falls back to a generic label when the key is not a c3dWorkspace.
        TreeNode _t0 = new TreeNode(_o != null ? _o.Name : "Workspace");
        _t0.Checked = true;
        _t0.Tag = _o;
        foreach (c3dFeatureFile _f in (ArrayList)_ws.Value)
        {
          TreeNode _t = new TreeNode(_f.GetGisFile().Recordset.GetTableName());
          _t.Checked = true;
          _t.Tag = _f;
          _t0.Nodes.Add(_t);
        }
        _tv.Nodes.Add(_t0);
      }
      _tv.ExpandAll();
      Boolean _bSaved = false;
      // When bQueryWhatSaving is false, the dialog is never shown and every node stays checked, so
      // every collected file is saved.
      if (!bQueryWhatSaving || _oGUI.ShowDialog() == DialogResult.OK)
      {
        foreach (TreeNode _t0 in _tv.Nodes)
        {
          c3dWorkspace _o = _t0.Tag as c3dWorkspace;
          // workspace
          _bVal = _t0.Checked;
          foreach (TreeNode _t in _t0.Nodes)
          {
            c3dFeatureFile _f = _t.Tag as c3dFeatureFile;
            // feature file
            if (_bVal || _t.Checked)
            {
              _f.GetGisFile().Save();
              _bSaved = true;
            }
            // cancel operations
            else
            {
              _f.GetGisFile().CancelFlushing();
            }
          }
        }
      }
      else
      {
        // Returning here leaves both buffers and the pending changes untouched.
        return false;
      }
      // clear the operations buffer for the specified feature files
      foreach (c3dFeatureFile _f in pObjects)
      {
        _cBufferOperations _oBuffers = BufferOperations;
        if (_oBuffers != null)
        {
          _oBuffers.UndoBuffer.PurgeOperations(_f);
          _oBuffers.RedoBuffer.PurgeOperations(_f);
        }
      }
      // update interface
      UpdateUndoSaveInterface();
      // Stays false when the user unchecked every node, even though buffers were purged and
      // flushing cancelled.
      return _bSaved;
    }
    /// <summary>
    /// Collects the open, writable feature files of one workspace; the NeedFlushing test is left to
    /// the array overload.
    /// </summary>
    private Boolean SaveFeatureFiles(c3dWorkspace oWorkspace, Boolean bQueryWhatSaving, Boolean bEnableCancelButton)
    {
      // check if valid argument
      if (oWorkspace == null || oWorkspace.Objects.Count <= 0)
      {
        return false;
      }
      ArrayList _l = new ArrayList();
      foreach (c3dObject _o in oWorkspace.Objects)
      {
        if (_o != null && _o.IsOpen() && !_o.ReadOnly && _o is c3dFeatureFile)
        {
          _l.Add(_o as c3dFeatureFile);
        }
      }
      return SaveFeatureFiles((c3dFeatureFile[])_l.ToArray(typeof(c3dFeatureFile)), bQueryWhatSaving, bEnableCancelButton);
    }
    /// <summary>
    /// Flattens the files of all given workspaces into a single dialog call, so one confirmation
    /// covers every workspace.
    /// </summary>
    private Boolean SaveFeatureFiles(c3dWorkspace[] pWorkspaces, Boolean bQueryWhatSaving, Boolean bEnableCancelButton)
    {
      // check if valid argument
      if (pWorkspaces == null || pWorkspaces.GetLength(0) <= 0)
      {
        return false;
      }
      ArrayList _l = new ArrayList();
      foreach (c3dWorkspace _oWorkspace in pWorkspaces)
      {
        foreach (c3dObject _o in _oWorkspace.Objects)
        {
          if (_o != null && _o.IsOpen() && !_o.ReadOnly && _o is c3dFeatureFile)
          {
            _l.Add(_o as c3dFeatureFile);
          }
        }
      }
      return SaveFeatureFiles((c3dFeatureFile[])_l.ToArray(typeof(c3dFeatureFile)), bQueryWhatSaving, bEnableCancelButton);
    }
    #endregion

    // self conversion
    private static IMemRecordset ToMemRecordset(cElements oElements, cGisFile oOwnerFile)
    {
      // Tags the recordset with its owner file, which SaveOperation reads to find the file to
      // write.
      IMemRecordset _oRset = new IMemRecordset(oElements, false, null);
      _oRset.OwnerFile = oOwnerFile;
      return _oRset;
    }
    private static IMemRecordset ToMemRecordset(cElement oElement, cGisFile oOwnerFile)
    {
      IMemRecordset _oRset = new IMemRecordset(new cElements(oElement), false, null);
      _oRset.OwnerFile = oOwnerFile;
      return _oRset;
    }

    /// <summary>
    /// True when any element's geometry has more than one part; an empty collection gives false.
    /// </summary>
    private static Boolean HasCmpxElements(cElements oElements)
    {
      // loop each element
      foreach (cElement _o in oElements)
      {
        if (_o.Geometry.GetSafeNumParts() > 1)
        {
          return true;
        }
      }
      return false;
    }
    private static Boolean HasCmpxElements(IMemRecordset oRecordset)
    {
      return HasCmpxElements(oRecordset.GetElements());
    }

    /// <summary>
    /// Writes the recordset to its owner file according to the action, then updates the map window
    /// and appends an undo entry. Returns false when there is no map window, the file is null,
    /// closed or read-only, the file call fails, or the action is not Added, Edited or Deleted.
    /// Because the file write comes first, a failed write leaves the map and the undo buffer
    /// unchanged. A null or empty message falls back to a resource string.
    /// </summary>
    private Boolean SaveOperation(IMemRecordset oRecordset, eGeometryStates eOprAction, cParts[] pPrevGeometries, String sOprMessage)
    {
      cGisFile _oFile = oRecordset.OwnerFile;
      if (m_oMapWND != null && _oFile != null && _oFile.IsOpen() && !_oFile.IsReadOnly())
      {
        switch (eOprAction)
        {
          case eGeometryStates.Edited:
            if (!_oFile.UpdateElements(oRecordset, false))
            {
              return false;
            }
            // Previous geometries are passed to the undo entry only for edits.
            m_oMapWND.DoModifyElements(oRecordset, eGeometryStates.Edited);
            AppendUndoOperation(eGeometryStates.Edited, (sOprMessage != null && sOprMessage.Length > 0) ? sOprMessage : ResourceHelper.GetString("Digitalizer.PromptUndoMessageEDT"),
              oRecordset, pPrevGeometries);
            return true;
          case eGeometryStates.Deleted:
            if (!_oFile.DeleteElements(oRecordset, false))
            {
              return false;
            }
            m_oMapWND.DoModifyElements(oRecordset, eGeometryStates.Deleted);
            AppendUndoOperation(eGeometryStates.Deleted, (sOprMessage != null && sOprMessage.Length > 0) ? sOprMessage : ResourceHelper.GetString("Digitalizer.PromptUndoMessageDEL"),
              oRecordset);
            return true;
          case eGeometryStates.Added:
            if (!_oFile.AppendElements(oRecordset, false))
            {
              return false;
            }
            m_oMapWND.DoModifyElements(oRecordset, eGeometryStates.Added);
            // With group operations enabled, added elements are not selected automatically.
            if (!this.EnableGroupOperations)
            {
              m_oMapWND.DoSelectElements(oRecordset);
            }
            AppendUndoOperation(eGeometryStates.Added, (sOprMessage != null && sOprMessage.Length > 0) ? sOprMessage : ResourceHelper.GetString("Digitalizer.PromptUndoMessageADD"),
              oRecordset);
            return true;
        }
      }
      return false;
    }
    /// <summary>
    /// The shorter overloads pass null for what they lack; a null message selects the default undo
    /// text.
    /// </summary>
    private Boolean SaveOperation(IMemRecordset oRecordset, eGeometryStates eOprAction, cParts[] pPrevGeometries)
    {
      return SaveOperation(oRecordset, eOprAction, pPrevGeometries, null);
    }
    private Boolean SaveOperation(IMemRecordset oRecordset, eGeometryStates eOprAction, String sActionMessage)
    {
      return SaveOperation(oRecordset, eOprAction, null, sActionMessage);
    }
    private Boolean SaveOperation(IMemRecordset oRecordset, eGeometryStates eOprAction)
    {
      return SaveOperation(oRecordset, eOprAction, null, null);
    }

    #region "IEditorProvider Members"

    /// <summary>
    /// The recordset overloads set the owner file on the caller's own recordset before saving it.
    /// </summary>
    Boolean IEditorProvider.DoAppendRecordset(cGisFile oGisFile, IMemRecordset oRecordset, String sActionMessage)
    {
      oRecordset.OwnerFile = oGisFile;
      return SaveOperation(oRecordset, eGeometryStates.Added, sActionMessage);
    }
    Boolean IEditorProvider.DoUpdateRecordset(cGisFile oGisFile, IMemRecordset oRecordset, cParts[] pPrevGeometries, String sActionMessage)
    {
      oRecordset.OwnerFile = oGisFile;
      return SaveOperation(oRecordset, eGeometryStates.Edited, pPrevGeometries, sActionMessage);
    }
    Boolean IEditorProvider.DoDeleteRecordset(cGisFile oGisFile, IMemRecordset oRecordset, String sActionMessage)
    {
      oRecordset.OwnerFile = oGisFile;
      return SaveOperation(oRecordset, eGeometryStates.Deleted, sActionMessage);
    }

    /// <summary>
    /// The element overloads build a new recordset around the elements, with the given file as its
    /// owner.
    /// </summary>
    Boolean IEditorProvider.DoAppendElements(cGisFile oGisFile, cElements oElements, String sActionMessage)
    {
      return SaveOperation(ToMemRecordset(oElements, oGisFile), eGeometryStates.Added, sActionMessage);
    }
    Boolean IEditorProvider.DoUpdateElements(cGisFile oGisFile, cElements oElements, cParts[] pPrevGeometries, String sActionMessage)
    {
      return SaveOperation(ToMemRecordset(oElements, oGisFile), eGeometryStates.Edited, pPrevGeometries, sActionMessage);
    }
    Boolean IEditorProvider.DoDeleteElements(cGisFile oGisFile, cElements oElements, String sActionMessage)
    {
      return SaveOperation(ToMemRecordset(oElements, oGisFile), eGeometryStates.Deleted, sActionMessage);
    }
    Boolean IEditorProvider.DoAppendElement(cGisFile oGisFile, cElement oElement, String sActionMessage)
    {
      return SaveOperation(ToMemRecordset(oElement, oGisFile), eGeometryStates.Added, sActionMessage);
    }
    Boolean IEditorProvider.DoUpdateElement(cGisFile oGisFile, cElement oElement, cParts oPrevGeometry, String sActionMessage)
    {
      // A single previous geometry is wrapped in a one-element array, matching the recordset form.
      return SaveOperation(ToMemRecordset(oElement, oGisFile), eGeometryStates.Edited, new cParts[] { oPrevGeometry }, sActionMessage);
    }
    Boolean IEditorProvider.DoDeleteElement(cGisFile oGisFile, cElement oElement, String sActionMessage)
    {
      return SaveOperation(ToMemRecordset(oElement, oGisFile), eGeometryStates.Deleted, sActionMessage);
    }

    Boolean IEditorProvider.EnableGroupOperations
    {
      get { return this.EnableGroupOperations; }
      set { this.EnableGroupOperations = value; }
    }
    eSharedVertexTypes IEditorProvider.EnableSharedVertex
    {
      get { return this.EnableSharedVertex; }
      set { this.EnableSharedVertex = value; }
    }
    /// <summary>
    /// Saves without asking, so every pending file is written; returns false when there is no map
    /// window.
    /// </summary>
    Boolean IEditorProvider.DoSavePendingOperations()
    {
      return (m_oMapWND != null &&
              SaveFeatureFiles(m_oMapWND.Workspace, false, true));
    }
    /// <summary>
    /// Empties both buffers and refreshes the interface; returns false without a map window.
    /// </summary>
    Boolean IEditorProvider.ClearUndoRedoBufferOperations()
    {
      if (m_oMapWND != null)
      {
        _cBufferOperations _oBuffers = BufferOperations;
        _oBuffers.UndoBuffer.Clear();
        _oBuffers.RedoBuffer.Clear();
        UpdateUndoSaveInterface();
        return true;
      }
      return false;
    }
    /// <summary>
    /// Adds at most one cDummyOperation, so the undo buffer is non-empty, then refreshes the
    /// interface.
    /// </summary>
    Boolean IEditorProvider.EnableSavePendingOperations()
    {
      if (m_oMapWND != null)
      {
        _cBufferOperations _oBuffers = BufferOperations;
        if (!_oBuffers.UndoBuffer.HasDummyOperations())
        {
          _oBuffers.UndoBuffer.Add(new cDummyOperation());
        }
        UpdateUndoSaveInterface();
        return true;
      }
      return false;
    }

    #endregion

    #region "quick tool handlers"
    /// <summary>
    /// Runs only when userData[0] is a Boolean, and otherwise returns false. It temporarily sets
    /// the given recordset as the selection and forwards the mouse-down with no preselection tool
    /// set. The cancel handler can restore the previous selection.
    /// </summary>
    private Boolean quickTool_UpdateElements(IMemRecordset oRecordset, Object[] userData,
      System.Windows.Forms.MouseEventArgs e)
    {
      if (userData != null && userData[0] is Boolean) // userData[0] is what to do with SHIFT key
      {
        Boolean _bWithCtrlKey = (Boolean)userData[0];
        //
        m_oPrevselectRecordset = m_oSelRecordset;
        m_oSelRecordset = oRecordset;
        m_pSelWndPoints = null;
        m_pTopolnsWndPoints = null;
        // The preselection tool is cleared for the forwarded OnMouseDown call and restored right
        // after it.
        ExecuteTool _tmp = m_fnPreselectionTool;
        m_fnPreselectionTool = null;
        // Removing a new delegate instance works because delegates for the same target and method
        // compare equal, so the handler is attached only for this one call.
        OnCancelTracking += new EventHandler(this.OnMyCancelTracking);
        OnMouseDown(this, e);
        OnCancelTracking -= new EventHandler(this.OnMyCancelTracking);
        m_fnPreselectionTool = _tmp;
        // A cancelled tracking can restore a null previous selection, in which case the map
        // selection is cleared.
        if (m_oSelRecordset == null)
        {
          m_oMapWND.DoSelectNull();
        }
        else if (m_oSelRecordset != null)
        {
          // The Boolean from userData decides whether the map window selection is set to the
          // resulting recordset.
          if (_bWithCtrlKey)
          {
            m_oMapWND.DoSelectElements(m_oSelRecordset);
          }
        }
        m_oMapWND.Invalidate();
        m_oMapWND.Focus();
        return true;
      }
      return false;
    }
    /// <summary>
    /// Restores the selection saved before OnMouseDown and drops the cached window points that
    /// belonged to it.
    /// </summary>
    private void OnMyCancelTracking(object sender, EventArgs e)
    {
      m_oSelRecordset = this.m_oPrevselectRecordset;
      m_pSelWndPoints = null;
      m_pTopolnsWndPoints = null;
    }
    /// <summary>
    /// Asks for confirmation, with No as the default button, unless userData[0] is a Boolean. It
    /// then flashes the elements, deletes them through SaveOperation without checking the result,
    /// and clears the selection.
    /// </summary>
    private Boolean quickTool_DeleteElements(IMemRecordset oRecordset, Object[] userData,
      System.Windows.Forms.MouseEventArgs e)
    {
      if (userData == null || !(userData[0] is Boolean)) // userData[0] is what to do with SHIFT key
      {
        DialogResult _eOption = MessageBox.Show(ResourceHelper.GetString("Digitalizer.PromptWarningDEL"), ResourceHelper.GetString("Application.Title"),
                                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
        if (_eOption != DialogResult.Yes)
        {
          return false;
        }
      }
      cElement[] _pElements = (cElement[])oRecordset.GetElements().ToArray(typeof(cElement));
      m_oMapWND.FlashElement(_pElements, 1);
      SaveOperation(oRecordset, eGeometryStates.Deleted);
      m_oMapWND.DoSelectNull();
      return true;
    }
    #endregion
    #region "preselection tool handlers"
    /// <summary>
    /// True for the nine edit tool identifiers listed here.
    /// </summary>
    private Boolean IsPreselectableToolID(Int32 eUserTool)
    {
      return (eUserTool == m_iToolID_MyEditDEL ||
        eUserTool == m_iToolID_MyEditCPY ||
        eUserTool == m_iToolID_MyEditMOV ||
        eUserTool == m_iToolID_MyEditROT ||
        eUserTool == m_iToolID_MyEditSCA ||
        eUserTool == m_iToolID_MyEditCEQ ||
        eUserTool == m_iToolID_MyEditMEQ ||
        eUserTool == m_iToolID_MyEditCSY ||
        eUserTool == m_iToolID_MyEditMSY);
    }
    /// <summary>
    /// False only when another tool is active on the map and the current selection holds records.
    /// </summary>
    private Boolean quickTool_CandoPreselection(Int32 eUserTool)
    {
      return ((Int32)m_oMapWND.UserTool == eUserTool || m_oSelRecordset == null ||
        !(m_oSelRecordset.GetRecordCount() > 0));
    }
    /// <summary>
    /// The stored delegate and data are consumed by quickTool_PreselectExecuteTool on a later left
    /// click.
    /// </summary>
    private void quickTool_PreselectElements(ExecuteTool fnExecuteTool, Object[] userData)
    {
      m_fnPreselectionTool = fnExecuteTool;
      m_ppPreselectionData = userData;
    }
    /// <summary>
    /// Shared signature of the quick tool handlers: the picked recordset, the stored user data and
    /// the triggering mouse event.
    /// </summary>
    private delegate Boolean ExecuteTool(IMemRecordset oRecordset, Object[] userData, System.Windows.Forms.MouseEventArgs e);
    /// <summary>
    /// Returns false when no tool is stored or the left button is not pressed. Otherwise it picks
    /// elements from the current non-empty selection, then from a hit test on the selected file,
    /// then from the active map feature.
    /// </summary>
    private Boolean quickTool_PreselectExecuteTool(System.Windows.Forms.MouseEventArgs e)
    {
      if (m_fnPreselectionTool != null && (e.Button & System.Windows.Forms.MouseButtons.Left) == System.Windows.Forms.MouseButtons.Left)
      {
        IMemRecordset[] _pRsets = null;
        // The cast throws if m_oSelObject holds anything other than a c3dFeatureFile or null.
        c3dFeatureFile _oFileObject = (c3dFeatureFile)m_oSelObject;
        if (m_oSelRecordset != null && m_oSelRecordset.GetRecordCount() > 0)
        {
          _pRsets = new IMemRecordset[] { m_oSelRecordset };
        }
        else if (_oFileObject != null)
        {
          _pRsets = m_oMapWND.SelectElements(_oFileObject, e.X, e.Y);
          if (_pRsets != null && _pRsets.GetLength(0) > 0)
          {
            _pRsets = new IMemRecordset[] { cMapToolBarCtrl.FilterIntelligentRecordset(_pRsets[0], m_oMapWND.ToMapPoint(e.X, e.Y)) };
          }
        }
        else // non-toc selection (e.g. cobra display select tool is used)
        {
          _pRsets = m_oMapWND.ActiveFeature == null ? new IMemRecordset[] { } :// no feature
            m_oMapWND.SelectElements(new cMapFeature[] { m_oMapWND.ActiveFeature }, e.X, e.Y); // search in feature
        }
        //
        if (_pRsets != null && _pRsets.GetLength(0) > 0 && _pRsets[0].GetRecordCount() > 0)
        {
          cElements _oSelElements = _pRsets[0].GetElements();
          // When a click hits several elements and nothing is selected, the elements are only
          // selected and the tool is not run. With a selection present, the tool runs on the first
          // element only. For example, three hits with no selection selects all three and returns
          // true.
          if (_oSelElements.Count > 1)
          {
            if (m_oSelRecordset == null) // first element of recordset 
            {
              m_oMapWND.DoSelectElements(_pRsets[0]); // only select element 
              return true;
            }
            // second element of recordset, so modify is preselect all else
            _oSelElements = new cElements(_oSelElements[0]);
          }
          // The owner file comes from the selected file object when there is one, otherwise from
          // the hit recordset.
          IMemRecordset _oRset = ToMemRecordset(_oSelElements, _oFileObject != null ? _oFileObject.GetGisFile() : _pRsets[0].OwnerFile);
          return m_fnPreselectionTool(_oRset, m_ppPreselectionData, e);
        }
        // Returns true even when nothing was hit, so the click counts as handled.
        return true;
      }
      return false;
    }
    private Cursor quickTool_Cursor()
    {
      // Uses the black cursor unless the map background is black, and also when there is no map
      // window. Comparing Win32 values matches colors by RGB, whether or not they are named
      // colors.
      return (m_oMapWND == null || ColorTranslator.ToWin32(m_oMapWND.BackColor) != ColorTranslator.ToWin32(Color.Black)) ?
      ResourceHelper.GetCursor("Preselector_BLACK.cur") : ResourceHelper.GetCursor("Preselector_WHITE.cur");
    }
    #endregion
  }
}
