/*
 * Edits a map symbol through a property page: thematic symbol lists are loaded from and exported
 * to Excel worksheets, picker dialogs fill picture, texture and elevation settings, and checkbox
 * and option handlers enable the matching controls. Edits go into a working symbol, m_oTmpObject,
 * while m_oRefObject holds the symbol the page was opened for. Initialize(feature, file, flag)
 * must run first so the field lists and m_oFtFields exist; Initialize() then loads the working
 * symbol. IsDirty and UpdateData first write the controls back through SaveSymbol. UpdateData then
 * copies into the reference and drops the working symbol, and CancelData only drops it.
 */
namespace LORVETEC.Catalog.GeoModel {
	using System;
	using System.IO;
	using System.Drawing;
	using System.Reflection;
	using System.Windows.Forms;
	using LORVETEC;
	using LORVETEC.Controls;
	using LORVETEC.Graphics.GeomEngine;
	using LORVETEC.Forms;
	using LORVETEC.Data;

	#region cGrShapePointUI
	public partial class cMapSymbolUI : IPropertyPage
	{
		#region Thematic

		/// <summary>
		/// Reads a workbook's "Datos" sheet into the current thematic symbol: the named cells
		/// ThField and ThType, and for user data the ThAdoName, ThTableName and ThFieldName cells,
		/// then one entry per row from row 3 in columns 1 to 8, laid out exactly as
		/// cmdSaveThDocument_Click writes them.
		/// </summary>
		private void cmdOpenThDocument_Click(object sender, EventArgs e)
		{
			// Element 0 of the composite returned by GetCurrentSymbol(true) is the template passed
			// to GetEquivSymbol for every row, and its Type decides whether columns 4 and 5 are
			// read.
			cMapSymbol			oStyleSymbol = ((cMapSymbolCPX)GetCurrentSymbol(true))[0];
			cMapSymbolTHM		oThSymbol	 = (cMapSymbolTHM)GetCurrentSymbol();

			treThSymbols.Focus();

			// Obtener nombre de archivo
			if (m_sThLastFile.Length<=0)
				m_sThLastFile = ResourceHelper.GetString("Thematics.DefFileName");

			OpenFileDialog oDlg = new OpenFileDialog();
			oDlg.InitialDirectory			= System.Environment.CurrentDirectory;
			oDlg.Title						= ResourceHelper.GetString("Thematics.FilterTitle");
			oDlg.Filter						= ResourceHelper.GetString("Thematics.FilterExtensions");
			oDlg.FilterIndex				= 0;
			oDlg.RestoreDirectory			= true;
			oDlg.ShowReadOnly				= true; 
			oDlg.ReadOnlyChecked			= true;
			oDlg.FileName					= m_sThLastFile;

			if (oDlg.ShowDialog()!=DialogResult.OK)
				return;
			if (!File.Exists(oDlg.FileName))
				return;

			// The chosen path is kept for the next open and shown as the tree's tooltip.
			m_sThLastFile = oDlg.FileName;
			oToolTip.SetToolTip(treThSymbols, m_sThLastFile);

			// Existing entries are cleared before Excel is opened, so a failure partway through
			// leaves only the rows read up to that point.
			oThSymbol.Reset();

			try {
				// Abrir la hoja Excel
				cXlApplication		xlApp		= new cXlApplication();
				cXlWorkbooks		xlWBooks	= xlApp.GetWorkbooks();
				cXlWorkbook			xlWBook		= xlWBooks.Open(m_sThLastFile);
				cXlWorksheet		xlWSheet	= xlWBook.GetWorksheet("Datos");

				oThSymbol.KeyField		= xlWSheet.GetValueSTR("ThField");
				oThSymbol.ThematicType	= (eThematicTypes)xlWSheet.GetValueINT("ThType");

				if (oThSymbol.ThematicType==eThematicTypes.UserData)
				{
					oThSymbol.ThUserDatabase	= xlWSheet.GetValueSTR("ThAdoName");
					oThSymbol.ThUserTableName	= xlWSheet.GetValueSTR("ThTableName");
					oThSymbol.ThUserFieldName	= xlWSheet.GetValueSTR("ThFieldName");
				}

				// Leer todos los datos
				cMapSymbol			oNewSymbol			= null;
				cMapSymbolPOL		oPolSymbol			= null;
				object				oValue				= null;
				object				oValueMax			= null;
				// The key field's definition decides how column 7 and column 8 values are
				// converted. If the field is not in the feature's table, the loop cannot convert
				// them.
				cFieldDef			oFdKey				= m_oFtFields[oThSymbol.KeyField];
			
				if (oFdKey==null)
				{
					// The Excel objects are released here by hand because the catch below does not
					// release them; the thrown message then reaches the MessageBox.
					xlWSheet.Dispose();
					xlWBook.Close();
					xlWBook.Dispose();
					xlWBooks.Dispose();
					xlApp.Quit();
					xlApp.Dispose();
					throw new Exception(String.Format(ResourceHelper.GetString("Thematics.PromptInvalidFd"), oThSymbol.KeyField));
				}

				// Rows are read from row 3 until column 1 is empty, with a cap of 20000 rows (last
				// row 20002). Example: colors in rows 3 to 7 give i = 0..4, and i = 5 reads an
				// empty row 8 and stops.
				for (int i=0, iCount=20000; i<iCount; i++)
				{
					object	oColor = xlWSheet.GetValue(i+3, 1);
					if (oColor==null)
						break;

					if (oThSymbol.ThSymbols==null)
						oThSymbol.ThSymbols = new cMapSymbolTHM.cThSymbols();

					// GetEquivSymbol is given the template and the row's column 1 color. The lines
					// below set its style, width and enabled flag from the same row.
					oNewSymbol = GetEquivSymbol(oStyleSymbol, ClassHelper.ToInt32(oColor));

					oNewSymbol.Style	= (byte)xlWSheet.GetValueINT(i+3, 2);
					oNewSymbol.Width	= (byte)xlWSheet.GetValueINT(i+3, 3);

					if (oStyleSymbol.Type==eSymbolTypes.PolygonSymbol)
					{
						oPolSymbol				= (cMapSymbolPOL)oNewSymbol;
						// Any nonzero number in column 4 turns the outline on; column 5 is taken
						// as the outline color.
						oPolSymbol.Outline		= (0!=xlWSheet.GetValueINT(i+3, 4));
						oPolSymbol.OutlineColor	= xlWSheet.GetValueINT(i+3, 5);
					}

					// Column 6 works the same way: 0 disables the entry, any other number enables
					// it.
					oNewSymbol.m_bEnabled		= (0==xlWSheet.GetValueINT(i+3, 6) ? false : true);
					oValue						= xlWSheet.GetValue(i+3, 7);
					oValueMax					= xlWSheet.GetValue(i+3, 8);

					// A row with no column 7 value still builds a symbol but adds nothing to the
					// list.
					if (oValue!=null)
					{
						switch(oThSymbol.ThematicType)
						{
							case eThematicTypes.ExactValue:
							case eThematicTypes.RangeValues:
								// Integer key fields store an int, Double key fields store a
								// double, and any other field type stores the value's text. Range
								// thematics use the same conversion for their lower bounds.
								switch(oFdKey.Type)
								{
									case ePropertyTypes.Integer:	oThSymbol.ThSymbols.Add(oNewSymbol, ClassHelper.ToInt32(oValue)); break;
									case ePropertyTypes.Double:		oThSymbol.ThSymbols.Add(oNewSymbol, ClassHelper.ToDouble(oValue)); break;
									default:						oThSymbol.ThSymbols.Add(oNewSymbol, oValue.ToString()); break;
								}
								break;
							case eThematicTypes.UserData:
								// User data stores the value text twice, as both value and label;
								// the export writes the label back into column 7.
								oThSymbol.ThSymbols.Add(oNewSymbol, oValue.ToString(), oValue.ToString()); // ponemos la misma cadena tanto en el valor como en el label
								break;
						}
					}
				}

				// oValueMax is overwritten on each row, so only column 8 of the last non-empty row
				// is used. It becomes one closing entry, so N rows give N+1 entries. Example: rows
				// (0,10) and (10,20) give entries 0, 10 and 20.
				if (oThSymbol.ThematicType==eThematicTypes.RangeValues && oValueMax!=null)
				{
					oNewSymbol = GetEquivSymbol(oStyleSymbol, 0, true);

					switch(oFdKey.Type)
					{
						case ePropertyTypes.Integer:	oThSymbol.ThSymbols.Add(oNewSymbol, ClassHelper.ToInt32(oValueMax)); break;
						case ePropertyTypes.Double:		oThSymbol.ThSymbols.Add(oNewSymbol, ClassHelper.ToDouble(oValueMax)); break;
						default:						oThSymbol.ThSymbols.Add(oNewSymbol, oValueMax.ToString()); break;
					}
				}

				// On success the sheet, workbook, workbook list and application are released in
				// that order, with the workbook closed and Excel quit.
				xlWSheet.Dispose();

				xlWBook.Close();
				xlWBook.Dispose();
				xlWBooks.Dispose();
				xlApp.Quit();
				xlApp.Dispose();
			}
			catch(Exception oError) 
			{
				// Errors are only shown. The tree is still reloaded below with whatever was read
				// before the failure.
				MessageBox.Show(oError.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK , MessageBoxIcon.Information);
			}
			
			LoadSymbolTHM(oThSymbol);
			treThSymbols.Focus();
		}

