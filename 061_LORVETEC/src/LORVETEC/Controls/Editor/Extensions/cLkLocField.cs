using System.Xml;

namespace LORVETEC.Controls.Editor.Extensions
{
	/// <summary>
	/// A locator field read from the current XML element: "name" gives the field and "title" gives
	/// its caption. Both stay null if the attribute is missing.
	/// </summary>
	internal class cLkLocField
	{
		#region Public Members

		public	string	Title;
		public	string	Field;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor a partir del nodo XML actual
		/// </summary>
		public	cLkLocField(XmlTextReader oXreader)
		{
			Field = oXreader.GetAttribute("name");
			Title = oXreader.GetAttribute("title");
		}

		#endregion
	}
}
