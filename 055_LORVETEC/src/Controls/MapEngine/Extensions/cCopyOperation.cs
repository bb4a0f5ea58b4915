using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	/// <summary>
	/// Copy a set of element in specific MemRecordset.
	/// </summary>
	class cCopyOperation : IOperation
	{
		/// <summary>
		/// Copy a set of element in specific MemRecordset.
		/// </summary>
		/// <param name="sDescription">The user-defined description.</param>
		/// <param name="oRecordset">The MemRecordset to be operated.</param>
		public cCopyOperation(eUserToolTypes eCurrentTool, string sDescription, IMemRecordset oRecordset) : base(eCurrentTool, sDescription, oRecordset)
		{
		}

		/// <summary>
		/// Undoing a copy deletes the copied elements from the file and the view.
		/// </summary>
		protected override void DoUndo(cMapWndCtrl oMapWND, int iOperationN)
		{
			cGisFile oFile = m_oRecordset.OwnerFile;
			c3dWorkspace oWorkspace = oMapWND.Workspace;
			if( oFile != null )
			{
				oFile.DeleteElements(m_oRecordset, false);
			}
			oMapWND.DoModifyElements(m_oRecordset, eGeometryStates.Deleted);
			// Only the last step of a group clears the selection, as there is nothing left to
			// select.
			if(iOperationN == 0)
			{
				oMapWND.DoSelectNull();
			}
		}
		
		protected override void DoRedo(cMapWndCtrl oMapWND, int iOperationN)
		{
			// Redo clears the deleted flag so the copies are written back as live elements.
			foreach(cElement oElement in m_oRecordset.GetElements())
			{
				oElement.State &= ~eGeometryStates.Deleted;
			}
			FlushEditOperation(oMapWND, iOperationN);
		}
	}
}