		/// <summary>
		/// Writes the current thematic symbol into a new workbook built from a template kept in the
		/// resources. Excel is made visible, and this path calls neither Close nor Quit.
		/// </summary>
		private void cmdSaveThDocument_Click(object sender, EventArgs e)
		{
			cMapSymbol			oStyleSymbol = ((cMapSymbolCPX)GetCurrentSymbol(true))[0];
			cMapSymbolTHM		oThSymbol	 = (cMapSymbolTHM)GetCurrentSymbol();

			// Crear fichero temporal
			string				sTermpFile	= System.FileHelper.GetTempFileName("xlt");
			string				sTmpFile;

			// Range thematics use the RAMP template; exact value and user data both use the EXACT
			// template.
			sTmpFile = oThSymbol.ThematicType==eThematicTypes.RangeValues ? 
							"xlThDocFeatures_RAMP.xlt" : "xlThDocFeatures_EXACT.xlt" ;

			// If the template cannot be written to the temporary path, nothing else happens.
			if (!ResourceHelper.SaveFile(sTmpFile, sTermpFile))
				return;

			try {
				// Abrir la hoja Excel
				cXlApplication		xlApp		= new cXlApplication();
				cXlWorkbooks		xlWBooks	= xlApp.GetWorkbooks();
				cXlWorkbook			xlWBook		= xlWBooks.Add(sTermpFile);
				cXlWorksheet		xlWSheet	= xlWBook.GetActiveWorksheet();

				// Screen updating stays off while cells are filled and is turned back on after the
				// last write.
				xlApp.Visible			= true;
				xlApp.ScreenUpdating	= false;

				bool				bIsRamp		= oThSymbol.ThematicType==eThematicTypes.RangeValues;
				bool				bIsKinUser	= oThSymbol.ThematicType==eThematicTypes.UserData;
				cMapSymbolTHM.cThSymbol	
									oTHFeat		= null;
				cMapSymbolTHM.cThSymbol	
									oTHFeatMax	= null;
				cMapSymbolPOL		oPolSymbol	= null;

				// Guardar todos los datos
				if (oThSymbol.ThSymbols!=null)
				{
					// For ranges, N entries give N-1 rows: row i takes entry i as its lower bound
					// and entry i+1's value as its upper bound in column 8. Example: entries 0,
					// 10, 20 give rows 3 and 4 holding (0,10) and (10,20). The last entry's symbol
					// is not written.
					for (int i=0, iCount=bIsRamp ? oThSymbol.ThSymbols.Count-1 : oThSymbol.ThSymbols.Count; i<iCount; i++)
					{
						oTHFeat		= oThSymbol.ThSymbols[i];
						oTHFeatMax	= bIsRamp ? oThSymbol.ThSymbols[i+1] : null;

						// Columns: 1 color, 2 style, 3 width, 4 outline flag, 5 outline color, 6
						// enabled flag, 7 value or label, 8 upper bound. The open handler reads
						// the same layout.
						xlWSheet.SetValue(i+3, 1, oTHFeat.Symbol.Color);
						xlWSheet.SetValue(i+3, 2, (int)oTHFeat.Symbol.Style);
						xlWSheet.SetValue(i+3, 3, (int)oTHFeat.Symbol.Width);

						// Sólo en el caso de símbolos de polígono guardo además estos dos campos
						if (oTHFeat.Symbol.Type==eSymbolTypes.PolygonSymbol)
						{
							oPolSymbol	= (cMapSymbolPOL)oTHFeat.Symbol;
						
							xlWSheet.SetValue(i+3, 4, (int)(oPolSymbol.Outline ? 1 : 0));
							xlWSheet.SetValue(i+3, 5, oPolSymbol.OutlineColor);
						}
						else
						{
							// Non-polygon symbols get fixed values 1 and 0 in columns 4 and 5, so
							// every row has the same shape. The reader ignores those columns
							// unless the template symbol is a polygon.
							xlWSheet.SetValue(i+3, 4, (int)1);
							xlWSheet.SetValue(i+3, 5, (int)0);
						}

						xlWSheet.SetValue(i+3, 6, (int)(oTHFeat.Symbol.m_bEnabled==true ? 1 : 0));
						// User data writes the label, which the reader filled with the same text
						// as the value.
						xlWSheet.SetValue(i+3, 7, bIsKinUser ? oTHFeat.Label : oTHFeat.Value);

						if (bIsRamp)
							xlWSheet.SetValue(i+3, 8, bIsKinUser ? oTHFeat.Label :  oTHFeatMax.Value);
					}
				}

				// These named cells are read back as ThType and ThField. The comment on cell (2,7)
				// records the key field name for someone viewing the sheet.
				xlWSheet.SetValue("ThType", (int)oThSymbol.ThematicType);
				xlWSheet.SetValue("ThField", oThSymbol.KeyField);
				xlWSheet.SetComment(2, 7, "Nombre de campo clave "+oThSymbol.KeyField);

				if (oStyleSymbol!=null && oStyleSymbol.Type==eSymbolTypes.PolygonSymbol)
				{
					// Columns D:E hold the outline flag and outline color, and they are made
					// visible only when the template symbol is a polygon.
					System.cComObject	xlColumns = new System.cComObject(xlWSheet.GetRange("D:E").InvokeMember("Columns", BindingFlags.GetProperty));
					xlColumns.InvokeMember("Hidden", BindingFlags.SetProperty, false);
					xlColumns.Dispose();
				}

				// Guardar datos de ADO
				if (bIsKinUser)
				{
					// The database, table and field names go to named cells, which the reader
					// loads only when the type is UserData.
					xlWSheet.SetValue("ThAdoName", oThSymbol.ThUserDatabase); 
					xlWSheet.SetValue("ThTableName", oThSymbol.ThUserTableName); 
					xlWSheet.SetValue("ThFieldName", oThSymbol.ThUserFieldName); 
				}

				xlApp.ScreenUpdating	= true;

				xlWSheet.Dispose();
				xlWBook.Dispose();
				xlWBooks.Dispose();
				xlApp.Dispose();
			}
			catch(Exception oError) 
			{
				MessageBox.Show(oError.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK , MessageBoxIcon.Information);
			}

			// Borrar el fichero temporal
			File.Delete(sTermpFile);

			treThSymbols.Focus();
		}

