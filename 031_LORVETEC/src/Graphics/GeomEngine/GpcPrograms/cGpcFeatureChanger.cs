/*
 * Changes the feature code of map elements as a geometry program. DoProcess reads the parameters
 * and builds an optional expression validator and an optional old-to-new code table from a text
 * file. It passes them to the base DoBruteProcess in the same array layout that CheckBruteElement
 * reads. For each element, the fixed code for its type is tried first, then the expression, then
 * the table, and -9999 means unset throughout.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;
using LORVETEC.Data;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	// Cambiar las caracteristicas de los elementos de la carta
	public class cGpcFeatureChanger : IGpcProgram
	{
		static cGpcFeatureChanger()
		{
			// This call has no effect when ResourceHelper has already set up its strings from its
			// own scan.
			ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine.GpcPrograms");
		}

		public cGpcFeatureChanger()
		{}

		// ObtenerTitulo
		public override string GetTitle()
		{	
			return ResourceHelper.GetString("Application.Description");		
		}

		// ObtenerNombreCategoria
		public override string GetCategoryName()
		{
			return ResourceHelper.GetString("Application.Category");
		}

		// ObtenerDefDeParametros
		public override cFieldsDef GetParametersDef()
		{
			cFieldsDef parametersDef = new cFieldsDef();
			
			// There are five integer codes (width 11), one for each element kind, then an
			// expression and a data-file path of up to 255 characters.
			parametersDef.Add(new cFieldDef("FeatureBLK", ePropertyTypes.Integer, 11, 0));
			parametersDef.Add(new cFieldDef("FeatureTXT", ePropertyTypes.Integer, 11, 0));
			parametersDef.Add(new cFieldDef("FeaturePNT", ePropertyTypes.Integer, 11, 0));
			parametersDef.Add(new cFieldDef("FeatureLNS", ePropertyTypes.Integer, 11, 0));
			parametersDef.Add(new cFieldDef("FeaturePOL", ePropertyTypes.Integer, 11, 0));
			parametersDef.Add(new cFieldDef("FeatureXPR", ePropertyTypes.String, 255, 0));
			parametersDef.Add(new cFieldDef("FeatureDAT", ePropertyTypes.String, 255, 0));
                        
			return parametersDef;
		}

		// InicializarParametros
		public override void InitializeParameters()
		{
			// -9999 marks each code as unset and the empty strings turn off the expression and the
			// table, so with these defaults no element changes.
			GetParameter("FeatureBLK").Value = -9999;
			GetParameter("FeatureTXT").Value = -9999;
			GetParameter("FeaturePNT").Value = -9999;
			GetParameter("FeatureLNS").Value = -9999;
			GetParameter("FeaturePOL").Value = -9999;
			GetParameter("FeatureXPR").Value = String.Empty;
			GetParameter("FeatureDAT").Value = String.Empty;
		}
	
		// ComprobarElementoBruto
		protected override bool CheckBruteElement(cElement oElement, cGisFile oOwnerFile, Object[] pParameters)
		{
			// Obtener los parámetros
			int featureBLK = (int)pParameters[0];
			int featureTXT = (int)pParameters[1];
			int featurePNT = (int)pParameters[2];
			int featureLNS = (int)pParameters[3];
			int featurePOL = (int)pParameters[4];
			Object validator = pParameters[5];
			Hashtable dataTable = pParameters[6] as Hashtable;
			
			int newFeature = -9999;

			// Cell and text points are tested before plain points, so a point flagged as a cell
			// uses FeatureBLK even if it also has the Text flag.
			if (oElement.Type == eGeometryTypes.Point && (oElement.State & eGeometryStates.Cell) != 0)
			{
				if (featureBLK != -9999)
				{
					newFeature = featureBLK;
				}
			}
			else if (oElement.Type == eGeometryTypes.Point && (oElement.State & eGeometryStates.Text) != 0)
			{
				if (featureTXT != -9999)
				{
					newFeature = featureTXT;
				}
			}
			else if (oElement.Type == eGeometryTypes.Point)
			{
				if (featurePNT != -9999)
				{
					newFeature = featurePNT;
				}
			}
			else if (oElement.Type == eGeometryTypes.Line)
			{
				if (featureLNS != -9999)
				{
					newFeature = featureLNS;
				}
			}
			else if (oElement.Type == eGeometryTypes.Polygon)
			{
				if (featurePOL != -9999)
				{
					newFeature = featurePOL;
				}
			}
			
			// Buscar si el elemento se puede cambiar
			if (newFeature == -9999 && validator != null)
			{
				newFeature = Convert.ToInt32(cGisFile.ResolveExprAsInt32(validator, oElement));
			} 
			else if (newFeature == -9999 && dataTable != null && dataTable.ContainsKey(oElement.idFeature))
			{
				newFeature = ((int) dataTable[oElement.idFeature]);
			}

			// Cambiar el elemento si es necesario
			if (oElement.idFeature != newFeature && newFeature != -9999)
			{
				oElement.idFeature = newFeature;
				oElement.SetProperty("Feature", newFeature);			
				oElement.State |= eGeometryStates.Edited;
			}
			
			return true;
		}

		public override cGpcResult[] DoProcess(cGpcResult[] pGpcResults, cEcfConfiguration oEcfContext, cGpcProgressDlg oProgressDlg)
		{
			// Obtener los parámetros
			string featureXPR = ((System.Object) GetParameter("FeatureXPR").Value).ToString();
			string featureDAT = ((System.Object) GetParameter("FeatureDAT").Value).ToString();
						
			// Construir el validador, si existe
			Object validator = (featureXPR.Length > 0 ? cGisFile.GetExprValidator(featureXPR) : null);			
			
			// Construir la tabla de datos, si existe
			Hashtable dataTable = new Hashtable();
			
			// Each non-empty line that does not start with "//" must split on ';', ',' or '|' into
			// exactly two codes. For "12;40", code 12 maps to 40, and a later "12,41" is ignored
			// because the first mapping for a code wins.
			if (featureDAT.Length > 0 && File.Exists(featureDAT))
			{
				TextReader textReader = new StreamReader(featureDAT, System.Text.Encoding.ASCII);
				String line;
				
				while ((line = textReader.ReadLine()) != null)
				{
					if (line.Length != 0)
					{
						// Evitar de procesar comentarios '//'
						if (!(line.Length >= 2 && line[0] == '/' && line[1] == '/'))
						{
							String[] setResult = line.Trim().Split(new Char[] {';', ',', '|'});
							if (setResult != null && setResult.GetLength(0) == 2)
							{
								int oldFeature = System.ClassHelper.ToInt32(setResult[0].Trim());
								int newFeature = System.ClassHelper.ToInt32(setResult[1].Trim());
								
								if (!dataTable.ContainsKey(oldFeature))
								{
									dataTable.Add(oldFeature, newFeature);
								}
							}
						}
					}
				}
				textReader.Close();
				textReader = null;
			}
			
			// Establecer los parámetros
			Object[] propertyValues = new Object[] { 
								System.ClassHelper.ToInt32(GetParameter("FeatureBLK").Value), 
								System.ClassHelper.ToInt32(GetParameter("FeatureTXT").Value),
								System.ClassHelper.ToInt32(GetParameter("FeaturePNT").Value),
								System.ClassHelper.ToInt32(GetParameter("FeatureLNS").Value),
								System.ClassHelper.ToInt32(GetParameter("FeaturePOL").Value),
								(validator), 
								((dataTable.Count > 0) ? dataTable : null)
							 };
			
			return base.DoBruteProcess(pGpcResults, oEcfContext, oProgressDlg, propertyValues);
		}
				
		// ObtenerPropiedadPaginas
		public override IPropertyPage[] GetPropertyPages()
		{
			IPropertyPage[] propertyPages = new IPropertyPage[1];
			propertyPages[0] = new cGpcFeatureChangerPage(this);
			return propertyPages;        
		}
	}
}
