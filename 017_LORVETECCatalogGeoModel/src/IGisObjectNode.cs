using System;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Result of drawing an object's symbol in a legend box.
	/// </summary>
	public enum eRenderSymbolResults
	{
		/// <summary> The symbol was drawn </summary>
		Ok			= 0,
		/// <summary> The object is disabled; nothing useful was drawn </summary>
		Disabled	= 1,
		/// <summary> The object has no symbol of a known type to draw </summary>
		NoSupported	= 2
	}

	/// <summary>
	/// A node of the map legend tree (layer, object, feature, dataset): it can be switched
	/// on and off and draws its own symbol.
	/// </summary>
	public interface IGisObjectNode
	{
		eRenderSymbolResults RenderSymbol(System.Drawing.Graphics g, int x, int y, int cx, int cy);
		bool GetEnabled();
		void SetEnabled(bool bEnable);
	}
}