		/// <summary>
		/// Only a thematic symbol is affected: its entries are reset and the tree is reloaded, so
		/// the control shows the emptied list.
		/// </summary>
		private void cmdDelThematic_Click(object sender, EventArgs e)
		{
			cMapSymbol			oThSymbol		= GetCurrentSymbol();
			if (oThSymbol==null || oThSymbol.Type!=eSymbolTypes.ThematicSymbol)
				return;

			((cMapSymbolTHM)oThSymbol).Reset();
			LoadSymbolTHM((cMapSymbolTHM)oThSymbol);
		}

		#endregion

		#region Zprj & Texturize

		private void cmdSelectZmdtFile_Click(object sender, EventArgs e)
		{
			txtZmdtFile.Focus();

			OpenFileDialog oDlg		= new OpenFileDialog();
			oDlg.InitialDirectory	= System.Environment.CurrentDirectory;
			oDlg.Title				= ResourceHelper.GetString("ZmdtOffset.FilterTitle");
			oDlg.Filter				= ResourceHelper.GetString("ZmdtOffset.FilterExtensions");
			oDlg.FilterIndex		= 1;
			oDlg.RestoreDirectory	= true;
			oDlg.ShowReadOnly		= true; 
			oDlg.ReadOnlyChecked	= true;
			oDlg.FileName			= txtZmdtFile.Text;

			if (oDlg.ShowDialog()!=DialogResult.OK)
				return;

			// The path is accepted only if the file exists and IGisRecordset recognizes it as a
			// source file; otherwise the text box keeps its old value.
			if (File.Exists(oDlg.FileName) && IGisRecordset.IsKindOfSourceFile(oDlg.FileName))
				txtZmdtFile.Text = oDlg.FileName;
			else
		        MessageBox.Show(ResourceHelper.GetString("ZmdtOffset.PromptInvalidMdt"), ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK , MessageBoxIcon.Information);
		}

