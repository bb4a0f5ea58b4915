/*
 * Base for the sketch's alphanumeric controllers. Init runs the base setup, builds the command
 * list with a check-floor command, and refreshes the controller bar. ExecuteCommand answers that
 * command by calling CheckFloor with the current floor's Id. CheckFloor, CheckSketch and
 * ExportAlphanumericData are empty hooks for subclasses.
 */
using System;
using LORVETEC.Controls.Editor;
using LORVETEC.Data;

namespace LORVETEC.Controls.MapEngine.Extensions.JalreTec
{
	/// <summary>
	/// Base de los controladores de datos alfanuméricos del croquis: su orden comprueba la planta
	/// actual.
	/// </summary>
	public abstract class cAlphanumericControllerBase : cControllerBase
	{
		protected cCommand m_oCheckFloorCommand = null;

		public override bool Init(IApplication oApplication, cCroquisEditor oCroquisEditor)
		{
			// Base Init runs first because it stores the editor that RefreshGUI and ExecuteCommand
			// read.
			bool bOk = base.Init(oApplication, oCroquisEditor);
			BuildCommandList();
			RefreshGUI();
			return bOk;
		}

		protected override void BuildCommandList()
		{
			// The base call clears the list, so it must come before the command is added.
			base.BuildCommandList();
			m_oCheckFloorCommand = new cCommand(this);
			m_oCheckFloorCommand.Image = global::JalreTec.Properties.Resources.Find;
			m_lCommands.Add(m_oCheckFloorCommand);
		}

		public override void ExecuteCommand(cCommand oCommand, object oData)
		{
			iFloorController oFloorController = CroquisEditor.FloorController;
			// Only the check-floor command is handled. With no floor controller or current floor,
			// nothing happens.
			if (oCommand == m_oCheckFloorCommand && oFloorController != null && oFloorController.CurrentFloor != null)
				CheckFloor(oFloorController.CurrentFloor.Id);
		}

		public virtual void CheckFloor(int nFloorId)
		{
		}

		public virtual void CheckSketch()
		{
		}

		public virtual void ExportAlphanumericData()
		{
		}
	}
}
