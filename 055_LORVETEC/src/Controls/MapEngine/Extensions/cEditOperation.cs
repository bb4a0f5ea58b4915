/*
 * Undoes and redoes a geometric transform of the recordset's elements about a pivot. It stores the
 * inverse matrix so that undo applies it directly and redo inverts it back.
 */
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	class cEditOperation : IOperation
	{
		#region "Private variable":
		protected cMatrix44 m_oMatrix;
		protected tPoint3D m_oPivot;
		#endregion

		/// <param name="sDescription">The user-defined description.</param>
		/// <param name="oRecordset">The MemRecordset to be operated.</param>
		public cEditOperation(eUserToolTypes eCurrentTool, string sDescription, IMemRecordset oRecordset, cMatrix44 oMatrix, tPoint3D oPivot) : base(eCurrentTool, sDescription, oRecordset)
		{
			m_oMatrix = new cMatrix44(oMatrix);
			// Inverse is called on the new matrix built from oMatrix, not on oMatrix itself.
			m_oMatrix.Inverse();

			m_oPivot = oPivot;
		}

		protected override void DoUndo(cMapWndCtrl oMapWND, int iOperationN)
		{
			foreach(cElement oElement in m_oRecordset.GetElements())
			{
				m_oMatrix.Transform(oElement, m_oPivot);
			}
			FlushEditOperation(oMapWND, iOperationN);
		}
		
		protected override void DoRedo(cMapWndCtrl oMapWND, int iOperationN)
		{
			// Inverts a fresh matrix so that m_oMatrix stays inverted for later undos.
			cMatrix44 oMatrix = new cMatrix44(m_oMatrix);
			oMatrix.Inverse();

			foreach(cElement oElement in m_oRecordset.GetElements())
			{
				oMatrix.Transform(oElement, m_oPivot);
			}
			FlushEditOperation(oMapWND, iOperationN);
		}
	}
}