		private void chkTransparency_CheckedChanged(object sender, EventArgs e)
		{
			// The color swatch is visible only while transparency is checked.
			pctTrnspColor.Visible = chkTransparency.Checked;
		}

		private void pctTrnspColor_Click(object sender, EventArgs e)
		{
			// The swatch's BackColor is the stored transparency color: the dialog starts from it
			// and writes the choice back into it.
			ColorDialog		oDlg	= new ColorDialog();

			oDlg.FullOpen			= true;
			oDlg.Color				= pctTrnspColor.BackColor;

			if (oDlg.ShowDialog()!=DialogResult.OK)
				return;

			pctTrnspColor.BackColor = oDlg.Color;
			pctTrnspColor.Invalidate(true);
		}

		private void cmdSelectPctDir_Click(object sender, EventArgs e)
		{
			try
			{
				// An empty text box falls back to the process's current directory as the starting
				// folder.
				string	sInitialDir = txtPctDirectory.Text;
				if (sInitialDir.Length<=0)
					sInitialDir = Environment.CurrentDirectory;

				FolderBrowserDialog oDlg = new FolderBrowserDialog();
				oDlg.ShowNewFolderButton	= false;
				oDlg.SelectedPath			= sInitialDir;

				// Cancelling keeps the old folder. Errors are shown, and focus returns to the text
				// box either way.
				if (oDlg.ShowDialog()==DialogResult.OK) 
				{
					txtPctDirectory.Text = oDlg.SelectedPath;
				}
			}
			catch (Exception err)
			{
				MessageBox.Show(err.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK , MessageBoxIcon.Exclamation);
			}
			txtPctDirectory.Focus();
			txtPctDirectory.SelectAll();
		}

