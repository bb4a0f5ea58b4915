/*
 * Models building floors as ranges of map feature ids and drives the toolbar buttons that pick a
 * floor, plus the drawing tools that add text and lines to the current floor. FloorController
 * listens to the map window's current-feature changes and resolves each feature id to a FloorDef.
 * It marks floors as existing when the active feature file has loaded, non-empty features in their
 * range. It then enables, pushes or unpushes the floor buttons to match, and shows only the chosen
 * floor's features. The tool classes take a FloorDef and write new elements under the feature id
 * at the floor's FeatureBase plus their FeatureOffset, either through the window's editor provider
 * or straight into the GIS file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Extensions
{
    public partial class cCadsToolBar : IMapExtension
    {
        #region Floor definition classes

        /// <summary>
        /// Definición de una planta.
        /// </summary>
        protected class FloorDef
        {
            /// <summary>
            /// A floor owns the half-open feature id range starting at FeatureBase and spanning
            /// FeatureExtent ids. FloorName is the dictionary key in FloorController and is also
            /// matched against button tags.
            /// </summary>
            public string FloorName;
            public string FloorDesc;
            public int FeatureBase;
            public int FeatureExtent;
            /// <summary>
            /// Recomputed by FloorController.UpdateFloorExistance: true once any loaded, non-empty
            /// feature of the active file falls in this floor's range.
            /// </summary>
            public bool Existing;
            public bool IsGeneral;
            /// <summary>
            /// Read only when IsGeneral is set: maps a feature id of this floor to an offset that
            /// is added to a target floor's FeatureBase during conversion.
            /// </summary>
            public Dictionary<int, int> CloneTargets;

            /// <summary>
            /// Gives the floor name as an integer when IsNumeric accepts it, so "3" gives 3; any
            /// other name gives the sentinel -9999.
            /// </summary>
            public int GetFloorNumber()
            {
                if (cCadsToolBar.IsNumeric(FloorName))
                    return Convert.ToInt32(FloorName);
                else
                    return -9999;
            }

            public bool IsFeatureInFloor(cMapFeature feature)
            {
                return IsFeatureInFloor(feature.Id);
            }

            /// <summary>
            /// The upper bound is exclusive. With FeatureBase 100 and FeatureExtent 50, ids 100
            /// through 149 belong to the floor and 150 does not.
            /// </summary>
            public bool IsFeatureInFloor(int feature)
            {
                return feature >= FeatureBase && feature < FeatureBase + FeatureExtent;
            }

            /// <summary>
            /// Returns the negation of IsGeneral, so this is true for every floor that is not
            /// flagged general. ExistsAnyRealFloor and ToolClass.IsAllowedInFloor rely on that
            /// meaning.
            /// </summary>
            public bool IsGenericFloor()
            {
                return !IsGeneral;
            }

            public int ConvertFeatureToFloor(cMapFeature feature, FloorDef targetFloor)
            {
                return ConvertFeatureToFloor(feature.Id, targetFloor);
            }

            /// <summary>
            /// Maps a feature id onto the matching id in targetFloor. A non-general floor keeps the
            /// offset within its range: base 1000, feature 1005 and target base 2000 give 2005. A
            /// general floor looks the id up in CloneTargets and adds the stored offset to the
            /// target's base, returning 0 when the id has no entry.
            /// </summary>
            public int ConvertFeatureToFloor(int feature, FloorDef targetFloor)
            {
                if (IsGeneral)
                {
                    if (CloneTargets.ContainsKey(feature))
                        return targetFloor.FeatureBase + CloneTargets[feature];
                    else
                        return 0;
                }
                else
                {
                    return feature - FeatureBase + targetFloor.FeatureBase;
                }
            }
        }

        /// <summary>
        /// Controlador de plantas y de sus botones.
        /// </summary>
        protected class FloorController
        {
            /// <summary>
            /// Keeps the floor table, the current floor and the floor buttons for one attached map
            /// window. Three events report floor changes, window attachment and window detachment.
            /// </summary>
            public delegate void FloorChangedEventHandler();
            public delegate void WindowAttachedEventHandler(cMapWndCtrl window);
            public delegate void WindowDetachedEventHandler();

            private FloorChangedEventHandler floorChanged;
            private WindowAttachedEventHandler windowAttached;
            private WindowDetachedEventHandler windowDetached;

            private cMapWndCtrl _mapWindow = null;
            private FloorDef _currentFloor = null;
            /// <summary>
            /// Remembers the last object passed by the window's current-feature event, so floor
            /// existence is recomputed only when that object changes.
            /// </summary>
            private c3dObject _currentObject = null;
            private Dictionary<string, FloorDef> _floors = new Dictionary<string, FloorDef>();
            /// <summary>
            /// Each button's Tag is either a FloorDef (resolved in AddButton), the string "all", or
            /// something else. UpdateButtons treats the three kinds differently.
            /// </summary>
            private List<ToolBarButton> _buttons = new List<ToolBarButton>();

            public FloorDef CurrentFloor
            {
                get
                {
                    return _currentFloor;
                }
                set
                {
                    // The floor is assigned and the buttons are refreshed even when the value is
                    // unchanged; the change event fires only when the reference differs.
                    bool changed = _currentFloor != value;
                    _currentFloor = value;
                    // Passing false keeps the existing flags. If the new floor is not existing,
                    // UpdateButtons assigns null back through this setter, which runs once more
                    // with a null floor.
                    UpdateButtons(false);

                    if (changed)
                        floorChanged();
                }
            }

            /// <summary>
            /// Custom accessors with MethodImplOptions.Synchronized lock on the controller instance
            /// while handlers are added or removed.
            /// </summary>
            public event FloorChangedEventHandler OnFloorChanged
            {
                [MethodImpl(MethodImplOptions.Synchronized)]
                add { floorChanged += value; }
                [MethodImpl(MethodImplOptions.Synchronized)]
                remove { floorChanged -= value; }
            }

            public event WindowAttachedEventHandler OnWindowAttached
            {
                [MethodImpl(MethodImplOptions.Synchronized)]
                add { windowAttached += value; }
                [MethodImpl(MethodImplOptions.Synchronized)]
                remove { windowAttached -= value; }
            }

            public event WindowDetachedEventHandler OnWindowDetached
            {
                [MethodImpl(MethodImplOptions.Synchronized)]
                add { windowDetached += value; }
                [MethodImpl(MethodImplOptions.Synchronized)]
                remove { windowDetached -= value; }
            }

            /// <summary>
            /// Subscribes to the new window's current-feature changes and clears the current floor
            /// and object without raising OnFloorChanged. It then recomputes floor existence and
            /// button states for the new window before raising OnWindowAttached. A null window
            /// simply leaves every button disabled.
            /// </summary>
            public void AttachWindow(cMapWndCtrl window)
            {
                _mapWindow = window;

                if (_mapWindow != null)
                    _mapWindow.OnChangeCurrentFeature += new cMapWndCtrl.ChangeCurrentFeatureEventHandler(MapWindow_OnChangeCurrentFeature);

                _currentFloor = null;
                _currentObject = null;
                UpdateButtons(true);
                windowAttached(_mapWindow);
            }

            /// <summary>
            /// Unsubscribes from the window with an equal delegate instance, so the handler
            /// attached in AttachWindow is removed. Then it resets the selection state and disables
            /// all buttons through UpdateButtons before raising OnWindowDetached.
            /// </summary>
            public void DetachWindow()
            {
                if (_mapWindow != null)
                {
                    _mapWindow.OnChangeCurrentFeature -= new cMapWndCtrl.ChangeCurrentFeatureEventHandler(MapWindow_OnChangeCurrentFeature);
                    _mapWindow = null;
                }

                _currentFloor = null;
                _currentObject = null;
                UpdateButtons(true);
                windowDetached();
            }

            /// <summary>
            /// Null floors are ignored. A second floor with the same FloorName makes Dictionary.Add
            /// throw.
            /// </summary>
            public void AddFloor(FloorDef floor)
            {
                if (floor != null)
                    _floors.Add(floor.FloorName, floor);
            }

            /// <summary>
            /// A string tag equal to a registered FloorName is replaced by that FloorDef, so floors
            /// must be added before their buttons. A string that matches no floor, such as "all",
            /// stays a string.
            /// </summary>
            public void AddButton(ToolBarButton button)
            {
                if (button.Tag is string)
                {
                    foreach (FloorDef floor in _floors.Values)
                    {
                        if ((string)button.Tag == floor.FloorName)
                        {
                            button.Tag = floor;
                            break;
                        }
                    }
                }

                _buttons.Add(button);
            }

            public void AddButtonRange(ToolBarButton[] buttons)
            {
                foreach (ToolBarButton button in buttons)
                {
                    AddButton(button);
                }
            }

            /// <summary>
            /// Copies the floors into a new array in dictionary enumeration order, so later changes
            /// to the table do not touch the result.
            /// </summary>
            public FloorDef[] GetFloors()
            {
                FloorDef[] floors = new FloorDef[_floors.Count];
                _floors.Values.CopyTo(floors, 0);
                return floors;
            }

            /// <summary>
            /// Linear scan that returns the first floor whose range holds the id, or null when none
            /// does. Overlapping ranges resolve to whichever floor the dictionary enumerates first.
            /// </summary>
            public FloorDef GetFloorByFeature(int feature)
            {
                foreach (FloorDef floor in _floors.Values)
                {
                    if (floor.IsFeatureInFloor(feature))
                        return floor;
                }

                return null;
            }

            public FloorDef GetFloorByFeature(cMapFeature feature)
            {
                if (feature == null)
                    return null;
                else
                    return GetFloorByFeature(feature.Id);
            }

            public FloorDef GetFloorByName(string name)
            {
                if (_floors.ContainsKey(name))
                    return _floors[name];
                else
                    return null;
            }

            /// <summary>
            /// Clears every Existing flag first, so floors whose features disappeared are reset. It
            /// then sets the flag on each floor that holds at least one loaded, non-empty feature
            /// of the active c3dFeatureFile. With no window or no feature file, every floor ends up
            /// not existing.
            /// </summary>
            private void UpdateFloorExistance()
            {
                foreach (FloorDef floor in _floors.Values)
                {
                    floor.Existing = false;
                }

                if (_mapWindow != null && _mapWindow.ActiveObject is c3dFeatureFile)
                {
                    cMapFeature[] features = ((c3dFeatureFile)_mapWindow.ActiveObject).GetLoadedAndNonEmtpyFeatures();

                    foreach (cMapFeature feature in features)
                    {
                        FloorDef floor = GetFloorByFeature(feature);

                        if (floor != null && !floor.Existing)
                            floor.Existing = true;
                    }
                }
            }

            /// <summary>
            /// With an active feature file, it optionally refreshes the existence flags and drops a
            /// current floor that no longer exists. Floor buttons are enabled when their floor
            /// exists and pushed only for the current floor. The "all" button is always enabled,
            /// and any other button is unpushed and disabled. Without a feature file every button
            /// is unpushed and disabled.
            /// </summary>
            public void UpdateButtons(bool updateExistance)
            {
                if (_mapWindow != null && _mapWindow.ActiveObject is c3dFeatureFile)
                {
                    if (updateExistance)
                        UpdateFloorExistance();

                    if (CurrentFloor != null && !CurrentFloor.Existing)
                        CurrentFloor = null;

                    foreach (ToolBarButton button in _buttons)
                    {
                        if (button.Tag is FloorDef)
                        {
                            button.Enabled = ((FloorDef)button.Tag).Existing;

                            if ((FloorDef)button.Tag == CurrentFloor)
                            {
                                // Selection is shown by swapping the image key: "p1.ico" becomes
                                // "p1-sel.ico". The IndexOf check stops a second "-sel" from being
                                // added when the key is already selected.
                                if (button.ImageKey.IndexOf("-sel") < 0)
                                    button.ImageKey = button.ImageKey.Replace(".ico", "-sel.ico");

                                button.Pushed = true;
                            }
                            else
                            {
                                // Removes "-sel" wherever it appears in the key, restoring
                                // "p1-sel.ico" to "p1.ico".
                                button.ImageKey = button.ImageKey.Replace("-sel", "");
                                button.Pushed = false;
                            }
                        }
                        else if (button.Tag is string && (string)button.Tag == "all")
                        {
                            button.Enabled = true;
                        }
                        else
                        {
                            button.Pushed = false;
                            button.Enabled = false;
                        }
                    }
                }
                else
                {
                    foreach (ToolBarButton button in _buttons)
                    {
                        button.Pushed = false;
                        button.Enabled = false;
                    }
                }
            }

            /// <summary>
            /// Relies on a current floor being set. ActivateFloorFeatures reads its range because
            /// allFloors is false here.
            /// </summary>
            public void ActivateCurrentFloorFeatures()
            {
                ActivateFloorFeatures(_currentFloor, false);
            }

            /// <summary>
            /// When the window has no active object, it makes the first feature found in the legend
            /// tree the active feature, so that a feature file can become active. Then it enables
            /// the features of every floor.
            /// </summary>
            public void ActivateAllFloorsFeatures()
            {
                if (_mapWindow != null && _mapWindow.ActiveObject == null)
                {
                    TreeNode node = GetFirstFeatureNode(_mapWindow.Legend.TreeView.TopNode);

                    if (node != null)
                        _mapWindow.ActiveFeature = node.Tag as cMapFeature;
                }

                ActivateFloorFeatures(null, true);
            }

            /// <summary>
            /// Depth-first search: each child is tested before its own subtree, and a non-feature
            /// child's subtree is searched completely before the next sibling. Returns null when no
            /// node carries a cMapFeature tag.
            /// </summary>
            private TreeNode GetFirstFeatureNode(TreeNode tnNode)
            {
                TreeNode result = null;

                foreach (TreeNode child in tnNode.Nodes)
                {
                    if (child.Tag is cMapFeature)
                    {
                        result = child;
                        break;
                    }

                    result = GetFirstFeatureNode(child);

                    if (result != null)
                        break;
                }

                return result;
            }

            /// <summary>
            /// Enables the views of every loaded feature that lies in the floor (or of every
            /// feature when allFloors is set) and disables the rest. Features of System type are
            /// always disabled. It does nothing unless a feature file is active.
            /// </summary>
            private void ActivateFloorFeatures(FloorDef floor, bool allFloors)
            {
                if (_mapWindow == null || !(_mapWindow.ActiveObject is c3dFeatureFile))
                    return;

                c3dFeatureFile featureFile = _mapWindow.ActiveObject as c3dFeatureFile;

                foreach (cMapFeature feature in featureFile.GetLoadedFeatures())
                {
                    bool enabled = (allFloors || floor.IsFeatureInFloor(feature)) && feature.Type != cMapFeature.eFeatureTypes.System;

                    foreach (cMapFeatureView view in feature.Views)
                    {
                        view.SetEnabled(enabled);
                    }
                }

                // The legend is refreshed before the branches are expanded, so the expansion walks
                // the refreshed tree. The map redraw comes last, after all views have their new
                // state.
                _mapWindow.Legend.Refresh();
                ExpandActiveBranches(_mapWindow.Legend.TreeView.TopNode);
                _mapWindow.Refresh();
            }

            /// <summary>
            /// Post-order walk. A node is expanded when any feature below it has at least one
            /// enabled view and collapsed otherwise, and the result is returned so that parent
            /// nodes follow.
            /// </summary>
            private bool ExpandActiveBranches(TreeNode tnNode)
            {
                bool active = false;

                foreach (TreeNode child in tnNode.Nodes)
                {
                    if (child.Tag is cMapFeature)
                    {
                        foreach (cMapFeatureView view in ((cMapFeature)child.Tag).Views)
                        {
                            if (view.GetEnabled())
                            {
                                active = true;
                                break;
                            }
                        }
                    }
                    else if (ExpandActiveBranches(child))
                    {
                        active = true;
                    }
                }

                if (active)
                    tnNode.Expand();
                else
                    tnNode.Collapse();

                return active;
            }

            public bool ExistsAnyFloor()
            {
                foreach (FloorDef floor in _floors.Values)
                {
                    if (floor.Existing)
                        return true;
                }

                return false;
            }

            /// <summary>
            /// Counts only floors for which IsGenericFloor is true, meaning IsGeneral is false, so
            /// a general floor alone makes this false.
            /// </summary>
            public bool ExistsAnyRealFloor()
            {
                foreach (FloorDef floor in _floors.Values)
                {
                    if (floor.IsGenericFloor() && floor.Existing)
                        return true;
                }

                return false;
            }

            /// <summary>
            /// Unlike the CurrentFloor setter, this raises OnFloorChanged even when the same floor
            /// is pushed again. It also switches the map to show only that floor's features. Floors
            /// that are null or not existing are ignored.
            /// </summary>
            public void FloorButtonPushed(FloorDef floor)
            {
                if (floor != null && floor.Existing)
                {
                    _currentFloor = floor;
                    UpdateButtons(false);
                    ActivateCurrentFloorFeatures();
                    floorChanged();
                }
            }

            public void FloorButtonPushed(ToolBarButton button)
            {
                // The "all" button refreshes the existence flags and shows every floor's features.
                // The current floor is left unchanged and no floor-change event is raised.
                if (button.Tag is string && (string)button.Tag == "all")
                {
                    UpdateButtons(true);
                    ActivateAllFloorsFeatures();
                }
                else if (button.Tag is FloorDef)
                {
                    FloorButtonPushed((FloorDef)button.Tag);
                }
            }

            /// <summary>
            /// Looks the floor up by its decimal name, so 3 matches a floor named "3". Any of these
            /// overloads returns false for an unknown name.
            /// </summary>
            public bool ExistsFloor(int floorNumber)
            {
                return ExistsFloor(floorNumber.ToString());
            }

            public bool ExistsFloor(FloorDef floor)
            {
                return ExistsFloor(floor.FloorName);
            }

            public bool ExistsFloor(string floorName)
            {
                return _floors.ContainsKey(floorName) && _floors[floorName].Existing;
            }

            public IList<FloorDef> GetCurrentFloorClonationTargets()
            {
                return GetFloorClonationTargets(_currentFloor);
            }

            /// <summary>
            /// Candidate targets are the non-general floors other than the source that do not exist
            /// yet in the active file. The list is keyed by the numeric floor name, so names "3",
            /// "1", "2" come back ordered 1, 2, 3. A null source, or one not in the table, gives an
            /// empty list.
            /// </summary>
            public IList<FloorDef> GetFloorClonationTargets(FloorDef sourceFloor)
            {
                SortedList<int, FloorDef> targets = new SortedList<int, FloorDef>();

                if (sourceFloor != null && _floors.ContainsValue(sourceFloor))
                {
                    foreach (FloorDef floor in _floors.Values)
                    {
                        if (floor != sourceFloor && !floor.IsGeneral && !ExistsFloor(floor))
                            targets.Add(Convert.ToInt32(floor.FloorName), floor);
                    }
                }

                return targets.Values;
            }

            /// <summary>
            /// Handler for the window's current-feature changes. Floor existence is recomputed only
            /// when a different object reports. The floor is then taken from the feature's id
            /// through the CurrentFloor setter, so a feature outside every range, or a null
            /// feature, clears the current floor.
            /// </summary>
            private void MapWindow_OnChangeCurrentFeature(c3dObject oObject, cMapFeature oFeature)
            {
                if (!ReferenceEquals(_currentObject, oObject))
                {
                    _currentObject = oObject;
                    UpdateFloorExistance();
                }

                CurrentFloor = GetFloorByFeature(oFeature);
            }
        }

        #endregion

        #region Tool bar definition classes

        /// <summary>
        /// Modelo de datos de una herramienta CADS.
        /// </summary>
        protected abstract class ToolClass
        {
            /// <summary>
            /// Option name to option value. Subclasses use the selected option name as the key and
            /// insert the value as text. AddOption throws on a duplicate name.
            /// </summary>
            protected Dictionary<string, string> _options = new Dictionary<string, string>();

            public string Name;
            public string Description;
            /// <summary>
            /// Added to the target floor's FeatureBase to give the feature id of new elements: base
            /// 2000 and offset 5 give 2005.
            /// </summary>
            public int FeatureOffset;
            public bool AllowGeneralFloor = false;
            public bool AllowGenericFloor = false;
            public Cursor ToolCursor = Cursors.Default;

            public void AddOption(string name, string value)
            {
                _options.Add(name, value);
            }

            public string GetOptionValue(string name)
            {
                if (_options.ContainsKey(name))
                    return _options[name];
                else
                    return null;
            }

            /// <summary>
            /// Floors flagged general need AllowGeneralFloor, and all other floors need
            /// AllowGenericFloor. A null floor is never allowed.
            /// </summary>
            public bool IsAllowedInFloor(FloorDef floor)
            {
                if (floor != null && ((!floor.IsGenericFloor() && AllowGeneralFloor) || (floor.IsGenericFloor() && AllowGenericFloor)))
                    return true;
                else
                    return false;
            }

            /// <summary>
            /// The default label is the Description alone, or an empty string when there is no
            /// description.
            /// </summary>
            public virtual string GetStateName(string option)
            {
                if (Description != null)
                    return Description;
                else
                    return "";
            }

            /// <summary>
            /// Called with the target floor and the selected option. The base implementation does
            /// nothing.
            /// </summary>
            public virtual void ApplyTool(cMapWndCtrl window, int wndX, int wndY, MouseButtons mouseBtn, FloorDef floor, IMemRecordset selection, string option)
            {
            }

            public virtual void ConfigureTool(cMapWndCtrl window)
            {
            }

            /// <summary>
            /// The base implementation always returns true. AutoTextTool returns false when its
            /// configuration dialog is cancelled or left empty.
            /// </summary>
            public virtual bool BeforeSelectedAction(cMapWndCtrl window, string option)
            {
                return true;
            }

            public virtual void AfterSelectedAction(cMapWndCtrl window)
            {
            }
        }

        /// <summary>
        /// Herramienta de inserción de texto.
        /// </summary>
        protected class TextTool : ToolClass
        {
            /// <summary>
            /// Text height passed to TrackText on every insertion.
            /// </summary>
            public int Size;

            /// <summary>
            /// Appends the option's value to the Description, so "Uso" with an option value "Local"
            /// gives "Uso Local". It returns an empty string when either is missing or the option
            /// is unknown.
            /// </summary>
            public override string GetStateName(string option)
            {
                if (Description != null && option != null && _options.ContainsKey(option))
                    return Description + " " + _options[option];
                else
                    return "";
            }

            /// <summary>
            /// Inserts the value stored for the option, not the option name, centred and unrotated,
            /// under the floor's base plus FeatureOffset.
            /// </summary>
            public override void ApplyTool(cMapWndCtrl window, int wndX, int wndY, MouseButtons mouseBtn, FloorDef floor, IMemRecordset selection, string option)
            {
                if (window != null && floor != null && window.ActiveObject is c3dFeatureFile && _options.ContainsKey(option))
                    InsertText(window, _options[option], this.Size, 0, eAlignmentTypes.CenterCenter, floor.FeatureBase + FeatureOffset);
            }

            /// <summary>
            /// Lets the user place the text interactively; a null result from TrackText ends the
            /// insertion with nothing added. The text gets the active feature's field definitions.
            /// Values of properties the tracked text already had are copied into fields of the same
            /// name, and properties with no matching field are dropped.
            /// </summary>
            protected void InsertText(cMapWndCtrl window, string textString, double height, double rotation, eAlignmentTypes alignment, int feature)
            {
                cGisFile gisFile = ((c3dFeatureFile)window.ActiveObject).GetGisFile();
                cElement text = window.DrawingEngine.TrackText(false, textString, height, rotation, alignment);

                if (text == null) return;

                text.State |= eGeometryStates.Deleted;
                // Keeps the properties the text came with, because the next steps replace
                // pProperties with the feature's field set.
                cProperty[] tempProperties = text.pProperties;

                text.idFeature = feature;
                cFieldsDef fields = window.ActiveFeature.GetTableDef(gisFile);
                text.pProperties = fields.ToProperties();
                cCadsToolBar.SetFeature(text, feature);

                foreach (cProperty prop in tempProperties)
                {
                    int index = cProperty.IndexOfProperty(prop.Name, text.pProperties);

                    if (index >= 0)
                    {
                        text.pProperties[index].Value = prop.Value;
                    }
                }

                // With an editor provider the append goes through it, with a description that
                // includes the text, and the selection is cleared. Otherwise the element is
                // appended to the GIS file and reported to the window as added.
                if (window.EditorProvider != null)
                {
                    window.EditorProvider.DoAppendElement(gisFile, text, "Inserción texto " + textString);
                    window.DoSelectNull();
                }
                else
                {
                    text = gisFile.AppendElement(text, true);
                    window.DoModifyElements(text, gisFile, eGeometryStates.Added);
                }

                window.Refresh();
            }
        }

        /// <summary>
        /// Herramienta de texto con número de puerta específico.
        /// </summary>
        protected class UseTextTool : TextTool
        {
            /// <summary>
            /// The door suffix state survives between insertions and between dialog runs; the
            /// dialog is pre-filled with these values.
            /// </summary>
            private bool _doorPresent;
            private bool _doorAutoNum;
            private string _doorText;

            /// <summary>
            /// Same label as TextTool, plus "." and the door text when a door is in use, for
            /// example "Uso Local.12".
            /// </summary>
            public override string GetStateName(string option)
            {
                if (Description != null && option != null && _options.ContainsKey(option))
                    return Description + " " + _options[option] + (_doorPresent? "." + _doorText : "");
                else
                    return "";
            }

            /// <summary>
            /// Cancelling the dialog leaves every setting unchanged. Accepting without a door, or
            /// with empty door text, turns the door suffix off but keeps the last text and
            /// auto-number flag for the next dialog.
            /// </summary>
            public override void ConfigureTool(cMapWndCtrl window)
            {
                cCtbDoorInputBox dialog = new cCtbDoorInputBox(_doorPresent, _doorText, _doorAutoNum);
                dialog.ShowDialog();
                if (dialog.Accepted)
                {
                    if (dialog.UseDoor && dialog.DoorInputText != "")
                    {
                        _doorText = dialog.DoorInputText;
                        _doorAutoNum = dialog.AutoNum;
                        _doorPresent = true;
                    }
                    else
                    {
                        _doorPresent = false;
                    }
                }
            }

            public override void ApplyTool(cMapWndCtrl window, int wndX, int wndY, MouseButtons mouseBtn, FloorDef floor, IMemRecordset selection, string option)
            {
                if (window != null && floor != null && window.ActiveObject is c3dFeatureFile && _options.ContainsKey(option))
                {
                    // The inserted text is the option value followed by "." and the door text when
                    // a door is set.
                    InsertText(window, _options[option] + (_doorPresent ? "." + _doorText : ""), this.Size, 0, eAlignmentTypes.CenterCenter, floor.FeatureBase + FeatureOffset);
                    
                    // With auto-numbering and a numeric door text, the number advances after each
                    // insertion, so "12" becomes "13" for the next click.
                    if (_doorPresent && _doorAutoNum && cCadsToolBar.IsNumeric(_doorText))
                    {
                        _doorText = (Convert.ToInt32(_doorText) + 1).ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Herramienta de texto automático con número de código incremental.
        /// </summary>
        protected class AutoTextTool : TextTool
        {
            /// <summary>
            /// The text inserted on each click. With AutoIncrement and a numeric value it counts
            /// up; otherwise AutoReqConfig makes the dialog reappear after each insertion.
            /// </summary>
            public string AutoText = "";
            public bool AutoIncrement = false;
            public bool AutoReqConfig = false;

            public override string GetStateName(string option)
            {
                if (Description != null)
                    return Description + " " + AutoText;
                else
                    return "";
            }

            public override void ApplyTool(cMapWndCtrl window, int wndX, int wndY, MouseButtons mouseBtn, FloorDef floor, IMemRecordset selection, string option)
            {
                if (window != null && floor != null && window.ActiveObject is c3dFeatureFile && AutoText != null)
                {
                    InsertText(window, this.AutoText, this.Size, 0, eAlignmentTypes.CenterCenter, floor.FeatureBase + FeatureOffset);
                    // Numeric text with AutoIncrement advances ("7" becomes "8"). A non-numeric or
                    // non-incrementing text reopens the dialog only when AutoReqConfig is set.
                    if (AutoIncrement && cCadsToolBar.IsNumeric(AutoText))
                    {
                        AutoText = (Convert.ToInt32(AutoText) + 1).ToString();
                    }
                    else if (AutoReqConfig)
                    {
                        ConfigureText();
                    }
                }
            }

            /// <summary>
            /// The dialog's outcome decides whether the tool may be selected.
            /// </summary>
            public override bool BeforeSelectedAction(cMapWndCtrl window, string option)
            {
                return ConfigureText();
            }

            public override void ConfigureTool(cMapWndCtrl window)
            {
                ConfigureText();
            }

            /// <summary>
            /// Updates AutoText and AutoIncrement and returns true only when the dialog is accepted
            /// with non-empty text. A cancel or empty input returns false and keeps the previous
            /// values.
            /// </summary>
            protected bool ConfigureText()
            {
                cCtbAutoTextInputBox dialog = new cCtbAutoTextInputBox(this.AutoText, this.AutoIncrement, this.Description);
                dialog.ShowDialog();
                if (dialog.Accepted && dialog.InputText != "")
                {
                    this.AutoText = dialog.InputText;
                    this.AutoIncrement = dialog.AutoNum;

                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Herramienta de línea.
        /// </summary>
        protected class LineTool : ToolClass
        {
            /// <summary>
            /// Prepares the window when the tool is picked: snapping is always on, it snaps to
            /// final vertices, and lines become snappable targets.
            /// </summary>
            public override void AfterSelectedAction(cMapWndCtrl window)
            {
                if (window != null)
                {
                    if (window.DrawingEngine != null)
                    {
                        window.DrawingEngine.AlwaysSnapping = true;
                        window.DrawingEngine.SnapMethod = eSnapMethodTypes.FinalVertex;
                    }

                    if (window.SnapProvider != null)
                    {
                        window.SnapProvider.DoSnapeable(eGeometryTypes.Line, true);
                    }
                }
            }

            /// <summary>
            /// Lets the user draw a line, gives it the active feature's field definitions and the
            /// floor's feature id, then appends it through the editor provider or straight into the
            /// file. A cancelled track (null line) adds nothing.
            /// </summary>
            public override void ApplyTool(cMapWndCtrl window, int wndX, int wndY, MouseButtons mouseBtn, FloorDef floor, IMemRecordset selection, string option)
            {
                if (window != null && floor != null && window.ActiveObject is c3dFeatureFile)
                {
                    cGisFile gisFile = ((c3dFeatureFile)window.ActiveObject).GetGisFile();
                    cElement line = window.DrawingEngine.TrackLine(false);

                    if (line == null) return;

                    line.pProperties = window.ActiveFeature.GetTableDef(gisFile).ToProperties();
                    cCadsToolBar.SetFeature(line, floor.FeatureBase + FeatureOffset);
                    line.State |= eGeometryStates.Deleted;

                    if (window.EditorProvider != null)
                    {
                        window.EditorProvider.DoAppendElement(gisFile, line, "Inserción línea");
                        window.DoSelectNull();
                    }
                    else
                    {
                        line = gisFile.AppendElement(line, true);
                        window.DoModifyElements(line, gisFile, eGeometryStates.Added);
                    }

                    window.Refresh();
                }
            }
        }

        /// <summary>
        /// Herramienta de marcado de fachada.
        /// </summary>
        protected class FacadeLineTool : LineTool
        {
            /// <summary>
            /// Height factor for both labels, multiplied by the drawing scale chosen in ApplyTool.
            /// </summary>
            public double TextSize;
            /// <summary>
            /// These three feature ids are used as given, not offset by the floor's FeatureBase.
            /// </summary>
            public int LengthTextFeature;
            public int ArrowFeature;
            public int StreetTextFeature;

            /// <summary>
            /// Same snapping setup as LineTool, but without the null check on the window.
            /// </summary>
            public override void AfterSelectedAction(cMapWndCtrl window)
            {
                if (window.DrawingEngine != null)
                {
                    window.DrawingEngine.AlwaysSnapping = true;
                    window.DrawingEngine.SnapMethod = eSnapMethodTypes.FinalVertex;
                }

                if (window.SnapProvider != null)
                {
                    window.SnapProvider.DoSnapeable(eGeometryTypes.Line, true);
                }
            }

            /// <summary>
            /// Uses the drawn line only as a guide; the line itself is not added. At the middle of
            /// its length it places a formatted length label, an arrow and a "NOMBRE DE VIA" street
            /// label, all offset along the segment's normal. All three elements are then added to
            /// the file.
            /// </summary>
            public override void ApplyTool(cMapWndCtrl window, int wndX, int wndY, MouseButtons mouseBtn, FloorDef floor, IMemRecordset selection, string option)
            {
                if (window != null && floor != null && window.ActiveObject is c3dFeatureFile)
                {
                    cGisFile gisFile = ((c3dFeatureFile)window.ActiveObject).GetGisFile();
                    cElement line = window.DrawingEngine.TrackLine(false);

                    if (line != null)
                    {
                        double length = line.GetPerimeter();
                        // Fallback for when no segment crosses the half length (for example a
                        // zero-length line): the midpoint of the first and last points, with that
                        // chord as the direction.
                        tPoint3D start = line.Geometry.pPoints[0];
                        tPoint3D end = line.Geometry.pPoints[line.Geometry.NumPoints - 1];
                        tPoint3D mid = (start + end) * 0.5;
                        double halflength = 0;

                        // Walks the segments adding up their 2D lengths until one crosses half the
                        // perimeter, then interpolates inside it. Points (0,0),(4,0),(4,6) give a
                        // length of 10 and a half length of 5. The first segment brings the
                        // running total to 4, the second crosses it, so mid = (4,0) + (0,6) ×
                        // (1/6) = (4,1). The direction becomes that segment's.
                        for (int i = 0; i < line.Geometry.NumPoints - 1; i++)
                        {
                            double ilength = tPoint3D.Length2D(line.Geometry.pPoints[i], line.Geometry.pPoints[i + 1]);

                            if (ilength > 0 && halflength + ilength > length / 2)
                            {
                                start = line.Geometry.pPoints[i];
                                end = line.Geometry.pPoints[i + 1];
                                mid = start + (end - start) * ((length / 2 - halflength) / ilength);

                                break;
                            }

                            halflength += ilength;
                        }

                        // (dy, -dx) is the segment direction turned a quarter turn clockwise:
                        // direction (0,6) gives (6,0), normalised to (1,0).
                        tPoint3D normal = new tPoint3D(end.y - start.y, -(end.x - start.x));
                        normal.Normalize();
                        cExtent ext = gisFile.ToElements().GetExtent();
                        // The larger side of the file's extent picks the drawing scale: over 75
                        // gives 5, over 30 gives 2, over 15 gives 1, otherwise 0.5. An extent 40
                        // wide and 20 high gives 2.
                        double extension = ((ext.xHigh - ext.xLow > ext.yHigh - ext.yLow) ? ext.xHigh - ext.xLow : ext.yHigh - ext.yLow);
                        double scale;

                        if (extension > 75) scale = 5;
                        else if (extension > 30) scale = 2;
                        else if (extension > 15) scale = 1;
                        else scale = 0.5;

                        // Along the normal, the length label sits at 0.5 × scale, the arrow centre
                        // at 3 × scale and the street label at 5 × scale. With a scale of 2 these
                        // are 1, 6 and 10 units.
                        tPoint3D ltxtPoint = mid + normal * scale * 0.5;
                        tPoint3D stxtPoint = mid + normal * scale * 5;
                        double angle = Math.Atan2(end.y - start.y, end.x - start.x);
                        // Maps the Atan2 result from (-180°, 180°] to [0°, 360°): -90° becomes
                        // 270°.
                        double angleDegree = (angle >= 0 ? angle * 180 / Math.PI : 360 + (angle * 180 / Math.PI));
                        // Angles from 90° to 270° inclusive are turned by 180° so the street label
                        // does not read upside down: 120° becomes 300°. The length label below
                        // uses the unflipped angle.
                        double textAngle = (angleDegree < 90 || angleDegree > 270 ? angleDegree : (angleDegree + 180) % 360);
                        CultureInfo culture = new CultureInfo("es-ES", false);

                        // Spanish culture formatting gives two decimals with a comma separator, so
                        // a length of 10 becomes "10,00".
                        cElement lengthText = gisFile.MakeText(string.Format(culture, "{0:F2}", length).Trim(), ltxtPoint, angleDegree, TextSize * scale, 6);
                        cCadsToolBar.SetFeature(lengthText, LengthTextFeature);
                        lengthText.State |= eGeometryStates.Deleted;

                        cElement streetText = gisFile.MakeText(string.Format("NOMBRE DE VIA", length), stxtPoint, textAngle, TextSize * scale, 7);
                        cCadsToolBar.SetFeature(streetText, StreetTextFeature);
                        streetText.State |= eGeometryStates.Deleted;

                        // A closed outline (first point repeated last) of an arrow two units wide
                        // with its tip at (0,1), before scaling, rotation and translation.
                        tPoint3D[] arrowPoints = new tPoint3D[] {
                            new tPoint3D(0, 1),
                            new tPoint3D(-1, 0),
                            new tPoint3D(-0.5, 0),
                            new tPoint3D(-0.5, -1),
                            new tPoint3D(0.5, -1),
                            new tPoint3D(0.5, 0),
                            new tPoint3D(1, 0),
                            new tPoint3D(0, 1)
                        };

                        // Each point is scaled, rotated about the origin by the segment angle, and
                        // then moved to 3 × scale along the normal from the midpoint.
                        for (int i = 0; i < 8; i++)
                        {
                            arrowPoints[i] *= scale;
                            arrowPoints[i].Rotate(angle, new tPoint3D(0, 0, 0), new tPoint3D(0, 0, -1));
                            arrowPoints[i] += mid + normal * scale * 3;
                        }

                        cElement arrow = gisFile.MakeLine(arrowPoints);
                        cCadsToolBar.SetFeature(arrow, ArrowFeature);
                        arrow.State |= eGeometryStates.Deleted;

                        // With an editor provider the three elements are appended as one group
                        // under a single description. Otherwise each one is appended to the file
                        // and reported to the window as added.
                        if (window.EditorProvider != null)
                        {
                            cElements group = new cElements(new cElement[] { lengthText, arrow, streetText });
                            window.EditorProvider.DoAppendElements(gisFile, group, "Marcado de fachada");
                            window.DoSelectNull();
                        }
                        else
                        {
                            lengthText = gisFile.AppendElement(lengthText, true);
                            window.DoModifyElements(lengthText, gisFile, eGeometryStates.Added);

                            streetText = gisFile.AppendElement(streetText, true);
                            window.DoModifyElements(streetText, gisFile, eGeometryStates.Added);

                            arrow = gisFile.AppendElement(arrow, true);
                            window.DoModifyElements(arrow, gisFile, eGeometryStates.Added);
                        }

                        window.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// línea de rotura.
        /// </summary>
        protected partial class CLineTool : LineTool
        {
            /// <summary>
            /// Draws and prepares the line as LineTool does, but hands it to InsertBreakingLine
            /// instead of appending it here.
            /// </summary>
            public override void ApplyTool(cMapWndCtrl window, int wndX, int wndY, MouseButtons mouseBtn, FloorDef floor, IMemRecordset selection, string option)
            {
                if (window != null && floor != null && window.ActiveObject is c3dFeatureFile)
                {
                    cGisFile gisFile = ((c3dFeatureFile)window.ActiveObject).GetGisFile();
                    cElement line = window.DrawingEngine.TrackLine(false);

                    if (line == null) return;

                    line.pProperties = window.ActiveFeature.GetTableDef(gisFile).ToProperties();
                    cCadsToolBar.SetFeature(line, floor.FeatureBase + FeatureOffset);
                    line.State |= eGeometryStates.Deleted;

                    InsertBreakingLine(window, gisFile, floor, line, false, null);

                    window.Refresh();
                }
            }
        }

        #endregion
    }
}
