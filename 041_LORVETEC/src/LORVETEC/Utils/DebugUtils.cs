using System;
using System.Windows.Forms;

namespace LORVETEC.Utils
{
	/// <summary>
	/// Shows exception details in a modal dialog.
	/// </summary>
	internal static class DebugUtils
	{
		/// <summary>
		/// Error handler for use in "catch (Exception ...)" blocks.
		/// </summary>
		/// <param name="oErr"></param>
		public static void ErrorMessageBox(System.Exception oErr)
		{
			// Reads TargetSite, so the exception passed in must have been thrown; an exception
			// that was only constructed has a null TargetSite.
			MessageBox.Show(oErr.Message + System.Environment.NewLine + 
				oErr.StackTrace + System.Environment.NewLine + 
				oErr.TargetSite.ToString(), "Error", 
				MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
