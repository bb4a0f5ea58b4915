/*
 * Swaps whole element geometries. Undo puts back the saved originals while capturing the current
 * ones, and redo reinstalls the captured geometries.
 */
using System;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	class cUpdateOperation : IOperation
	{
		#region "Private variable":
		protected cParts[] m_pOrgGeometries;
		protected cParts[] m_pModGeometries;
		#endregion

		public cUpdateOperation(eUserToolTypes eCurrentTool, string sDescription, IMemRecordset oRecordset, cParts oUndoGeometry) : base(eCurrentTool, sDescription, oRecordset)
		{
			m_pOrgGeometries = new cParts[]{oUndoGeometry};
		}
		public cUpdateOperation(eUserToolTypes eCurrentTool, string sDescription, IMemRecordset oRecordset, cParts[] pUndoGeometries) : base(eCurrentTool, sDescription, oRecordset)
		{
			m_pOrgGeometries = pUndoGeometries;
		}

		protected override void DoUndo(cMapWndCtrl oMapWND, int iOperationN)
		{
			// The redo array is allocated on the first undo and then reused; its length matches
			// the saved originals.
			if(m_pModGeometries == null)
			{
				m_pModGeometries = new cParts[m_pOrgGeometries.GetLength(0)];
			}

			for(int i=0, iEnd=m_pOrgGeometries.GetLength(0); i<iEnd; i++)
			{
				// Elements are matched to saved geometries by recordset index, so the recordset
				// must list them in the order the geometries were saved.
				cElement oElement = m_oRecordset[i];
				if(oElement.Type == eGeometryTypes.MultiElement)
				{
					oElement.State |= eGeometryStates.MustRefreshDimension;
				}
				m_pModGeometries[i] = oElement.Geometry;
				oElement.Geometry = m_pOrgGeometries[i];
			}

			FlushEditOperation(oMapWND, iOperationN);
		}
		protected override void DoRedo(cMapWndCtrl oMapWND, int iOperationN)
		{
			if(m_pModGeometries == null)
			{
				// There is nothing to redo until an undo has captured the modified geometries.
				return;
			}

			for(int i=0, iEnd=m_pModGeometries.GetLength(0); i<iEnd; i++)
			{
				cElement oElement = m_oRecordset[i];
				if(oElement.Type == eGeometryTypes.MultiElement)
				{
					oElement.State |= eGeometryStates.MustRefreshDimension;
				}
				oElement.Geometry = m_pModGeometries[i];
			}

			FlushEditOperation(oMapWND, iOperationN);
		}
	}
}
