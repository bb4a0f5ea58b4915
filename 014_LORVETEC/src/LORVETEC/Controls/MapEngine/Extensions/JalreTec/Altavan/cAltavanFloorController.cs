/*
 * Manages the floors of a sketch whose elements carry a numeric "Level" field. Processing a sketch
 * turns each distinct Level from the first feature file into a floor with a consecutive Id and its
 * own block of m_nFloorInterval feature ids. The floor map lives in the context object, so setting
 * CurrentContext swaps the map the other methods use. Importing matches an element's Level to a
 * floor, exporting writes the floor's Level back, and saving renumbers Levels 1, 2, 3 in the
 * context's floor order. A new-floor command and a manager dialog drive CreateNewFloor,
 * RemoveFloor and the FloorsDataChanged event.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Xml.XPath;
using System.Drawing;
using System.Windows.Forms;

using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls;
using LORVETEC.Controls.Editor;
using LORVETEC.Data;
using LORVETEC.Graphics;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Persistency;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Controls.MapEngine.Extensions;
using LORVETEC.Controls.MapEngine.Extensions.JalreTec.Altavan.FloorController;
using LORVETEC.Utils.GisEngine;
using LORVETEC.Utils.GUI.CommonDialogs;

namespace LORVETEC.Controls.MapEngine.Extensions.JalreTec.Altavan
{
    internal class cAltavanFloorController : cFloorControllerBase
    {
        /// <summary>
        /// Id is the floor's key in the available-floors map, while Level is the value found in and
        /// written to each element's "Level" field; the two differ, for example when levels 0, 3
        /// and 5 become Ids 0, 1 and 2.
        /// </summary>
        public class cAltavanFloorInfo : cFloorInfo
        {
            private int m_nLevel;

            public cAltavanFloorInfo()
            {
            }

            public int Level
            {
                get { return m_nLevel; }
                set { m_nLevel = value; }
            }
        }

        /// <summary>
        /// Owns the map of available floors keyed by Id, kept in ascending Id order by
        /// SortedDictionary; the controller works directly on this instance once the context is
        /// assigned.
        /// </summary>
        public class cAltavanFloorControllerContext : cFloorControllerContext
        {
            SortedDictionary<int, cFloorInfo> m_mAvailableFloors;

            public cAltavanFloorControllerContext()
            {
                m_mAvailableFloors = new SortedDictionary<int, cFloorInfo>();
            }

            [NonSerializableProperty()]
            public SortedDictionary<int, cFloorInfo> AvailableFloors
            {
                get { return m_mAvailableFloors; }
            }
        }

        private cCommand m_oNewFloorCommand;
        private cCommand m_oFloorManagerCommand;

        /// <summary>
        /// Each floor gets a block of this many feature ids starting at its BaseFeature.
        /// </summary>
        private int m_nFloorInterval = 10000; //do not set to less than 3k, because the model has 2000 elements for floor 0

        public cAltavanFloorController()
		    {
		    }

        #region "cFloorControllerBase implementation"

        public override void LoadFromXML(ePersistencyContext oContext, XPathNavigator oNavigator)
        {
            base.LoadFromXML(oContext, oNavigator);
            // The interval is only taken from the Global persistency context; if either node is
            // missing, the default of 10000 stays, and a non-integer value makes ValueAsInt throw.
            XPathNavigator oNoFloorsNavigator = oNavigator.SelectSingleNode(".//ControladorPlantas");
            XPathNavigator oFloorIntervalNavigator = null;
            if (oNoFloorsNavigator != null && oContext == ePersistencyContext.Global)
            {
                oFloorIntervalNavigator = oNoFloorsNavigator.SelectSingleNode("./Plantas/Intervalo");
                if (oFloorIntervalNavigator != null)
                    m_nFloorInterval = oFloorIntervalNavigator.ValueAsInt;
            }
        }

        public override bool Init(IApplication oApplication, cCroquisEditor oCroquisEditor)
        {
            // Commands are only built when base initialisation succeeds, so a failed Init leaves
            // both command fields null.
            bool bOk = base.Init(oApplication, oCroquisEditor);
            if (bOk == true)
                BuildCommandList();

            return bOk;
        }

        public override cFloorControllerContext CurrentContext
        {
            get
            {
                return base.CurrentContext;
            }
            set
            {
                // The controller adopts the context's own dictionary rather than a copy, so later
                // edits to the floor map are stored in the context; any other context type gets a
                // fresh empty map that no context holds.
                cAltavanFloorControllerContext oAltavanFloorControllerContext = value as cAltavanFloorControllerContext;
                if (oAltavanFloorControllerContext != null)
                    m_mAvailableFloors = oAltavanFloorControllerContext.AvailableFloors;
                else
                    m_mAvailableFloors = new SortedDictionary<int, cFloorInfo>();
                // The map is swapped before the base setter runs, so code reached from the base
                // setter already sees the new context's floors.
                base.CurrentContext = value;
            }
        }

        public override void ExecuteCommand(cCommand oCommand, object oData)
        {
            if (oCommand == m_oNewFloorCommand)
                CreateNewFloor();
            else if (oCommand == m_oFloorManagerCommand)
            {
                cFloorsManagerDialog oDialog = new cFloorsManagerDialog();

                //arrange a list of floors
                List<cFloorInfo> lFloors = new List<cFloorInfo>();
                cFloorInfo oCurrentFloorInfo;
                // The dialog receives floors in the context's order, not in Id order.
                foreach (int i in CurrentContext.Floors)
                {
                    oCurrentFloorInfo = m_mAvailableFloors[i];
                    lFloors.Add(oCurrentFloorInfo);
                }
                if (oDialog.Show(this, lFloors) == DialogResult.OK)
                {
                    //find removed floors
                    List<cFloorInfo> lRemovedFloors = new List<cFloorInfo>();
                    // Removed floors are collected first because RemoveFloor deletes from
                    // m_mAvailableFloors, which cannot change while it is being enumerated; a
                    // floor counts as removed when the dialog's final list no longer holds it.
                    foreach (cFloorInfo oFloorInfo in m_mAvailableFloors.Values)
                    {
                        if (!oDialog.Floors.Contains(oFloorInfo))
                            lRemovedFloors.Add(oFloorInfo);
                    }
                    foreach (cFloorInfo oRemovedFloor in lRemovedFloors)
                        RemoveFloor(oRemovedFloor);

                    //refresh the lists of floors
                    m_mAvailableFloors.Clear();
                    CurrentContext.Floors.Clear();
                    foreach (cFloorInfo oFloorInfo in oDialog.Floors)
                    {
                        m_mAvailableFloors[oFloorInfo.Id] = oFloorInfo;
                        CurrentContext.Floors.Add(oFloorInfo.Id);
                    }

                    UpdateCurrentContextFloors();
                    RebuildFloorsLists();
                    OnFloorsDataChanged();
                }
            }
            else
                base.ExecuteCommand(oCommand, oData);
        }

        public event FloorEventHandler FloorsDataChanged;
        /// <summary>
        /// Raised with the current context and floor after the manager dialog's changes have been
        /// applied.
        /// </summary>
        protected virtual void OnFloorsDataChanged()
        {
            if (FloorsDataChanged != null)
                FloorsDataChanged(CurrentContext, base.CurrentFloor);
        }
        #endregion

        public cAltavanAlphanumericController AlphanumericController
        {
            get
            {
                return base.CroquisEditor.AlphanumericController as cAltavanAlphanumericController;
            }
        }

        protected override cFloorControllerContext GetNewContext()
        {
            return new cAltavanFloorControllerContext();
        }

        protected override void ProcessNewSketch()
        {
            //update list of available floors
            m_mAvailableFloors.Clear();
            // Floors come only from the first feature file; each distinct Level must unbox to int
            // in the loop below, or the cast throws.
            cGisFile oGisFile = m_lFeatureFiles[0].GetGisFile();
            ArrayList lLevels = oGisFile.Recordset.GetDistinctFieldValues("Level");
            lLevels.Sort();
            int nBaseFeature = 0;
            cAltavanFloorInfo oAltavanFloorInfo;
            // Ids follow sorted Level order and feature blocks are contiguous: with levels {0, 3,
            // 5} and an interval of 10000, Ids are 0, 1, 2 and BaseFeature is 0, 10000 and 20000.
            foreach (int nLevel in lLevels)
            {
                oAltavanFloorInfo = new cAltavanFloorInfo();
                oAltavanFloorInfo.Level = nLevel;
                oAltavanFloorInfo.Id = m_mAvailableFloors.Count;
                oAltavanFloorInfo.FeatureCount = m_nFloorInterval;
                oAltavanFloorInfo.BaseFeature = nBaseFeature;
                // Id 0, the lowest level, is named as the general floor; the others are named from
                // the "Height" text plus their Id, for example "Height 2".
                if (oAltavanFloorInfo.Id == 0)
                    oAltavanFloorInfo.Name = ResourceHelper.GetString("GeneralFloor");
                else
                    oAltavanFloorInfo.Name = ResourceHelper.GetString("Height") + " " + oAltavanFloorInfo.Id.ToString();

                m_mAvailableFloors[oAltavanFloorInfo.Id] = oAltavanFloorInfo;
                nBaseFeature += oAltavanFloorInfo.FeatureCount;
            }

            // The map is filled before the base processing runs, so the base sees the new floors.
            base.ProcessNewSketch();
        }

        protected override void AssignMapFeatureSymbology(c3dFeatureFile oFeatureFile, cMapFeature oMapFeature)
        {
            base.AssignMapFeatureSymbology(oFeatureFile, oMapFeature);
            if (m_oCatalog != null)
            {
                // The feature is mapped to its general-floor equivalent, so every floor copy of a
                // feature shares one catalog entry for description and symbol.
                int nGeneralFeature = GetGeneralFloorFeature(oMapFeature.Id);
                cEcfConfiguration.cFeature oEcfFeature = m_oCatalog.GetFeature(nGeneralFeature);
                if (oEcfFeature != null)
                {
                    int nRed = 0;
                    int nGreen = 0;
                    int nBlue = 0;
                    int nAlpha = 0;
                    oEcfFeature.GetBasicSymbology(out nRed, out nGreen, out nBlue, out nAlpha);
                    oMapFeature.Description = oEcfFeature.Description;
                    oMapFeature.GetDefFeatureView().Symbol = cMapSymbol.CreateObject(oEcfFeature, oFeatureFile.GetGisFile());
                }
            }
        }

        public override bool ImportElement(cElement oElement)
        {
		        //look for the floor
		        int nLevel = (int)oElement.GetProperty("Level").Value;
		        cAltavanFloorInfo oFloorInfo = null;
		        // The cast leaves oFloorInfo null for entries of another type, and it is reset to
		        // null after each miss, so after the loop it is null unless a floor with a
		        // matching Level was found.
		        foreach (cFloorInfo oTmpFloorInfo in m_mAvailableFloors.Values)
		        {
			        oFloorInfo = oTmpFloorInfo as cAltavanFloorInfo;
			        if (oFloorInfo != null)
			        {
				        if (nLevel == oFloorInfo.Level)
					        break;
				        oFloorInfo = null;
			        }
		        } 
 
		        if (oFloorInfo == null)
			        //error - floor not found
			        return false;
 
                // The match is the first floor in Id order with that Level.
                return ImportElement(oElement, oFloorInfo);
        }

        public override bool ExportElement(cElement oElement)
        {
		        // The cast assumes every floor is a cAltavanFloorInfo; any other floor type
		        // leaves oFloorInfo null and the next line throws.
		        cAltavanFloorInfo oFloorInfo = GetFloor(oElement) as cAltavanFloorInfo;
		        // The floor's Level is written onto the element before the base export runs, so
		        // the exported record carries it.
		        oElement.GetProperty("Level").Value = oFloorInfo.Level;
		        return base.ExportElement(oElement);
        }

        protected override void OnSavingSketch()
        {
            //renumber the levels in floor order
            int nNexLevel = 1;
            cAltavanFloorInfo oFloorInfo;
            cElements oFloorElements;
            foreach (int nFloorID in CurrentContext.Floors)
            {
                oFloorInfo = m_mAvailableFloors[nFloorID] as cAltavanFloorInfo;
                oFloorInfo.Level = nNexLevel;
                nNexLevel++;
                oFloorElements = GetFloorElements(oFloorInfo);
                foreach (cElement oElement in oFloorElements)
                {
                    oElement.SetProperty("Level", oFloorInfo.Level);
                    // Marking each element Edited makes the rewritten Level part of what the save
                    // writes.
                    oElement.State |= eGeometryStates.Edited;
                }
            }

            base.OnSavingSketch();
        }

        protected override void BuildCommandList()
        {
            base.BuildCommandList();
            m_oFloorManagerCommand = new cCommand(this);
            m_oFloorManagerCommand.Text = ResourceHelper.GetString("FloorManager");
            m_oFloorManagerCommand.Image = global::JalreTecControllerAltavan.Properties.Resources.allFloors;

            // The manager command goes at the end of the command list.
            m_lCommands.Add(m_oFloorManagerCommand);

            // The base new-floor command is replaced at the same position by this class's own
            // command, which ExecuteCommand routes to CreateNewFloor; the base command must be in
            // the list, otherwise IndexOf gives -1 and Insert throws.
            int nIndex = m_lCommands.IndexOf(base.m_oNewFloorCommand);
            m_lCommands.Remove(base.m_oNewFloorCommand);
            m_oNewFloorCommand = new cCommand(this);
            m_oNewFloorCommand.Text = ResourceHelper.GetString("NewHeight");
            m_oNewFloorCommand.Image = base.m_oNewFloorCommand.Image;
            m_lCommands.Insert(nIndex, m_oNewFloorCommand);
            RefreshGUI();
        }

        protected void CreateNewFloor()
        {
            MapWindow.EditorProvider.EnableGroupOperations = true;
            //get a new floor name
            string strFloorName = LORVETEC.Forms.InputTextDlg.InputText(ResourceHelper.GetString("EnterNewHeightName"), ResourceHelper.GetString("NewHeight"), "");
            // Only a null name ends the operation; an empty name still creates a floor. Group
            // operations are switched off again on both exit paths.
            if (strFloorName == null)
            {
                MapWindow.EditorProvider.EnableGroupOperations = false;
                return;
            }

            int nMaxFeature = 0;
            int nMaxLevel = 0;
            int nMaxId = 0;
            // Every map entry must be a cAltavanFloorInfo or the loop's cast throws. With floors
            // Id 0 and 1 whose highest MaxFeature is 19999 and highest Level 2, the new floor gets
            // Id 2, BaseFeature 20000 and Level 3; an empty map gives all zeros.
            foreach (cAltavanFloorInfo oAltavanFloorInfo in m_mAvailableFloors.Values)
            {
                nMaxId = Math.Max(nMaxId, oAltavanFloorInfo.Id + 1);
                nMaxFeature = Math.Max(nMaxFeature, oAltavanFloorInfo.MaxFeature + 1);
                nMaxLevel = Math.Max(nMaxLevel, oAltavanFloorInfo.Level + 1);
            }

            cAltavanFloorInfo oFloorInfo = new cAltavanFloorInfo();
            oFloorInfo.Level = nMaxLevel;
            oFloorInfo.Name = strFloorName;
            oFloorInfo.BaseFeature = nMaxFeature;
            oFloorInfo.FeatureCount = m_nFloorInterval;
            // The new Id is one past the highest Id present, so it never matches an existing
            // entry even after floors with lower Ids have been removed.
            oFloorInfo.Id = nMaxId;
            m_mAvailableFloors[oFloorInfo.Id] = oFloorInfo;

            //copy the building elements of the first floor to the new one
            base.CloneFloor(oFloorInfo);
            // Floor Id 0 must exist in the map. Only its FloorCentroid elements are cloned here,
            // each moved to the new floor's feature id and labelled with the new floor's name.
            cElements oFloorElements = GetFloorElements(m_mAvailableFloors[0]);
            cElement o;
            int nFloorFeature;
            cGisFile oGisFile;
            foreach (cElement oElement in oFloorElements)
            {
                if (oElement.idFeature != (int)Utils.eStandardFeatures.FloorCentroid)
                    continue;
                o = oElement.Clone(eAssignDataModes.Clone, eAssignDataModes.Clone);
                nFloorFeature = GetFloorFeature(oElement.idFeature, oFloorInfo);
                GeomEngine.SetFeature(o, nFloorFeature);
                o.SetProperty("text", strFloorName);
                oGisFile = GetSketchGisFile(oElement.idFeature);
                MapWindow.EditorProvider.DoAppendElement(oGisFile, o, ResourceHelper.GetString("CloneElements"));
            }
            // Adds the new Id to the end of the context's floor list.
            UpdateCurrentContextFloors();
            MapWindow.EditorProvider.EnableGroupOperations = false;
        }

        protected void RemoveFloor(cFloorInfo oFloorInfo)
        {
            // General floors are never removed, and their geometry stays.
            if (oFloorInfo.IsGeneral == true)
                return;

            CurrentContext.Floors.Remove(oFloorInfo.Id);
            m_mAvailableFloors.Remove(oFloorInfo.Id);

            //remove all geometry
            cGisFile oGisFile;
            foreach (c3dFeatureFile oFeatureFile in m_lFeatureFiles)
            {
                oGisFile = oFeatureFile.GetGisFile();
                // Deletes every element whose feature id lies in the floor's MinFeature to
                // MaxFeature range, in every feature file.
                cElements oElements = oGisFile.Search("feature >=" + oFloorInfo.MinFeature + " AND feature <=" + oFloorInfo.MaxFeature);
                IMemRecordset oRecordset = new IMemRecordset(oElements, false, null);
                oRecordset.OwnerFile = oGisFile;
                // With an editor provider the whole range is deleted as one recordset operation
                // under the "DeleteHeight" label; without one, each element is deleted directly.
                if (MapWindow.EditorProvider != null)
                    MapWindow.EditorProvider.DoDeleteRecordset(oGisFile, oRecordset, ResourceHelper.GetString("DeleteHeight"));
                else
                {
                    foreach (cElement oElement in oElements)
                        oGisFile.DeleteElement(oElement.id, true);
                }
            }

            OnFloorRemoved(oFloorInfo);
            // If the removed floor was current, floor 0 becomes current, so floor Id 0 must still
            // be in the map.
            if (CurrentContext.CurrentFloor == oFloorInfo.Id)
                CurrentFloor = m_mAvailableFloors[0];
        }

        protected void UpdateCurrentContextFloors()
        {
            List<int> lRemovedFloors = new List<int>();
            // Ids that are gone are collected first because the context list cannot change while
            // it is being enumerated.
            foreach (int i in CurrentContext.Floors)
            {
                if (!m_mAvailableFloors.ContainsKey(i))
                    lRemovedFloors.Add(i);
            }
            foreach (int i in lRemovedFloors)
                CurrentContext.Floors.Remove(i);
            // Floors that are kept keep their order; floors not yet listed are appended in
            // ascending Id order.
            foreach (cFloorInfo oFloorInfo in m_mAvailableFloors.Values)
            {
                if (!CurrentContext.Floors.Contains(oFloorInfo.Id))
                    CurrentContext.Floors.Add(oFloorInfo.Id);
            }
        }
    }
}