		private void cmdSelectTexDir_Click(object sender, EventArgs e)
		{
			try
			{
				// Same flow as the picture folder, applied to the texture folder text box.
				string	sInitialDir = txtTexDirectory.Text;
				if (sInitialDir.Length<=0)
					sInitialDir = Environment.CurrentDirectory;

				FolderBrowserDialog oDlg = new FolderBrowserDialog();
				oDlg.ShowNewFolderButton	= false;
				oDlg.SelectedPath			= sInitialDir;

				if (oDlg.ShowDialog()==DialogResult.OK) 
				{
					txtTexDirectory.Text = oDlg.SelectedPath;
				}
			}
			catch (Exception err)
			{
				MessageBox.Show(err.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK , MessageBoxIcon.Exclamation);
			}
			txtTexDirectory.Focus();
			txtTexDirectory.SelectAll();
		}

		private void lstPctExtensions_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Whether Animate can be enabled depends on the chosen extension, so a new choice
			// re-evaluates it.
			UpdateAnimationInterfaceUI();
		}

		private void txtPctPictureFile_TextChanged(object sender, EventArgs e)
		{
			// A new picture path can change whether Animate is available, since it must name an
			// existing .gif file.
			UpdateAnimationInterfaceUI();
		}

		private void cmdSelectPctFile_Click(object sender, EventArgs e)
		{
			txtPctPictureFile.Focus();

			OpenFileDialog oDlg		= new OpenFileDialog();
			oDlg.InitialDirectory	= System.Environment.CurrentDirectory;
			oDlg.Title				= ResourceHelper.GetString("Pictures.FilterTitle");
			oDlg.Filter				= ResourceHelper.GetString("Pictures.FilterExtensions");
			// The filter index is worked out from the current path's extension, so the dialog
			// opens on the matching file type.
			oDlg.FilterIndex		= FileHelper.GetFilterIndex(txtPctPictureFile.Text, oDlg.Filter) ;
			oDlg.ShowReadOnly		= false; 
			oDlg.ReadOnlyChecked	= true;
			oDlg.FileName			= txtPctPictureFile.Text;

			if (oDlg.ShowDialog()!=DialogResult.OK)
				return;

			// A path that does not exist is rejected with a message and the text box keeps its old
			// value. Focus and selection return in both cases.
			if (System.IO.File.Exists(oDlg.FileName))
				txtPctPictureFile.Text = oDlg.FileName;
			else
		        MessageBox.Show(ResourceHelper.GetString("Documents.PromptInvalid"), ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK , MessageBoxIcon.Information);

			txtPctPictureFile.Focus();
			txtPctPictureFile.SelectAll();
		}

		private void cmdSelectTexFile_Click(object sender, EventArgs e)
		{
			txtTexPictureFile.Focus();

			OpenFileDialog oDlg		= new OpenFileDialog();
			oDlg.InitialDirectory	= System.Environment.CurrentDirectory;
			oDlg.Title				= ResourceHelper.GetString("Images.FilterTitle");
			oDlg.Filter				= ResourceHelper.GetString("Images.FilterExtensions");
			oDlg.FilterIndex		= FileHelper.GetFilterIndex(txtTexPictureFile.Text, oDlg.Filter) ;
			oDlg.ShowReadOnly		= false; 
			oDlg.ReadOnlyChecked	= true;
			oDlg.FileName			= txtTexPictureFile.Text;

			if (oDlg.ShowDialog()!=DialogResult.OK)
				return;

			// Same check for the texture image: only an existing file replaces the text box value.
			if (System.IO.File.Exists(oDlg.FileName))
				txtTexPictureFile.Text = oDlg.FileName;
			else
		        MessageBox.Show(ResourceHelper.GetString("Documents.PromptInvalid"), ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK , MessageBoxIcon.Information);

			txtTexPictureFile.Focus();
			txtTexPictureFile.SelectAll();
		}

		private void txtTexPatternFile_TextChanged(object sender, EventArgs e)
		{
			// Each edit of the pattern path goes straight into the current symbol when its
			// BaseType is polygon, and the preview is repainted to show it.
			cMapSymbol			oThSymbol		= GetCurrentSymbol();
			
			if (oThSymbol!=null && oThSymbol.BaseType==eSymbolTypes.PolygonSymbol)
			{
				cMapSymbolPOL	oPlSymbol = (cMapSymbolPOL)oThSymbol;

				oPlSymbol.TextureFile = txtTexPatternFile.Text;
			}

			pctPicture.Invalidate(true);
		}

