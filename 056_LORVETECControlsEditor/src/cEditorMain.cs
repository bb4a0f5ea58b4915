using System;
using System.IO;
using System.Windows.Forms;

namespace LORVETEC.Controls.Editor
{
	/// <summary> Arranque del editor: abre el primer documento .wld existente de la línea de órdenes. </summary>
	internal static class cEditorMain
	{
		[STAThread]
		static void Main(string[] args)
		{
			string sDocumentFile = null;
			foreach (string sArg in args)
				if (File.Exists(sArg) && string.Compare(Path.GetExtension(sArg), ".wld", true) == 0)
				{
					sDocumentFile = sArg;
					break;
				}
			Application.Run(new cMainForm(sDocumentFile, cMainForm.eExecutionModes.LocatorVisible | cMainForm.eExecutionModes.SelectorVisible | cMainForm.eExecutionModes.EditorEnabled));
		}
	}
}
