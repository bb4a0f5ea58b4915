/*
 * Looks up each element of the input GIS files in a database table, using two codes decoded from
 * the element's attributes, and writes the matched elements to one output layer along with the
 * drawing file name found and numbers derived from it. DoProcess drives the work. It reads the
 * "DataBase" parameter, opens one connection that serves all input files, and calls ExtractData
 * and GetAttributesField for each element. It closes the connection in finally, then dispatches
 * the output buffer. Elements with no matching row are left out.
 */
using System;
using System.Data;
using System.Data.OleDb;
using LORVETEC.Data;
using System.Drawing;
using System.IO;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Catalog.GeoModel;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	public class cGPCNavLimitsProcessor : IGpcProgram
	{
		public cGPCNavLimitsProcessor() { }

		public override string GetTitle() { return LORVETEC.Data.ResourceHelper.GetString("Application.Description"); }

		public override string GetCategoryName() { return LORVETEC.Data.ResourceHelper.GetString("Application.Category"); }



		#region IGpcProgram members

		/// <summary>
		/// Declares the single "DataBase" parameter, a string of up to 255 characters that
		/// DoProcess uses as the data source path of its connection.
		/// </summary>
		public override LORVETEC.Graphics.GeomEngine.cFieldsDef GetParametersDef()
		{
			cFieldsDef oParametersDef = new cFieldsDef();

			oParametersDef.Add(new cFieldDef("DataBase", ePropertyTypes.String, 255));

			return oParametersDef;
		}


		public override void InitializeParameters()
		{
			 GetParameter("DataBase").Value = "";
		}


		public override cGpcResult[] DoProcess(cGpcResult [] pGisFiles, cEcfConfiguration oEcfContext, cGpcProgressDlg progressDlg)
		{
			OnFinalize();
			// A null or empty input array is rejected before any output layer or connection is
			// created.
			if (pGisFiles == null || pGisFiles.GetLength(0) <= 0)
				throw new Exception(LORVETEC.Data.ResourceHelper.GetString("Application.InvalidInput"));
			
			string sMdbFile = GetParameter("DataBase").Value.ToString();
			// Build output layer definition
			cFieldDef [] fieldDefs = new cFieldDef[]{
				new cFieldDef("ID_MUNI", ePropertyTypes.Integer),
				new cFieldDef("ID_POL", ePropertyTypes.Integer),
				new cFieldDef("DGN_FILE", ePropertyTypes.String, 255),
				new cFieldDef("MSLINK_ODB", ePropertyTypes.Integer),
				new cFieldDef("MSLINK_LM", ePropertyTypes.Integer),
				new cFieldDef("attributes", ePropertyTypes.IntegerP),
				new cFieldDef("attribsOk", ePropertyTypes.Integer)
			};
			// Every output element gets its properties from this layout, so a field must be added
			// here before GetProperty can set it below.
			cFieldsDef newLayout = new cFieldsDef(fieldDefs);
			cGisFile pOutputGisFile = new cGisFile(new cElements(), false, newLayout, false);
			// Add output file to output buffer
			cGpcOutputBuffer outputs = OutputBuffer.CreateInstance(new cGpcResult(pOutputGisFile, "", "", null));
			
			// DataBase connection
			IDbConnection conn = AdoHelper.OpenConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sMdbFile);
			// One command serves every element, so its parameters are cleared and added again for
			// each query.
			IDbCommand selCmd = conn.CreateCommand();
			IDataReader rowReader = null;
			try
			{
				if (progressDlg != null) {
					progressDlg.Message = GetTitle() + " ...";
					progressDlg.PercentDone = 0;
				}
				// for each input file
				int n = pGisFiles.GetLength(0);
				cElement pElement = null;
				for (int si=0; si<n; ++si)
				{
					// get input file
					cGpcResult srcItem = pGisFiles[si];
					cGisFile srcGisFile = srcItem.GisFile;
					// get elements from input file
					cFeatureCursor cursor = srcGisFile.FeatureCursor;
					int numElements = cursor.NumElements;
					if (progressDlg != null)
						progressDlg.MainMessage = GetTitle() + System.Environment.NewLine + srcItem.OriginalSourceName;
						
					// do a selection for each element in the input file
					for (int ei=0; ei<numElements; ++ei)
					{
						pElement = GetValidatedElement(cursor, ei);
						if (pElement != null)
						{

							int codMun = 0, codPol = 0;
							cElement pActiveElement = new cElement(pElement);
							pActiveElement.pProperties = newLayout.ToProperties();
							ExtractData((int[])pElement.GetProperty("attributes").Value, ref codMun, ref codPol);

							// Build query string
							selCmd.CommandText = "SELECT [nomdib] FROM [POL_DIB] WHERE [codmun] = ? AND [pol] = ?";
							// The ? placeholders are bound by position, so the municipality
							// parameter must be added before the polygon parameter.
							selCmd.Parameters.Clear();
							IDbDataParameter munParam = selCmd.CreateParameter();
							munParam.Value = codMun;
							selCmd.Parameters.Add(munParam);
							IDbDataParameter polParam = selCmd.CreateParameter();
							polParam.Value = codPol;
							selCmd.Parameters.Add(polParam);

							rowReader = selCmd.ExecuteReader();
							// Only the first matching row is used; an element with no row is not
							// added to the output.
							if ( rowReader.Read() )
							{
								string sDgnFile = rowReader[0].ToString().Trim();
								// The first character of the file name is dropped, and the rest
								// must parse as an integer, or Convert.ToInt32 throws and the
								// catch below reports the error and rethrows it.
								string sId = Path.GetFileNameWithoutExtension(sDgnFile).Substring(1);
								// Puts a 7 in front of the digits: for sId "1234", 1234 + 7*10^4 =
								// 71234.
								int mslinkODB = System.Convert.ToInt32(sId) + 7*(int)Math.Pow(10,sId.Length);
								// For codPol 45 this gives 7100045.
								int mslinkLM = 7100000 + codPol;

								pActiveElement.GetProperty("ID_MUNI").Value = codMun;
								pActiveElement.GetProperty("ID_POL").Value  = codPol;
								pActiveElement.GetProperty("DGN_FILE").Value = sDgnFile;
								pActiveElement.GetProperty("MSLINK_ODB").Value = mslinkODB;
								pActiveElement.GetProperty("MSLINK_LM").Value = mslinkLM;
								pActiveElement.GetProperty("attributes").Value = GetAttributesField(sDgnFile);
								pActiveElement.GetProperty("attribsOk").Value = 1;
								outputs.Add(pActiveElement);
							
							}
							rowReader.Close();
						}//~if pElement != null


						// progress feedback
						if (progressDlg != null) {
							// Under 400 elements, every element updates the dialog; otherwise only
							// every 100th does, so at ei 300 of 1000 it shows 30 %.
							if (numElements < 400 || ei%100 == 0) {	//No updates faster than 100
								progressDlg.PercentDone = (int)(ei*100.0 / (double)numElements);
								progressDlg.Message = LORVETEC.Data.ResourceHelper.GetString("Application.PromptWorking") + " " + progressDlg.PercentDone.ToString() + " %  (" + ei + " ... " + numElements + ")";
							}

						}
					}
					if (progressDlg != null) {
						progressDlg.Message = string.Format(LORVETEC.Data.ResourceHelper.GetString("Application.PromptFinished"), srcGisFile.Recordset.GetTableName(), numElements);
					}
				}// for each file
			}//~Try
			catch (Exception e) {
				if (progressDlg != null)
				{
					progressDlg.Message = LORVETEC.Data.ResourceHelper.GetString("Application.Error") + System.Environment.NewLine + e.Message;
                }
				// After rethrowing, finally still closes the connection, and Dispatch below is not
				// reached.
				throw;
			}//~catch
			finally {

				if (progressDlg != null)progressDlg.PercentDone = 100;
				//connection must be closed
				if (conn != null)conn.Close();
			}

			return OutputBuffer.Dispatch();
		}

		public override IPropertyPage[] GetPropertyPages()
		{
			IPropertyPage[] pages = new IPropertyPage[1];
			pages[0] = new cGPCNavLimitsProcessorPP(this);
			return pages;
		}

		#endregion IGpcProgram members
	
		#region Internal methods

		/// <summary>
		/// Walks pData as variable-length records whose length is the low byte of their first word
		/// plus one. A record whose second word is 21 gives codMun from its third word and codPol
		/// from its fourth. For [3, 21, 12, 45], the length is 4, codMun=12 and codPol=45. When
		/// nothing matches, the ref values keep the caller's zeros.
		/// </summary>
		private void ExtractData(int [] pData, ref int codMun, ref int codPol)
		{
			int pos = 0;
			do
			{
				int length = (pData[pos] & 0xff) + 1;

				if (pData[pos+1] == 21)
				{
					codMun = pData[pos+2];
					codPol = pData[pos+3];
					return;
				}
				pos += length;
			} while(pos < pData.Length);
		}


		/// <summary>
		/// Returns 20 words: three fixed leading words, then the text made of the first four
		/// characters, a colon and the whole name. The text is packed two characters per word, with
		/// the first character in the low byte. Words 3 to 19 hold at most 34 characters, longer
		/// text is cut off, and unused words stay 0. A name shorter than four characters makes
		/// Substring throw.
		/// </summary>
		private int [] GetAttributesField(string dgnFile)
		{
			int [] attribs = new int[20];
			attribs[0] = 4115;
			attribs[1] = 300;
			attribs[2] = 15;

			string nomDocumento = dgnFile.Substring(0,4) + ":" + dgnFile;
			int dgnFileChar = 0;
			for (int i=3; i<20; ++i)
			{
				int nWord = 0;
				int nHighByte = 0;
				if (dgnFileChar < nomDocumento.Length)
				{
					// The byte cast keeps the low 8 bits of each character; "AB" packs to 65 +
					// 66*256 = 16961.
					nWord = (byte)nomDocumento[dgnFileChar];
					dgnFileChar++;
				}
				if (dgnFileChar < nomDocumento.Length)
				{
					nHighByte = (byte)nomDocumento[dgnFileChar]*256;
					nWord += nHighByte;
					dgnFileChar++;
				}
				attribs[i] = nWord;
			}
			return attribs;
		}

		#endregion
	}//~ class

}
