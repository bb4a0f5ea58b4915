/*
 * Provides the map-editing tools of a CAD toolbar: moving and retyping text, deleting elements,
 * and measuring the enclosed area around a picked point. It also contains the controller that
 * binds toolbar buttons to those tools, and the rules that transform and extract elements into new
 * elements. A FloorController attaches a map window, and the ToolController then subscribes to its
 * mouse and selection events. Each MouseDown on that window calls ApplyCurrentTool, which runs the
 * selected tool's ApplyTool with the current floor, the last remembered selection and the button's
 * option string. Tools must be registered with AddTool before their buttons are added. Edits go
 * through the window's EditorProvider when one exists; otherwise the code updates the owning file
 * directly and then calls DoModifyElements.
 */
#define DBGLOG

using System;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Utils.GUI;
using LORVETEC.Utils.GUI.CommonDialogs;

namespace LORVETEC.Controls.MapEngine.Extensions
{
    public partial class cCadsToolBar : IMapExtension
    {
        // Edición de texto/nombre
        protected partial class EditTextTool : ToolClass
        {
            /// <summary>
            /// Left click drags the first vertex of the picked text element to a new position.
            /// Right click opens a dialog that replaces the element's "text" property. Clicks with
            /// any other button change nothing.
            /// </summary>
            public override void ApplyTool(cMapWndCtrl window, int wndX, int wndY, MouseButtons mouseBtn, 
                                           FloorDef floor, IMemRecordset selection, string option) 
            {
                if (window != null && window.ActiveObject != null)
                {
                    // The `as` cast yields null when the active object is not a c3dFeatureFile,
                    // and that null is passed on to SelectElements.
                    c3dFeatureFile geomFile = window.ActiveObject as c3dFeatureFile;
                    // Only the first returned recordset is searched. Any further recordsets from
                    // the hit test are ignored.
                    IMemRecordset[] recordsets = window.SelectElements(geomFile, wndX, wndY);
                    cElement textElement = null;

                    if (recordsets.Length > 0)
                    {
                        // Uses the first element that has the Text state and lacks the Deleted
                        // state. If the click hits only lines, or only deleted texts, nothing
                        // happens.
                        foreach (cElement texteleme in recordsets[0].GetElements())
                        {
                            if ((texteleme.State & eGeometryStates.Text) != 0 && (texteleme.State & eGeometryStates.Deleted) == 0)
                            {
                                textElement = texteleme;
                                break;
                            }
                        }

                        if (textElement != null)
                        {
                            if (mouseBtn == MouseButtons.Left)
                            {
                                // The text is selected before tracking starts, so the window shows
                                // which element is being dragged.
                                window.DoSelectElements(new cElements(textElement), geomFile.GetGisFile());

                                // TrackVertex returns the new geometry, or null when the drag does
                                // not complete. On null the element and the selection are left
                                // untouched.
                                cParts newPoint = window.DrawingEngine.TrackVertex(textElement, textElement.Geometry.pPoints[0]);
                                if (newPoint != null)
                                {
                                    // The previous geometry is kept so that the EditorProvider
                                    // receives both the old state and the new state of the change.
                                    cParts oldPart = textElement.Geometry;
                                    textElement.Geometry = newPoint;

                                    // With an EditorProvider the update is delegated to it.
                                    // Without one, the file is written directly and the window is
                                    // notified so it can redraw the element as edited.
                                    if (window.EditorProvider != null)
                                    {
                                        window.EditorProvider.DoUpdateElement(recordsets[0].OwnerFile, textElement, oldPart, "Desplazamiento texto");
                                    }
                                    else
                                    {
                                        recordsets[0].OwnerFile.UpdateElement(textElement.id, textElement, true);
                                        window.DoModifyElements(textElement, eGeometryStates.Edited);
                                    }

                                    // The selection is cleared only after a successful move. A
                                    // cancelled drag leaves the text selected.
                                    window.DoSelectNull();
                                }
                            }
                            else if (mouseBtn == MouseButtons.Right)
                            {
                                // window.Parent must be a Form, because the explicit cast throws
                                // otherwise. The current "text" value is offered as the default
                                // input.
                                string txt = LORVETEC.Forms.InputTextDlg.InputText((Form)window.Parent, "Edición de texto:", "", textElement.GetProperty("text").Value.ToString(), false);
                                // A cancelled dialog (null), an empty string or an unchanged text
                                // all end the tool without any change.
                                if (txt != null && txt != "" && txt != textElement.GetProperty("text").Value.ToString())
                                {
                                    if (window.EditorProvider != null)
                                    {
                                        // With a provider, the text is not edited in place. A full
                                        // clone carries the new text, and the old element is
                                        // deleted and the clone appended.
                                        cElement newElement = textElement.Clone(eAssignDataModes.Clone, eAssignDataModes.Clone);
                                        newElement.SetProperty("text", txt);

                                        // The delete and the append must stay inside this group
                                        // bracket and in this order: delete the old element first,
                                        // then append the edited clone. Group mode is switched off
                                        // again right afterwards.
                                        window.EditorProvider.EnableGroupOperations = true;

                                        window.EditorProvider.DoDeleteElement(recordsets[0].OwnerFile, textElement, "Edición de texto");
                                        window.EditorProvider.DoAppendElement(recordsets[0].OwnerFile, newElement, "Edición de texto");

                                        window.EditorProvider.EnableGroupOperations = false;

                                        window.DoSelectNull();
                                    }
                                    else
                                    {
                                        // Without a provider, the original element is edited in
                                        // place and written back under its existing id.
                                        textElement.SetProperty("text", txt);
                                        recordsets[0].OwnerFile.UpdateElement(textElement.id, textElement, true);
                                        window.DoModifyElements(textElement, eGeometryStates.Edited);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // Borrado de elementos
        protected class DeleteTool : ToolClass 
        {
            /// <summary>
            /// Any selection left over from another tool is cleared when this tool is configured,
            /// so the first click starts from an empty selection.
            /// </summary>
            public override void ConfigureTool(cMapWndCtrl window)
            {
                if (window != null) window.DoSelectNull();
            }
            /// <summary>
            /// Left click on exactly one element selects it. Left clicking again on the same
            /// element deletes it and clears the selection. If a different element was selected,
            /// the left click deletes that selection and selects the new element. Right click
            /// deletes the current selection.
            /// </summary>
            public override void ApplyTool(cMapWndCtrl window, int wndX, int wndY, MouseButtons mouseBtn, 
                                           FloorDef floor, IMemRecordset selection, string option) 
            {
                if (window != null && window.ActiveObject != null)
                {
                    
                    if (mouseBtn == MouseButtons.Left)
                    {
                        // Borrado simple de elemento, señalandolo
                        c3dFeatureFile geomFile = window.ActiveObject as c3dFeatureFile;
                        // Hit test at the clicked pixel against the active feature file. The first
                        // recordset decides the result.
                        IMemRecordset[] recordsets = window.SelectElements(geomFile, wndX, wndY);

                        // Solo si hay (y no mas que) un elemento en ese punto
                        if (recordsets.Length > 0 && recordsets[0].GetRecordCount() == 1)
                        {
                            // Si ya hay un selection, eliminamos todos
                            if (selection != null && selection.GetRecordCount() > 0)
                            {
                                // The deletion works on the whole incoming selection, which may
                                // come from a file other than the one that was clicked.
                                cGisFile gFile = selection.OwnerFile;
                                if (gFile != null) 
                                {
                                    if (window.EditorProvider != null)
                                    {
                                        window.EditorProvider.DoDeleteRecordset(gFile, selection, "Borrado de elementos");
                                    }
                                    else
                                    {
                                        // The left-click path passes true to DeleteElements, while
                                        // the right-click path passes false.
                                        gFile.DeleteElements(selection, true);
                                        window.DoModifyElements(selection, eGeometryStates.Deleted);
                                    }
                                }
                            }

                            // Si era el mismo, lo deseleccionamos, en caso contrario hemos hecho un borrado normal
                            if (selection != null && selection[0].Equals(recordsets[0][0]))
                            {
                                // Worked case: the first click on element A selects it. The second
                                // click on A deletes the selection {A}, finds that selection[0]
                                // equals A, and clears the selection instead of reselecting the
                                // deleted element.
                                window.DoSelectNull();
                            }
                            else window.DoSelectElements(recordsets[0]);
                        }

                        // Si busca mas de un elemento nos vamos
                        if (recordsets.Length > 0 && recordsets[0].GetRecordCount() > 1)
                        {
                            // When the click hits several elements, nothing is deleted or
                            // selected, and the user is told to click elsewhere.
                            MessageBox.Show("Más de un elemento en ese punto.", "Borrado de elementos", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                    else if (mouseBtn == MouseButtons.Right && selection != null && selection.GetRecordCount() > 0)
                    {
                        // Eliminacion de los elementos seleccionados
                        cGisFile gFile = selection.OwnerFile;
                        // A selection without an owning file is not deleted, but it is still
                        // cleared afterwards.
                        if (gFile != null) 
                        {
                            if (window.EditorProvider != null)
                            {
                                window.EditorProvider.DoDeleteRecordset(gFile, selection, "Borrado de elementos");
                            }
                            else
                            {
                                gFile.DeleteElements(selection, false);
                                window.DoModifyElements(selection, eGeometryStates.Deleted);
                            }
                        }

                        // The selection is cleared after deletion so that the deleted records are
                        // not kept as the current selection.
                        window.DoSelectNull();
                    }
                }
            }
        }

        // Recintificador de puntos sin texto
        protected class PointArea : ToolClass
        {
            /// <summary>
            /// Area of the last enclosure that was found, or -1 when no pick has been made or no
            /// polygon contained the picked point.
            /// </summary>
            private double _lastArea = -1;
            
            // Texto de estado con el area
            public override string GetStateName(string option)
            {
                // Appends the area to the base state name. For example, an area of 12.345 is
                // formatted with two decimals in a 10-character field, and the padding is trimmed
                // to give "= 12.35".
                string txt = base.GetStateName(option);
                if (_lastArea >= 0) 
                {
                    txt += " = " + String.Format("{0,10:F2}",_lastArea).Trim();
                }
                else txt += " = <No hay recinto>";
                return txt;
            }
            
            // Al aplicar la herramienta, chinchamos y lo ilumamos
            public override void ApplyTool(cMapWndCtrl window, int wndX, int wndY, MouseButtons mouseBtn, 
                                           FloorDef floor, IMemRecordset selection, string option) 
            {
                // The tool needs both a feature file and a current floor, and returns silently
                // without either one.
                c3dFeatureFile geomFile = window.ActiveObject as c3dFeatureFile;
                if (geomFile == null || floor == null) return;

                // The area is reset before the pick, so a cancelled pick or a miss reports no
                // enclosure.
                _lastArea = -1;

                //Hacer un pickpoint y asociarle el recinto sin bordear
                cGisFile gFile = geomFile.GetGisFile();

                // Todos los elementos de la planta
                cElements lines = gFile.Search("feature >= "+floor.FeatureBase+" AND feature < "+(floor.FeatureBase+floor.FeatureExtent));

                // Los convertimos a lineas topológicas
                cTopology topology = new cTopology();
                // Every element whose feature code lies in the floor's range takes part. For
                // example, FeatureBase 1000 with FeatureExtent 100 searches for features from 1000
                // up to 1099.
                topology.ProcessCentroids = true;
                // The floor's lines are rebuilt each time into topological polygons, with centroid
                // processing turned on. This makes every click cost a full topology pass over the
                // floor.
                cElements polys = topology.CreateTopology(lines);

                // Creamos un punto de prueba como texto
                // No usamos window.DrawingEngine.PickPoint() porque produce efectos de pantalla no deseados
                // Hay que evitar el texto, que ya se hace con PickPoint, porque en el texto hay dibujo
                // en lugar de un acceso directo a posiciones
                cElement pTest = window.DrawingEngine.TrackText(false, "", 1, 0, eAlignmentTypes.LeftBottom);
                // When TrackText returns null the pick was cancelled, and the area stays at -1.
                if (pTest == null) return;
                pTest.State |= eGeometryStates.None;

                // The first polygon that contains the test point wins. With nested enclosures, the
                // result depends on the order that CreateTopology returns.
                foreach (cElement poly in polys)
                {
                    if (pTest.CheckSpatial(eSearchingModes.Within, poly))
                    {
                        // Flashes the polygon that was found so the user can see which enclosure
                        // was measured. The area is then shown through GetStateName on the next
                        // status update.
                        window.FlashElement(poly, 1);

                        _lastArea = poly.GetArea();
                        break;
                    }
                }
            }
        }

        // Seleccionador herramienta-boton
        protected class ToolCaller
        {
            /// <summary>
            /// Binds one toolbar button to a tool. Code is the window tool id created for that
            /// button, CalledTool is the shared tool instance, and Option is the button's option
            /// string.
            /// </summary>
            public eUserToolTypes Code = eUserToolTypes.None;
            public ToolClass CalledTool;
            public string Option;
        }

        // Control de herramientas
        protected class ToolController
        {
            // Botones de herramientas
            private Dictionary<ToolBarButton, ToolCaller> _callerButtons = new Dictionary<ToolBarButton, ToolCaller>();

            // Herramientas
            private Dictionary<string, ToolClass> _tools = new Dictionary<string, ToolClass>();

            // Asociación al controlador de planta
            private FloorController _floorCtrl = null;
            // Asociación a la ventana de visualización
            private cMapWndCtrl _mapWindow = null;
            // Panel de estado de la herramienta
            public StatusBarPanel StatusPanel = null;
            // Ultima herramienta seleccionada
            private ToolCaller _selectedCaller = null;

            // Elementos seleccionados de la planta
            private IMemRecordset _currentSelection = null;


            //
            // Enlazado a un controlador de plantas
            //
            public void AttachFloorController(FloorController floorCt)
            {
                // Remembers the floor controller and subscribes to its window and floor events.
                // Calling this twice without detaching would subscribe the handlers twice.
                if (floorCt != null)
                {
                    _floorCtrl = floorCt;
                    _floorCtrl.OnWindowAttached += new FloorController.WindowAttachedEventHandler(FloorCt_OnWindowAttached);
                    _floorCtrl.OnWindowDetached += new FloorController.WindowDetachedEventHandler(FloorCt_OnWindowDetached);
                    _floorCtrl.OnFloorChanged += new FloorController.FloorChangedEventHandler(FloorCt_OnFloorChanged);
                }
            }
            
            //
            // Desenlazado a controlador de plantas
            //
            public void DetachFloorController()
            {
                if (_floorCtrl != null)
                {
                    // Removing the handlers with new delegate instances works because delegates
                    // compare equal when they have the same target and method. Handlers are
                    // removed in the reverse order of subscription.
                    _floorCtrl.OnFloorChanged -= new FloorController.FloorChangedEventHandler(FloorCt_OnFloorChanged);
                    _floorCtrl.OnWindowDetached -= new FloorController.WindowDetachedEventHandler(FloorCt_OnWindowDetached);
                    _floorCtrl.OnWindowAttached -= new FloorController.WindowAttachedEventHandler(FloorCt_OnWindowAttached);
                    _floorCtrl = null;
                }
            }

            //
            // Objetos asociados a elementos para control
            //

            // Desde que variable está usando la herramienta seleccionada?
            public eUserToolTypes GetSelectedToolCode()
            {
                // Returns None when no button is selected. UpdateButtons compares this value with
                // the window's UserTool to detect that another tool has taken over.
                if (_selectedCaller != null) return _selectedCaller.Code;
                else return eUserToolTypes.None;
            }

            // Desde que variable está usando la herramienta seleccionada?
            public ToolClass GetSelectedToolDef()
            {
                if (_selectedCaller != null) return _selectedCaller.CalledTool;
                else return null;
            }

            // Cual es la herramienta de la que es boton
            public ToolClass GetToolOfButton(ToolBarButton button)
            {
                // Returns null for a button that was never registered.
                if (_callerButtons.ContainsKey(button))
                    return _callerButtons[button].CalledTool;
                else return null;
            }

            //
            // Configuracion de elementos relacionados
            //

            // Añadir otro boton
            public void AddButton(ToolBarButton button)
            {
                // Identificador de herramienta y opciones adicionales
                if (button.Tag is string)
                {
                    string tag = (string)button.Tag;
                    // The tag has the form name%option. For example, "Delete%all" gives tool
                    // "Delete" with option "all", and "Delete" gives option null. Fields after the
                    // second are ignored, and tags that are not strings are skipped.
                    string[] fields = tag.Split('%');
                    if (fields.Length == 1) AddButton(button, fields[0], null);
                    else if (fields.Length > 1) AddButton(button, fields[0], fields[1]);
                }
            }

            // Añadir otro boton, con el nombre de la herramienta y una opción inicial
            public void AddButton(ToolBarButton button, string toolName, string option)
            {
                // A tool name that is not registered is skipped silently. Adding the same button
                // twice throws, because Dictionary.Add rejects duplicate keys.
                if (_tools.ContainsKey(toolName))
                {
                    ToolCaller caller = new ToolCaller();
                    caller.CalledTool = _tools[toolName];
                    // Each button gets its own id from MakeUserToolID. Two buttons that share a
                    // tool therefore have different codes and can carry different options.
                    caller.Code = cMapWndCtrl.MakeUserToolID();
                    caller.Option = option;
                    _callerButtons.Add(button, caller);
                }
            }

            // Añadir varios botones
            public void AddButtonRange(ToolBarButton[] buttons)
            {
                foreach (ToolBarButton button in buttons) AddButton(button);
            }

            // Añadir otra herramienta
            public void AddTool(ToolClass tool)
            {
                // Tools are keyed by Name. A duplicate name throws ArgumentException, so each name
                // can be registered only once.
                _tools.Add(tool.Name, tool);
            }

            // Modificar la opción del boton
            public void ModifyButtonOption(ToolBarButton button, string option)
            {
                if (_callerButtons.ContainsKey(button))
                {
                    _callerButtons[button].Option = option;
                }
            }

            // Obtener la opción del boton
            public string GetButtonOption(ToolBarButton button)
            {
                // Unlike ModifyButtonOption, this lookup is not guarded, so an unregistered button
                // throws KeyNotFoundException.
                return _callerButtons[button].Option;
            }


            //
            // Seleccion del boton
            //
            public void ButtonPushed(ToolBarButton button)
            {
                if (_callerButtons.ContainsKey(button))
                {
                    // This branch handles a click on the button of the tool that is already
                    // selected, when the click would release it. A toggle button that is now
                    // unpushed, or a dropdown that is now pushed, means that click. The tool stays
                    // selected: the button is pushed again and the tool is reconfigured.
                    if ( ((button.Style == ToolBarButtonStyle.ToggleButton && !button.Pushed) ||
                          (button.Style == ToolBarButtonStyle.DropDownButton && button.Pushed)) &&
                        _callerButtons[button] == _selectedCaller)
                    {
                        // Se ha deseleccionado el boton
                        button.Pushed = true;
                        // ConfigureTool runs again on a reselect. For DeleteTool this clears the
                        // current selection.
                        _selectedCaller.CalledTool.ConfigureTool(_mapWindow);
                        UpdateStatusLabel();
                    }
                    else if (_callerButtons[button].CalledTool.BeforeSelectedAction(_mapWindow, _callerButtons[button].Option))
                    {
                        // BeforeSelectedAction can veto the selection. On a veto, the button is
                        // released and the previous tool stays selected.
                        _selectedCaller = _callerButtons[button];
                        
                        if (_floorCtrl != null && _mapWindow != null)
                        {
                            // The window's UserTool and cursor are set only when both a floor
                            // controller and a window are present. Otherwise, the next
                            // UpdateButtons call finds a mismatch and drops the selection.
                            _mapWindow.UserTool = _selectedCaller.Code;
                            // Aplicar cursor a la ventana
                            _mapWindow.Cursor = _selectedCaller.CalledTool.ToolCursor;
                            _mapWindow.DoSelectNull();
                        }
                        
                        // AfterSelectedAction runs after the window has been switched.
                        // UpdateButtons then syncs every button's pushed and enabled state with
                        // the new selection.
                        _callerButtons[button].CalledTool.AfterSelectedAction(_mapWindow);
                        
                        UpdateButtons();
                    }
                    else button.Pushed = false;
                }
 
            }

            // Actualizar el estado de los botones segun lo seleccionado
            private void UpdateButtons()
            {
                // Tools are enabled only when a floor is current, a map window is attached and
                // the active object is writable. ActiveObject is read without a null check, so
                // this branch expects an active object whenever a floor is current.
                if (_floorCtrl != null && _floorCtrl.CurrentFloor != null && _mapWindow != null && !_mapWindow.ActiveObject.ReadOnly)
                {
                    // Herramientas permitidas eliminando selección no permitida
                    if (_mapWindow.UserTool != GetSelectedToolCode()) _selectedCaller = null;
                    else if (_selectedCaller != null && 
                             !_selectedCaller.CalledTool.IsAllowedInFloor(_floorCtrl.CurrentFloor))
                    {
                        // A selected tool that the new current floor does not allow is dropped,
                        // and the window is reset to no tool.
                        _selectedCaller = null; _mapWindow.UserTool = eUserToolTypes.None;
                    }

                    // Aplicar en botones
                    foreach (ToolBarButton button in _callerButtons.Keys)
                    {
                        // Each button is enabled per floor through IsAllowedInFloor, and only the
                        // button of the selected caller shows as pushed.
                        button.Enabled = _callerButtons[button].CalledTool.IsAllowedInFloor(_floorCtrl.CurrentFloor);
                        button.Pushed = button.Enabled && _callerButtons[button] == _selectedCaller;
                    }

                    UpdateStatusLabel();
                }
                else {

                    // When editing is unavailable and the window still runs this controller's
                    // tool, this call only resets the window tool to None. The buttons are cleared
                    // on a later call, once the window's tool no longer matches.
                    if (_mapWindow != null && _mapWindow.UserTool == GetSelectedToolCode()) 
                    {
                        _mapWindow.UserTool = eUserToolTypes.None;
                    }
                    else
                    {
                        // In this path no floor is current, no window is attached, or the active
                        // object is read-only. Every button is released and disabled.
                        _selectedCaller = null;

                        foreach (ToolBarButton button in _callerButtons.Keys)
                        {
                            button.Pushed = false;
                            button.Enabled = false;
                        }

                        UpdateStatusLabel();
                    }
                }
            }

            // Aplica la herramienta seleccionada sobre la planta indicada en la ventana de visualización indicada
            public void ApplyCurrentTool(int wndX, int wndY, System.Windows.Forms.MouseButtons mouseBtn)
            {
                // The window, the floor controller and its CurrentFloor are used without checks
                // here. MapWindow_MouseDown only calls this method when a floor is current.
                if (_selectedCaller != null && _selectedCaller.CalledTool != null)
                {
                    // Passes the last non-empty selection that the window reported, together with
                    // the option of the button that selected the tool.
                    _selectedCaller.CalledTool.ApplyTool(_mapWindow, wndX, wndY, mouseBtn, 
                        _floorCtrl.CurrentFloor, _currentSelection, _selectedCaller.Option);
                    // After each application the floor controller refreshes its own buttons, and
                    // the status text is refreshed so that values such as PointArea's area appear.
                    _floorCtrl.UpdateButtons(true);
                    UpdateStatusLabel();
                }
            }

            // Cambia el texto del estado
            private void UpdateStatusLabel()
            {
                // When no tool is selected the panel text is left as it was. It is not cleared.
                if (StatusPanel != null)
                {
                    if (_selectedCaller != null)
                    {
                        StatusPanel.Text = "Herramienta seleccionada. "+_selectedCaller.CalledTool.GetStateName(_selectedCaller.Option);
                    }
                }

                // Actualizar el cursor en la ventana
                if (_mapWindow != null && _selectedCaller != null)
                {
                    // The cursor is reapplied on every status update, because the window may have
                    // changed it since the tool was selected.
                    _mapWindow.Cursor = _selectedCaller.CalledTool.ToolCursor;
                }
            }




            // Ventana solicitada
            private void FloorCt_OnWindowAttached(cMapWndCtrl window)
            {
                if (window != null)
                {
                    // A newly attached window replaces the stored one without unsubscribing the
                    // previous window. Detach is expected to run before a different window is
                    // attached.
                    _mapWindow = window;
                    _mapWindow.MouseDown += new MouseEventHandler(MapWindow_MouseDown);
                    _mapWindow.OnChangeUserTool += new cMapWndCtrl.ChangeUserToolEventHandler(MapWindow_OnChangeUserTool);
                    // Guardamos los elementos intercambiados por la ventana
                    _mapWindow.OnSearchedElements += new cMapWndCtrl.SearchedElementsEventHandler(MapWindow_OnSearchedElements);
                    // Both search and selection events feed _currentSelection, so the most recent
                    // of either becomes the selection passed to tools.
                    _mapWindow.OnSelectedElements += new cMapWndCtrl.SelectedElementsEventHandler(MapWindow_OnSelectedElements);
                    // Recordset explorers report back when they are loaded, so the selection can
                    // be dropped when an explorer is disposed.
                    _mapWindow.OnLoadedRecordsetExplorer += new cGisRecordsetCtrl.LoadedRecordsetExplorerEventHandler(MapWindow_OnLoadedRecordsetExplorer);
                }
                
                // Buttons are refreshed even when the attached window is null. In that case every
                // button ends up disabled.
                UpdateButtons();
            }
            
            // Ventana facilitada
            private void FloorCt_OnWindowDetached()
            {
                // Se pierde la capacidad para responder
                if (_mapWindow != null)
                {
                    // Unsubscribes in the reverse order of subscription. UpdateButtons is not
                    // called here, so the buttons keep their state until the next floor or window
                    // event.
                    _mapWindow.OnLoadedRecordsetExplorer -= new cGisRecordsetCtrl.LoadedRecordsetExplorerEventHandler(MapWindow_OnLoadedRecordsetExplorer);
                    _mapWindow.OnSelectedElements -= new cMapWndCtrl.SelectedElementsEventHandler(MapWindow_OnSelectedElements);
                    _mapWindow.OnSearchedElements -= new cMapWndCtrl.SearchedElementsEventHandler(MapWindow_OnSearchedElements);
                    _mapWindow.OnChangeUserTool -= new cMapWndCtrl.ChangeUserToolEventHandler(MapWindow_OnChangeUserTool);
                    _mapWindow.MouseDown -= new MouseEventHandler(MapWindow_MouseDown);
                    _mapWindow = null;
                }
            }

            // On Floor Changed
            private void FloorCt_OnFloorChanged()
            {
                // A floor change re-evaluates which tools the new floor allows and may drop the
                // selected tool.
                UpdateButtons();
            }

            // Aplicación de herramienta
            private void MapWindow_MouseDown(object sender, MouseEventArgs e)
            {
                // Clicks are ignored while no floor is current.
                if (_floorCtrl != null && _floorCtrl.CurrentFloor != null)
                {
                    ApplyCurrentTool(e.X, e.Y, e.Button);
                }
            }

            // On Change User Tool
            private void MapWindow_OnChangeUserTool(eUserToolTypes eUserTool)
            {
                // Only a change to a tool other than this controller's selected one triggers a
                // refresh. Inside UpdateButtons, that mismatch clears the selected caller.
                if (eUserTool != GetSelectedToolCode()) UpdateButtons();
            }

            // Actualización del objeto de selección
            private void MapWindow_OnSelectedElements(IMemRecordset[] pRecordsets)
            {
                // Only the first recordset of a multi-file selection is kept.
                if (pRecordsets != null && pRecordsets.GetLength(0) > 0)
                    MapWindow_OnSearchedElements(pRecordsets[0]);
                else MapWindow_OnSearchedElements(null);
            }

            // Actualización del objeto de selección
            private void MapWindow_OnSearchedElements(IMemRecordset oRecordset)
            {
                // An empty recordset is stored as null, so tools see null rather than an empty
                // selection.
                if (oRecordset != null && oRecordset.GetRecordCount() > 0)
                    _currentSelection = oRecordset;
                else _currentSelection = null;
            }

            // Se ha cargado un explorador
            private void MapWindow_OnLoadedRecordsetExplorer(cGisRecordsetCtrl oRecordsetCtrl)
            {
                // Subscribes to the explorer's Disposed event. Disposing any loaded explorer then
                // clears the selection.
                oRecordsetCtrl.Disposed += new EventHandler(RecordsetCtrl_Disposed);
            }

            // Se ha destruido el explorador
            private void RecordsetCtrl_Disposed(object sender, EventArgs e)
            {
                // The selection is dropped when the explorer closes, even if the selection came
                // from the map window rather than from that explorer.
                _currentSelection = null;
            }
        }




        // Transformación de atributos
        protected class ElementTransform
        {
            // Transformacion de salida
            public class TransformOutput
            {
                /// <summary>
                /// OutType chooses how the output is produced: a copied or converted geometry, or a
                /// label point.
                /// </summary>
                public TransformOutType OutType;
                /// <summary>
                /// Feature code written into the output. A missing value writes 0.
                /// </summary>
                public int? OutCode;
                public int Priority = -1;
                public string LabelField;
                /// <summary>
                /// Label anchor for two-point lines: "right" is the end point, "middle" is the
                /// midpoint, and any other value, including the default "left", is the start point.
                /// </summary>
                public string LabelPosition = "left";
                public double? LabelRotation;
                public string LabelRotationField;
                public bool LabelUseLineRotation;
                /// <summary>
                /// Chooses the label rotation in this order: the fixed LabelRotation, then the
                /// slope of a two-point line when LabelUseLineRotation is set, then a numeric
                /// LabelRotationField value, and finally 0.
                /// </summary>
                public double GetRotation(cElement elem)
                {
                    if (LabelRotation.HasValue) return LabelRotation.Value;
                    else if (LabelUseLineRotation && elem.Type == eGeometryTypes.Line && elem.Geometry.pPoints.Length == 2)
                    {
                        // Slope of the segment. A vertical segment divides by zero and gives
                        // ±Infinity, which Atan turns into ±π/2.
                        double m = (elem.Geometry.pPoints[1].y - elem.Geometry.pPoints[0].y) / (elem.Geometry.pPoints[1].x - elem.Geometry.pPoints[0].x);
                        // Atan returns radians between -π/2 and π/2, so the direction of the
                        // segment does not matter. For example, (0,0)-(2,2) and (2,2)-(0,0) both
                        // give m = 1 and about 0.785.
                        return Math.Atan(m);
                    }
                    else if (LabelRotationField != null && 
                                elem.IndexOfProperty(LabelRotationField) >= 0 && IsNumeric(elem.GetProperty(LabelRotationField).Value)
                            ) return Convert.ToDouble(elem.GetProperty(LabelRotationField).Value);
                    else return 0;
                } 
            }

            /// <summary>
            /// Every output rule is applied to each element that matches, so one source element can
            /// yield several elements.
            /// </summary>
            public List<TransformOutput> OutElements = new List<TransformOutput>();
            
            public string FileName;

            public string Description;

            /// <summary>
            /// The element's geometry type must equal this Type before any other test applies.
            /// </summary>
            public eGeometryTypes Type;
            
            /// <summary>
            /// When Feature is set, elements are matched by their numeric "feature" property.
            /// FileName is only used for elements that have no "feature" property.
            /// </summary>
            public int? Feature;
            
            public string SymbolField;

            public bool AffectsToElement(string filename, cElement elem)
            {
                if (Type == elem.Type)
                {
                    // The element matches when its feature equals Feature. Failing that, it
                    // matches when it has no feature property and the source file name equals
                    // FileName, ignoring case. An element whose feature is present but different
                    // never matches by file name.
                    if ((Feature.HasValue && elem.IndexOfProperty("feature") >= 0 &&
                        IsNumeric(elem.GetProperty("feature").Value) && Convert.ToInt32(elem.GetProperty("feature").Value) == Feature) || 

                        (elem.IndexOfProperty("feature") < 0 && FileName != null && FileName.Length > 0 && FileName.Equals(filename, StringComparison.CurrentCultureIgnoreCase))
                    ) return true;
                }
                return false;
            }

            /// <summary>
            /// Builds the outputs of every rule for one element. A rule that does not fit the
            /// element's geometry adds nothing, so the result can be empty.
            /// </summary>
            public cElements TransformElement(cGisFile gfile, cElement elem, cFieldsDef propsdef)
            {
                cElements ret = new cElements();

                foreach (TransformOutput outElem in OutElements)
                {
                    switch (outElem.OutType)
                    {
                        case TransformOutType.Line:
                        case TransformOutType.Point:
                        case TransformOutType.Polygon:

                            // Importante respetar el tipo de la geometría
                            // El procedimiento asume que el tipo es correcto
                            if ( (outElem.OutType == TransformOutType.Line && elem.Type == eGeometryTypes.Line) ||
                                 (outElem.OutType == TransformOutType.Point && (elem.State & eGeometryStates.Text) != 0) ||
                                 (outElem.OutType == TransformOutType.Polygon && elem.Type == eGeometryTypes.Polygon)
                               )
                            {
                                cElement line;
                                line = new cElement(elem, eAssignDataModes.Clone, eAssignDataModes.Clone);
                                // Properties are replaced with a fresh set built from propsdef, so
                                // the source attributes are not carried into the copy.
                                line.pProperties = propsdef.ToProperties();
                                SetFeature(line, (outElem.OutCode.HasValue ? outElem.OutCode.Value : 0));
                                ret.Add(line);
                            }
                            else if (outElem.OutType == TransformOutType.Line && elem.Type == eGeometryTypes.Polygon)
                            {
                                // Polygon to line: each part of the polygon becomes a separate
                                // line, and each line receives the same fresh properties and
                                // feature code.
                                cElements lines = GetLinesFromPolygon(gfile, elem);
                                foreach (cElement line in lines)
                                {
                                    line.pProperties = propsdef.ToProperties();
                                    SetFeature(line, (outElem.OutCode.HasValue ? outElem.OutCode.Value : 0));
                                    ret.Add(line);
                                }
                            }
                            break;

                        case TransformOutType.Label:

                            cElement point = null;

                            // Colocarlo segun el origen del elemento
                            if ((elem.State & eGeometryStates.Text) != 0)
                            {
                                // A text source keeps its own position, since it is cloned whole.
                                point = new cElement(elem, eAssignDataModes.Clone, eAssignDataModes.Clone);
                            }
                            else if (elem.Type == eGeometryTypes.Line && elem.Geometry.pPoints.Length == 2)
                            {
                                tPoint3D pos;
                                switch (outElem.LabelPosition)
                                {
                                    case "right": pos = new tPoint3D(elem.Geometry.pPoints[1]); break;
                                    // Midpoint of the segment. For example, (0,0) and (4,2) give
                                    // (2,1).
                                    case "middle": pos = elem.Geometry.pPoints[0] * 0.5 + elem.Geometry.pPoints[1] * 0.5; break;
                                    default: pos = new tPoint3D(elem.Geometry.pPoints[0]); break;
                                }
                                point = gfile.MakePoint(pos);
                            }
                            else if (elem.Type == eGeometryTypes.Polygon)
                            {
                                // A polygon is labelled at its centroid. Other geometries, such as
                                // lines with more than two points, produce no label.
                                point = gfile.MakePoint(elem.GetCentroid(eCentroidSearchingModes.Normal));
                            }
                            
                            if (point != null)
                            {
                                // Clears any Deleted flag on the new point, so the label is not
                                // created already marked as deleted.
                                point.State &= ~eGeometryStates.Deleted;
                                point.pProperties = propsdef.ToProperties();

                                SetFeature(point, (outElem.OutCode.HasValue ? outElem.OutCode.Value : 0));

                                // Parametros del texto
                                if (point.IndexOfProperty("text") >= 0 && outElem.LabelField != null && elem.IndexOfProperty(outElem.LabelField) >= 0)
                                {
                                    point.SetProperty("text", elem.GetProperty(outElem.LabelField).Value);
                                }
                                point.SetProperty("rotation", outElem.GetRotation(elem));
                                // Height 1.0 and justification 7 are fixed for every label. Only
                                // the rotation varies from element to element.
                                point.SetProperty("height", 1.0);
                                point.SetProperty("justification", 7);
									
                                ret.Add(point);
                            }
                            break;
                    }
                }

                return ret;
            }

            /// <summary>
            /// Turns each part of the polygon's geometry into its own line, made from that part's
            /// points by the target file.
            /// </summary>
            private cElements GetLinesFromPolygon(cGisFile gfile, cElement polygon)
            {
                cElements lines = new cElements();
                foreach (cPart pyramid in polygon.Geometry)
                {
                    cElement line = gfile.MakeLine(pyramid.ToPoints());
                    lines.Add(line);
                }
                return lines;
            }

            /// <summary>
            /// Copies only the properties that already exist on the destination. Source fields that
            /// have no match are skipped.
            /// </summary>
            private void ImportProperties(cElement dest, cElement source)
            {
                foreach (cProperty prop in source.pProperties)
                {
                    if (dest.IndexOfProperty(prop.Name) < 0) continue;
                    else dest.SetProperty(prop.Name, prop.Value);
                }
            }
        }

        
        // Tipo de extraccion
        protected partial class ExtractionType
        {
            public string Name;
            public string Description;
            /// <summary>
            /// Name of the file that extraction searches. BlockField and ParcelField name
            /// properties of the limits element that are read by GetExtractedFilename.
            /// </summary>
            public string SearchFile;
            public string BlockField;
            public string ParcelField;
            public List<ElementTransform> Transforms;

            /// <summary>
            /// Concatenates the block value and then the parcel value. For example, block "12" and
            /// parcel "07" give "1207". If both are missing or empty, the name falls back to
            /// "parcela_extraida".
            /// </summary>
            public string GetExtractedFilename(cElement limits)
            {
                string end = "";
                if (limits.IndexOfProperty(BlockField) >= 0)
                {
                    end = limits.GetProperty(BlockField).Value.ToString();
                }
                if (limits.IndexOfProperty(ParcelField) >= 0)
                {
                    end += limits.GetProperty(ParcelField).Value.ToString();
                }
                if (end != "") return end;
                else return "parcela_extraida";
            }

            // Busquedas adicionales
            public List<AdditionalSearch> AddtSearchs;

            /// <summary>
            /// The first transform whose AffectsToElement matches decides the result, so the order
            /// of Transforms sets precedence. With no match, the result is an empty collection.
            /// </summary>
            public cElements ExtractElement(cGisFile gisFile, cElement elem, cFieldsDef propsdef)
            {
                foreach (ElementTransform trans in Transforms)
                {
                    // Matching uses only the file name of SourceName, without its directory.
                    if (trans.AffectsToElement(Path.GetFileName(gisFile.SourceName), elem))
                    {
                        return trans.TransformElement(gisFile, elem, propsdef);
                    }
                }
                return new cElements();
            }

            // Busquedas adicionales
            public cElements GetAdditionalElements(cGisFile gisFile, cElement limits)
            {
                cElements elems = new cElements();

                string filename = Path.GetFileName(gisFile.SourceName);

                // Runs every additional search that targets this file. A search with a null
                // FileName applies to any file.
                foreach (AdditionalSearch search in AddtSearchs)
                {
                    if (search.FileName == null || filename.Equals(search.FileName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // The query text is built from the limits element by the search itself.
                        string query = search.GetSearchQuery(limits);

                        cElements addt_elems = gisFile.Search(query);

                        if (search.Mode == AdditionalSearch.AddtSearchMode.Full)
                        {
                            // Full mode replaces the accumulated result with this search's
                            // elements, so results collected by earlier searches are dropped.
                            elems = addt_elems;
                        }
                        else if (search.Mode == AdditionalSearch.AddtSearchMode.LineIntersection)
                        {
                            foreach (cElement elem in addt_elems)
                            {
                                // In LineIntersection mode only lines and polygons are used.
                                // Polygons are cloned and retyped as lines, so their outline is
                                // what gets cut.
                                if (elem.Type == eGeometryTypes.Polygon || elem.Type == eGeometryTypes.Line)
                                {
                                    cElement new_elem = elem.Clone(eAssignDataModes.Clone, eAssignDataModes.Clone);
                                    new_elem.Type = eGeometryTypes.Line;
                                    // Splits the line at the boundary points of the limits. A null
                                    // result means there is nothing to split, and the element is
                                    // skipped.
                                    cParts[] parts = new_elem.MakeLinearDivision(limits.Geometry.pPoints);

                                    if (parts != null)
                                    {
                                        foreach (cParts part in parts)
                                        {
                                            cElement part_elem = new_elem.Clone(eAssignDataModes.Clone, eAssignDataModes.Clone);
                                            part_elem.Geometry = part;
                                            // Only the pieces that lie inside the limits are kept.
                                            // For example, a line crossing the boundary once
                                            // yields two pieces, and only the inner one is added.
                                            if (limits.CheckSpatial(eSearchingModes.Contains, part_elem))
                                            {
                                                elems.Add(part_elem);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return elems;
            }
        }
    }
    
}
