/*
 * Normalizes a set of GIS layers to one field schema: DoProcess takes the first input file as the
 * template and, when several inputs are given, merges the recordset definitions of all of them
 * into one combined recordset, then passes both to the base class's DoBruteProcess as a
 * two-element parameter array. The overrides CheckTemplateFile and CheckBruteElement read that
 * same array, where slot 0 is the template file and slot 1 is the merged recordset or null.
 * CheckTemplateFile picks the file whose schema the output follows, and CheckBruteElement rebuilds
 * an element's properties to match that schema, keeping values whose name and type still match.
 */
using System;
using System.Drawing;
using System.Text;

using LORVETEC.Data;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	/// <summary>
	/// This program is used to normalize layers to unique shape/schema of template shape layer
	/// </summary>
	/// 
	public class cGpcNormalizer:IGpcProgram
	{
		#region Constructor
		/// --------------------------------------------------------------------------------------------
		static cGpcNormalizer()
		/// --------------------------------------------------------------------------------------------
		{
			// Points the shared resource lookup at this namespace once, before any title, category
			// or error string is read from it.
			ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine.GpcPrograms");
		}
		#endregion Constructor

		#region Protected IGpcProgram implementations
		/// --------------------------------------------------------------------------------------------
		public override string GetTitle()
		/// --------------------------------------------------------------------------------------------
		{
			return ResourceHelper.GetString("Application.Description");
		}
		/// --------------------------------------------------------------------------------------------
		public override string GetCategoryName()
		/// --------------------------------------------------------------------------------------------
		{
			return ResourceHelper.GetString("Application.Category");
		}
		/// --------------------------------------------------------------------------------------------
		public override cFieldsDef GetParametersDef()
		/// --------------------------------------------------------------------------------------------
		{
			// No user parameters: the definition is empty, and InitializeParameters has nothing to
			// set.
			return new cFieldsDef();
		}
		/// --------------------------------------------------------------------------------------------
		public override void InitializeParameters()
		/// --------------------------------------------------------------------------------------------
		{
		}
		/// --------------------------------------------------------------------------------------------
		public override cGpcResult[] DoProcess(cGpcResult[] pGpcResults, cEcfConfiguration oEcfContext, cGpcProgressDlg oProgressDlg)
		/// --------------------------------------------------------------------------------------------
		{
			// A null or empty input array is rejected, so the index 0 read below always has an
			// element.
			if (pGpcResults == null || pGpcResults.GetLength(0) <= 0)
			{
				throw new Exception(ResourceHelper.GetString("GisFiles.InvalidInput"));
			}
			
			IGisRecordset oRs = null;
			cGisFile oTemplateFile = pGpcResults[0].GisFile; // first 
			// With a single input oRs stays null, which makes both checks fall back to the
			// template file's own schema.
			if(pGpcResults.GetLength(0)>1)
			{
				foreach(cGpcResult oGpcRes in pGpcResults)
				{
					// Each call folds one more file's definition into the running result, starting
					// from null, so after the loop oRs combines the definitions of all inputs in
					// input order.
					oRs = IGisRecordset.ConcatRecordsetDef(oRs, oGpcRes.GisFile.Recordset);
				}
			}
			
			// Parameter order matters: the overrides cast slot 0 to cGisFile and slot 1 to
			// IGisRecordset.
			return DoBruteProcess(pGpcResults, oEcfContext, oProgressDlg, new Object[]{oTemplateFile, oRs}, true );
		}
		#endregion Protected IGpcProgram implementations

		/// --------------------------------------------------------------------------------------------
		override protected cGisFile CheckTemplateFile(cGisFile oOwnerFile, Object[] pParameters)
		/// --------------------------------------------------------------------------------------------
		{
			cGisFile oCurFile = pParameters[0] as cGisFile;
			IGisRecordset oCurRs = pParameters[1] as IGisRecordset;
			// A merged in-memory recordset wins over the template: a new file is built from its
			// elements and table definition, keeping the owner's read-only flag.
			if( oCurRs!=null && (oCurRs is IMemRecordset) )
			{
				eShapeFileType eGpcShp = oCurRs.GetShapeType();
				eShapeFileType eOwnerShp = oOwnerFile.Recordset.GetShapeType();

				IMemRecordset oMemRs = (IMemRecordset)oCurRs;
				oCurFile = new cGisFile( oMemRs.GetElements(), oOwnerFile.IsReadOnly(), oMemRs.GetTableDef(), false );
				// The rebuilt file carries the same transformers as the owner file it stands in
				// for.
				oCurFile.AssignTransformers(oOwnerFile);
				return oCurFile;
			}
			
			eShapeFileType eShapeType = oCurFile.Recordset.GetShapeType();
			eShapeFileType eOwnerShapeType = oOwnerFile.Recordset.GetShapeType();
			// Without a merged recordset, the template is used only when it is a different file
			// whose shape type differs or whose table definition is not equivalent; otherwise the
			// owner is returned unchanged.
			if(oCurFile!=oOwnerFile)
			{
				if(eShapeType!=eOwnerShapeType ||
					!oCurFile.Recordset.GetTableDef().Equivalents(oOwnerFile.Recordset.GetTableDef(), true))
				{
					return oCurFile;
				}
			}
			return oOwnerFile;
		}
		/// --------------------------------------------------------------------------------------------
		override protected bool CheckBruteElement(cElement oElement, cGisFile oOwnerFile, Object[] pParameters)
		/// --------------------------------------------------------------------------------------------
		{
			cGisFile oCurFile = pParameters[0] as cGisFile;
			IGisRecordset oCurRs = pParameters[1] as IGisRecordset;
			cFieldsDef oFlds;
			// The merged definition takes precedence; with a single input the template file's
			// definition is used.
			if(oCurRs!=null)
			{
				oFlds = oCurRs.GetTableDef();
			}
			else
			{
				oFlds = oCurFile.GetTableDef();
			}
			// Elements whose owner already has an equivalent schema are left untouched.
			if(!oFlds.Equivalents(oOwnerFile.Recordset.GetTableDef(), true))
			{
				// Old properties are kept aside, the element gets a fresh property set built from
				// the target fields, and values are carried over only where a new property has the
				// same name and type; for example, an old text field Name keeps its value, but if
				// the target declares Name with another type it keeps its default.
				cProperty[] pOldProps = oElement.pProperties;
				oElement.pProperties = oFlds.ToProperties();
				foreach(cProperty oOldProp in pOldProps)
				{
					cProperty oFound = oElement.GetProperty(oOldProp.Name), oProp;
					if(((oProp=oFound)!=null) &&
						oProp.Type==oOldProp.Type)
					{
						oProp.Value = oOldProp.Value;
					}
				}
			}
			// Returns true in every case, whether or not the element was rebuilt.
			return true;
		}
		/// --------------------------------------------------------------------------------------------
		public override IPropertyPage[] GetPropertyPages()
		/// --------------------------------------------------------------------------------------------
		{
			// No property pages are offered, in line with the empty parameter definition.
			return new IPropertyPage[]{};
		}
	}
}
