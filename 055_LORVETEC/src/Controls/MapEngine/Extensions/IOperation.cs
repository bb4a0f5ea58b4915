/*
 * Records undoable map edits and replays them. Each operation keeps the recordset it changed, a
 * time-stamped description and a menu item, and subclasses supply DoUndo and DoRedo. Operations
 * can be linked through ChildOperation into one chain. The chain is undone tail first and redone
 * head first, with an index that counts down so only the step run last, at index 0, restores
 * selection and tool. IOperations is the list of these entries, and while grouping is on, added
 * operations are chained onto the group's first entry instead of being listed. CreateInstance
 * picks the subclass from the geometry state.
 */
using System;
using System.Windows.Forms;
using LORVETEC.Graphics.GeomEngine;


namespace LORVETEC.Controls.MapEngine.Extensions
{
	abstract class IOperation
	{
		protected eUserToolTypes m_eCurrentTool;
		protected IMemRecordset m_oRecordset;
		protected string m_sDescription;
		protected MenuItem m_oMenu;

		protected abstract void DoUndo(cMapWndCtrl oMapWND, int iOperationN);
		protected abstract void DoRedo(cMapWndCtrl oMapWND, int iOperationN);

		/// <summary>
		/// Next operation in the same group, set by IOperations.Add while grouping; it is null at
		/// the end of the chain.
		/// </summary>
		internal IOperation ChildOperation;
		
		/// <summary>
		/// ctor from base classs
		/// </summary>
		/// <remarks>
		/// this constructor will not call by the specitic operations.
		/// </remarks>
		private IOperation(eUserToolTypes eCurrentTool)
		{
			m_eCurrentTool = eCurrentTool;
		}
		/// <summary>
		/// Ctor for specitic operation classes
		/// </summary>
		public IOperation(eUserToolTypes eCurrentTool, string sDescription, IMemRecordset oRecordset)
		{
			m_eCurrentTool = eCurrentTool;
			m_oRecordset = oRecordset; 

			// With an owner file the text is "table - description - (time)", otherwise
			// "description - (time)", where time is the local long time string at construction.
			m_sDescription = (oRecordset.OwnerFile != null) ? 
				string.Format("{0} - {1} - ({2})", oRecordset.OwnerFile.Recordset.GetTableName(), sDescription, DateTime.Now.ToLongTimeString()) : string.Format("{0} - ({1})", sDescription, DateTime.Now.ToLongTimeString());
			m_oMenu = new MenuItem(m_sDescription);
		}

		public static IOperation CreateInstance(eUserToolTypes eCurrentTool, eGeometryStates eOperation, string sDescription, IMemRecordset oRecordset, cMatrix44 oMatrix, tPoint3D oPivot, cParts[] pUndoGeometries)
		{
			// Maps the recorded state to the operation that reverses it. Added gives a copy
			// operation and Deleted a delete operation. MustRefreshDimension gives an update with
			// the saved geometries. Edited gives an update when geometries are supplied, otherwise
			// a matrix edit. Any other state yields null, so callers must check the result.
			switch (eOperation)
			{
				case eGeometryStates.Added:
					return new cCopyOperation(eCurrentTool, sDescription, oRecordset);
				case eGeometryStates.Deleted:
					return new cDeleteOperation(eCurrentTool, sDescription, oRecordset);
				case eGeometryStates.MustRefreshDimension:
					return new cUpdateOperation(eCurrentTool, sDescription, oRecordset, pUndoGeometries);
				case eGeometryStates.Edited:
					if(pUndoGeometries != null)
					{
						return new cUpdateOperation(eCurrentTool, sDescription, oRecordset, pUndoGeometries);
					}
					else
					{
						return new cEditOperation(eCurrentTool, sDescription, oRecordset, oMatrix, oPivot);
					}
				default:
					return null;
			}
		}
		public static IOperation CreateInstance(eUserToolTypes eCurrentTool, eGeometryStates eOperation, string sDescription, IMemRecordset oRecordset, cMatrix44 oMatrix, tPoint3D oPivot)
		{
			return CreateInstance(eCurrentTool, eOperation, sDescription, oRecordset, oMatrix, oPivot, null);
		}
		public static IOperation CreateInstance(eUserToolTypes eCurrentTool, eGeometryStates eOperation, string sDescription, IMemRecordset oRecordset, cParts[] pUndoGeometries)
		{
			return CreateInstance(eCurrentTool, eOperation, sDescription, oRecordset, null, tPoint3D.Empty, pUndoGeometries);
		}

		public string Description
		{
			get{return m_sDescription;}
		}
		public MenuItem MenuItem
		{
			get{return m_oMenu;}
		}

