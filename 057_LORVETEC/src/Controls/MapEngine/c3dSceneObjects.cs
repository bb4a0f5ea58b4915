using System;
using System.Drawing;

namespace LORVETEC.Controls.MapEngine
{
	/// <summary>An RGBA colour with components 0..1, as materials keep them.</summary>
	public class c3dColor
	{
		public float R, G, B, A = 1.0f;

		public c3dColor()
		{
		}

		public c3dColor(Color oColor)
		{
			R = oColor.R / 255f; G = oColor.G / 255f; B = oColor.B / 255f; A = oColor.A / 255f;
		}

		public int ToRGB()
		{
			return ToRGB(new float[] { R, G, B, A });
		}

		/// <summary>A 0..1 RGB(A) array as a COLORREF (red in the low byte).</summary>
		public static int ToRGB(float[] pRGBA)
		{
			return ClassHelper.ToRGB(ToByte(pRGBA[0]), ToByte(pRGBA[1]), ToByte(pRGBA[2]));
		}

		private static byte ToByte(float f)
		{
			return (byte)Math.Max(0, Math.Min(255, (int)Math.Round(f * 255)));
		}
	}

	/// <summary>Scene decorations drawn over the full extent by the renderer (cAxisRenderer...).</summary>
	public class c3dAxis
	{
	}

	public class c3dGrid
	{
		public c3dColor GridColor = new c3dColor(Color.Gray);
	}

	public class c3dSkyBox
	{
	}

	public class c3dFog
	{
	}
}
