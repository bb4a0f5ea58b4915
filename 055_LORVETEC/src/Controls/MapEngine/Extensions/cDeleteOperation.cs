using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	/// <summary>
	/// Delete a set of element in specific MemRecordset.
	/// </summary>
	class cDeleteOperation : IOperation
	{
		/// <summary>
		/// Delete a set of element in specific MemRecordset.
		/// </summary>
		/// <param name="sDescription">The user-defined description.</param>
		/// <param name="oRecordset">The MemRecordset to be operated.</param>
		public cDeleteOperation(eUserToolTypes eCurrentTool, string sDescription, IMemRecordset oRecordset) : base(eCurrentTool, sDescription, oRecordset)
		{
		}

		/// <summary>
		/// Undoing a delete clears the deleted flag and writes the elements back through
		/// FlushEditOperation.
		/// </summary>
		protected override void DoUndo(cMapWndCtrl oMapWND, int iOperationN)
		{
			foreach(cElement oElement in m_oRecordset.GetElements())
			{
				oElement.State &= ~eGeometryStates.Deleted;
			}
			FlushEditOperation(oMapWND, iOperationN);
		}

		/// <summary>
		/// Redo removes the elements again from the file and the view.
		/// </summary>
		protected override void DoRedo(cMapWndCtrl oMapWND, int iOperationN)
		{
			cGisFile oFile = m_oRecordset.OwnerFile;
			c3dWorkspace oWorkspace = oMapWND.Workspace;
			if( oFile != null )
			{
				oFile.DeleteElements(m_oRecordset, false);
			}
			oMapWND.DoModifyElements(m_oRecordset, eGeometryStates.Deleted);
			// Only the last step of a group clears the selection.
			if(iOperationN == 0)
			{
				oMapWND.DoSelectNull();
			}
		}
	}
}
