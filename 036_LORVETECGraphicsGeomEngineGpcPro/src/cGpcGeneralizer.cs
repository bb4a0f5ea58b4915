/*
 * Exposes a geometry generalization step as a GPC program with four parameters: method, tolerance,
 * and two flags for respecting shared elements and shared points. The user edits these parameters
 * through cGpcGeneralizerPage. DoProcess reads their current values and packs them into an object
 * array. It then hands that array to the inherited DoBruteProcess, which passes it to
 * CheckBruteElement for each element. That method replaces the element's geometry with a
 * generalized copy and tags its state.
 */
using System;

using LORVETEC.Graphics.GeomEngine;

using LORVETEC.Catalog.GeoModel;

using LORVETEC.Data;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	/// <summary>
	/// This class is used to generalize primitives
	/// </summary>
	public class cGpcGeneralizer : LORVETEC.Graphics.GeomEngine.IGpcProgram
	{
		#region Constructor & destructor

		/// <summary>
		/// Runs once before the class is first used, so the resource lookups in GetTitle,
		/// GetCategoryName and DoProcess use this namespace's resources.
		/// </summary>
		static cGpcGeneralizer()
		{
			ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine.GpcPrograms");
		}

		public cGpcGeneralizer()
		{
			// Constructor
		}

		#endregion

		#region Overrides

		public override string GetTitle()
		{
			return LORVETEC.Data.ResourceHelper.GetString("Application.Description");
		}

		public override string GetCategoryName()
		{
			return LORVETEC.Data.ResourceHelper.GetString("Application.Category");
		}

		/// <summary>
		/// The two shared flags are declared as integers holding 0 or 1, and DoProcess converts
		/// them to bool before processing.
		/// </summary>
		public override cFieldsDef GetParametersDef()
		{
			cFieldsDef oReturnVal = new cFieldsDef();
			oReturnVal.Add(new cFieldDef("GnMethod", ePropertyTypes.Integer, 11, 0));
			oReturnVal.Add(new cFieldDef("Tolerance", ePropertyTypes.Double, 15, 2));

			// Ajouter le param checkSharedElm et checkSharedPoints
			oReturnVal.Add(new cFieldDef("CheckSharedElements", ePropertyTypes.Integer, 11, 0));
			oReturnVal.Add(new cFieldDef("CheckSharedPoints", ePropertyTypes.Integer, 11, 0));

			return oReturnVal;
		}

		public override void InitializeParameters()
		{
			GetParameter("GnMethod").Value = (int)(0);
			// Stored as a boxed double because CheckBruteElement unboxes it with a (double) cast,
			// which throws if any other numeric type is stored here.
			GetParameter("Tolerance").Value = 50.0;

			// Ajout des 2 parametres pour permettre l'utilisateur d'activer
			// la fonction des elements et des points partages
			GetParameter("CheckSharedElements").Value = (int)(0);
			GetParameter("CheckSharedPoints").Value = (int)(0);
		}

		public override cGpcResult[] DoProcess(cGpcResult[] pGpcResults, LORVETEC.Catalog.GeoModel.cEcfConfiguration oEcfContext, LORVETEC.Graphics.GeomEngine.cGpcProgressDlg oProgressDlg)
		{
			if ((pGpcResults == null) || (pGpcResults.GetLength(0) <= 0))
				throw new Exception(LORVETEC.Data.ResourceHelper.GetString("GisFiles.InvalidInput"));

			// The positions in this array are the contract with CheckBruteElement, which reads
			// index 0 as the int method, 1 as the double tolerance, 2 and 3 as bools; reordering
			// breaks that unpacking.
			object[] pParameters = new object[]{GetParameter("GnMethod").Value, GetParameter("Tolerance").Value,
												Convert.ToInt32(GetParameter("CheckSharedElements").Value) != 0,
												Convert.ToInt32(GetParameter("CheckSharedPoints").Value) != 0};
			return DoBruteProcess(pGpcResults, oEcfContext, oProgressDlg, pParameters, true);
		}

		protected override bool CheckBruteElement(LORVETEC.Graphics.GeomEngine.cElement oElement, LORVETEC.Graphics.GeomEngine.cGisFile oOwnerFile, object[] pParameters)
		{
			int nGnMethod = (int)pParameters[0];
			double dTolerance = (double)pParameters[1];
			bool bCheckSharedElements = (bool)pParameters[2];
			bool bCheckSharedPoints = (bool)pParameters[3];

			// With shared elements on, the owner file is searched for elements overlapping this
			// one, and they are passed to Generalize together with the shared-points flag;
			// otherwise the shared-points flag is ignored.
			if (bCheckSharedElements)
			{
				// Search possible related elements
				cElements pRelatedElements = oOwnerFile.Search(oElement, eSearchingModes.Overlaps, string.Empty);

				// Generalize the primitive
				oElement.Geometry = oElement.Generalize((eGeneralizingModes)nGnMethod, dTolerance, 
					pRelatedElements, bCheckSharedPoints);
			}
			else
				// Generalize the primitive
				oElement.Geometry = oElement.Generalize((eGeneralizingModes)nGnMethod, dTolerance);
			
			// OR-ing keeps whatever state flags the element already had and adds Edited and
			// Generalized.
			oElement.State = oElement.State | eGeometryStates.Edited | 
												   eGeometryStates.Generalized;
			return true;
		}

		/// <summary>
		/// One page, bound to this instance, so its edits write straight into this program's
		/// parameters.
		/// </summary>
		public override LORVETEC.Graphics.GeomEngine.IPropertyPage[] GetPropertyPages()
		{
			cGpcGeneralizerPage oRefPage = new cGpcGeneralizerPage(this);
			return new LORVETEC.Graphics.GeomEngine.IPropertyPage[]{oRefPage};
		}

		#endregion
	}
}
