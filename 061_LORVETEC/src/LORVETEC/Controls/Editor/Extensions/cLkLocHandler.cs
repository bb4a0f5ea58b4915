/*
 * Reads an XML configuration file and turns each searchtool or searchgrouptool element into a
 * cLkItemMenu in Items, built with a reference to this handler. An enable element sets
 * ToolsEnabled. MyPerformClick and MyPerformPopup pass an item and its sender on to whoever
 * subscribed to OnPerformClick or OnPerformPopup.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace LORVETEC.Controls.Editor.Extensions
{
	/// <summary>
	/// Clase que lee un fichero de configuración de Localizadores y obtiene la
	/// información de los mismos
	/// </summary>
	internal class cLkLocHandler
	{
		public  cLkItemMenus	Items = new cLkItemMenus();
		public  bool			ToolsEnabled = true;

		#region Events Members

		public delegate void	ItemEventHandler(cLkItemMenu oItemTool, object sender, System.EventArgs e);
		private ItemEventHandler OnItemPerfomClickHandler;
		private ItemEventHandler OnItemPerfomPopupHandler;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor a partir del fichero de configuración
		/// </summary>
		public	cLkLocHandler(string sXmlConfigFile)
		{
			// A null or missing path leaves Items empty and ToolsEnabled at its default of true.
			if (sXmlConfigFile!= null && System.IO.File.Exists(sXmlConfigFile))
			{
				XmlTextReader oXreader = new XmlTextReader(sXmlConfigFile);
				// With no resolver, external resources such as DTDs are not fetched while reading.
				oXreader.XmlResolver = null;
				oXreader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
				oXreader.MoveToContent();

				while (oXreader.Read()) 
				{ 
					if (oXreader.NodeType != XmlNodeType.Element)
						continue;
					
					System.Diagnostics.Debug.WriteLine(oXreader.LocalName);
					// Read walks every node, so matching elements count at any depth, and names
					// match case-insensitively.
					if (string.Compare(oXreader.LocalName,"searchtool",true)==0 || 
						string.Compare(oXreader.LocalName, "searchgrouptool",true)==0)
					{
						Items.Add(new cLkItemMenu(this, oXreader));
					}
					else if (string.Compare(oXreader.LocalName,"enable",true)==0)
					{
						string sValue = oXreader.GetAttribute("value").ToLower();
						// Only "true" or "false", in any letter case, change ToolsEnabled; any
						// other value leaves it as it was.
						if (sValue=="true")
						{
							ToolsEnabled = true;
						}
						else if (sValue=="false")
						{
							ToolsEnabled = false;
						}
					}
				}          

				oXreader.Close();
				oXreader = null;
			}
		}
		#endregion

		#region Event members
		public event ItemEventHandler OnPerformClick
		{
			// Synchronized accessors lock on this instance, so adding and removing handlers from
			// several threads cannot lose a subscription.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				OnItemPerfomClickHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				OnItemPerfomClickHandler -= value;
			}
		}
		public event ItemEventHandler OnPerformPopup
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				OnItemPerfomPopupHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				OnItemPerfomPopupHandler -= value;
			}
		}
		#endregion
		internal void MyPerformClick(cLkItemMenu oItemTool, object sender, System.EventArgs e)
		{
			// With no subscribers the call does nothing.
			if (OnItemPerfomClickHandler != null)
				OnItemPerfomClickHandler(oItemTool, sender, e);
		}

		internal void MyPerformPopup(cLkItemMenu oItemTool, object sender, System.EventArgs e)
		{
			if (OnItemPerfomPopupHandler != null)
				OnItemPerfomPopupHandler(oItemTool, sender, e);
		}
	}
}
