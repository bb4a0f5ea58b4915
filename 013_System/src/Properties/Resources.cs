// The toolbar art of the croquis editor (JalreTec.Properties.Resources). There is no image in the
// tree: every bitmap is a blank 16x16 placeholder.
using System.Drawing;

namespace JalreTec.Properties
{
	internal class Resources
	{
		static Bitmap Blank()
		{
			return new Bitmap(16, 16);
		}

		internal static Bitmap Properties { get { return Blank(); } }
		internal static Bitmap Find { get { return Blank(); } }
		internal static Bitmap SelectClick { get { return Blank(); } }
		internal static Bitmap NewDoc { get { return Blank(); } }
		internal static Bitmap Up { get { return Blank(); } }
		internal static Bitmap Down { get { return Blank(); } }
		internal static Bitmap plus { get { return Blank(); } }
		internal static Bitmap minus { get { return Blank(); } }
		internal static Bitmap ToolBar { get { return Blank(); } }
	}
}
