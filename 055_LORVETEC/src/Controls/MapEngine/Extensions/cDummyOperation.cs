using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	/// <summary>
	/// Placeholder step (IEditorProvider.EnableSavePendingOperations): it makes the undo buffer
	/// non-empty so saving is offered; it is never undone or redone, is left out of the menus and
	/// affects no file (its recordset has no owner file).
	/// </summary>
	class cDummyOperation : IOperation
	{
		public cDummyOperation() : base(eUserToolTypes.None, string.Empty, new IMemRecordset())
		{
		}

		protected override void DoUndo(cMapWndCtrl oMapWND, int iOperationN)
		{
		}

		protected override void DoRedo(cMapWndCtrl oMapWND, int iOperationN)
		{
		}
	}
}
