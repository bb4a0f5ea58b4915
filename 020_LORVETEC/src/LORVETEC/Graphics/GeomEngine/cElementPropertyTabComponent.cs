/*
 * Holds the element selected in the property tab, with its recordset, ECF context and two
 * coordinate transform delegates. It forwards requests to prepare properties and editors to the
 * owning control, together with the file that owns the recordset. Until Initialize runs, the
 * accessors return null and both transforms return their input unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

using LORVETEC.Catalog.GeoModel;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Objeto que el PropertyGrid de cGisRecordsetCtrl muestra en la pestaña cElementPropertyTab:
	/// el elemento seleccionado, su recordset, el contexto ECF y las transformaciones con que se
	/// muestran sus coordenadas.
	/// </summary>
	internal class cElementPropertyTabComponent : Component
	{
		/// <summary>
		/// Set only in the constructor; when null, both preparing methods return null.
		/// </summary>
		private readonly cGisRecordsetCtrl m_oOwnerCtrl;
		private cEcfConfiguration m_oEcfContext;
		private IMemRecordset m_oRecordset;
		private cElement m_oElement;
		private tPoint3D.ApplyTransformEventHandler m_fnApplyTransform;
		private tPoint3D.ApplyTransformEventHandler m_fnResetTransform;

		public cElementPropertyTabComponent(cGisRecordsetCtrl oOwnerCtrl)
		{
			m_oOwnerCtrl = oOwnerCtrl;
		}

		/// <summary>
		/// Replaces all five fields together, so calling it again for a new selection leaves
		/// nothing from the previous one.
		/// </summary>
		public void Initialize(cEcfConfiguration oEcfContext, IMemRecordset oRecordset, cElement oElement,
			tPoint3D.ApplyTransformEventHandler fnApplyTransform, tPoint3D.ApplyTransformEventHandler fnResetTransform)
		{
			m_oEcfContext = oEcfContext;
			m_oRecordset = oRecordset;
			m_oElement = oElement;
			m_fnApplyTransform = fnApplyTransform;
			m_fnResetTransform = fnResetTransform;
		}

		public cEcfConfiguration EcfContext { get { return m_oEcfContext; } }
		public IMemRecordset Recordset { get { return m_oRecordset; } }
		public cElement Element { get { return m_oElement; } }

		private cGisFile OwnerFile
		{
			// Null until a recordset is set, and then passed on as null to the owner control.
			get { return m_oRecordset != null ? m_oRecordset.OwnerFile : null; }
		}

		/// <summary>Lleva un objeto de coordenadas de mundo a las del fichero.</summary>
		public IGorgObject ResetTransform(IGorgObject oObject)
		{
			// With no delegate the object comes back unchanged, so world and file coordinates are
			// treated as the same.
			return m_fnResetTransform != null ? m_fnResetTransform(oObject) : oObject;
		}

		public IGorgObject ApplyTransform(IGorgObject oObject)
		{
			return m_fnApplyTransform != null ? m_fnApplyTransform(oObject) : oObject;
		}

		public cFieldsDef PreparingProperties(cElement oElement)
		{
			return m_oOwnerCtrl != null ? m_oOwnerCtrl.PreparingProperties(OwnerFile, oElement) : null;
		}

		public UITypeEditor PreparingPropertyEditor(cElement oElement, cFieldDef oFieldDef)
		{
			return m_oOwnerCtrl != null ? m_oOwnerCtrl.PreparingPropertyEditor(OwnerFile, oElement, oFieldDef) : null;
		}
	}
}