		private void cmdSelectTexPatternFile_Click(object sender, EventArgs e)
		{
			txtTexPatternFile.Focus();

			OpenFileDialog oDlg		= new OpenFileDialog();
			oDlg.InitialDirectory	= System.Environment.CurrentDirectory;
			oDlg.Title				= ResourceHelper.GetString("Images.FilterTitle");
			oDlg.Filter				= ResourceHelper.GetString("Images.FilterExtensions");
			oDlg.FilterIndex		= FileHelper.GetFilterIndex(txtTexPatternFile.Text, oDlg.Filter) ;
			oDlg.ShowReadOnly		= false; 
			oDlg.ReadOnlyChecked	= true;
			oDlg.FileName			= txtTexPatternFile.Text;

			if (oDlg.ShowDialog()!=DialogResult.OK)
				return;

			// Only an existing file replaces the text; setting the text triggers
			// txtTexPatternFile_TextChanged, which pushes it into the symbol.
			if (System.IO.File.Exists(oDlg.FileName))
				txtTexPatternFile.Text = oDlg.FileName;
			else
		        MessageBox.Show(ResourceHelper.GetString("Documents.PromptInvalid"), ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK , MessageBoxIcon.Information);

			txtTexPatternFile.Focus();
			txtTexPatternFile.SelectAll();
		}

		private void cmdSelectPctOffset_Click(object sender, EventArgs e)
		{
			// The label text is the stored value. It is parsed into a point, edited in the dialog,
			// and written back with ToParsedString only on OK.
			tPoint3D		pt3D = new tPoint3D( lblPctOffset.Text );
		
			if (PointDlg.InputDistance(lblCaption15.Text, true, ref pt3D)==DialogResult.OK)
				lblPctOffset.Text = pt3D.ToParsedString();
		}

		private void cmdSelectPctRotation_Click(object sender, EventArgs e)
		{
			tPoint3D		pt3D = new tPoint3D( lblPctRotation.Text);
		
			if (PointDlg.InputDistance(lblCaption16.Text, true, ref pt3D)==DialogResult.OK)
				lblPctRotation.Text = pt3D.ToParsedString();
		}

		private void cmdSelectPctScale_Click(object sender, EventArgs e)
		{
			tPoint3D		pt3D = new tPoint3D( lblPctScale.Text);
		
			if (PointDlg.InputDistance(lblCaption17.Text, true, ref pt3D)==DialogResult.OK)
				lblPctScale.Text = pt3D.ToParsedString();
		}

		private void lblPctOffset_DoubleClick(object sender, EventArgs e)
		{
			// Double-clicking the label opens the same editor as the button.
			cmdSelectPctOffset_Click(sender, e);
		}

		private void lblPctRotation_DoubleClick(object sender, EventArgs e)
		{
			cmdSelectPctRotation_Click(sender, e);
		}

		private void lblPctScale_Click(object sender, EventArgs e)
		{
			// This one reacts to a single click on the scale label.
			cmdSelectPctScale_Click(sender, e);
		}

		private void chkZprjTexturize_CheckedChanged(object sender, EventArgs e)
		{
			// The whole texturize frame follows the checkbox.
			frmZprjTexturize.Enabled	= chkZprjTexturize.Checked;
		}

		private void chkPctDinamic_CheckedChanged(object sender, EventArgs e)
		{
			// While dynamic is checked, the rotation label holds the fixed triple
			// -9999,-9999,-9999 and its button is disabled. Unchecking resets the rotation to
			// 0,0,0, so any earlier rotation is lost.
			lblPctRotation.Text					= chkPctDinamic.Checked ? "-9999,-9999,-9999" : "0,0,0";
			cmdSelectPctRotation.Enabled		= !chkPctDinamic.Checked;
			UpdateAnimationInterfaceUI();
		}

		private void optPctOptionNm1_CheckedChanged(object sender, EventArgs e)
		{
			// The two option frames are mutually exclusive: one is enabled and the other disabled.
			// Only this handler also refreshes the Animate checkbox.
			frmPctFrame1.Enabled				= optPctOptionNm1.Checked;
			frmPctFrame2.Enabled				= !frmPctFrame1.Enabled;
			UpdateAnimationInterfaceUI();
		}

		private void optPctOptionNm2_CheckedChanged(object sender, EventArgs e)
		{
			frmPctFrame2.Enabled				= optPctOptionNm2.Checked;
			frmPctFrame1.Enabled				= !frmPctFrame2.Enabled;
		}

		private void optTexOptionNm1_CheckedChanged(object sender, EventArgs e)
		{
			// Same pairing for the texture frames.
			frmTexFrame1.Enabled				= optTexOptionNm1.Checked;
			frmTexFrame2.Enabled				= !frmTexFrame1.Enabled;
		}

