/*
 * Describes a sketch-editor tool configured from an XML node. LoadFromXML reads the description
 * and feature attributes. It then turns each child element into an option through the overridable
 * LoadOption. GetOption finds an option by its key, and GetStatusText combines the tool and option
 * descriptions. BeforeSelectedAction and ApplyTool are hooks; by default they allow the action and
 * do nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.XPath;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Extensions.JalreTec.Tools
{
	/// <summary>
	/// Herramienta del editor de croquis. Se lee de un nodo de configuración: sus atributos
	/// description y feature (feature de la planta general) y, como opciones, cada nodo hijo.
	/// </summary>
	public abstract class cToolBase
	{
		/// <summary>
		/// Una opción de la herramienta, identificada por su Key.
		/// </summary>
		public class cOption
		{
			/// <summary>
			/// Back-reference to the tool that loaded this option.
			/// </summary>
			cToolBase m_oTool;
			string m_sKey;
			string m_sDescription;
			/// <summary>
			/// Group and Image are not set by LoadOption, so they stay 0 and null unless a subclass
			/// or caller assigns them.
			/// </summary>
			int m_nGroup;
			Image m_oImage;

			public cOption(cToolBase oTool, string sKey, string sDescription)
			{
				m_oTool = oTool;
				m_sKey = sKey;
				m_sDescription = sDescription;
			}

			public cToolBase Tool { get { return m_oTool; } }
			public string Key { get { return m_sKey; } }
			public string Description { get { return m_sDescription; } }

			public int Group
			{
				get { return m_nGroup; }
				set { m_nGroup = value; }
			}

			public Image Image
			{
				get { return m_oImage; }
				set { m_oImage = value; }
			}
		}

		string m_sDescription = "";
		int m_nFeature;
		Image m_oImage;
		Cursor m_oToolCursor = Cursors.Default;
		List<cOption> m_lOptions = new List<cOption>();

		public abstract string ToolTypeTag { get; }

		public string Description
		{
			get { return m_sDescription; }
			set { m_sDescription = value; }
		}

		public int Feature
		{
			get { return m_nFeature; }
			set { m_nFeature = value; }
		}

		public Image Image
		{
			get { return m_oImage; }
			set { m_oImage = value; }
		}

		public Cursor ToolCursor
		{
			get { return m_oToolCursor; }
			set { m_oToolCursor = value; }
		}

		public List<cOption> Options
		{
			get { return m_lOptions; }
		}

		public virtual void LoadFromXML(XPathNavigator oNavigator)
		{
			m_sDescription = oNavigator.GetAttribute("description", "");
			string sFeature = oNavigator.GetAttribute("feature", "");
			// A missing or empty attribute keeps the current feature, 0 on a new tool.
			// Convert.ToInt32 throws on non-numeric text.
			if (sFeature != "")
				m_nFeature = Convert.ToInt32(sFeature);

			// Cleared so that reloading replaces the options instead of appending to them.
			m_lOptions.Clear();
			XPathNodeIterator oIterator = oNavigator.SelectChildren(XPathNodeType.Element);
			while (oIterator.MoveNext())
			{
				cOption oOption = LoadOption(oIterator.Current);
				// An override of LoadOption may return null to skip a child node.
				if (oOption != null)
					m_lOptions.Add(oOption);
			}
		}

		protected virtual cOption LoadOption(XPathNavigator oNavigator)
		{
			// The key comes from the "value" attribute. A missing attribute yields an empty
			// string.
			return new cOption(this, oNavigator.GetAttribute("value", ""), oNavigator.GetAttribute("description", ""));
		}

		public cOption GetOption(string option)
		{
			// Linear search; with duplicate keys the first loaded option wins.
			foreach (cOption oOption in m_lOptions)
			{
				if (oOption.Key == option)
					return oOption;
			}
			return null;
		}

		/// <summary>
		/// Texto de la barra de estado: la descripción de la herramienta y la de la opción.
		/// </summary>
		public virtual string GetStatusText(string option)
		{
			cOption oOption = GetOption(option);
			if (oOption == null)
				return m_sDescription;
			// With description "Wall" and option key "w2" with an empty description, the result is
			// "Wall w2". An unknown option gives just "Wall".
			return m_sDescription + " " + (oOption.Description != "" ? oOption.Description : oOption.Key);
		}

		public virtual bool BeforeSelectedAction(cMapWndCtrl window, string option)
		{
			return true;
		}

		public virtual void ApplyTool(cMapWndCtrl window, int wndX, int wndY, MouseButtons mouseBtn, iFloorController floor, IMemRecordset selection, string option)
		{
		}
	}
}
