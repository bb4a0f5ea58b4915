/*
 * Restores or reapplies attribute values on every element of the recordset, then flushes through
 * FlushEditOperation. Undo uses per-element snapshots, while redo applies one shared set of new
 * values to all elements.
 */
using System;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	class cAttributesChangeOperation : IOperation
	{
		#region "Private variable":
		protected cProperty[][] m_ppOriginalProperties;
		protected cProperty[] m_pNewProperties;
		#endregion

		public cAttributesChangeOperation(eUserToolTypes eCurrentTool, string sDescription, IMemRecordset oRecordset, cProperty[][] ppOriginalProperties, cProperty[] pNewProperties) : base(eCurrentTool, sDescription, oRecordset)
		{
			m_ppOriginalProperties = ppOriginalProperties;
			m_pNewProperties = pNewProperties;
		}
		protected override void DoUndo(cMapWndCtrl oMapWND, int iOperationN)
		{
			int i = 0;
			// Row i of m_ppOriginalProperties belongs to the i-th element from GetElements, so the
			// snapshot must follow that order and have a row for each element.
			foreach(cElement oElement in m_oRecordset.GetElements())
			{
				for(int j=0, jEnd=m_ppOriginalProperties[i].Length; j<jEnd; j++)
				{
					cProperty oDesProperty = m_ppOriginalProperties[i][j];
					cProperty oSrcProperty = oElement.GetProperty(oDesProperty.Name);
					// A value is written only when the element has a property of that name and the
					// same type; other properties are skipped.
					if(oSrcProperty != null && oSrcProperty.Type == oDesProperty.Type)
					{
						oSrcProperty.Value = oDesProperty.Value;
					}
				}
				i++;
			}
			FlushEditOperation(oMapWND, iOperationN);
		}

		protected override void DoRedo(cMapWndCtrl oMapWND, int iOperationN)
		{
			int i;
			int iEnd = m_pNewProperties.Length;
			foreach(cElement oElement in m_oRecordset.GetElements())
			{
				for(i=0; i<iEnd; i++)
				{
					// Entries whose value is null are left unchanged on redo.
					if(m_pNewProperties[i].Value != null)
					{
						cProperty oDesProperty = m_pNewProperties[i];
						cProperty oSrcProperty = oElement.GetProperty(oDesProperty.Name);
						if(oSrcProperty != null && oSrcProperty.Type == oDesProperty.Type)
						{
							oSrcProperty.Value = oDesProperty.Value;
						}
					}
				}
			}
			FlushEditOperation(oMapWND, iOperationN);
		}
	}
}