		private void optTexOptionNm2_CheckedChanged(object sender, EventArgs e)
		{
			frmTexFrame2.Enabled				= optTexOptionNm2.Checked;
			frmTexFrame1.Enabled				= !frmTexFrame2.Enabled;
		}

		private void cmdSelectOffset_Click(object sender, EventArgs e)
		{
			// Works the same way as the picture offset, for the general offset label.
			tPoint3D		pt3D = new tPoint3D( lblOffset.Text );
		
			if (PointDlg.InputDistance(lblCaption18.Text, true, ref pt3D)==DialogResult.OK)
				lblOffset.Text = pt3D.ToParsedString();
		}

		private void lblOffset_DoubleClick(object sender, EventArgs e)
		{
			cmdSelectOffset_Click(sender, e);		
		}

		#endregion

		// *** IPropertyPage Implementation

		public override string GetTitle() 
		{ 
			return "Símbolo"; 
		}

		public override bool IsDirty() 
		{ 
			// After UpdateData, CancelData or ReleaseSymbol the working symbol is null, so the
			// page reports no changes.
			if (m_oTmpObject==null)
				return false;

			// The controls are saved into the working symbol before the comparison, so unsaved
			// edits count. Calling IsDirty therefore changes m_oTmpObject.
			SaveSymbol(GetCurrentSymbol());

			return !m_oTmpObject.Equals(m_oRefObject);
		}

		public override void Initialize()
		{ 
			if (m_oTmpObject==null)
				return;

			// Inicializar el control principal de ramas
			m_iCurrentChild	= 0;
			// The page always restarts on child 0. The delete-child button starts disabled, and
			// the type list is enabled only at the root and only if Initialize(feature, …) allowed
			// type changes.
			cmdDelChSymbol.Enabled	= m_iCurrentChild>0;
			lstSymbType.Enabled		= m_iCurrentChild==0 && m_bCanChangeSymbolType ;

			LoadSymbol(m_oTmpObject, true);
		}

		public override void UpdateData()
		{ 
			if (m_oTmpObject==null)
				return;

			// The controls are saved first, so the copy includes the latest edits. Clearing
			// m_oTmpObject makes later calls to IsDirty, Initialize and UpdateData do nothing
			// until a new working symbol is set.
			SaveSymbol(GetCurrentSymbol());
			m_oRefObject.Copy(m_oTmpObject);
			m_oTmpObject = null;
		}

		public override void CancelData()
		{ 
			m_oTmpObject = null;
		}

		public override bool HandleObject(object oRefObject)
		{ 
			// The match is by reference, not by Equals, so an equal but separate symbol is not
			// handled by this page.
			return m_oRefObject==oRefObject;
		}

		public cMapSymbol RefObject
		{
			get { return m_oRefObject; }
		}

		private void chkSelectExpression_CheckedChanged(object sender, EventArgs e)
		{
			if (chkSelectExpression.Checked)
			{
				// The panel opens over the checkbox. Leaving it with the mouse unchecks the box,
				// and that hides the panel again.
				oTopmostPanel2.Location = chkSelectExpression.Location;
				oTopmostPanel2.Visible	= true;
			}
			else
			{
				oTopmostPanel2.Visible	= false;
			}
		}

		private void oTopmostPanel2_OnMouseLeave(object sender, EventArgs e)
		{
			chkSelectExpression.Checked	= false;
		}

		private void cmdAddExpression_Click(object sender, EventArgs e)
		{
			// The checkbox is unchecked first so the panel closes before the builder dialog opens.
			// The builder starts with the feature's fields and the current expression.
			chkSelectExpression.Checked	= false;

			cGeoXPRBuilderDlg	oDlg = new cGeoXPRBuilderDlg(string.Empty, m_oFtFields, txtExpression.Text);
			if (oDlg.ShowDialog(this)==DialogResult.OK)
				txtExpression.Text = oDlg.Expression;
		}

		private void cmdDelExpression_Click(object sender, EventArgs e)
		{
			txtExpression.Text = string.Empty;
		}

		private void txtExpression_TextChanged(object sender, EventArgs e)
		{
			// A non-empty expression disables the field list and the fixed text, and enables the
			// delete button.
			lstTextField.Enabled = txtTextFixed.Enabled	= txtExpression.Text.Length<=0;
			cmdDelExpression.Enabled					= txtExpression.Text.Length>0;
		}