		private void MyExecuteUndo(cMapWndCtrl oMapWND, ref int iOperationN)
		{
			if(this.ChildOperation != null)
			{
				this.ChildOperation.MyExecuteUndo(oMapWND, ref iOperationN);
			}
			// Children are undone before this node, so the tail runs first; a chain of three gets
			// 2, 1 and then 0, with the head last.
			this.DoUndo(oMapWND, --iOperationN);
		}
		public void ExecuteUndo(cMapWndCtrl oMapWND)
		{
			oMapWND.DoSelectNull();

			int iOperationN = this.NumberOfOperations;
			this.MyExecuteUndo(oMapWND, ref iOperationN);
		}
		/// <summary>
		/// Redo walks the chain in recorded order, head first, with descending indexes so the last
		/// child gets 0.
		/// </summary>
		private void MyExecuteRedo(cMapWndCtrl oMapWND, ref int iOperationN)
		{
			this.DoRedo(oMapWND, --iOperationN);
			if(this.ChildOperation != null)
			{
				this.ChildOperation.MyExecuteRedo(oMapWND, ref iOperationN);
			}
		}
		public void ExecuteRedo(cMapWndCtrl oMapWND)
		{
			oMapWND.DoSelectNull();
			
			int iOperationN = this.NumberOfOperations;
			this.MyExecuteRedo(oMapWND, ref iOperationN);
		}

		protected void FlushEditOperation(cMapWndCtrl oMapWND, int iOperationN)
		{
			cGisFile oFile = m_oRecordset.OwnerFile;
			c3dWorkspace oWorkspace = oMapWND.Workspace;
			if( oFile != null )
			{
				oFile.UpdateElements(m_oRecordset, false);
			}
			oMapWND.DoModifyElements(m_oRecordset, eGeometryStates.Edited);

			// Only the step run last, at index 0, selects the recordset's elements and restores
			// the recorded tool, so a whole chain ends with one selection.
			if(iOperationN == 0)
			{
				oMapWND.DoSelectElements(m_oRecordset);
				if(m_eCurrentTool != eUserToolTypes.None)
				{
					oMapWND.UserTool = m_eCurrentTool;
				}
			}
		}

		public bool AffectsFile(cGisFile oGisFile)
		{
			cGisFile oTemp = m_oRecordset.OwnerFile;
			bool bAffects = oTemp != null ? oTemp == oGisFile : false;
			return bAffects || (this.ChildOperation != null && this.ChildOperation.AffectsFile(oGisFile));
		}

		private int NumberOfOperations
		{
			get
			{
				// Counts this node plus every child, so a head with two children gives 3, which is
				// the starting value of the undo and redo countdown.
				int iN = 1;
				IOperation oOper = this.ChildOperation;
				while(oOper != null)
				{
					iN++;
					oOper = oOper.ChildOperation;
				}
				return iN;
			}
		}
	}

    internal class IOperations : System.Collections.ArrayList {
        private IOperation m_oGrpOperation;
        private bool m_bGroupping;
        public void PurgeOperations(LORVETEC.Graphics.GeomEngine.cGisFile oOwnerFile) {
            // Walks backwards so RemoveAt does not shift entries not yet visited.
            for (int i = base.Count - 1; i >= 0; i--) {
                if (this[i].AffectsFile(oOwnerFile)) base.RemoveAt(i);
            }
        }
        public void PurgeOperations(c3dFeatureFile oOwnerFile) {
            PurgeOperations(oOwnerFile.GetGisFile());
        }
        internal bool HasDummyOperations() {
            foreach (IOperation oOperation in this) {
                if (oOperation is cDummyOperation) {
                    return true;
                }
            }
            return false;
        }
        public bool AffectsFile(LORVETEC.Graphics.GeomEngine.cGisFile oOwnerFile) {
            foreach (IOperation oOperation in this) {
                if (oOperation.AffectsFile(oOwnerFile)) return true;
            }
            return false;
        }
        public bool AffectsFile(c3dFeatureFile oOwnerFile) {
            return AffectsFile(oOwnerFile.GetGisFile());
        }
        /// <summary>
        /// Hides ArrayList.Add with new, so grouping only applies when called through an
        /// IOperations reference. While grouping, the first value becomes the listed entry, and
        /// later values are appended to the end of its chain and return -1 because they get no list
        /// index.
        /// </summary>
        public new int Add(object value) {
            if (m_bGroupping && m_oGrpOperation == null) {
                m_oGrpOperation = (IOperation)value;
                return base.Add(value);
            } else if (m_bGroupping && m_oGrpOperation != null) {
                IOperation oPOper;
                //find the last node:
                for (oPOper = m_oGrpOperation; oPOper.ChildOperation != null; oPOper = oPOper.ChildOperation) ;
                oPOper.ChildOperation = (IOperation)value;
                return -1;
            } else {
                return base.Add(value);
            }
        }
        public bool EnableGroupOperations {
            get {
                return m_bGroupping;
            }
            set {
                // Turning grouping on while it is already on keeps the current group head; any
                // other assignment clears it, so the next grouped Add starts a new entry.
                if (m_bGroupping && value) {
                    return;
                }
                m_bGroupping = value;
                m_oGrpOperation = null;
            }
        }
        public new IOperation this[int index] {
            get { return (IOperation)base[index]; }
            set { base[index] = value; }
        }
    }
}
