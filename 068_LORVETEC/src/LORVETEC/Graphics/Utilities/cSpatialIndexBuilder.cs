/*
 * Walks a single file or a folder of GIS files and, for each one, rebuilds and saves its quad-tree
 * spatial index. It can also fill a record-number field, build alphanumeric indexes on the DBF
 * through an external VFP run, and write every element's extent into an IXMDB database. When a
 * UserCommand argument is given, it instead applies that command to every element and saves a copy
 * of the file. Main reads the options, from the command line or from a dialog when there are none,
 * and then calls SaveQuadTree and SaveIxMdbFile, or ProcessUserCommand, for each file.
 * SaveQuadTree closes the GIS file before it calls BuildIndexesFile, and it passes along a copy of
 * the field definitions taken while the file was still open.
 */
using System;
using System.IO;
using System.Text;
using System.Data ;
using System.Data.OleDb;
using System.Collections;
using System.Diagnostics;

using LORVETEC.Data;
using LORVETEC.Controls;

using LORVETEC.Graphics;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.Utilities
{
	#region class _cStatistics

	/// <summary>
	/// Accumulator filled by TraceStatisticsQuadTree while the quad tree is traversed; one instance
	/// is shared by all the quads of one file.
	/// </summary>
	internal class _cStatistics
	{
		/// <summary>
		/// Counts every quad visited, empty ones included.
		/// </summary>
		public int			QuadCount;
		/// <summary>
		/// Sum of the element references over all quads, so an element referenced by two quads
		/// counts twice.
		/// </summary>
		public int			NumElements;
		public int			MaxElements;
		public int			MinElements;
		/// <summary>
		/// Average references per quad, NumElements / QuadCount. It is recomputed only when a
		/// non-empty quad is visited.
		/// </summary>
		public float		MidElements;
		public int[]		pElmsIsUsed;

		public _cStatistics ( int iNumElements )
		{
			QuadCount   = 0;
			NumElements = 0;
			// Sentinel starting values, so the first non-empty quad replaces both Min and Max. If
			// no quad holds any element, these values are what gets printed.
			MinElements = 2000000000;
			MaxElements = -2000000000;
			MidElements = 0;

			// One int slot per element; null when the count is zero or negative.
			pElmsIsUsed = ( iNumElements > 0 ) ? new int [ iNumElements ] : null;
		}
	}

	#endregion

	internal class cSpatialIndexBuilder
	{
		#region PublicMethods

		/// <summary>
		/// Runs the main thread as a single-threaded apartment, which the Windows Forms dialogs and
		/// message boxes shown here expect.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			#region Preparacion de valores, control de inicio

			// Taken before the license check and the dialog, so the elapsed time printed at the
			// end includes time spent in the dialog.
			System.DateTime Start = System.DateTime.Now ;

			System.Windows.Forms.Application.EnableVisualStyles() ;
			ResourceHelper.InitResourceHelper("LORVETEC.Graphics.Utilities");

			//Validar la licencia del programa.
			try
			{
				// Any exception from this constructor is shown in a message box and ends the
				// program before any file is touched.
				cElement Element = new cElement();
			}
			catch ( Exception Exc )
			{
				System.Windows.Forms.MessageBox.Show(Exc.Message, "ERROR", 
					        System.Windows.Forms.MessageBoxButtons.OK, 
					        System.Windows.Forms.MessageBoxIcon.Hand);
				return;
			}

			//Esta instruccion es para "pulgosos" que no usan la linea de comandos de la "MsDos".
			if(args.GetLength(0) < 1)
			{
				// Used only when nothing was passed on the command line; cancelling the dialog
				// ends the program.
				cArgsFormDlg dlg = new cArgsFormDlg();
				if(dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
					return;

				args = dlg.GetCommandArgs();
			}

			Console.WriteLine("\n\n\nGenerador de Indices espaciales 3D en proceso...");
			Console.WriteLine("Copyright Ejemplo Cartografia, S.A. - <soporte@ejemplo.example>\n");
			// Checked again because the dialog may return an empty argument array; in that case
			// the usage text is printed and nothing is processed.
			if(args.GetLength(0) < 1)
			{
				Console.WriteLine("\nEs necesario especificar un path de ficheros gráficos.");
				Console.WriteLine("\nOpcionalmente se puede especificar un conjunto de parámetros modificadores:");
				Console.WriteLine("   TreeDepth.   Profundidad del árbol de Quads. Por defecto 10.");
				Console.WriteLine("   DoRecursive. Considerar subcarpetas. Por defecto False.");
				Console.WriteLine("   IxMdbPath.   Nombre de BD de tipo IXMDB a generar.");
				Console.WriteLine("   IxMdbField.  Campo relacionador en la IXMDB a generar. Por defecto 'mslink'.");
				Console.WriteLine("   IxMdbTable.  Tabla en la IXMDB a generar. Por defecto el Título del Feature.");
				Console.WriteLine("   DeleteINDEX. Eliminar campo 'index' del DBF por compatibilidad con Oracle.");
				Console.WriteLine("   CreateINDEX. Añadir/Actualizar campo ID de registro del DBF, llamado irecord.");
				Console.WriteLine("   CreateIXREC. Añadir/Actualizar campo ID de registro del DBF, llamado como se especifica.");
				Console.WriteLine("   CreateIXDBF. Generar SI/NO índices alfanuméricos del DBF. Por defecto 1.");
				Console.WriteLine("   CreateIXFTE. Añadir al fichero 'tl3x' la correspondencia Elemento <-> Feature. Por defecto 0.");

				Console.WriteLine("\nEjemplo: D:/datos/EntidadE.shp TreeDepth=10 IxMdbPath=C:/MyDB.ixmdb IxMdbField=mslink IxMdbTable=TName CreateIXDBF=1 CreateIXFTE=1 CreateINDEX=0\n");
				Console.WriteLine("\nEjemplo: D:/datos/EntidadE.shp TreeDepth=10 IxMdbPath=C:/MyDB.ixmdb IxMdbField=mslink IxMdbTable=TName CreateIXDBF=1 CreateIXFTE=1 CreateIXREC=irecord DeleteINDEX=1\n");
				return;
			}

			// The first argument is the path to process. The options that follow use the
			// Name=Value form shown in the usage examples, such as TreeDepth=10.
			string	sSourceAux	= args[0];		//Path de Directorio o fichero a procesar y guardar.
			string	sFindLike	= null;			//Parámetros modificadores.
			int		iTreeDepth	= 10;
			bool	bDoRecursive= false;
			bool	bDeleteOLD	= false;
			bool	bCreateVFP	= true;
			bool	bCreateFTE	= false;
			string	sIrecord	= string.Empty;
			string	sIxMdbPath	= string.Empty;
			string	sIxMdbTable	= string.Empty;
			string	sIxMdbField	= "mslink";
			string	sUserComm	= string.Empty;

			// The absolute value is taken, so TreeDepth=-8 becomes 8. A depth of 0 makes
			// SaveQuadTree skip the tree and only build the DBF indexes.
			if(ApplicationHelper.GetCommandLineArgument(args, "TreeDepth",		out sFindLike))
				iTreeDepth	= Math.Abs(ClassHelper.ToInt32(sFindLike));
			// Accepts "true" or "false" in any case, or an integer where any non-zero value means
			// true. Any other text makes Convert.ToInt32 throw here, before the processing try
			// block is reached.
			if(ApplicationHelper.GetCommandLineArgument(args, "DoRecursive",	out sFindLike))
				bDoRecursive= (string.Compare(sFindLike, "true", true) == 0 || (string.Compare(sFindLike, "false", true) != 0 && Convert.ToInt32(sFindLike) != 0));
			if(ApplicationHelper.GetCommandLineArgument(args, "DeleteINDEX",	out sFindLike))
				bDeleteOLD	= (Convert.ToInt32(sFindLike) != 0);
			if(ApplicationHelper.GetCommandLineArgument(args, "CreateIXDBF",	out sFindLike))
				bCreateVFP	= (Convert.ToInt32(sFindLike) != 0);
			if(ApplicationHelper.GetCommandLineArgument(args, "CreateIXFTE",	out sFindLike))
				bCreateFTE	= (Convert.ToInt32(sFindLike) != 0);
			// Any value other than the literal "0" selects the field name "irecord". CreateIXREC
			// is read afterwards and overrides that name, so CreateINDEX=1 CreateIXREC=recid gives
			// "recid".
			if(ApplicationHelper.GetCommandLineArgument(args, "CreateINDEX",	out sFindLike) && sFindLike != "0")
				sIrecord    = "irecord";
			if(ApplicationHelper.GetCommandLineArgument(args, "CreateIXREC",	out sFindLike))
				sIrecord	= sFindLike;
			if(ApplicationHelper.GetCommandLineArgument(args, "IxMdbPath",		out sFindLike))
				sIxMdbPath	= sFindLike;
			if(ApplicationHelper.GetCommandLineArgument(args, "IxMdbTable",		out sFindLike))
				sIxMdbTable	= sFindLike;
			if(ApplicationHelper.GetCommandLineArgument(args, "IxMdbField",		out sFindLike))
				sIxMdbField	= sFindLike;
			// A non-empty user command switches every file to ProcessUserCommand, and the index
			// options are then ignored.
			if(ApplicationHelper.GetCommandLineArgument(args, "UserCommand",	out sFindLike))
				sUserComm	= sFindLike;
			#endregion

			Console.WriteLine(string.Format("Generando ficheros 'tl3x' de '{0}' ", sSourceAux));
			Console.WriteLine(string.Format("TreeDepth={0} ...\n", iTreeDepth));
			int		iCount	= 0;

			//Chequear el Path del fichero a procesar. Procesa todo el directorio encontrado y subdirectorios.
			try
			{
				// The loop below runs inside this try, so an exception that escapes here, for
				// example while listing files, stops the remaining files. The elapsed time is
				// still printed.
				string[]	sSources  = FileHelper.GetFileNames(sSourceAux, bDoRecursive);
				string		sSource;
				string		sExtFile;

				for (int iFile = 0; iFile < sSources.GetLength(0) ; iFile++)
				{
					sSource		= sSources[iFile];
					// Companion and index files, including the .tl3x files this tool writes, are
					// skipped by extension, case-insensitively, so only the main geometry files
					// reach the processing calls.
					sExtFile	= Path.GetExtension(sSource);

					//No son ficheros GIS de AutoCAD o ArcView...
					if(string.Compare(sExtFile, ".dll",  true) == 0 ||
					   string.Compare(sExtFile, ".shx",  true) == 0 ||
					   string.Compare(sExtFile, ".sbn",  true) == 0 ||
					   string.Compare(sExtFile, ".sbx",  true) == 0 ||
					   string.Compare(sExtFile, ".dbf",  true) == 0 ||
					   string.Compare(sExtFile, ".tl3x", true) == 0) continue;

					// The counter advances only for files that are actually processed.
					Console.WriteLine(string.Format(" - Fichero ({0}) -> {1}", ++iCount, sSource));

					if(sUserComm == string.Empty)
					{
						// Record-number updating is turned on only when a field name was chosen.
						// The IXMDB export runs after the quad tree, and only when IxMdbPath was
						// given.
						SaveQuadTree(sSource, iTreeDepth, bCreateFTE, bCreateVFP, bDeleteOLD, (sIrecord.Length > 0), sIrecord);

						if(sIxMdbPath != string.Empty)
							SaveIxMdbFile(sSource, sIxMdbPath, sIxMdbTable, sIxMdbField);
					}
					else
						ProcessUserCommand(sSource, sUserComm);

				}//End For

			}//End Try
			catch(Exception xe)
			{
				Console.WriteLine("ERROR PROCESO:\n" + xe.ToString());
			}
			#region Finalizar Proceso

			System.DateTime End = System.DateTime.Now ;
			// Hours excludes whole days, so a 90-minute run prints 1 hour and 30 minutes.
			TimeSpan Interval = new TimeSpan(End.Ticks - Start.Ticks) ;
			Console.WriteLine(string.Format("Tiempo proceso {0} horas, {1} minutos, {2} segundos, {3} milisegundos", 
				Interval.Hours, Interval.Minutes, Interval.Seconds, Interval.Milliseconds));

			#endregion
		}
		#endregion

		#region PrivateMethods

		/// <summary>
		/// Opens the GIS file, replaces its quad tree, prints statistics, closes the file and then
		/// builds the DBF indexes. Exceptions raised inside are printed and not rethrown, so Main
		/// moves on to the next file.
		/// </summary>
		static void SaveQuadTree(string sSourceName, int iTreeDepth, 
		                         bool bCreateArrayIXF, bool bCreateIndexVFP, bool bDeleteIndexOLD, bool bUpdateIrecord, string sIrecordName)
		{
			cGisFile GisFile = new cGisFile();
			
			try
			{
				GisFile.Open(sSourceName, true, false);
				Console.WriteLine("\tArchivo abierto");

				// With a depth of 0 the quad tree is left untouched, and only the DBF index step
				// below runs.
				if(iTreeDepth > 0)
				{
					// Removes the existing tree of this source before a new one is built from the
					// recordset's full extent.
					cGisFile.DeleteQuadTree(sSourceName);
					Console.WriteLine("\tQuadTree inicializado");

					int maxElmIndex, maxElmPtCount, maxElmPtPartCount;
					Console.Write("\t");
					// The out values identify the element with the most points, which is reported
					// after the statistics.
					GisFile.FeatureCursor.BuildQuadTree(GisFile.Recordset.GetExtent(), iTreeDepth, bCreateArrayIXF, out maxElmIndex, out maxElmPtCount, out maxElmPtPartCount);
					Console.WriteLine(" QuadTree construido");

					GisFile.SaveQuadTree();
					Console.WriteLine("\tQuadTree guardado");

					_cStatistics	pStatistics = new _cStatistics(GisFile.FeatureCursor.NumElements);						
					// Traverses the quads and calls TraceStatisticsQuadTree for each one;
					// pStatistics arrives there as pParams[0].
					GisFile.FeatureCursor.Operation(new cQuad.ApplyDelegateQuad(TraceStatisticsQuadTree), false, false, pStatistics);
					Console.WriteLine(string.Format("\tInforme resumen árbol: numEL={0} minEL={1}, maxEL={2} midEL={3}\n",
						pStatistics.NumElements, pStatistics.MinElements, pStatistics.MaxElements, pStatistics.MidElements));

					Console.WriteLine(string.Format("\tEntidad geométrica mayor: indexEL={0} NumPoints={1} NumParts={2}\n",
						maxElmIndex, maxElmPtCount, maxElmPtPartCount));

					// The sum of per-quad references differs from the element count when some
					// elements sit in several quads or in none, and the two figures are then
					// printed side by side.
					if(pStatistics.NumElements != GisFile.FeatureCursor.NumElements)
						Console.WriteLine("\tNº de entradas en Quads: QuadElements={0} NumElements={1}\n",
							pStatistics.NumElements, GisFile.FeatureCursor.NumElements);
				}

				// The field definitions are copied before the file is closed, because
				// BuildIndexesFile opens the DBF on its own and receives only this copy.
				cFieldsDef pFieldsDef = new cFieldsDef(GisFile.Recordset.GetTableDef());
				GisFile.Close();
				GisFile.Dispose(); GisFile = null;

				//Generar ficheros índice alfanuméricos Fox-Pro
				BuildIndexesFile(sSourceName, pFieldsDef, bCreateIndexVFP, bDeleteIndexOLD, bUpdateIrecord, sIrecordName);

			}
			catch(Exception xe)
			{
				Console.WriteLine("ERROR PROCESO:\n" + xe.ToString());				
			}
		}

		/// <summary>
		/// Returns false only for sources that are not shapefiles or when the VFP executable is
		/// missing. Every other path returns true, including after an exception in the VFP step,
		/// which is printed and also shown in a message box.
		/// </summary>
		public static bool BuildIndexesFile(string sSourceName, cFieldsDef oTableDef, 
		                                    bool bCreateIndexVFP, bool bDeleteIndexOLD, bool bUpdateIrecord, string sIrecordName)
		{
			if(IGisRecordset.TypeOfSource(sSourceName) != eSourceTypes.ShapeFile) 
				return false;
			Console.WriteLine("\n\tRellenando índices alfanuméricos de DBF...");

			//Ejecutar ApendField en el VFP, tambien se permite en el DBase.
			if(bCreateIndexVFP || bUpdateIrecord)
			{
				//Crear nuevo campo en la tabla.
				cDbfFileIO Dbf = new cDbfFileIO();
				Dbf.Open(Path.ChangeExtension(sSourceName, ".dbf"), false);
				// A DBF with no code page set is given code page 1252.
				if(Dbf.CodePage <= 0) Dbf.CodePage = 1252;

				if(bCreateIndexVFP) 
				{
					// The CDX flag is cleared and the old .cdx file is deleted, so the VFP run
					// below creates its tags from scratch.
					Dbf.HasCDX = false;

					string sFileIndexs = Path.ChangeExtension(sSourceName, ".cdx");
					if(File.Exists(sFileIndexs)) File.Delete(sFileIndexs);
				}
				if(bUpdateIrecord)
				{
					// Index appears to return a one-based position, with 0 when the name is
					// absent. A field in third place therefore gives 2, and a missing field gives
					// -1.
					int index = oTableDef.Index(sIrecordName) -1;
					if(index < 0)
					{
						// The table definition is re-read after the new field is appended, so the
						// position lookup can find it.
						Dbf.AppendField(sIrecordName, ePropertyTypes.Integer, 11, 0);
						oTableDef = new cFieldsDef( Dbf.GetTableDef() );
						index = oTableDef.Index(sIrecordName) -1;
					}
					// Each record stores its own zero-based record number, so the first record
					// gets 0 and the tenth gets 9.
					for(int i = 0, n = Dbf.GetRecordCount(); i < n; i++)
					{
						Dbf.MoveTo(i);
						Dbf.EditRecord();
						Dbf.SetFieldValue(index, i);
						Dbf.SaveRecord();
					}
					// The old "index" field is removed only when record numbering was also
					// requested.
					if(bDeleteIndexOLD) Dbf.DeleteField("index");
				}
				Dbf.Close();
				Dbf.Dispose(); Dbf = null;
			}

			//...salida como fichero '.PRG' ejecutable desde el propio VFP.
			if(bCreateIndexVFP)
			{
				try
				{
					bool isThereIndex		= false;
					// The VFP executable is expected in a vfp subfolder next to this program's
					// executable.
					string sDirProgram		= Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location) + "\\vfp\\";
					string sFileProject		= sDirProgram + "vfp6.exe";
					if(!File.Exists(sFileProject)) return false;

					// A temporary script opens the DBF, adds one INDEX ON line per eligible field
					// and quits.
					string sTempFilePRG		= Path.ChangeExtension(FileHelper.GetTempFileName(), ".prg");
					TextWriter	sw			= new StreamWriter(sTempFilePRG, false, Encoding.ASCII);

					sw.WriteLine("* Cargar Fichero DBF en VFP.");
					sw.WriteLine(string.Format("USE \"{0}\"", Path.ChangeExtension(sSourceName, ".dbf")));

					sw.WriteLine("* Atributos indexables.");
					for(int ic = 0, nc  = oTableDef.Count; ic < nc; ic++)
					{
						cFieldDef fieldDef  = oTableDef[ic];
						// A field gets a tag only if it is an integer or string, is at most 30
						// wide, is not one of the excluded names and uses plain name characters.
						// The tag is named after the field.
						if(FieldIsIndexable(fieldDef) && fieldDef.Width <= 30 && FieldIsValidName(fieldDef))
						{
							sw.WriteLine(string.Format("INDEX ON {0} TAG {0}", fieldDef.Name));
							isThereIndex	= true;
						}
					}
					
					sw.WriteLine("* Salir de Aplicacion.");
					sw.WriteLine("QUIT");
					sw.Close();

					//Ejecutar el proyecto VFP.					
					if(isThereIndex)
					{
						// Started only when at least one tag was written. The call blocks until
						// VFP exits, so the index files exist before this method returns.
						Process process = new Process();
						process.StartInfo.WorkingDirectory	= FileHelper.NormalizeDirectory(sDirProgram);
						process.StartInfo.FileName			= FileHelper.NormalizeFileName(sFileProject);
						process.StartInfo.Arguments			= FileHelper.NormalizeFileName(sTempFilePRG);
						process.StartInfo.WindowStyle		= ProcessWindowStyle.Hidden;
						process.Start();
						process.WaitForExit();					
					}

					//Eliminar los ficheros innecesarios.
					try { File.Delete(sTempFilePRG); } catch {}
					try { File.Delete(Path.ChangeExtension(sTempFilePRG, ".fxp")); } catch {}
					try { File.Delete(sDirProgram + "foxuser.dbf"); } catch {}
					try { File.Delete(sDirProgram + "foxuser.fpt"); } catch {}

					return true;
				}
				catch(Exception xe)
				{
					string xs = xe.Message; 
					Console.WriteLine("ERROR: " + xs);
					System.Windows.Forms.MessageBox.Show(xs);
					return true;
				}
			}
			return true;
		}

		/// <summary>
		/// Lowercases the name, then rejects any character that is not a to z, an underscore or a
		/// digit. "Cod_1" passes, "año" fails on the ñ, and an empty name passes.
		/// </summary>
		public static bool FieldIsValidName(cFieldDef oField)
		{
			string	sFieldName	= oField.Name.ToLower();
			for(int i = 0; i < sFieldName.Length; i++)
			{
				char c = sFieldName[i];
				if( !( c >= 'a' && c <= 'z' || c == '_' || char.IsDigit(c) ) ) return false;
			}
			return true;
		}

		/// <summary>
		/// Only integer and string fields qualify. Names in the list below are rejected whatever
		/// their case.
		/// </summary>
		public static bool FieldIsIndexable(cFieldDef oField)
		{
			if(((oField.Type != ePropertyTypes.Integer) &&
				(oField.Type != ePropertyTypes.String)) ||
				(oField.Name.ToLower()	== "text")								||
				(oField.Name.ToLower()	== "level")								||
				(oField.Name.ToLower()	== "color")								||
				(oField.Name.ToLower()	== "style")								||
				(oField.Name.ToLower()	== "weight")							||
				(oField.Name.ToLower()	== "object")							||
				(oField.Name.ToLower()	== "feature")							||
				(oField.Name.ToLower()	== "mstable")							||
				(oField.Name.ToLower()	== "enum")								||
				(oField.Name.ToLower()	== "nombredgn")							||
				(oField.Name.ToLower()	== "font")								||
				(oField.Name.ToLower()	== "just")								)
				return false;
			return true;
		}

		/// <summary>
		/// Callback for the quad traversal; pParams[0] must be the _cStatistics instance. It
		/// returns true on every path. Empty quads are counted in QuadCount but leave Min, Max and
		/// the sum unchanged.
		/// </summary>
		public static bool TraceStatisticsQuadTree(cQuad pQuad, bool bStopppingThisFalse, bool bStopppingChildFalse, params object[] pParams)
		{
			int iNumber	= pQuad.RefsElements.Count;
			_cStatistics	pStatistics = (_cStatistics)pParams[0];
			pStatistics.QuadCount++;
			if(iNumber < 1) return true;
			if(iNumber < pStatistics.MinElements) pStatistics.MinElements = iNumber;
			if(iNumber > pStatistics.MaxElements) pStatistics.MaxElements = iNumber;
			pStatistics.NumElements += iNumber;
			// For example, after quads holding 4 and 2 references, NumElements is 6, QuadCount is
			// 2 and MidElements is 3.
			pStatistics.MidElements  = (float)pStatistics.NumElements / (float)pStatistics.QuadCount;
			return true;
		}

		/// <summary>
		/// Copies the IXMDB template into place if the database file does not exist. It then
		/// recreates one table holding a key field plus the xLow, yLow, xHigh and yHigh extent of
		/// every element that has points.
		/// </summary>
		static bool SaveIxMdbFile(string sSourceName, string sDatabaseName, string sTableName, string sFieldName)
		{
			//Crear fichero contenedor si no existe ya.
			if(!File.Exists(sDatabaseName) && !ResourceHelper.SaveFile("IxTemplate.ixmdb", sDatabaseName))
			{
				Console.WriteLine("\n\tERROR SaveIxMdbFile(): No ha sido posible salvar la plantilla IXMDB. " + sDatabaseName);
				return false;
			}

			cGisFile GisFile = new cGisFile();
			try
			{
				GisFile.Open(sSourceName, true, false);
				Console.WriteLine("\tGenerando índice alfanumérico espacial en IxMDB");

				//Detectar la existencia del campo indice.
				cFieldsDef  oTableDef	= GisFile.Recordset.GetTableDef();
				// Falls back in turn to mslink, irecord and id. sFieldName is reassigned each
				// time, so it always names the field actually used, and the error message names
				// "id" when all of them are missing.
				cFieldDef	oIndexField = oTableDef[sFieldName];
				if(oIndexField == null) oIndexField = oTableDef[sFieldName = "mslink"];
				if(oIndexField == null) oIndexField = oTableDef[sFieldName = "irecord"];
				if(oIndexField == null) oIndexField = oTableDef[sFieldName = "id"];
				if(oIndexField == null) 
				{
					Console.WriteLine("\n\tERROR: SaveIxMdbFile(): No existe el campo " + sFieldName);
					return false;
				}

				//Crear tabla de indice en el contenedor.
				string sTypeName		= "INTEGER";
				// The key column type follows the field: DOUBLE for doubles, VARCHAR(32) for
				// strings and INTEGER for every other type.
				if(oIndexField.Type == ePropertyTypes.Double)					  
					sTypeName = "DOUBLE";
				else if(oIndexField.Type == ePropertyTypes.String)
					sTypeName = "VARCHAR(32)";

				IDbConnection Connection= AdoHelper.OpenConnection(string.Format("PROVIDER=Microsoft.Jet.OLEDB.4.0;DATA SOURCE={0};", sDatabaseName));

				// An empty table name falls back to the recordset's own table name.
				if(sTableName.Length <= 0) sTableName = GisFile.Recordset.GetTableName();
				IDbCommand Command		= Connection.CreateCommand();
				Command.CommandType		= CommandType.Text;
				Command.CommandText		= string.Format("DROP TABLE [{0}];", sTableName);
				try
				{
					// Drops any previous table so every run starts empty; the exception raised
					// when the table does not exist is swallowed.
					Command.ExecuteNonQuery();
				}
				catch(Exception exc)
				{
					//La excepción salta cuando la tabla no existia.
					string s = exc.Message;
				}

				Command.CommandText		= string.Format("CREATE TABLE [{0}] ({1} {2}, xLow DOUBLE PRECISION, yLow DOUBLE PRECISION, xHigh DOUBLE PRECISION, yHigh DOUBLE PRECISION);", sTableName, sFieldName, sTypeName);
				Command.ExecuteNonQuery();
				// The index on the key column is given the column's own name.
				Command.CommandText		= string.Format("CREATE INDEX {1} ON [{0}] ({1});", sTableName, sFieldName);
				Command.ExecuteNonQuery();

				Console.WriteLine("\n\tRellenando índices...");

				//Rellenar los valores de la tabla temporal de indices. 
				cFeatureCursor	oCursor = GisFile.FeatureCursor;
				cElement		oElement= null;
				int				iFldIdx	= -1;
				string			sFldVal;

				for(int i = 0, n = oCursor.NumElements; i < n; i++)
				{
					// Elements without points are skipped and get no row.
					oElement = oCursor.GetElement(i, true);
					if(oElement.Geometry.NumPoints > 0)
					{
						//Obtener atributo de relación.
						if(iFldIdx == -1) iFldIdx = oElement.IndexOfProperty(sFieldName);
						// The property position is looked up once, on the first element with
						// points, and is reused for every later element.
						sFldVal		= oElement.pProperties[iFldIdx].Value.ToString().Trim();

						//Los reales que llevan punto en lugar de coma!(puto comportamiento internacional)
						string strXlo = oElement.pExtent.xLow .ToString().Replace(",", ".");
						string strYlo = oElement.pExtent.yLow .ToString().Replace(",", ".");
						string strXhi = oElement.pExtent.xHigh.ToString().Replace(",", ".");
						string strYhi = oElement.pExtent.yHigh.ToString().Replace(",", ".");
						
						Command.Parameters.Clear();
						// String keys are passed as a positional ? parameter, while numeric keys
						// are written into the SQL text as they are.
						if(oIndexField.Type == ePropertyTypes.String)
						{
							Command.CommandText= string.Format("INSERT INTO [{0}] ({1}, xLow, yLow, xHigh, yHigh) VALUES (?,{2},{3},{4},{5});",
							                                    sTableName, sFieldName, strXlo, strYlo, strXhi, strYhi);
							IDbDataParameter oParam = Command.CreateParameter();
							oParam.Value		= sFldVal;
							Command.Parameters.Add(oParam);
						}
						else
							Command.CommandText= string.Format("INSERT INTO [{0}] ({1}, xLow, yLow, xHigh, yHigh) VALUES ({2},{3},{4},{5},{6});",
																sTableName, sFieldName, sFldVal, strXlo, strYlo, strXhi, strYhi);
						Command.ExecuteNonQuery();

						// Each element with points is released once its row has been inserted.
						oCursor.ReleaseElement(i);
					}//End if(...)
				}//End for(...)

				Connection.Close();
				Connection.Dispose();
				GisFile.Close();

				return true;
			}
			catch(Exception exc)
			{
				Console.WriteLine("\n\tERROR SaveIxMdbFile(): " + exc.ToString());
				return false;
			}
		}

		/// <summary>
		/// Validar la expresión y ejecutar
		/// </summary>
		/// <param name="sSourceName">Nombre del origen de datos</param>
		/// <param name="sUserCommand">Expresión a evaluar.</param>
		static bool ProcessUserCommand(string sSourceName, string sUserCommand)
		{
			bool bResult	= false; 
			cGisFile GisFile= new cGisFile();
			
			try
			{
				GisFile.Open(sSourceName, false, false);
				Console.WriteLine("\tArchivo abierto");

				cFeatureCursor	oRs		= GisFile.FeatureCursor;
				cElement		pElement= null;
				
				int				ctElms	= 0;
				int				numElms	= oRs.NumElements;
				int				ctTo	= 10;

				while(ctElms < numElms)
				{
					pElement     = oRs.GetElement(ctElms, true);
					ProcessUserCommand(pElement, sUserCommand);

					// Progress is printed only for files with more than 20 elements; there numElms
					// / 20 is at least 1, so the modulo never divides by zero.
					if(ctElms > 0 && numElms > 20)
						if(ctElms % (numElms / 20) == 0) Console.Write(".");
						else if(ctElms % (numElms / 10) == 0)
						{
							Console.Write(string.Format("{0}%%", ctTo));
							ctTo += 10;
						}
					ctElms++;
				}
				Console.WriteLine(string.Format("\tProcesamiento '{0}' finalizado!", sUserCommand));

				string	sTableName	= GisFile.Recordset.GetTableName();
				// The output goes next to the source, with "_out" appended to the table name. For
				// example, "D:/d/Casas.shp" becomes "D:/d/Casas_out.shp". Every occurrence of the
				// table name in the file name is replaced.
				sSourceName			= Path.Combine(Path.GetDirectoryName(sSourceName), Path.GetFileName(sSourceName).Replace(sTableName, sTableName + "_out"));
				// Saves a copy under the new name.
				GisFile.SaveAs(sSourceName, null, false);
				bResult				= true;
			}
			catch(Exception xe)
			{
				Console.WriteLine("ERROR PROCESO:\n" + xe.ToString());				
			}
			return bResult;
		}

		/// <summary>
		/// Validar la expresión y ejecutar
		/// </summary>
		static bool ProcessUserCommand(cElement oElement, string sUserCommand)
		{
			switch(sUserCommand.ToLower())
			{
				case "zplanta" : 
				{
					cProperty pHeigth	= oElement.GetProperty("altura");
					cProperty pNumPlant	= oElement.GetProperty("zplanta");
					if(pHeigth == null || pNumPlant == null) return false;

					// The description is uppercased first, because CalculateNumPlants matches only
					// uppercase numerals.
					pNumPlant.Value		= CalculateZplant(pHeigth.Value.ToString().ToUpper());
					// The Edited flag is set on the element.
					oElement.State		|= eGeometryStates.Edited;					
					return true;
				}
				default: return false;
			}
		}

		/// <summary>
		/// A count of 3 floors gives 4 + 3 * 2 = 10. A count of zero or less gives 0.
		/// </summary>
		static int CalculateZplant(string sPlantDescription)
		{
			//Sacar el número de plantas y describir la altura h de la Entidad.
			int iNumPlants	= CalculateNumPlants(sPlantDescription);
			if(iNumPlants <= 0) return 0;

			//Regla: siempre hay mínimo 4 metros en la planta baja.
			return 4 + (3 * (iNumPlants-1));
		}

		static int CalculateNumPlants(string sPlantDescription)
		{
			//La descripción puede tener "altura en bajo cubierta":
			//   I      -> I   12.00
			//   +II+BJ -> II  09.00+P. PISO DE FORJADO A CUBIERTA DE BAJO CUBIERTA+2.52
			//   +II+BC -> II  09.00+AL. ALERO DE CUBIERTA INCL. BAACENA+1.80+C/F. CUMBRERA DE CUBIERTA+2.70

			int numplant	= 0 ;
			// pi moves forward by each token's length, empty ones included, plus one separator. For every
			// token after the first, sPlantDescription[pi-1] is then read as the separator in
			// front of it. For the first token, lk is its own first character, so the first token
			// is never skipped as a '-' alternative.
			int pi			= 0;
			char lk = 'x', ct;
			string sw;
			// For "+II+BJ" the tokens are "", "II" and "BJ". The empty token moves pi to 1. "II"
			// sees '+' in front of it and adds 2, moving pi to 4. "BJ" sees '+' and matches
			// nothing, so the result is 2.
			string [] sp	= sPlantDescription.Split('+', '-', '.', '/');
			for (int i = 0, ni = sp.GetLength(0) ; i < ni ; i++)
			{
				if(sp[i].Length <= 0) { pi += 1; continue; }
				sw	= sp[i];

				if(pi == 0) lk = sw[0];
				else lk	= sPlantDescription[pi-1];

				//Esto controla cuando hubo disyuntivos en las descripciones antiguas.
				//Ej: +II-III.A+I-IV.A+O/II-V.A
				if(lk == '-') { pi += sw.Length + 1; continue; }

				//Que mesa camilla sería más precisa (I,II,II,V,X,L,C,D,M,MM,MMM,... )
				if(     sw == "I"	 ) numplant +=  1;
				else if(sw == "II"	 ) numplant +=  2;
				else if(sw == "III"	 ) numplant +=  3;	
				else if(sw == "IV"	 ) numplant +=  4;
				else if(sw == "V"	 ) numplant +=  5;
				else if(sw == "VI"	 ) numplant +=  6;
				else if(sw == "VII"	 ) numplant +=  7;
				else if(sw == "VIII" ) numplant +=  8;
				else if(sw == "IX"	 ) numplant +=  9;			
				else if(sw == "X"	 ) numplant += 10;	
				else if(sw == "XI"	 ) numplant += 11;
				else if(sw == "XII"	 ) numplant += 12;
				else if(sw == "XIII" ) numplant += 13;	
				else if(sw == "XIV"	 ) numplant += 14;
				else if(sw == "XV"	 ) numplant += 15;
				else if(sw == "XVI"	 ) numplant += 16;
				else if(sw == "XVII" ) numplant += 17;
				else if(sw == "XVIII") numplant += 18;	
				else if(sw == "XIX"	 ) numplant += 19;
				else if(sw == "XX"	 ) numplant += 20;
				else if(sw == "XXI"	 ) numplant += 21;
				else if(sw == "XXII" ) numplant += 22;
				else if(sw == "XXIII") numplant += 23;	
				else if(sw == "XXIV" ) numplant += 24;
				else if(sw == "XXV"  ) numplant += 25;
				else if(sw == "XXVI" ) numplant += 26;
				else if(sw == "XXVII") numplant += 27;
				else if(sw == "XXVIII") numplant += 28;	
				else if(sw == "XXIX" ) numplant += 29;
				else if(sw == "XXX"  ) numplant += 30;	

				pi	+= sw.Length + 1;
			}//End For

			return numplant;
		}
		#endregion
	}
}