		/// <summary>
		/// Animate is enabled only when dynamic is checked and either option 1's extension is "gif"
		/// or option 2's file exists with a .gif extension, compared case-insensitively. Example:
		/// option 2 with an existing "a.GIF" enables it. With dynamic checked and neither option
		/// checked, it stays enabled.
		/// </summary>
		private void UpdateAnimationInterfaceUI()
		{
			bool	bEnabled	= chkPctDinamic.Checked;

			if (bEnabled && optPctOptionNm1.Checked)
				bEnabled		= lstPctExtensions.Text.ToLower()=="gif";
			else if (bEnabled && optPctOptionNm2.Checked)
				bEnabled		= txtPctPictureFile.Text.Length>0 && File.Exists(txtPctPictureFile.Text) &&
									Path.GetExtension(txtPctPictureFile.Text).ToLower()==".gif";

			chkPctAnimate.Enabled	= bEnabled;
		}

		private static bool HasExpression(string sText)
		{
			// Requires more than two characters: the U+00A7 character, then '('. Example: "§(x)"
			// returns true, while "§(" alone returns false.
			return sText!=null && sText.Length>2 && sText[0]=='\u00A7' && sText[1]=='(';
		}

		/// <summary>
		/// Stores the feature, its owner file and its field table, then fills the field lists. Six
		/// lists start with a value entry, and nine lists get every field whose IsNormalType is
		/// true.
		/// </summary>
		internal void Initialize(cMapFeature oFeature, cGisFile oOwnerFile, bool bCanChangeSymbolType)
		{
			m_oFeature					= oFeature;
			m_oOwnerFile				= oOwnerFile;
			m_oFtFields					= oFeature.GetTableDef(oOwnerFile);
			m_bCanChangeSymbolType		= bCanChangeSymbolType;

			if (m_oFtFields!=null)
			{
				int			i;
				int			iCount		= m_oFtFields.Count;

				lstTextField.BeginUpdate();
				lstHeightField.BeginUpdate();
				lstRotationField.BeginUpdate();
				lstJustificField.BeginUpdate();
				lstZprjField.BeginUpdate();
				lstZoffField.BeginUpdate();

				lstHeightField.Items.Clear();
				lstRotationField.Items.Clear();
				lstJustificField.Items.Clear();
				lstZprjField.Items.Clear();
				lstZoffField.Items.Clear();
				lstPctFields.Items.Clear();
				lstTexFields.Items.Clear();
				lstGrhSzFields.Items.Clear();

				cFieldDef	oFd;
				// Only six of the lists get this leading value entry; the picture, texture and
				// size lists begin with the first normal field.
				string		sValueDesc	= ResourceHelper.GetString("MapSymbol.Description_VAL");

				lstZprjField.Items.Add(sValueDesc);
				lstZoffField.Items.Add(sValueDesc);
				lstTextField.Items.Add(sValueDesc);
				lstHeightField.Items.Add(sValueDesc);
				lstRotationField.Items.Add(sValueDesc);
				lstJustificField.Items.Add(sValueDesc);

				for (i=0; i<iCount; i++)
				{
					oFd = m_oFtFields[i];
					if (oFd.IsNormalType())
					{
						lstTextField.Items.Add(oFd.Name);
						lstHeightField.Items.Add(oFd.Name);
						lstRotationField.Items.Add(oFd.Name);
						lstJustificField.Items.Add(oFd.Name);
						lstZprjField.Items.Add(oFd.Name);
						lstZoffField.Items.Add(oFd.Name);
						lstPctFields.Items.Add(oFd.Name);
						lstTexFields.Items.Add(oFd.Name);
						lstGrhSzFields.Items.Add(oFd.Name);
					}
				}

				lstTextField.EndUpdate();
				lstHeightField.EndUpdate();
				lstRotationField.EndUpdate();
				lstJustificField.EndUpdate();
				lstZprjField.EndUpdate();
				lstZoffField.EndUpdate();
				lstPctFields.EndUpdate();
				lstTexFields.EndUpdate();
				lstGrhSzFields.EndUpdate();

				// With at least one field, every list selects index 0. That is the value entry in
				// the six lists that have it, and the first normal field in the others.
				if (iCount>0)
				{
					lstPctFields.SelectedIndex		= 0;
					lstTexFields.SelectedIndex		= 0;
					lstPctExtensions.SelectedIndex	= 0;
					lstTexExtensions.SelectedIndex	= 0;
					lstGrhSzFields.SelectedIndex	= 0;
					lstTextField.SelectedIndex		= 0;
					lstHeightField.SelectedIndex	= 0;
					lstRotationField.SelectedIndex	= 0;
					lstJustificField.SelectedIndex	= 0;
					lstZprjField.SelectedIndex		= 0;
					lstZoffField.SelectedIndex		= 0;
				}
			}
		}

		internal void ReleaseSymbol()
		{
			// Once both references are dropped, IsDirty returns false, Initialize and UpdateData
			// return at once, and RefObject returns null.
			m_oRefObject = null;
			m_oTmpObject = null;
		}
	}
	#endregion

}
