/*
 * Runs a console conversion between CAD/GIS file formats through the geometry engine. Main first
 * probes the engine, then takes its arguments from a setup dialog (cArgsFormDlg) or from the raw
 * command line. It reads the modifier options, optionally loads a formatter plug-in and an ECF
 * catalog, and expands the input patterns through ExpandSourceNames. Each input is opened as a
 * cGisFile, and its elements are filtered, formatted, translated and handed to one
 * cFamilyGroupFile writer that owns the output family files. In OneToOne mode each input's family
 * files are saved once that input is done; the writer itself is saved and closed after all inputs,
 * and an exception ends the run with a message box and the counters reached.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using LORVETEC.Data;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.Utilities
{
/// <summary>
/// Holds only static members: the Main entry point and the input-name expansion it uses.
/// </summary>
internal class cGisConverter
{
	//************************************************************************
	/// <summary>
	/// Punto de entrada
	/// </summary>
	//************************************************************************
	[STAThread]
	static void Main(string[] args)
	{
		Application.EnableVisualStyles();

		//** 1: Inicializar el Engine-MicroStation
		try {
			// Creating and discarding one cElement acts as a probe: if the engine cannot be
			// initialized, the error is shown and the program exits before any argument is read.
			LORVETEC.Graphics.GeomEngine.cElement oElem = new LORVETEC.Graphics.GeomEngine.cElement();
			oElem = null;
		}
		catch (Exception e) {
			MessageBox.Show(e.Message, @"ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
			return;
		}

		//** 2: Especificar los argumentos de la linea de comandos
		string[] slcargs = Environment.GetCommandLineArgs();
		bool bShowDialog = ApplicationHelper.GetCommandLineArgument(slcargs, @"ShowDialog");

		string cmdSetup = null, arg = null;
		// cmdSetup receives the helper's result for the three setup-file keys; a positional setup
		// file checked next takes its place.
		ApplicationHelper.GetCommandLineArgument(slcargs, new string[]{ @"GpcFileName", @"CnvFileName", @"XmlFileName" }, out cmdSetup);
		// A first argument naming an existing .cvgis or .xml file, with the extension compared in
		// lower case, becomes the setup file.
		if (slcargs != null && slcargs.GetLength(0) > 1 && slcargs[1].Length > 0 && File.Exists(slcargs[1]) && (Path.GetExtension(slcargs[1]).ToLower() == @".cvgis" || Path.GetExtension(slcargs[1]).ToLower() == @".xml")) {
			bShowDialog = true;
			cmdSetup = slcargs[1];
		}
		else {
			bShowDialog = true;
		}

		int iTotalByInput = 0, iTotalByOutput = 0, iTotalFiles = 0, iTotalFilesOut = 0;
		Hashtable oUserParameters = null;
		ResourceHelper.InitResourceHelper(@"LORVETEC.Graphics.Utilities");
		try {
			// Header		
			Console.WriteLine("\n\n\nConversor de formatos CAD/GIS con TcEngine en proceso...");
			Console.WriteLine("Copyright Example Mapping Ltd. - <info@company.example>\n");

			// Mostrar diálogo
			if ((slcargs != null && slcargs.GetLength(0) <= 1) || (cmdSetup != null && File.Exists(cmdSetup))) {
				// The dialog path is taken when only the program name was given or when a setup
				// file exists.
				cArgsFormDlg oDlg = new cArgsFormDlg(cmdSetup);
				oDlg.TopMost = true;

				// The dialog is shown modally when asked for or when its loaded setup cannot be
				// processed as is; any result other than OK ends the run without converting.
				if (bShowDialog || !oDlg.CanProcess()) {
					if (oDlg.ShowDialog() != DialogResult.OK) {
						return;
					}
				}
				// From here on, the dialog's argument array and user parameters replace the
				// command line, so later option lookups read the dialog's values.
				slcargs = oDlg.GetCommandArgs();
				oUserParameters = oDlg.UserParameters;
			}
			else {
				// GetCommandLineArgs() holds the program itself first: the job's arguments are args.
				slcargs = args;
			}

			// Verificar  argumentos
			if (slcargs.GetLength(0) < 2) {
				// Positional arguments are the input pattern first and the output path second;
				// with fewer than two, usage is printed and nothing is converted.
				Console.WriteLine("\nEs necesario especificar un path de ficheros de entrada y otro de salida.");
				Console.WriteLine("\nOpcionalmente se puede especificar un conjunto de parámetros modificadores:");
				Console.WriteLine("   OuputType.     Tipo de conversión en la salida. 0=OneToOne, 1=AllToOne, 2=AllToEcf, Por defecto 0.");
				Console.WriteLine("   DoRecursive.   Considerar subcarpetas. Por defecto Falso.");
				Console.WriteLine("   Force2D.       Forzar la salida a 2D. Por defecto Falso.");
				Console.WriteLine("   Force3D.       Forzar la salida a 3D.");
				Console.WriteLine("   Offset.        Desplazamiento de las coordenadas.");
				Console.WriteLine("   EcfSourceName. Nombre de fichero catálogo ECF.");
				Console.WriteLine("   SeedFile\t\t Nombre de fichero semilla, para grabar DGN.");
				Console.WriteLine("   Origin.        Nuevo punto Origen (XYZ), para grabar DGN-BIN-MDT.");
				Console.WriteLine("   Precision.     Precisión de coordenadas UTMtoUOR, para grabar DGN-BIN.");
				Console.WriteLine("   GisFormatter.  Componente DLL que implementa un IGisFileFormatter que modifica los elementos de salida.\n");
				Console.WriteLine("\nEjemplo: D:/datos/*.shp  D:/out/*.dgn EcfSourceName=C:/miCatalogo.ecf Force2D=1");
				Console.WriteLine("\nEjemplo: D:/datos/miFichero.shp|D:/test.dgn  D:/out/salida.bin Origin=0,4000.0,0\n");
				return;
			}

			//** 3: Cargar los argumentos de la linea de comandos
			string strInput = slcargs[0];
			string strOut = slcargs[1];

			string strEcfSource = null;
			LORVETEC.Graphics.GeomEngine.tPoint3D pOrigin = LORVETEC.Graphics.GeomEngine.tPoint3D.Empty;

			bool bForce2D = false, bIgnoreComplexFields = false, bIgnoreNullPoints = false;
			bool bDoRecursive = false;

			// Options are read from the same array as the positional pair. Force3D is read after
			// Force2D and so wins: Force2D=1 Force3D=1 gives bForce2D = (1 <= 0) = false.
			if (ApplicationHelper.GetCommandLineArgument(slcargs, @"Force2D", out arg))
				bForce2D = (ClassHelper.ToInt32(arg) > 0);
			if (ApplicationHelper.GetCommandLineArgument(slcargs, @"Force3D", out arg))
				bForce2D = (ClassHelper.ToInt32(arg) <= 0);
			if (ApplicationHelper.GetCommandLineArgument(slcargs, @"IgnoreCmpxFields", out arg))
				bIgnoreComplexFields = (ClassHelper.ToInt32(arg) != 0);
			if (ApplicationHelper.GetCommandLineArgument(slcargs, @"IgnoreNullPoints", out arg))
				bIgnoreNullPoints = (ClassHelper.ToInt32(arg) != 0);

			if (ApplicationHelper.GetCommandLineArgument(slcargs, @"DoRecursive", out arg))
				bDoRecursive = (System.Convert.ToInt32(arg) != 0);

			if (ApplicationHelper.GetCommandLineArgument(slcargs, @"EcfSourceName", out arg)) {
				strEcfSource = arg;
			}
			if (ApplicationHelper.GetCommandLineArgument(slcargs, @"Offset", out arg)) {
				// Offset becomes a displacement applied to every saved element; Origin is a
				// separate value handed to the writer through oUserParameters.
				pOrigin = new tPoint3D(arg);
			}

			// Custom Tools

			IGisFileFormatter oGisFormatter = null;
			// The plug-in assembly is loaded from the given path, and the first exported type
			// deriving from IGisFileFormatter is created with its parameterless constructor; if
			// none matches, no formatter is used. Load or creation errors are rethrown to the
			// outer handler.
			if (ApplicationHelper.GetCommandLineArgument(slcargs, @"GisFormatter", out arg)) {
				try {
					Assembly oTemp = Assembly.LoadFile(arg);
					System.Type[] types = oTemp.GetExportedTypes();
					foreach (System.Type t in types) {
						if (ClassHelper.IsDerivedOfType(t, typeof(IGisFileFormatter))) {
							oGisFormatter = Activator.CreateInstance(t) as IGisFileFormatter;
							break;
						}
					}
				}
				catch (Exception e) {
					string sMsg = e.Message;
					throw;
				}
			}


			// Codes outside the OneToOne..AllToEcf range are ignored, and the default OneToOne
			// stays.
			eOutputTypes iOutputType = eOutputTypes.OneToOne;
			if (ApplicationHelper.GetCommandLineArgument(slcargs, @"OutputType", out arg)) {
				int iCode = ClassHelper.ToInt32(arg);
				if (iCode >= (int)eOutputTypes.OneToOne && iCode <= (int)eOutputTypes.AllToEcf) {
					iOutputType = (eOutputTypes)iCode;
				}
			}

			// Parameters collected by the dialog take precedence; only without them are SeedFile,
			// Origin and Precision copied from the arguments.
			if (oUserParameters == null) {
				oUserParameters = new Hashtable();
				if (ApplicationHelper.GetCommandLineArgument(slcargs, @"SeedFile", out arg)) {
					oUserParameters.Add(@"SeedFile", arg);
				}
				if (ApplicationHelper.GetCommandLineArgument(slcargs, @"Origin", out arg)) {
					oUserParameters.Add(@"Origin", arg);
				}
				if (ApplicationHelper.GetCommandLineArgument(slcargs, @"Precision", out arg)) {
					oUserParameters.Add(@"Precision", arg);
				}
			}
			// An empty table is turned into null, so the writer receives null rather than an empty
			// set.
			if (oUserParameters.Count == 0) {
				oUserParameters = null;
			}

			cEcfConfiguration ecf = null;
			// The ECF catalog is loaded only when a non-empty name was given; otherwise a prompt
			// notes that it is not read.
			if (strEcfSource != null && strEcfSource.Length > 0) {
				Console.WriteLine(string.Format(ResourceHelper.GetString(@"Application.PromptIniReadingECF"), strEcfSource));
				ecf = new cEcfConfiguration(strEcfSource);
				Console.WriteLine(ResourceHelper.GetString(@"Application.PromptEndReadingECF"));
			}
			else {
				Console.WriteLine(ResourceHelper.GetString(@"Application.PromptNonReadingECF"));
			}


			//** 5: Calcular nombres de fichero de entrada
			ArrayList oInFileList = new ArrayList();
			string[] sources = strInput.Split('+');
			if (sources != null) {
				foreach (string sFilename in sources) {
					ExpandSourceNames(sFilename, bDoRecursive, ref oInFileList);
				}
			}
			else {
				ExpandSourceNames(strInput, bDoRecursive, ref oInFileList);
			}
			string[] sFiles2Build = (string[])oInFileList.ToArray(typeof(string));
			int iTotalFiles2Build = sFiles2Build.GetLength(0);
			// With no valid input file there is nothing to do, so a message is printed and the
			// program returns.
			if (iTotalFiles2Build == 0) {
				Console.WriteLine(ResourceHelper.GetString(@"Application.PromptNullSource"));
				return;
			}

			//** 6: Compactación opcional 
			eShapeFileType shapeType = cFamilyGroupFile.CalculateOutputShape(strOut);
			cFieldsDef[] tTableDef = null;

			// In AllToOne mode every input is opened once beforehand so PopulateTableDef can fill
			// the four-entry tTableDef from all of them; the writer is then created with that
			// table definition before any element is written.
			if (iOutputType == eOutputTypes.AllToOne) {
				Console.WriteLine(ResourceHelper.GetString(@"Application.PromptCompacting"));
				tTableDef = new cFieldsDef[4];

				int n = 0;
				foreach (string strFile in sFiles2Build) {
					cGisFile oDataSource = new cGisFile();
					oDataSource.Open(strFile, true);

					Console.Write(string.Format(@"   {0}. {1}", ++n, oDataSource.Recordset.GetTableName()));
					cFamilyGroupFile.PopulateTableDef(oGisFormatter, oDataSource, null, shapeType, bIgnoreComplexFields, tTableDef);

					oDataSource.Close();
					oDataSource.Dispose();
					oDataSource = null;
				}
			}

			//*******************************************************************
			// ***  BUCLE PRINCIPAL EXTREMO
			//*******************************************************************
			cFamilyGroupFile out_fd = new cFamilyGroupFile(strOut, iOutputType, shapeType, tTableDef, bForce2D, bIgnoreComplexFields, oGisFormatter, ecf, oUserParameters);

			// For the current input file, collects each distinct family file the writer reported
			// for a saved element; the family object is both key and value, so repeats are stored
			// once.
			Hashtable oFiles2Finalize = new Hashtable();
			foreach (string strInputFile in sFiles2Build) {
				//** Iniciar lectura y escritura del fichero actual
				cGisFile in_fd = new cGisFile();
				in_fd.Open(strInputFile, true);
				++iTotalByInput;

				Console.WriteLine(string.Format(ResourceHelper.GetString(@"Application.PromptReading"), in_fd.SourceName, in_fd.Recordset.GetRecordCount()));

				//** Recorrer los elementos
				cFeatureCursor ec = in_fd.FeatureCursor;
				cFamilyFile family = null;
				cElement e = null;
				int nItem = 0, nFinal = ec.NumElements, nCount = 10;
				for (; nItem < nFinal; nItem++) {
					e = ec.GetElement(nItem);
					// Elements lacking properties or points are skipped without being counted or
					// saved.
					if (e.pProperties != null && e.Geometry.pPoints != null) {
						// filtrar linestring nulas
						if (bIgnoreNullPoints) {
							// With IgnoreNullPoints, one empty point anywhere in the geometry
							// drops the whole element.
							bool bIsNull = false;
							for (int i = 0; i < e.Geometry.NumPoints; i++) {
								if (e.Geometry.pPoints[i].IsEmpty()) {
									bIsNull = true;
									break;
								}
							}
							if (bIsNull)
								continue;
						}

						// ajustar origen 
						if (oGisFormatter != null) {
							// The formatter may return a different element, which replaces e for
							// the translation and save that follow.
							e = oGisFormatter.MakeMyFormat(e, in_fd);
						}
						if (!pOrigin.IsEmpty()) {
							e.Translate(pOrigin);
						}

						++iTotalByOutput;
						// SaveElement reports through family the output file the element went to;
						// a true return counts toward iTotalFilesOut.
						if (out_fd.SaveElement(e, in_fd, out family)) {
							++iTotalFilesOut;
						}

						if (family != null) {
							if (!oFiles2Finalize.ContainsKey(family)) {
								oFiles2Finalize.Add(family, family);
							}
							family = null;
						}
						// The check nFinal > 20 keeps nFinal / 20 at least 1, so the modulo cannot
						// divide by zero. With nFinal = 100 a dot is printed at every 5th item; a
						// percentage is printed where nItem is a multiple of nFinal / 10 but not
						// of nFinal / 20.
						if (nItem > 0 && nFinal > 20) {
							if (nItem % (nFinal / 20) == 0) {
								Console.Write(@".");
								GC.Collect();	// Force release MicroStation-DLL resources
								GC.WaitForPendingFinalizers();
							}
							else if (nItem % (nFinal / 10) == 0) {
								Console.Write(string.Format(@"{0}%", nCount)); nCount += 10;
								GC.Collect();	// Force release MicroStation-DLL resources
								GC.WaitForPendingFinalizers();
							}
						}
						// Each processed element is released by index once it has been saved.
						ec.ReleaseElement(nItem);
					}
				}
				// The count printed is the number of inputs still to read.
				Console.WriteLine(string.Format(ResourceHelper.GetString(@"Application.PromptReaded"), sFiles2Build.GetLength(0) - iTotalByInput));

				//** Finalizar fichero de salida
				if (oFiles2Finalize.Count > 0) {
					// In OneToOne mode the family files this input touched are saved and closed
					// now and removed from out_fd by key; in the other modes they stay open for
					// later inputs.
					if (iOutputType == eOutputTypes.OneToOne) {
						foreach (cFamilyFile codigo in oFiles2Finalize.Values) {
							codigo.SaveAndClose();
							out_fd.Remove(codigo.KeyFile);
						}
					}
					oFiles2Finalize.Clear();
				}

				//** Terminar lectura de datos de la fuente, y comprobar otra.
				in_fd.Close();
				in_fd.Dispose();
				in_fd = null;

				GC.Collect();	// Force release MicroStation-DLL resources
				GC.WaitForPendingFinalizers();
			}
			//*******************************************************************
			// ***  fin bucle principal
			//*******************************************************************

			//** Calcular número total de ficheros de salida
			foreach (cFamilyFile codigo in out_fd.Values) {
				// NumFiles is summed over the family files out_fd still holds.
				iTotalFiles += codigo.NumFiles;
			}

			//** Terminar de construir fichero TL3X Anexo
			Console.WriteLine(ResourceHelper.GetString(@"Application.PromptSavingTL3X"));
			// Saving the writer closes the remaining output after the count above has been taken.
			out_fd.SaveAndClose();
			out_fd = null;

			GC.Collect();	// Force release MicroStation-DLL resources
			GC.WaitForPendingFinalizers();

			Console.WriteLine(string.Format(ResourceHelper.GetString(@"Application.PromptOkFinalized"), iTotalByInput, iTotalByOutput, iTotalFiles, iTotalFilesOut));

		}
		catch (Exception e) {
			// Any failure after the probe stops the whole run; the counters show how far it got.
			MessageBox.Show(e.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			Console.WriteLine(string.Format(ResourceHelper.GetString(@"Application.PromptErFinalized"), iTotalByInput, iTotalByOutput, iTotalFiles, iTotalFilesOut));
		}
	}

	//*************************************************************************
	// Expande los nombres de fichero de entrada válidos para el Engine
	//*************************************************************************
	private static void ExpandSourceNames(string sSourceName, bool bDoRecursive, ref ArrayList oRsltList)
	{
		// A name whose extension is ".*" or a recognized source kind is treated as a pattern
		// expanded by FileHelper, recursively when asked, and each match is kept only if its type
		// is valid. Any other name is kept if it is valid itself; invalid names are dropped
		// silently, and duplicates are not removed.
		string ext = Path.GetExtension(sSourceName);
		if (Path.HasExtension(sSourceName) && (ext == @".*" || IGisRecordset.IsKindOfSourceFile(sSourceName))) {
			string[] sFiles = FileHelper.GetFileNames(sSourceName, bDoRecursive);
			if (sFiles != null) {
				foreach (string sFilename in sFiles) {
					if (IGisRecordset.TypeOfSourceValid(sFilename))
						oRsltList.Add(sFilename);
				}
			}
		}
		else if (IGisRecordset.TypeOfSourceValid(sSourceName)) {
			oRsltList.Add(sSourceName);
		}
	}
};

}	// namespace LORVETEC.Graphics.Utilities
