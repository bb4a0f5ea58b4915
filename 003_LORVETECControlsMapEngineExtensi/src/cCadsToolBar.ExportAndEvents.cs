/*
 * Turns the floor-by-floor sketch elements of a GIS file into a parcel diagram and exports it as
 * XML, alone or in batch over an extraction target's directory, and routes the viewer, menu and
 * toolbar events that drive the toolbar. CheckAndExportGisFile splits the file's elements by each
 * floor's feature range, builds closed precincts through topology, attaches label texts to the
 * precincts that contain them, and checks the result before writing a sibling .xml file.
 * ExportBatchToXML runs that same method silently over every .bin file and counts the outcomes.
 * The event handlers keep _CurrentSelection and the current floor, tool and extraction target in
 * step with the UI and call UpdateInterface afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.Remoting;
using System.Text;
using System.Windows.Forms;

using GARVEREX.Cadastre.Diagrams;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls.MapEngine.Extensions;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;


namespace LORVETEC.Controls.MapEngine.Extensions
{
    /// <summary>
    /// Barra de herramientas rápidas para la edición de croquis de planta.
    /// </summary>
    public partial class cCadsToolBar : IMapExtension
    {
        #region Exportación a XML

        /// <summary>
        /// Returns true only when the parcel XML was written. With showMessages false it never
        /// prompts: any warning becomes a failure, and its reason goes to a .err file next to the
        /// source. With showMessages true the user may ignore warnings, and the offending elements
        /// are selected in the map.
        /// </summary>
        private bool CheckAndExportGisFile(cGisFile gFile, bool showMessages)
        {
            // Full path of the source without its extension; the .err and .xml outputs are built
            // by appending to it.
            string tFilename = Path.Combine(Path.GetDirectoryName(gFile.SourceName),
                                            Path.GetFileNameWithoutExtension(gFile.SourceName));

            // An old report is removed first, so a .err file left after this call belongs to this
            // run.
            if (File.Exists(tFilename + ".err")) File.Delete(tFilename + ".err");

            cTopology tTopo = new cTopology();
            tTopo.ProcessCentroids = false;
            DiagramParcel tDiaParcel = new DiagramParcel(Path.GetFileNameWithoutExtension(gFile.SourceName));

            /* Compilar en 'elemsToReport' todos los elementos de más para informar más tarde. */
            cElements tElemsToReport = new cElements();
            // Starts with every live element that has geometry; each floor below removes the
            // elements it claims, so whatever is left matches no floor's feature range.
            foreach (cElement tElem in (ArrayList)gFile.ToElements())
                if (!tElem.HasFlagState(eGeometryStates.Deleted) && tElem.Geometry != null)
                    tElemsToReport.Add(tElem);

            // Each floor owns the half-open feature range [FeatureBase, FeatureBase +
            // FeatureExtent); for example base 1000 and extent 100 select features 1000 to 1099.
            foreach (FloorDef tFloor in _FloorCtrl.GetFloors())
            {
                DiagramFloor tDiaFloor = new DiagramFloor(tFloor.FloorName, tFloor.FeatureBase);
                cElements tElemsFloorOrig = gFile.Search("feature >= " + tFloor.FeatureBase.ToString() + 
                                                   " AND feature < " + (tFloor.FeatureBase + tFloor.FeatureExtent).ToString());

                /* Eliminar de los que habría que informar de más, los que estamos procesando en este tour de planta. */
                foreach (cElement tElem in tElemsFloorOrig) tElemsToReport.Remove(tElem);

                /* Chequear topología. */
                cElements tElemsFloorTopo = tTopo.CreateTopology(tElemsFloorOrig);

                // Residual open lines mean the floor cannot be closed into precincts, so export
                // stops at once and the remaining floors are not examined.
                if (tTopo.ErrorElementsLineResidue != null && tTopo.ErrorElementsLineResidue.Count > 0)
                {
                    #region Hay objetos sueltos - no se puede exportar
                    try
                    {
                        // The writer is opened with append false, so this line replaces any
                        // earlier report text; write failures are swallowed so the report never
                        // blocks the result.
                        TextWriter wFile = new StreamWriter(tFilename + ".err", false, System.Text.Encoding.Default);
                        wFile.WriteLine("Líneas abiertas en la planta " + tFloor.FloorName);
                        wFile.Close();
                    }
                    catch { }

                    if (showMessages)
                    {
                        MessageBox.Show("Hay líneas abiertas en la planta " + tFloor.FloorName + ".\n" +
                                        "No se exportará el archivo XML de topología.",
                                        "Exportación de topología", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // Switches the view to the faulty floor before selecting the open lines,
                        // so the selection is visible there.
                        _FloorCtrl.FloorButtonPushed(tFloor);
                        _MapWindow.DoSelectElements(tTopo.ErrorElementsLineResidue, gFile);
                    }

                    return false;
                    #endregion
                }

                /* Avisar de superficies muy pequeñas que probablemente sean errores. */
                cElements tElemsSmallSurf = new cElements();
                foreach (cElement tElem in tElemsFloorTopo)
                {
                    // A precinct is flagged when its area is under 1.0 map units squared, unless
                    // its geometry has exactly 8 points.
                    if (tElem.Geometry.NumPoints != 8 && tElem.GetArea() < 1.0)
                    {
                        tElemsSmallSurf.Add(tElem);
                    }
                }
                if (tElemsSmallSurf.Count > 0)
                {
                    #region Avisar de superficies sospechosas
                    // Starts as OK so the silent path skips the dialog; the silent case is then
                    // rejected by the !showMessages test below.
                    DialogResult tDlgRes = DialogResult.OK;
                    if (showMessages)
                    {
                        tDlgRes = MessageBox.Show("AVISO: Hay recintos sospechosos (con superficie muy pequeña) " +
                                                        "en la planta " + tFloor.FloorName + ".\n\n" +
                                                        "¿Desea ignorarlos y continuar la exportación?",
                                                        "Exportación de topología", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                        // On Cancel the suspicious precincts are shown on their floor before
                        // returning false.
                        if (tDlgRes != DialogResult.OK)
                        {
                            _FloorCtrl.FloorButtonPushed(tFloor);
                            _MapWindow.DoSelectElements(tElemsSmallSurf, gFile);
                        }
                    }
                    try
                    {
                        TextWriter wFile = new StreamWriter(tFilename + ".err", false, System.Text.Encoding.Default);
                        wFile.WriteLine("Hay recintos sospechosos (con superficie muy pequeña) " +
                                         "en la planta " + tFloor.FloorName);
                        wFile.Close();
                    }
                    catch { }
                    // Silent runs always fail here; interactive runs continue only when the user
                    // chose OK.
                    if (!showMessages || tDlgRes != DialogResult.OK) return false;
                    #endregion
                }

                /* Crear todos los textos (rótulos) internos de recintos de este forjado. */
                cElements tElemsTexts = new cElements();
                foreach (cElement tElem in tElemsFloorOrig)
                {
                    // Label candidates are the visible elements that carry both a feature and a
                    // text property.
                    if ((tElem.State & eGeometryStates.Hidded) == 0 &&
                        tElem.IndexOfProperty("feature") >= 0 && tElem.IndexOfProperty("text") >= 0)
                    {
                        tElemsTexts.Add(tElem);
                    }
                }

                /* Crear todos los precintos. */
                cElements tElemsProcTexts = new cElements();
                tPoint3D tCent;
                DiagramText tDiaText;
                foreach (cElement tElem in tElemsFloorTopo)
                {
                    int tFeat;
                    // Centroids are passed through the workspace ResetTransform before being
                    // stored in the diagram.
                    tCent = tElem.GetCentroid();
                    tCent = (tPoint3D)_MapWindow.Workspace.ResetTransform(tCent);
                    DiagramPrecinct tDiaPrec = new DiagramPrecinct(tElem.GetArea(), tCent.x, tCent.y);

                    #region Buscar textos (rótulos) dentro del precinto.
                    foreach (cElement tText in tElemsTexts)
                    {
                        // A text goes to this precinct when it lies within the precinct's
                        // geometry.
                        if (tText.CheckSpatial(eSearchingModes.Within, tElem))
                        {
                            tFeat = Convert.ToInt32(tText.GetProperty("feature").Value);
                            // On a non-general floor the stored feature is made relative to the
                            // floor base: feature 1023 on a floor with base 1000 becomes 23.
                            // General floors keep the absolute value.
                            tFeat -= (tFloor.IsGeneral ? 0 : tFloor.FeatureBase);
                            // Selected texts have their first point passed through ResetTransform,
                            // like centroids; unselected texts use the stored point as is.
                            tCent = ((tText.State & eGeometryStates.Selected) == 0) ?
                                tText.Geometry.pPoints[0] : (tPoint3D)_MapWindow.Workspace.ResetTransform(tText.Geometry.pPoints[0]);
                            tDiaText = new DiagramText(tFeat, tText.GetProperty("text").Value.ToString(), tCent.x, tCent.y);
                            tDiaPrec.AddText(tDiaText);
                            tElemsProcTexts.Add(tText);
                        }
                    }

                    // Texts already assigned are removed from the candidate list after the inner
                    // loop, so no text is given to two precincts and none of them later becomes an
                    // outer text.
                    foreach (cElement tText in tElemsProcTexts)
                        tElemsTexts.Remove(tText);

                    tElemsProcTexts.Clear();
                    #endregion
                    tDiaFloor.AddPrecinct(tDiaPrec);
                }

                /* Crear texto(s) exterior(es) al recinto. */
                foreach (cElement tElem in tElemsTexts)
                {
                    int tFeat;
                    tFeat = Convert.ToInt32(tElem.GetProperty("feature").Value);
                    tFeat -= (tFloor.IsGeneral ? 0 : tFloor.FeatureBase);
                    tCent = ((tElem.State & eGeometryStates.Selected) == 0) ?
                        tElem.Geometry.pPoints[0] : (tPoint3D)_MapWindow.Workspace.ResetTransform(tElem.Geometry.pPoints[0]);
                    tDiaText = new DiagramText(tFeat, tElem.GetProperty("text").Value.ToString(), tCent.x, tCent.y);
                    tDiaFloor.AddOuterText(tDiaText);
                }

                // Floors with neither precincts nor outer texts are left out of the parcel.
                if (tDiaFloor.Precincts.Count > 0 || tDiaFloor.OuterTexts.Count > 0)
                {
                    tDiaParcel.AddFloor(tDiaFloor);
                }
            }

            // Elements outside every floor range are reported only after all floors passed the
            // topology and surface checks.
            if (tElemsToReport.Count > 0)
            {
                #region Informar de elementos desconocidos
                DialogResult tDlgRes = DialogResult.OK;
                if (showMessages)
                {
                    tDlgRes = MessageBox.Show("AVISO: Hay elementos no reconocidos en el archivo.\n\n" +
                                              "¿Desea ignorarlos y continuar la exportación?",
                                              "Exportación de topología", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    // Unlike the per-floor warnings, the floor is not switched here, since these
                    // elements belong to no floor.
                    if (tDlgRes != DialogResult.OK) _MapWindow.DoSelectElements(tElemsToReport, gFile);
                }
                try
                {
                    TextWriter wFile = new StreamWriter(tFilename + ".err", false, System.Text.Encoding.Default);
                    wFile.WriteLine("Hay elementos no reconocidos en el archivo.");
                    wFile.Close();
                }
                catch { }
                // Same rule as for suspicious surfaces: silent runs fail, interactive runs go on
                // only after OK.
                if (!showMessages || tDlgRes != DialogResult.OK) return false;
                #endregion
            }

            /* Finalmente exportar diagrama de parcela a XML. */

            /* Recuperar configuración del exportador */
            DiagramExporter tDiagramExporter = DiagramExporter.DeserializeFromXML(
                                                        Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                                                            "Extensions\\IxdaRel\\exporter-config.xml"));
            // When the configuration file cannot be loaded into an exporter, one is built from
            // fixed built-in values.
            if (tDiagramExporter == null)
            {
                tDiagramExporter = new DiagramExporter(1990, 1904, 1807, 1810, 3, 6, 10, 9, 11, 7);
            }

            /* Chequear el file con el diagrama de parcela antes de escribirlo a disco. */
            bool tOKToExport = false;
            if (showMessages)
            {
                // The wait cursor covers only the Check call and the previous cursor is restored
                // right after it.
                Cursor tCurCursor = _MapWindow.Cursor;
                _MapWindow.Cursor = Cursors.WaitCursor;
                string[] tErrors = tDiagramExporter.Check(tDiaParcel);
                _MapWindow.Cursor = tCurCursor;

                // A null or empty result from Check both count as no errors.
                if (tErrors == null || tErrors.Length < 1) // No errors
                {
                    tOKToExport = true;
                }
                else // Errors were found
                {
                    // Each error is listed with a leading dash in a modal dialog; the user then
                    // decides whether to export anyway.
                    cCtbErrorListBox tFrmCheckErrors = new cCtbErrorListBox();
                    tFrmCheckErrors.Text = "Chequeo de errores del croquis";
                    tFrmCheckErrors.lblDescription.Text = "Se han detectado errores.";
                    tFrmCheckErrors.lbxErrors.Items.Clear();
                    foreach (string tErrParrafo in tErrors) tFrmCheckErrors.lbxErrors.Items.Add("-" + tErrParrafo);
                    tFrmCheckErrors.ShowDialog();

                    tOKToExport = (MessageBox.Show("¿Desea ignorar los errores y continuar la exportación a pesar de todo?",
                                                     "Exportación de topología",
                                                     System.Windows.Forms.MessageBoxButtons.OKCancel,
                                                     System.Windows.Forms.MessageBoxIcon.Warning) == DialogResult.OK);
                }
            }
            else // No messages
            {
                // The silent overload is given the .err path; export goes ahead only when Check
                // returns no errors.
                string[] tErrors = tDiagramExporter.Check(tDiaParcel, tFilename + ".err");
                tOKToExport = (tErrors == null || tErrors.Length == 0); // No errors
            }

            /* Exportar a XML */
            if (tOKToExport)
            {
                // Defaults to Yes so the silent path exports without asking.
                DialogResult tUserAnswer = DialogResult.Yes;
                if (showMessages)
                {
                    // This question is asked on every interactive export, including after the user
                    // chose to ignore check errors.
                    tUserAnswer = MessageBox.Show("Croquis chequeado sin encontrar ningún error.\n\n¿Desea exportar el archivo XML?",
                                                     "Chequeo de errores del croquis",
                                                     System.Windows.Forms.MessageBoxButtons.YesNo,
                                                     System.Windows.Forms.MessageBoxIcon.Question);
                }

                if (tUserAnswer == DialogResult.Yes) /* Se han ignorado los errores -> Seguimos con la exportación a XML! */
                {
                    // A false result from SerializeToXML falls through to the final return false.
                    if (tDiaParcel.SerializeToXML(tFilename + ".xml"))
                    {
                        if (showMessages) MessageBox.Show("Exportación a XML de topología de parcela realizada.", "Exportación de topología");
                        return true;
                    }
                    else
                    {
                        if (showMessages) MessageBox.Show("Error al exportar topología de parcela a XML.", "Exportación de topología", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Exports XML for every sketch file of the current extraction target by calling
        /// CheckAndExportGisFile silently on each, then shows a count of the outcomes. Files
        /// already open in the window must not be processed, as the confirmation text tells the
        /// user.
        /// </summary>
        private void ExportBatchToXML()
        {
            bool tOverwriteAll = true;
            // A current extraction target is required because it supplies the source directory.
            if (_ExtractCtrl == null || _ExtractCtrl.CurrentTarget == null)
            {
                MessageBox.Show("No hay ningún tipo de extracción seleccionada.",
                                "Exportación de lote a XML", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            string tSourceDir = _ExtractCtrl.CurrentTarget.TargetDir;
            if (MessageBox.Show("Se van a exportar los archivos XML de topología para el siguiente tipo de extracción:\n\n" +
                                _ExtractCtrl.CurrentTarget.Description + "\n(directorio: " + tSourceDir + ")\n\n" +
                                "Nota: ninguno de los archivos de croquis de parcela que se vayan a exportar deberá\n" +
                                "estar abierto en una pestaña de la ventana actual.\n\n" +
                                "¿Está seguro?",
                                "Exportación de lote a XML", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                return;

            // A three-letter extension pattern in Directory.GetFiles also matches longer
            // extensions, so names containing .binorg are filtered out below.
            string[] tFilenames = Directory.GetFiles(tSourceDir, "*.bin");
            List<string> tFilenamesOK = new List<string>();
            for (int i = 0; i < tFilenames.Length; i++)
            {
                if (tFilenames[i].IndexOf(".binorg") < 0)
                {
                    tFilenamesOK.Add(tFilenames[i]);
                    // tOverwriteAll stays true only while no target XML exists yet; the first
                    // existing XML turns it false, and the user is asked below.
                    if (tOverwriteAll && File.Exists(Path.Combine(Path.GetDirectoryName(tFilenames[i]),
                        Path.GetFileNameWithoutExtension(tFilenames[i])) + ".xml"))
                        tOverwriteAll = false;
                }
            }

            if (!tOverwriteAll)
            {
                // Yes regenerates every XML; No leaves existing ones and exports only the missing
                // ones.
                tOverwriteAll = (MessageBox.Show("Ya existen archivos XML para algunas de las referencias a procesar.\n\n" +
                                            "¿Desea volver a generarlos todos y sobreescribirlos?\n\n" +
                                            "(Si pulsa NO se exportarán XML sólo para las referencias que aún no lo tengan.)",
                                             "Exportación de lote a XML",
                                             MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes);
            }

            int tXMLOKCount = 0;
            int tXMLErrorCount = 0;
            _MapApplication.ProgressPanel.Minimum = 0;
            _MapApplication.ProgressPanel.Maximum = 100;
            _MapApplication.ProgressPanel.Value = 1;
            _MapApplication.ProgressPanel.Visible = true;
            Cursor tCurCursor = _MapWindow.Cursor;
            _MapWindow.Cursor = Cursors.WaitCursor;
            for (int i = 0; i < tFilenamesOK.Count; i++)
            {
                // Integer percentage of files reached so far, for example file 3 of 8 gives 4 * 0
                // + 300 / 8 = 37; with no files the loop does not run, so there is no division by
                // zero.
                _MapApplication.ProgressPanel.Value = (i + 1) * 100 / tFilenamesOK.Count;
                _MapApplication.ProgressPanel.Refresh();
                _MapApplication.StatusMessagePanel.Text = "Exportando archivos XML de topología de parcelas (" +
                                                    (i + 1).ToString() + " de " +
                                                    tFilenamesOK.Count.ToString() + ")...";
                // Same sibling .xml path test as above; a skipped file is counted in neither
                // total.
                if (tOverwriteAll || !File.Exists(Path.Combine(Path.GetDirectoryName(tFilenamesOK[i]),
                                                    Path.GetFileNameWithoutExtension(tFilenamesOK[i])) + ".xml"))
                {
                    cGisFile gFile = new cGisFile();
                    try
                    {
                        // The file is opened through cGisFile before the silent check; a failure
                        // in opening or checking lands in the catch block and only this file is
                        // skipped.
                        gFile.Open(tFilenamesOK[i], true, true);
                        if (CheckAndExportGisFile(gFile, false))
                            tXMLOKCount++;
                        else
                            tXMLErrorCount++;
                    }
                    catch
                    {
                        // The normal cursor is restored while the error box is open, then the wait
                        // cursor is set again for the remaining files.
                        _MapWindow.Cursor = tCurCursor;
                        MessageBox.Show("Error al intentar procesar el archivo " + tFilenamesOK[i],
                                            "Exportación de lote a XML", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        _MapWindow.Cursor = Cursors.WaitCursor;
                    }
                    // Closed whether or not the export succeeded or threw.
                    gFile.Close();
                }
            }
            _MapWindow.Cursor = tCurCursor;
            _MapApplication.StatusMessagePanel.Text = "Exportación finalizada.";
            _MapApplication.ProgressPanel.Visible = false;
            // The not-processed figure is derived: total minus exported minus check failures, so
            // it covers both files that threw and files skipped because their XML already existed.
            MessageBox.Show("Proceso finalizado\n\n" +
                            "    Total archivos:  " + tFilenamesOK.Count.ToString() + "\n" +
                            "    XML exportados sin errores:  " + tXMLOKCount.ToString() + "\n" +
                            "    Con errores de chequeo:  " + tXMLErrorCount.ToString() + "\n" +
                            "    No procesados (otros errores):  " + (tFilenamesOK.Count - tXMLOKCount - tXMLErrorCount).ToString(),
                            "Exportación de lote a XML", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        #endregion

        #region Eventos

        #region Eventos del visor MapEngine

        /// <summary>
        /// Refreshes the toolbar only when a feature is actually current.
        /// </summary>
        private void MapWindow_OnChangeCurrentFeature(c3dObject oObject, cMapFeature oFeature)
        {
            if (oFeature != null)
                UpdateInterface();
        }

        /// <summary>
        /// Only the first recordset of a multi-recordset selection is used; an empty or null array
        /// is treated as no selection.
        /// </summary>
        private void MapWindow_OnSelectedElements(IMemRecordset[] pRecordsets)
        {
            if (pRecordsets != null && pRecordsets.GetLength(0) > 0)
                MapWindow_OnSearchedElements(pRecordsets[0]);
            else
                MapWindow_OnSearchedElements(null);
        }

        /// <summary>
        /// _CurrentSelection holds a recordset only when it has records; copy-to-floor uses it and
        /// does nothing while it is null.
        /// </summary>
        private void MapWindow_OnSearchedElements(IMemRecordset oRecordset)
        {
            if (oRecordset != null && oRecordset.GetRecordCount() > 0)
                _CurrentSelection = oRecordset;
            else
                _CurrentSelection = null;

            UpdateInterface();
        }

        /// <summary>
        /// Each recordset explorer gets a Disposed handler so the selection does not outlive the
        /// control that shows it.
        /// </summary>
        private void MapWindow_OnLoadedRecordsetExplorer(cGisRecordsetCtrl oRecordsetCtrl)
        {
            oRecordsetCtrl.Disposed += new EventHandler(RecordsetCtrl_Disposed);
        }

        /// <summary>
        /// With the explorer gone the selection is cleared and extraction is disabled until a new
        /// selection arrives.
        /// </summary>
        private void RecordsetCtrl_Disposed(object sender, System.EventArgs e)
        {
            _CurrentSelection = null;
            tbbExtract.Enabled = false;
        }

        /// <summary>
        /// Letter B in either case is a shortcut for the search button, active only while that
        /// button is enabled.
        /// </summary>
        private void MapWindow_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (tbbSearch.Enabled && (e.KeyChar == 'B' || e.KeyChar == 'b'))
                SearchParcels();
        }
        #endregion

        #region Eventos de menú/botón
        /// <summary>
        /// Each floor menu item carries its FloorDef in Tag, and the floor controller switches to
        /// it as if its button had been pressed.
        /// </summary>
        private void FloorMenuItems_Click(object sender, System.EventArgs e)
        {
            MenuItem tSenderMenu = sender as MenuItem;
            if (tSenderMenu != null)
            {
                _FloorCtrl.FloorButtonPushed((FloorDef)tSenderMenu.Tag);
                UpdateInterface();
            }
        }

        /// <summary>
        /// The item's Tag string becomes the option of the use button; the button is released
        /// first, then pushed again through the tool controller with the new option.
        /// </summary>
        private void UseMenuItems_Click(object sender, System.EventArgs e)
        {
            MenuItem tSenderMenu = sender as MenuItem;
            if (tSenderMenu != null && tSenderMenu.Tag is string)
            {
                tbbUseN.Pushed = false;
                _ToolCtrl.ModifyButtonOption(tbbUseN, (string)tSenderMenu.Tag);
                _ToolCtrl.ButtonPushed(tbbUseN);
            }
        }

        private void LineNormMenuItems_Click(object sender, System.EventArgs e)
        {
            MenuItem tSenderMenu = sender as MenuItem;
            if (tSenderMenu != null && tSenderMenu.Tag is string)
            {
                tbbLineNorm.Pushed = false;
                // The Tag string also selects the icon: a Tag of abc gives the image key
                // line-norm-abc.ico. The line-use, area-use and line-ops handlers follow the same
                // pattern.
                tbbLineNorm.ImageKey = "line-norm-" + (string)tSenderMenu.Tag + ".ico";
                _ToolCtrl.ModifyButtonOption(tbbLineNorm, (string)tSenderMenu.Tag);
                _ToolCtrl.ButtonPushed(tbbLineNorm);
            }
        }

        private void LineUseMenuItems_Click(object sender, System.EventArgs e)
        {
            MenuItem tSenderMenu = sender as MenuItem;
            if (tSenderMenu != null && tSenderMenu.Tag is string)
            {
                tbbLineUse.Pushed = false;
                tbbLineUse.ImageKey = "line-use-" + (string)tSenderMenu.Tag + ".ico";
                _ToolCtrl.ModifyButtonOption(tbbLineUse, (string)tSenderMenu.Tag);
                _ToolCtrl.ButtonPushed(tbbLineUse);
            }
        }

        private void AreaUseMenuItems_Click(object sender, System.EventArgs e)
        {
            MenuItem tSenderMenu = sender as MenuItem;
            if (tSenderMenu != null && tSenderMenu.Tag is string)
            {
                tbbAreaUse.Pushed = false;
                tbbAreaUse.ImageKey = "area-use-" + (string)tSenderMenu.Tag + ".ico";
                _ToolCtrl.ModifyButtonOption(tbbAreaUse, (string)tSenderMenu.Tag);
                _ToolCtrl.ButtonPushed(tbbAreaUse);
            }
        }

        private void LineOpsMenuItems_Click(object sender, System.EventArgs e)
        {
            MenuItem tSenderMenu = sender as MenuItem;
            if (tSenderMenu != null)
            {
                // The break item is a toggle, not an operation: it adds or removes the $brk suffix
                // on the current line-ops option without pushing the button.
                if (tSenderMenu == miLineOpsOptBrk)
                {
                    tSenderMenu.Checked = !tSenderMenu.Checked;
                    string tOptions = _ToolCtrl.GetButtonOption(tbbLineOps);
                    // The IndexOf tests keep the suffix from being added twice or removed when
                    // absent.
                    if (tSenderMenu.Checked && tOptions.IndexOf("$brk") < 0)
                    {
                        _ToolCtrl.ModifyButtonOption(tbbLineOps, tOptions + "$brk");
                    }
                    else if (!tSenderMenu.Checked && tOptions.IndexOf("$brk") >= 0)
                    {
                        _ToolCtrl.ModifyButtonOption(tbbLineOps, tOptions.Replace("$brk", ""));
                    }
                }
                else if (tSenderMenu.Tag is string)
                {
                    tbbLineOps.Pushed = false;
                    tbbLineOps.ImageKey = "line-ops-" + (string)tSenderMenu.Tag + ".ico";
                    // Choosing an operation keeps the break setting: Tag abc with the break item
                    // checked gives the option abc$brk.
                    _ToolCtrl.ModifyButtonOption(tbbLineOps, (string)tSenderMenu.Tag + (miLineOpsOptBrk.Checked ? "$brk" : ""));
                    _ToolCtrl.ButtonPushed(tbbLineOps);
                }
            }
        }

        /// <summary>
        /// Clones the current floor into the floor stored in the clicked item's Tag; those items
        /// are rebuilt on each click of the clone button.
        /// </summary>
        private void CloneFloorMenuItems_Click(object sender, System.EventArgs e)
        {
            if (_FloorCtrl.CurrentFloor != null)
            {
                string tDialogText = ResourceHelper.GetString("CToolBar.CloneConfDlgText");
                // On success the map is redrawn, the floor buttons are refreshed, and the view
                // moves to the target floor.
                if (CloneFloor(_FloorCtrl.CurrentFloor, (FloorDef)((MenuItem)sender).Tag))
                {
                    _MapWindow.Refresh();
                    _FloorCtrl.UpdateButtons(true);
                    _FloorCtrl.FloorButtonPushed((FloorDef)((MenuItem)sender).Tag);
                    UpdateInterface();
                }
                else
                {
                    MessageBox.Show(ResourceHelper.GetString("CToolBar.CloneErrorDlgText"),
                                    ResourceHelper.GetString("CToolBar.CloneDialogTitle"),
                                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Sets the extraction target used by the search, extract and batch XML export actions;
        /// only ToolStripMenuItems whose Tag is an ExtractionTarget are accepted.
        /// </summary>
        private void ExtractCfgMenuItem_Click(object sender, System.EventArgs e)
        {
            ToolStripMenuItem tSenderMenu = sender as ToolStripMenuItem;
            if (tSenderMenu != null && tSenderMenu.Tag is ExtractionTarget)
            {
                _ExtractCtrl.SetCurrentTarget((ExtractionTarget)tSenderMenu.Tag);
                UpdateInterface();
            }
        }
        #endregion

        #region Areas info
        /// <summary>
        /// Draws the area-info elements on top of the workspace after each render, only while
        /// _AreaInfoElems is set.
        /// </summary>
        private void MapWindowWkspace_OnAfterRenderWorkspace(c3dCamera oCamera)
        {
            if (_AreaInfoElems != null)
            {
                // A composite fill symbol with a point symbol and a text symbol as children; the
                // text symbol takes its alignment, text, rotation and height from the element
                // properties named here.
                cMapSymbolCPX tFill = new cMapSymbolCPX();
                cMapSymbolTXT tText = new cMapSymbolTXT();
                cMapSymbolPNT tPoint = new cMapSymbolPNT();
                tPoint.Color = 0xFF;
                tPoint.SetEnabled(true);
                tText.Color = 0xFFFF00;
                tText.AlignmentField = "justification";
				tText.TextField = "text";
				tText.ShowInPanning = true;
				tText.RotationField = "rotation";
				tText.RotationFixed = -1;
				tText.HeightField = "height";
				tText.HeightFixed = -1;
				tText.Width = 1;
				tText.Style = 0;
				tFill.Color = 0x00FF00;
				tFill.ChildSymbols.Add(tPoint);
				tFill.ChildSymbols.Add(tText);
				foreach (cElement tElem in ((ArrayList)_AreaInfoElems))
				{
					tElem.SetProperty("text", "aaaa");
					_MapWindow.Workspace.Render(tElem, tFill);
				}
			}
		}
        #endregion

        #region tbButtonBar_ButtonClick

        /// <summary>
        /// Dispatches toolbar clicks by comparing e.Button with each known button; only the first
        /// matching branch runs.
        /// </summary>
        private void tbButtonBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            /* ¿Menú de propiedades de CADS? */
            if (e.Button == tbbProperties)
            {
                /* Menú desplegable de propiedades de CADS. */
                cmsExtractsCfg.Show(tbButtonBar, new Point(tbbProperties.Rectangle.Location.X,
                                                          tbbProperties.Rectangle.Bottom));
                // Returns early so the properties button reaches none of the branches below.
                return;
            }

            #region Botones de planta/quickarea/quickpoint/copropiedad
            if (e.Button == tbbFloorAll || e.Button == tbbQkFloorGen ||
                e.Button == quickFloorUnder2Button || e.Button == quickFloorUnder1Button ||
                e.Button == tbbQkFloor0 || e.Button == tbbQkFloor1 || e.Button == tbbQkFloor2 ||
                e.Button == tbbQkFloor3 || e.Button == tbbQkFloor4 || e.Button == tbbQkFloor5 ||
                e.Button == tbbQkFloor6)
            {
                // Quick-floor buttons are handed to the floor controller as buttons; the N-floor
                // button instead opens its drop-down menu.
                _FloorCtrl.FloorButtonPushed(e.Button);
                UpdateInterface();
            }

            else if (e.Button == tbbFloorN)
            {
                /* Menú desplegable de plantas. */
                ((ContextMenu)tbbFloorN.DropDownMenu).Show(tbButtonBar, new Point(tbbFloorN.Rectangle.Location.X,
                                                                              tbbFloorN.Rectangle.Bottom));
            }

            else if (e.Button == tbbCloneFlr)
            {
                // The clone menu is rebuilt on every click from the floors that the current floor
                // can be cloned into, each item keeping its FloorDef in Tag.
                IList<FloorDef> tTargetCloneFloors = _FloorCtrl.GetCurrentFloorClonationTargets();
                cmnCloneFloor.MenuItems.Clear();
                foreach (FloorDef tFloor in tTargetCloneFloors)
                {
                    MenuItem tIt = new MenuItem();
                    tIt.Text = tFloor.FloorDesc;
                    tIt.Tag = tFloor;
                    tIt.Click += new EventHandler(CloneFloorMenuItems_Click);
                    cmnCloneFloor.MenuItems.Add(tIt);
                }
                cmnCloneFloor.Show(tbButtonBar, new Point(tbbCloneFlr.Rectangle.Location.X, tbbCloneFlr.Rectangle.Bottom));
            }

            else if (e.Button == tbbCopySel)
            {
                // Copying needs a non-general current floor and a non-empty selection; on success
                // the map selection is cleared.
                if (!_FloorCtrl.CurrentFloor.IsGeneral && _CurrentSelection != null)
                {
                    if (CopySelectionToFloor(_CurrentSelection, _FloorCtrl.CurrentFloor))
                        _MapWindow.DoSelectNull();
                    else
                        MessageBox.Show("No pudo copiarse nada.", "Copiar selección",
                                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            #endregion

            #region Otros botones
            else if (e.Button == tbbQkUseAAL  || e.Button == tbbQkUsePTO || e.Button == quickUseVButton ||
                e.Button == tbbCopro     || e.Button == tbbUrbUnit  || e.Button == tbbUrbUnitDel ||
                e.Button == tbbCharge    || e.Button == tbbStairs   || e.Button == tbbdoor ||
                e.Button == tbbFacade    || e.Button == tbbLineNorm || e.Button == tbbLineUse ||
                e.Button == tbbAreaUse   || e.Button == tbbLineOps  || e.Button == tbbMoveText ||
                e.Button == tbbDelete    || e.Button == tbbAreaInfo)
            {
                // Drawing and editing tools are all handed to the tool controller, which tracks
                // which one is active.
                _ToolCtrl.ButtonPushed(e.Button);
            }

            else if (e.Button == tbbUseN)
            {
                // While released, the use button opens its menu so a use is chosen first; when
                // pushed, the click goes to the tool controller.
                if (e.Button.Pushed == false)
                {
                    /* Menú desplegable de elegir tipo de uso. */
                    ((ContextMenu)tbbUseN.DropDownMenu).Show(tbButtonBar, new Point(tbbUseN.Rectangle.Location.X,
                                                                                  tbbUseN.Rectangle.Bottom));
                }
                else
                {
                    _ToolCtrl.ButtonPushed(tbbUseN);
                }
            }

            else if (e.Button == tbbAreaInfo)
            {
                UpdateAreasInfo();
            }

			else if (e.Button == tbbSearch)
			{
				SearchParcels();
			}

			else if (e.Button == tbbExtract)
			{
				ExtractParcels();
            }

            else if (e.Button == tbbCheck)
            {
                // Check and batch export both lead to CheckAndExportGisFile, the latter through
                // ExportBatchToXML with messages off.
                CheckAndExportTopology();
            }

            else if (e.Button == tbbExportXML)
            {
                ExportBatchToXML();
            }
            #endregion
        }
        #endregion

        #endregion

        #region Dispose
        /// <summary>
        /// Standard component disposal: the designer container is disposed only on explicit
        /// disposal, then the base class runs.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
        }
        #endregion
    }
}
