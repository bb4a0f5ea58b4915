// Stand-in for the docking library (WinFormsUI, 1.0-era API) that the suite ships renamed as
// LORVETEC.Controls.WinFormsUI: the enums, delegates and helpers its callers name, written from
// those callers.
using System;

namespace LORVETEC.Controls.WinFormsUI
{
	/// <summary>Where a content is shown inside a DockPanel.</summary>
	public enum DockState
	{
		Unknown,			// never shown
		Float,
		DockBottomAutoHide,
		Document,
		DockTop,
		DockLeft,
		DockBottom,
		DockRight,
		Hidden
	}

	/// <summary>The areas a content accepts (its DockableAreas).</summary>
	[Flags]
	public enum DockAreas
	{
		Float		= 1,
		DockLeft	= 2,
		DockRight	= 4,
		DockTop		= 8,
		DockBottom	= 16,
		Document	= 32,
		// Named by the toolbars; cSketchHandler sets 88 = DockTop | DockBottom | DockLinked.
		// It gives no state of its own here.
		DockLinked	= 64
	}

	/// <summary>Answers what kind of bar a toolbar content makes in a state.</summary>
	public static class DockHelper
	{
		public static bool IsDockTopBar(DockState eState)
		{
			return eState == DockState.DockTop;
		}
		public static bool IsDockBottomBar(DockState eState)
		{
			return eState == DockState.DockBottom || eState == DockState.DockBottomAutoHide;
		}
		public static bool IsDockVerticalBar(DockState eState)
		{
			return eState == DockState.DockLeft || eState == DockState.DockRight;
		}
		// The area a visible state needs (0 for Unknown/Hidden).
		internal static DockAreas AreaOf(DockState eState)
		{
			switch (eState)
			{
				case DockState.Float: return DockAreas.Float;
				case DockState.Document: return DockAreas.Document;
				case DockState.DockTop: return DockAreas.DockTop;
				case DockState.DockLeft: return DockAreas.DockLeft;
				case DockState.DockRight: return DockAreas.DockRight;
				case DockState.DockBottom:
				case DockState.DockBottomAutoHide: return DockAreas.DockBottom;
			}
			return 0;
		}
	}

	/// <summary>Recreates a content from the persist string saved in a layout.</summary>
	public delegate DockContent DeserializeDockContent(string sPersistString);

	public class DockContentEventArgs : EventArgs
	{
		private DockContent m_oContent;
		public DockContentEventArgs(DockContent oContent)
		{
			m_oContent = oContent;
		}
		public DockContent Content
		{
			get { return m_oContent; }
		}
	}
}
