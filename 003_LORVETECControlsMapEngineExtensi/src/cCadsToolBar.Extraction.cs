/*
 * Private helpers of the map extension that drive its toolbar actions: loading an extraction
 * configuration from XML, cloning or copying line elements between floors, refreshing button
 * states, building area labels, searching parcels by reference, extracting selected parcels to
 * .bin files and starting the topology check. They share the extension's state: the map window and
 * its active object, the current selection, the floor controller, and the extraction controller,
 * whose current target supplies the search file, field names, target directory and extraction
 * rules. SetFeature keeps an element's idFeature and its "feature" property in step, and the floor
 * and area helpers rely on it. Several actions report their outcome through message boxes and the
 * application's status and progress panels.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Xml;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Controls.Editor;

namespace LORVETEC.Controls.MapEngine.Extensions {
    /// <summary>
    /// Extensión de controlador de MapEngine para GARVEREXCadsToolbar
    /// </summary>
    public partial class cCadsToolBar : IMapExtension {
        #region Métodos privados
        /// <summary>
        /// Función auxiliar para cargar la configuración de una extracción
        /// </summary>
        /// <param name="filename">Fichero XML de configuración</param>
        /// <returns>Un ExtractionType con los datos en caso de éxito o null si hay error</returns>
        private ExtractionType LoadTransformsConfig(string filename) {
            // Returned as is on success. The catch block resets it to null, so callers get either
            // a fully parsed configuration or null, never a partial one.
            ExtractionType extT = null;

            try {
                extT = new ExtractionType();
                //Se le asignan valores por defecto
                extT.ParcelField = "";
                // ParcelField and both lists get defaults, so a file without parcelfile,
                // additional-search or element nodes still yields an object with empty lists.
                // SearchFile and BlockField get no default here.
                extT.Transforms = new List<ElementTransform>();
                extT.AddtSearchs = new List<ExtractionType.AdditionalSearch>();

                //Intentar abrir el XML
                XmlTextReader tr = new XmlTextReader(filename);
                // Both the reader and the document have XmlResolver set to null, so external
                // resources such as DTDs or external entities are not fetched while loading.
                tr.XmlResolver = null;
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.Load(tr);

                //Configuración del fichero para la búsqueda de parcelas
                string xpath = "/transform/parcelfile[@searchfile and @blockfield and @parcelfield]";
                // The XPath only matches parcelfile nodes that carry all three attributes. When
                // several match, only the first is used; when none match, the search settings are
                // left as they are.
                XmlNodeList xlist = xd.DocumentElement.SelectNodes(xpath);
                if (xlist.Count > 0) {
                    extT.SearchFile = xlist[0].Attributes["searchfile"].Value;
                    extT.BlockField = xlist[0].Attributes["blockfield"].Value;
                    extT.ParcelField = xlist[0].Attributes["parcelfield"].Value;
                }

                //Búsquedas adicionales
                xpath = "/transform/additional-search[@query and @mode]";
                // Each additional-search node needs both query and mode to be selected. Filename
                // is optional and is left unset when missing.
                xlist = xd.DocumentElement.SelectNodes(xpath);
                foreach (XmlNode xn in xlist) {
                    ExtractionType.AdditionalSearch addtSearch = new ExtractionType.AdditionalSearch();
                    if( xn.Attributes["filename"]!=null ){
                        addtSearch.FileName = xn.Attributes["filename"].Value;
                    }
                    addtSearch.Query = xn.Attributes["query"].Value;
                    // Mode matching is exact and case-sensitive. Only "line-intersection" selects
                    // LineIntersection; any other value, including "Line-Intersection", falls back
                    // to Full.
                    switch (xn.Attributes["mode"].Value) {
                        case "line-intersection":
                            addtSearch.Mode = ExtractionType.AdditionalSearch.AddtSearchMode.LineIntersection;
                            break;
                        default:
                            addtSearch.Mode = ExtractionType.AdditionalSearch.AddtSearchMode.Full;
                            break;
                    }
                    extT.AddtSearchs.Add(addtSearch);
                }

                //Configuración de los elementos a exportar
                xpath = "/transform/element[@description and @type]";
                // Each element node with description and type becomes one ElementTransform, added
                // to Transforms in document order.
                xlist = xd.DocumentElement.SelectNodes(xpath);
                foreach (XmlNode xn in xlist) {
                    ElementTransform trans = new ElementTransform();
                    trans.Description = xn.Attributes["description"].Value;
                    // Type names are matched case-sensitively. An unknown value such as "polygon"
                    // maps to eGeometryTypes.Null instead of failing.
                    switch (xn.Attributes["type"].Value) {
                        case "Polygon": trans.Type = eGeometryTypes.Polygon; break;
                        case "Line": trans.Type = eGeometryTypes.Line; break;
                        case "Point": trans.Type = eGeometryTypes.Point; break;
                        default: trans.Type = eGeometryTypes.Null; break;
                    }
                    // The feature attribute is optional and is only applied when IsNumeric accepts
                    // its value.
                    if (xn.Attributes["feature"] != null && IsNumeric(xn.Attributes["feature"].Value)) {
                        trans.Feature = Convert.ToInt32(xn.Attributes["feature"].Value);
                    }
                    // Empty name or symbolfield attributes are treated like missing ones and leave
                    // the corresponding properties untouched.
                    if (xn.Attributes["name"] != null && xn.Attributes["name"].Value.ToString() != "") {
                        trans.FileName = xn.Attributes["name"].Value;
                    }
                    if (xn.Attributes["symbolfield"] != null && xn.Attributes["symbolfield"].Value.ToString() != "") {
                        trans.SymbolField = xn.Attributes["symbolfield"].Value.ToString() ;
                    }
                    // Child nodes are matched on their full qualified name, so the binout prefix
                    // must be written literally. Any other child is ignored.
                    foreach (XmlNode xn2 in xn.ChildNodes) {
                        if (xn2.Name == "binout:label") {
                            XmlAttribute xa = xn2.Attributes["binout:cod"];
                            XmlAttribute xaLabelField = xn2.Attributes["shpin:labelfield"];
                            XmlAttribute xaRotation = xn2.Attributes["binout:rotation"];
                            XmlAttribute xaRotationField = xn2.Attributes["binout:rotationfield"];
                            XmlAttribute xaUseLineRotation = xn2.Attributes["binout:uselinerotation"];
                            XmlAttribute xaPosLabel = xn2.Attributes["binout:poslabel"];
                            // An output is only added when binout:cod is present and numeric;
                            // otherwise the whole label child is skipped.
                            if (xa != null && IsNumeric(xa.Value)) {
                                ElementTransform.TransformOutput output = new ElementTransform.TransformOutput();
                                output.OutType = TransformOutType.Label;
                                output.OutCode = Convert.ToInt32(xa.Value);
                                if (xaRotation != null && IsNumeric(xaRotation.Value)) {
                                    // Parsed with the invariant culture, so "12.5" gives 12.5
                                    // whatever the machine's regional settings. A missing or
                                    // non-numeric value leaves the rotation null.
                                    output.LabelRotation = Convert.ToDouble(xaRotation.Value, System.Globalization.CultureInfo.InvariantCulture);
                                } else {
                                    output.LabelRotation = null;
                                }
                                // The label field is read from the shpin prefix, while the other
                                // label attributes use binout. Missing field attributes become
                                // empty strings.
                                output.LabelField = xaLabelField != null ? xaLabelField.Value : "";
                                output.LabelRotationField = xaRotationField != null ? xaRotationField.Value : "";
                                // Only the exact string "true" enables line rotation; "True" or
                                // "1" leave it false.
                                output.LabelUseLineRotation = xaUseLineRotation != null && xaUseLineRotation.Value == "true";
                                // Without binout:poslabel the label position defaults to "first".
                                output.LabelPosition = xaPosLabel != null ? xaPosLabel.Value : "first";
                                trans.OutElements.Add(output);
                            }
                        } else if (xn2.Name == "binout:polygon") {
                            XmlAttribute xa = xn2.Attributes["binout:cod"];
                            if (xa != null && IsNumeric(xa.Value)) {
                                ElementTransform.TransformOutput output = new ElementTransform.TransformOutput();
                                output.OutType = TransformOutType.Polygon;
                                output.OutCode = Convert.ToInt32(xa.Value);
                                trans.OutElements.Add(output);
                            }
                        } else if (xn2.Name == "binout:line") {
                            XmlAttribute xa = xn2.Attributes["binout:cod"];
                            if (xa != null && IsNumeric(xa.Value)) {
                                ElementTransform.TransformOutput output = new ElementTransform.TransformOutput();
                                output.OutType = TransformOutType.Line;
                                output.OutCode = Convert.ToInt32(xa.Value);
                                // Line outputs may carry a numeric priority attribute that has no
                                // prefix. It is left unset when missing or non-numeric.
                                XmlAttribute xaPriority = xn2.Attributes["priority"];
                                if (xaPriority != null && IsNumeric(xaPriority.Value)) {
                                    output.Priority = Convert.ToInt32(xaPriority.Value);
                                }
                                trans.OutElements.Add(output);
                            }
                        } else if (xn2.Name == "binout:point") {
                            XmlAttribute xa = xn2.Attributes["binout:cod"];
                            if (xa != null && IsNumeric(xa.Value)) {
                                ElementTransform.TransformOutput output = new ElementTransform.TransformOutput();
                                output.OutType = TransformOutType.Point;
                                output.OutCode = Convert.ToInt32(xa.Value);
                                trans.OutElements.Add(output);
                            }
                        }
                    }
                    extT.Transforms.Add(trans);
                }
            } catch (Exception ex) {
                // Any failure here is reported to the user, and the result becomes null. This
                // covers a missing file, malformed XML and a conversion error.
                MessageBox.Show(ex.Message, "GARVEREXCadsToolBar: error de configuración",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                extT = null;
            }
            return extT;
        }

        /// <summary>
        /// Función auxiliar para clonar un piso a otro
        /// </summary>
        /// <param name="srcFloor">Piso origen</param>
        /// <param name="destFloor">Piso destino</param>
        /// <returns>Verdad si se ha hecho algún clon</returns>
        private bool CloneFloor(FloorDef srcFloor, FloorDef destFloor) {
            // Cloning only works on an active c3dFeatureFile. Without one, the method returns
            // false before touching anything.
            if (_MapWindow.ActiveObject == null || !(_MapWindow.ActiveObject is c3dFeatureFile)) {
                return false;
            }
            if (destFloor.IsGeneral) {
                return false; //No hacemos nada si queremos clonar en una planta general
            }
            cGisFile gisfile = ((c3dFeatureFile)_MapWindow.ActiveObject).GetGisFile();
            cFeatureCursor fc = gisfile.FeatureCursor;
            cElements cloned = new cElements();
            // Elements are read by index from the feature cursor, as the inline note requires.
            // Clones are collected in a separate list and appended only after the loop.
            for (int i = 0; i < fc.NumElements; i++) {//Ojo, no puede usarse elementcursor con modificaciones del gisfile
                cElement element = fc.GetElement(i);
                // Deleted elements, non-line geometry and elements without a "feature" property
                // are skipped.
                if((element.State & eGeometryStates.Deleted)==0
                    && element.Type==eGeometryTypes.Line && element.IndexOfProperty("feature")>=0){
                    //Si es una línea que incluya rasante...
                    int feature = Convert.ToInt32(element.GetProperty("feature").Value);
                    // Only features that belong to the source floor are cloned.
                    // ConvertFeatureToFloor maps the feature number into the destination floor.
                    if( srcFloor.IsFeatureInFloor(feature) ){
                        cElement cloning = element.Clone(
                            eAssignDataModes.Clone,
                            eAssignDataModes.Clone);
                        SetFeature(cloning, srcFloor.ConvertFeatureToFloor(feature, destFloor));
                        // SetFeature writes the converted value into idFeature, so a clone whose
                        // converted feature is zero or negative is dropped here.
                        if( cloning.idFeature>0 ) cloned.Add(cloning);
                    }
                }
            }
            //Borramos la selección activa y añadimos los elementos clonados
            if (_MapWindow.EditorProvider != null) {
                // With an editor provider, the clones go in through one DoAppendElements call
                // labelled with both floor names, and the selection is cleared afterwards. Without
                // one, each clone is appended directly and reported to the window as Added.
                _MapWindow.EditorProvider.DoAppendElements(gisfile, cloned, "Clonación planta " + srcFloor.FloorName + " a " + destFloor.FloorName);
                _MapWindow.DoSelectNull();
            } else {
                foreach(cElement ce in cloned){
                   cElement appended = gisfile.AppendElement(ce, true);
                   _MapWindow.DoModifyElements(appended, gisfile, eGeometryStates.Added);
                }
            }
            // Returns true whenever the two opening checks pass, even if no element qualified and
            // the clone list was empty.
            return true;
        }

        /// <summary>
        /// Copia los elementos de selección del fichero activo a otra planta, transformando su planta
        /// </summary>
        /// <param name="selection">Selección actual</param>
        /// <param name="destFloor">Planta destino, ya tratada por la función que la llama</param>
        /// <returns>Verdad si se han hecho copias a la planta destino</returns>
        private bool CopySelectionToFloor(IMemRecordset selection, FloorDef destFloor) {
            // The cast assumes the active object is a c3dFeatureFile, so callers must check that
            // before calling.
            cGisFile gisfile = ((c3dFeatureFile)_MapWindow.ActiveObject).GetGisFile();
            cElements copied = new cElements();
            foreach (cElement element in selection.GetElements()) {
                if (element.Type == eGeometryTypes.Line && element.IndexOfProperty("feature") >= 0) {
                    int feature = Convert.ToInt32(element.GetProperty("feature").Value);
                    // The source floor is looked up from each element's own feature number, so a
                    // selection spanning several floors is handled element by element.
                    FloorDef fd = _FloorCtrl.GetFloorByFeature(feature);
                    // Elements with no known floor, or already on the destination floor, are not
                    // copied.
                    if (fd != null && fd!=destFloor) {
                        cElement copying = element.Clone(
                            eAssignDataModes.Clone,
                            eAssignDataModes.Clone);
                        SetFeature(copying, fd.ConvertFeatureToFloor(feature, destFloor));
                        copied.Add(copying);
                    }
                }
            }
            if (copied.Count > 0) {
                foreach (cElement copied_elem in copied) {
                    if (copied_elem.Type == eGeometryTypes.Line) {
                        // Line copies are inserted through CLineTool.InsertBreakingLine with the
                        // destination floor rather than being appended directly.
                        CLineTool.InsertBreakingLine(_MapWindow, gisfile, destFloor, copied_elem, false, null);
                    } else {
                        if (_MapWindow.EditorProvider != null) {
                            _MapWindow.EditorProvider.DoAppendElement(gisfile, copied_elem, "Copia de elemento");
                            _MapWindow.DoSelectNull();
                        } else {
                            gisfile.AppendElement(copied_elem, true);
                            _MapWindow.DoModifyElements(copied_elem, gisfile, eGeometryStates.Added);
                        }
                    }
                }
                // Returns true only when at least one element was copied.
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Accepts any text the invariant culture can parse with NumberStyles.Any, such as "42",
        /// "-3.5" or "1,000". A null value becomes an empty string and yields false.
        /// </summary>
        internal static bool IsNumeric(object oValue) {
            double dResult;
            return double.TryParse(Convert.ToString(oValue),
                System.Globalization.NumberStyles.Any,
                System.Globalization.NumberFormatInfo.InvariantInfo,
                out dResult);
        }

        /// <summary>
        /// Keeps the element's idFeature and its "feature" attribute in step. Elements without that
        /// attribute only get idFeature set.
        /// </summary>
        internal static void SetFeature(cElement element, int value) {
            element.idFeature = value;
            if (element.IndexOfProperty("feature") >= 0) {
                element.SetProperty("feature", value);
            }
        }

        /// <summary>
        /// Actualizar el estado de habilitación de los botones
        /// </summary>
        private void UpdateInterface() {
            // With no map window, every button is disabled.
            if (_MapWindow != null) {
                // Only an active c3dFeatureFile that is not read-only counts as writable, and that
                // only gates the clone button.
                bool isWritable = _MapWindow.ActiveObject != null 
                    && _MapWindow.ActiveObject is c3dFeatureFile
                    && !((c3dFeatureFile)_MapWindow.ActiveObject).ReadOnly;
                tbbCloneFlr.Enabled = isWritable && _FloorCtrl.CurrentFloor != null;
                // Copying needs a current floor and a non-empty selection.
                tbbCopySel.Enabled = _FloorCtrl.CurrentFloor != null 
                    && _CurrentSelection != null 
                    && _CurrentSelection.GetRecordCount() > 0;
                tbbSearch.Enabled = _ExtractCtrl.CurrentTarget != null;
                // Extraction needs a selection and a current extraction target. Search and XML
                // export need only the target.
                tbbExtract.Enabled = _CurrentSelection != null && _ExtractCtrl.CurrentTarget != null;
                // Checking is enabled as soon as any floor is defined.
                tbbCheck.Enabled = _FloorCtrl.ExistsAnyFloor();
                tbbExportXML.Enabled = _ExtractCtrl!=null && _ExtractCtrl.CurrentTarget != null;
            } else {
                tbbCloneFlr.Enabled = false;
                tbbCopySel.Enabled = false;
                tbbSearch.Enabled = false;
                tbbExtract.Enabled = false;
                tbbCheck.Enabled = false;
                tbbExportXML.Enabled = false;
            }
            // Runs even without a map window. Each menu item's Tag holds an ExtractionTarget, and
            // only the item equal to the current target is checked.
            foreach (ToolStripMenuItem item in cmsExtractsCfg.Items) {
                item.Checked = (ExtractionTarget)item.Tag == _ExtractCtrl.CurrentTarget;
            }
        }

        /// <summary>
        /// True when the tool assigned to tbbUseN exists and has a non-null option value under
        /// usename. False when there is no tool controller or no such tool.
        /// </summary>
        private bool IsValidUse(string usename) {
            if (_ToolCtrl != null) {
                ToolClass tool = _ToolCtrl.GetToolOfButton(tbbUseN);
                if (tool != null && tool.GetOptionValue(usename) != null) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Actualiza el informe de áreas cerradas
        /// </summary>
        private void UpdateAreasInfo(){
            // Area labels are built only when three conditions hold: the area info button is
            // pushed, the active object is a c3dFeatureFile and a current floor exists. Otherwise
            // the cached labels are cleared.
            if (tbbAreaInfo.Pushed && _MapWindow != null
                && _MapWindow.ActiveObject is c3dFeatureFile
                && _FloorCtrl.CurrentFloor != null) {
                cGisFile gisfile = ((c3dFeatureFile)_MapWindow.ActiveObject).GetGisFile();
                FloorDef fd = _FloorCtrl.CurrentFloor;
                // Selects the current floor's feature range as a half-open interval. With
                // FeatureBase 100 and FeatureExtent 50, the query is "feature >= 100 AND feature <
                // 150".
                cElements elements = gisfile.Search("feature >= " + fd.FeatureBase + " AND feature < " + (fd.FeatureBase + fd.FeatureExtent));
                cTopology topo = new cTopology();
                // ProcessCentroids is set before CreateTopology runs, and each element that
                // CreateTopology returns gets one label.
                topo.ProcessCentroids = true;
                cElements elementsWithArea = topo.CreateTopology(elements);
                _AreaInfoElems = new cElements();
                foreach (cElement element in elementsWithArea) {
                    // Each label shows the element's area as text at a centroid found within the
                    // element, with size 0.5.
                    cElement text = gisfile.MakeText(element.GetArea().ToString(), element.GetCentroid(eCentroidSearchingModes.Within), 0.5);
                    text.SetProperty("color", 65535);
                    text.SetProperty("height", 1);
                    // The value 606 goes through SetFeature so that idFeature and the feature
                    // property agree. Labels are only kept in _AreaInfoElems and are not appended
                    // to the GIS file here.
                    SetFeature(text, 606);
                    text.SetProperty("rgbcolor", 65535);
                    _AreaInfoElems.Add(text);
                }
            } else {
                _AreaInfoElems = null;
            }
        }

        /// <summary>
        /// Búsqueda de parcelas por referencias
        /// </summary>
        private void SearchParcels() {
            //Preguntar referencias
            cCtbSearchBox frmSearch = new cCtbSearchBox();
            // The dialog is modal. When it is not accepted nothing happens, and the user can
            // simply start the search again.
            frmSearch.ShowDialog();
            //Comprobar resultados
            if (!frmSearch.Accepted) {
                //Esperando que vuelva a llamar a la función
            } else {
                string block = frmSearch.GetBlock();
                string parcel = frmSearch.GetParcel();
                // A block reference is required. The parcel reference is optional and only narrows
                // the query.
                if (block.Length > 0) {
                    cElements search = new cElements();
                    cGisFile gisFile = null;
                    //Localizar el fichero de búsquedas en el MapWindow
                    foreach (c3dObject mapObj in _MapWindow.Workspace.Objects) {
                        if( mapObj is c3dFeatureFile ){
                            gisFile = ((c3dFeatureFile)mapObj).GetGisFile();
                            string searchFile = System.IO.Path.GetFileName(gisFile.SourceName);
                            if( searchFile.Equals(_ExtractCtrl.GetCurrentSearchFile(), StringComparison.CurrentCultureIgnoreCase) ){
                                //Formar la consulta
                                string expresion = _ExtractCtrl.GetCurrentBlockField() + " = '" + block.Replace("'", "''") + "'";
                                if (parcel.Length > 0) {
                                    expresion += " AND " + _ExtractCtrl.GetCurrentParcelField() + " = '" + parcel.Replace("'", "''") + "'";
                                }
                                //Hacer consulta y buscar elementos
                                _MapApplication.StatusMessagePanel.Text = "Buscando parcelas...";
                                // The status text and wait cursor are set only around the search
                                // and restored right after it.
                                Cursor.Current = Cursors.WaitCursor;
                                search = gisFile.Search(expresion);
                                _MapApplication.StatusMessagePanel.Text = "";
                                Cursor.Current = Cursors.Default;
                                break;
                            }
                        }
                    }
                    // If no file matched, search stays empty, so the not-found message is shown
                    // and the selection is cleared.
                    if (gisFile != null && search.Count > 0) {
                        //Resaltar los polígonos encontrados
                        _MapWindow.DoSelectElements(search, gisFile);
                        _MapWindow.DoZoomToExtent(search.GetExtent());
                        // Found parcels are selected and zoomed to. A count is only reported when
                        // more than one matched.
                        if (search.Count > 1) {
                            MessageBox.Show("Número de parcelas seleccionadas: "+search.Count, "Búsqueda de parcela",
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    } else {
                        MessageBox.Show("No se ha encontrado ninguna parcela con esa referencia.", "Búsqueda de parcela",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                        _MapWindow.DoSelectNull();
                    }
                } else {
                    // An empty block reference is rejected with a warning.
                    MessageBox.Show("Referencia no válida.", "Búsqueda de parcela",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Función de exportación de parcelas seleccionadas
        /// </summary>
        private void ExtractParcels() {
            c3dWorkspace workspace; cGisFile gisfile;
            // Extraction needs a map window and a current selection. The selection's owner file
            // supplies the transformers for each new extraction file.
            if (_MapWindow != null && _CurrentSelection != null) {
                workspace = _MapWindow.Workspace;
                gisfile = _CurrentSelection.OwnerFile;
            } else {
                return;
            }
            bool createNew = true;
            cElements parcels = new cElements();
            // Only polygons in the selection are treated as parcels; other geometry is ignored.
            foreach( cElement element in _CurrentSelection.GetElements() ){
                if (element.Type == eGeometryTypes.Polygon) {
                    parcels.Add(element);
                }
            }
            if (parcels.Count == 0) {
                MessageBox.Show("No hay ningún elemento de tipo polígono seleccionado.","Extracción de parcela",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            } else {
                // With a single parcel, createNew stays true and the result opens in a new
                // document. With several, Yes opens each in its own document, No only writes the
                // files while showing progress, and Cancel stops before anything is written.
                if (parcels.Count > 1) {
                    DialogResult nmb_res = MessageBox.Show(
                        "Hay actualmente seleccionados " + parcels.Count + " elementos.\n\n" +
                        "¿Desea abrir cada parcela extraída en un nuevo documento?",
                        "Extracción de parcela", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    this._MapWindow.Refresh(); //Evitar que MessageBoxes atascadas se queden repintadas encima del mapa
                    if (nmb_res == DialogResult.Cancel) {
                        _MapApplication.StatusMessagePanel.Text = "Extracción de parcelas cancelada.";
                        return;
                    }
                    createNew = nmb_res == DialogResult.Yes;
                }
                Cursor.Current = Cursors.WaitCursor;
                // The progress panel is only prepared and made visible when results are not opened
                // as documents.
                if( !createNew ){
                    _MapApplication.ProgressPanel.Minimum = 1;
                    _MapApplication.ProgressPanel.Maximum = 100;
                    _MapApplication.ProgressPanel.Value = 1;
                    _MapApplication.ProgressPanel.Visible = true;
                    _MapApplication.StatusMessagePanel.Text = "Extrayendo parcelas...";
                }
                //Bucle para extraer todas las parcelas
                int[] priorityFeatures = _ExtractCtrl.GetLineFeaturesPriority();
                DialogResult resOverw = DialogResult.Yes;
                // The loop ends early when an overwrite prompt returns Cancel. resOverw is reset
                // to Yes for each parcel, so a parcel without an existing file is always
                // extracted.
                for (int p = 0; p < parcels.Count && resOverw != DialogResult.Cancel; p++) {
                    cElement parcela = parcels[p];
                    string filename = _ExtractCtrl.GetExtractedFilename(parcela);
                    //Comprobar si existe el archivo BIN
                    resOverw = DialogResult.Yes;
                    // An existing .bin in the target directory triggers a prompt. In document mode
                    // No opens the existing file unchanged; in batch mode No skips the parcel.
                    if (File.Exists(_ExtractCtrl.GetCurrentTargetDir() + "\\" + filename + ".bin")) {
                        if (createNew) {
                            resOverw = MessageBox.Show("Ya existe un archivo BIN para la parcela " + filename
                                + ".\n\n¿Desea continuar la extracción sobreescribiéndolo?\n\n(Si pulsa \"NO\" simplemente se abrirá el existente.)",
                                "Extracción de parcela", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                        } else {
                            resOverw = MessageBox.Show("Ya existe un archivo BIN para la parcela " + filename
                                + ".\n\n¿Desea volverla a extraer (sobreescribiéndolo)?\n",
                                "Extracción de parcela", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                        }
                        this._MapWindow.Refresh(); //Evitar que MessageBoxes atascadas se queden repintadas encima del mapa
                    }
                    //Extraer la parcela (según la respuesta a la MessageBox)
                    cGisFile ext_gisfile = null;
                    if (resOverw == DialogResult.Yes) {
                        //Crear el archivo de extracción
                        if (!Directory.Exists(_ExtractCtrl.GetCurrentTargetDir())) {
                            Directory.CreateDirectory(_ExtractCtrl.GetCurrentTargetDir());
                        }
                        ext_gisfile = new cGisFile();
                        // The new file takes its transformers from the selection's file. It is
                        // created as a MultiPatch file with no fields and with the Origin and
                        // Precision attributes listed below.
                        ext_gisfile.AssignTransformers(gisfile);
                        try {
                            Hashtable extractAttribs = new Hashtable();
                            extractAttribs.Add("Origin", "0,0,0");
                            extractAttribs.Add("Precision", 100);
                            ext_gisfile.Create(_ExtractCtrl.GetCurrentTargetDir() + "\\" + filename + ".bin",
                                eShapeFileType.MultiPatch, true, new cFieldsDef(), extractAttribs);
                            //Extraer la parcela y exportar del resto de ficheros abiertos
                            cElements extracted = new cElements();
                            int mslink = -1;
                            if (parcela.IndexOfProperty("mslink") >= 0) {
                                mslink = Convert.ToInt32(parcela.GetProperty("mslink").Value);
                            }
                            foreach (c3dObject wsObject in workspace.Objects) {
                                if (wsObject is c3dFeatureFile) {
                                    cGisFile enum_gisfile = ((c3dFeatureFile)wsObject).GetGisFile();
                                    //Buscamos sólo las entidades que "lleguen" al polígono
                                    cElements intersected = enum_gisfile.Search(parcela, eSearchingModes.Overlaps, "", null);
                                    foreach (cElement element in intersected) {
                                        extracted.AddRange(_ExtractCtrl.ExtractElement(enum_gisfile, element, ext_gisfile.Recordset.GetTableDef()));
                                    }
                                    //Buscamos también los que encontraron los criterios de búsquedas adicionales
                                    cElements addtional = _ExtractCtrl.GetAdditionalElements(enum_gisfile, parcela);
                                    foreach (cElement element in addtional) {
                                        if (!intersected.Contains(element)) {
                                            extracted.AddRange(_ExtractCtrl.ExtractElement(enum_gisfile, element, ext_gisfile.Recordset.GetTableDef()));
                                        }
                                    }
                                }
                            }
                            //Tratar líneas de rasante de forma especial si es preciso
                            cElements lines = extracted.GetElements(eGeometryTypes.Line);
                            // Line deduplication by feature priority only runs when there are at
                            // least two lines and priorities are configured.
                            if (lines.Count>1 && priorityFeatures!=null) {
                                cTopology topo = new cTopology();
                                lines = topo.getLinesNoDuplicates(lines, priorityFeatures);
                            }
                            //Juntar todos los elementos extraídos
                            foreach (cElement line in extracted.GetElements(eGeometryTypes.Line)) extracted.Remove(line);
                            extracted.AddRange(lines);
                            foreach (cElement extractedElem in extracted) {
                                extractedElem.State |= eGeometryStates.None;
                                ext_gisfile.AppendElement(extractedElem, true);
                            }
                            // The file is closed and disposed before it may be reopened below as a
                            // map object.
                            ext_gisfile.Close();
                            ext_gisfile.Dispose();
                        } catch (Exception) {
                            MessageBox.Show("No pudo crearse el archivo de extracción " + filename.ToUpper() + ".BIN.\n"
                                + "Si estuviera ya abierto en alguna pestaña del editor, ciérrela e\nintente la extracción de nuevo.",
                                "Extracción de parcela.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            this._MapWindow.Refresh(); //Evitar que MessageBoxes atascadas se queden repintadas encima del mapa
                            ext_gisfile = null;
                        }
                    }
                    //Crear objeto de mapa para el archivo de extracción
                    if (createNew && (resOverw == DialogResult.No || (resOverw == DialogResult.Yes && ext_gisfile != null))) {
                        c3dFeatureFile extGisFileObj = new c3dFeatureFile();
                        // Each extraction gets its own workspace named after the file, with
                        // transformers copied from the current workspace.
                        c3dWorkspace ext_workspace = new c3dWorkspace(filename, _MapApplication.Aliases);
                        ext_workspace.AssignTransformers(workspace);
                        extGisFileObj.Open(_ExtractCtrl.GetCurrentTargetDir() + "\\" + filename + ".bin", false, ext_workspace);
                        extGisFileObj.Name = filename;
                        extGisFileObj.Temporary = false;
                        ext_workspace.Objects.Add(extGisFileObj);
                        // The document is registered only when the host application implements
                        // IApplication. The zoom to the file's extent happens either way.
                        if (_MapApplication is IApplication) {
                            cDocument document = new cDocument(ext_workspace);
                            document.RemoveFileOnDestroy = false;
                            ((IApplication)_MapApplication).Documents.Add(document);
                        }
                        _MapWindow.DoZoomToExtent(extGisFileObj.GetExtent());
                    } else {
                        // Progress is (p + 1) * 100 / parcels.Count in integer arithmetic, so four
                        // parcels give 25, 50, 75 and 100.
                        _MapApplication.ProgressPanel.Value = (p + 1) * 100 / parcels.Count;
                        _MapApplication.ProgressPanel.Refresh();
                    }
                }
                // The final status reflects whether the loop ended through a Cancel answer. In
                // both cases the progress panel is hidden and the cursor restored.
                _MapApplication.StatusMessagePanel.Text = resOverw!=DialogResult.Cancel? "Extracción de parcelas finalizada.":"Extracción de parcelas cancelada.";
                _MapApplication.ProgressPanel.Visible = false;
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Función para chequear la topología y exportar la parcela activa
        /// </summary>
        private void CheckAndExportTopology() {
            // The check needs an active c3dFeatureFile and a workspace; otherwise the user is
            // asked to select a sketch file.
            c3dFeatureFile file = _MapWindow.ActiveObject as c3dFeatureFile;
            if (file != null && _MapWindow.Workspace != null) {
                CheckAndExportGisFile(file.GetGisFile(), true);
            } else {
                MessageBox.Show("Debe tener seleccionado un archivo de croquis.", "Exportación de topología");
            }
        }
        #endregion

    }
}
