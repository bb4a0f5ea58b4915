using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace LORVETEC.Graphics.Win32
{
	/// <summary>
	/// Llamadas de ventana que usan los controles. Bajo Mono no hay user32: cada llamada se
	/// resuelve sobre los controles .NET del handle (Control.FromHandle) donde se puede, y no hace
	/// nada donde no hay equivalente.
	/// </summary>
	public static class Win32
	{
		public const int GWL_EXSTYLE = -20;
		public const int WM_MOUSEMOVE = 0x0200;
		public const int WM_LBUTTONDOWN = 0x0201;
		public const int WM_LBUTTONUP = 0x0202;
		public const int WM_LBUTTONDBLCLK = 0x0203;
		private const uint SWP_NOSIZE = 0x0001;
		private const uint SWP_NOMOVE = 0x0002;
		private const uint SWP_NOZORDER = 0x0004;

		public enum eScrollBarType
		{
			SB_HORZ = 0,
			SB_VERT = 1
		}

		public enum DeviceCap
		{
			HORZRES = 8,
			VERTRES = 10,
			PHYSICALOFFSETX = 112,
			PHYSICALOFFSETY = 113
		}

		/// <summary>
		/// Sin gdi32 no se puede preguntar al dispositivo del hdc: la respuesta es la de una hoja
		/// A4 (210 x 297 mm) a la resolución de la pantalla, sin márgenes físicos.
		/// </summary>
		public static int GetDeviceCaps(IntPtr hdc, int nIndex)
		{
			using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
			{
				switch ((DeviceCap)nIndex)
				{
					case DeviceCap.HORZRES: return (int)(210 * g.DpiX / 25.4f);
					case DeviceCap.VERTRES: return (int)(297 * g.DpiY / 25.4f);
				}
			}
			return 0;
		}

		private static MethodInfo g_oWndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);

		/// <summary>
		/// Entrega el mensaje al procedimiento de ventana del control y devuelve su resultado.
		/// </summary>
		public static int SendMessage(IntPtr hWnd, uint nMsg, int wParam, int lParam)
		{
			Control oControl = Control.FromHandle(hWnd);
			if (oControl == null)
				return 0;
			object[] aArgs = new object[] { Message.Create(hWnd, (int)nMsg, new IntPtr(wParam), new IntPtr(lParam)) };
			g_oWndProc.Invoke(oControl, aArgs);
			return (int)((Message)aArgs[0]).Result.ToInt64();
		}

		/// <summary>
		/// Cambia el padre del control. Un padre nulo (ventana de nivel superior) no tiene
		/// equivalente para un control hijo: lo deja donde está.
		/// </summary>
		public static IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent)
		{
			Control oChild = Control.FromHandle(hWndChild);
			Control oParent = Control.FromHandle(hWndNewParent);
			if (oChild == null)
				return IntPtr.Zero;
			IntPtr hOld = (oChild.Parent != null) ? oChild.Parent.Handle : IntPtr.Zero;
			if (oParent != null && oChild.Parent != oParent && !(oChild is Form))
				oChild.Parent = oParent;
			return hOld;
		}

		/// <summary>
		/// Los estilos de ventana nativos no existen bajo Mono.
		/// </summary>
		public static int GetWindowLong(IntPtr hWnd, int nIndex)
		{
			return 0;
		}

		public static int SetWindowLong(IntPtr hWnd, int nIndex, int nNewLong)
		{
			return 0;
		}

		public static void SetSafeWindowsStyles(IntPtr hWnd)
		{
		}

		/// <summary>
		/// Posición, tamaño y orden Z (solo "arriba del todo", hWndInsertAfter = 0).
		/// </summary>
		public static bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, uint uFlags)
		{
			Control oControl = Control.FromHandle(hWnd);
			if (oControl == null)
				return false;
			if ((uFlags & SWP_NOZORDER) == 0 && hWndInsertAfter == 0)
				oControl.BringToFront();
			if ((uFlags & SWP_NOMOVE) == 0)
				oControl.Location = new Point(x, y);
			if ((uFlags & SWP_NOSIZE) == 0)
				oControl.Size = new Size(cx, cy);
			return true;
		}

		/// <summary>
		/// El formulario queda como propiedad de la ventana hParent.
		/// </summary>
		public static void SetWin32Parent(IntPtr hParent, Form oForm)
		{
			Form oOwner = Control.FromHandle(hParent) as Form;
			if (oOwner != null && oOwner != oForm)
				oForm.Owner = oOwner;
		}

		/// <summary>
		/// Una barra de desplazamiento visible ocupa el espacio entre el área cliente y el borde.
		/// oRect es su rectángulo en coordenadas de ventana.
		/// </summary>
		public static bool IsScrollBarVisible(IntPtr hWnd, eScrollBarType eType, out Rectangle oRect)
		{
			oRect = Rectangle.Empty;
			Control oControl = Control.FromHandle(hWnd);
			if (oControl == null)
				return false;
			Size oClient = oControl.ClientSize;
			if (eType == eScrollBarType.SB_VERT)
			{
				int nBar = SystemInformation.VerticalScrollBarWidth;
				if (oControl.Width - oClient.Width < nBar)
					return false;
				oRect = new Rectangle(oClient.Width, 0, nBar, oClient.Height);
			}
			else
			{
				int nBar = SystemInformation.HorizontalScrollBarHeight;
				if (oControl.Height - oClient.Height < nBar)
					return false;
				oRect = new Rectangle(0, oClient.Height, oClient.Width, nBar);
			}
			return true;
		}

		public static int GetScrollPos(IntPtr hWnd, eScrollBarType eType)
		{
			ScrollableControl oControl = Control.FromHandle(hWnd) as ScrollableControl;
			if (oControl == null)
				return 0;
			return (eType == eScrollBarType.SB_VERT) ? oControl.VerticalScroll.Value : oControl.HorizontalScroll.Value;
		}

		public static int MAKELONG(int nLow, int nHigh)
		{
			return (nHigh << 16) | (nLow & 0xFFFF);
		}

		public static int LOWORD(int nLong)
		{
			return nLong & 0xFFFF;
		}

		public static int HIWORD(int nLong)
		{
			return (nLong >> 16) & 0xFFFF;
		}

		public static Point LONGTOPOINT(int nLong)
		{
			return new Point((short)(nLong & 0xFFFF), (short)((nLong >> 16) & 0xFFFF));
		}

		public struct POINT
		{
			public int x;
			public int y;

			public POINT(int x, int y)
			{
				this.x = x;
				this.y = y;
			}
		}

		/// <summary>The cursor position in the client area of the window.</summary>
		public static POINT GetClientPos(IntPtr hWnd)
		{
			Point pt = Cursor.Position;
			Control oControl = Control.FromHandle(hWnd);
			if (oControl != null)
				pt = oControl.PointToClient(pt);
			return new POINT(pt.X, pt.Y);
		}

		public static bool ScreenToClient(IntPtr hWnd, ref POINT pt)
		{
			Control oControl = Control.FromHandle(hWnd);
			if (oControl == null)
				return false;
			Point oClient = oControl.PointToClient(new Point(pt.x, pt.y));
			pt.x = oClient.X;
			pt.y = oClient.Y;
			return true;
		}

		// Fonts, device contexts and keys for the map engine (057). There is no GDI here: handles
		// name managed objects kept in a table, a device context is a Graphics on the screen.
		public enum EFontCharSets { ANSI_CHARSET = 0, DEFAULT_CHARSET = 1, SYMBOL_CHARSET = 2 }
		public enum EFontPrecisions { OUT_DEFAULT_PRECIS = 0, OUT_TT_PRECIS = 4 }
		public enum EFontClipPrecisions { CLIP_DEFAULT_PRECIS = 0 }
		public enum EFontQualities { DEFAULT_QUALITY = 0, ANTIALIASED_QUALITY = 4 }
		public enum EFontFamilies { FF_DONTCARE = 0 }

		public struct POINTFLOAT
		{
			public float X;
			public float Y;
		}

		public struct GLYPHMETRICSFLOAT
		{
			public float BlackBoxX;
			public float BlackBoxY;
			public POINTFLOAT GlyphOrigin;
			public float CellIncX;
			public float CellIncY;
		}

		private static System.Collections.Hashtable g_oObjects = new System.Collections.Hashtable();
		private static int g_iLastHandle = 0;

		private static IntPtr AddObject(object oObject)
		{
			lock (g_oObjects)
			{
				IntPtr h = new IntPtr(++g_iLastHandle);
				g_oObjects[h] = oObject;
				return h;
			}
		}

		public static IntPtr GetDC(IntPtr hWnd)
		{
			return AddObject(System.Drawing.Graphics.FromHwnd(hWnd));
		}

		public static int ReleaseDC(IntPtr hWnd, IntPtr hDC)
		{
			return DeleteObject(hDC) ? 1 : 0;
		}

		public static IntPtr CreateFont(int nHeight, int nWidth, int nEscapement, int nOrientation, int fnWeight, bool fdwItalic, bool fdwUnderline, bool fdwStrikeOut,
			int fdwCharSet, int fdwOutputPrecision, int fdwClipPrecision, int fdwQuality, int fdwPitchAndFamily, string lpszFace)
		{
			FontStyle eStyle = FontStyle.Regular;
			if (fnWeight >= 700) eStyle |= FontStyle.Bold;
			if (fdwItalic) eStyle |= FontStyle.Italic;
			if (fdwUnderline) eStyle |= FontStyle.Underline;
			if (fdwStrikeOut) eStyle |= FontStyle.Strikeout;
			try
			{
				return AddObject(new Font(lpszFace, nHeight != 0 ? Math.Abs(nHeight) : 12, eStyle, GraphicsUnit.Pixel));
			}
			catch (ArgumentException)
			{
				return IntPtr.Zero;
			}
		}

		// Returns the object the context held before (the context keeps one selected object).
		public static IntPtr SelectObject(IntPtr hDC, IntPtr hObject)
		{
			lock (g_oObjects)
			{
				object oPrev = g_oObjects[new IntPtr(-hDC.ToInt32())];
				g_oObjects[new IntPtr(-hDC.ToInt32())] = hObject;
				return oPrev != null ? (IntPtr)oPrev : IntPtr.Zero;
			}
		}

		public static bool DeleteObject(IntPtr hObject)
		{
			lock (g_oObjects)
			{
				IDisposable oObject = g_oObjects[hObject] as IDisposable;
				g_oObjects.Remove(hObject);
				g_oObjects.Remove(new IntPtr(-hObject.ToInt32()));
				if (oObject != null) oObject.Dispose();
				return oObject != null;
			}
		}

		public const int SM_CXSCREEN = 0;
		public const int SM_CYSCREEN = 1;
		public const int SM_CXFULLSCREEN = 16;
		public const int SM_CYFULLSCREEN = 17;

		public static int GetSystemMetrics(int nIndex)
		{
			switch (nIndex)
			{
				case SM_CXSCREEN: return Screen.PrimaryScreen.Bounds.Width;
				case SM_CYSCREEN: return Screen.PrimaryScreen.Bounds.Height;
				case SM_CXFULLSCREEN: return Screen.PrimaryScreen.WorkingArea.Width;
				case SM_CYFULLSCREEN: return Screen.PrimaryScreen.WorkingArea.Height - SystemInformation.CaptionHeight;
			}
			return 0;
		}

		// The keys held down, seen through a message filter installed at the first call.
		private class _cKeyFilter : IMessageFilter
		{
			public System.Collections.Hashtable Down = new System.Collections.Hashtable();
			public bool PreFilterMessage(ref Message m)
			{
				if (m.Msg == 0x0100 || m.Msg == 0x0104) Down[m.WParam.ToInt32() & 0xFF] = true;
				else if (m.Msg == 0x0101 || m.Msg == 0x0105) Down.Remove(m.WParam.ToInt32() & 0xFF);
				return false;
			}
		}
		private static _cKeyFilter g_oKeyFilter;

		public static short GetAsyncKeyState(int vKey)
		{
			if (g_oKeyFilter == null)
			{
				g_oKeyFilter = new _cKeyFilter();
				Application.AddMessageFilter(g_oKeyFilter);
			}
			return g_oKeyFilter.Down.ContainsKey(vKey & 0xFF) ? unchecked((short)0x8000) : (short)0;
		}
		/// <summary>
		/// Sin kernel32 no hay nombres cortos 8.3: el camino se da tal cual.
		/// </summary>
		public static string GetShortPathName2(string sLongPath)
		{
			return sLongPath;
		}

		public enum eShowWindowCommands
		{
			SW_HIDE = 0,
			SW_SHOWNORMAL = 1,
			SW_SHOWMINIMIZED = 2,
			SW_SHOWMAXIMIZED = 3
		}

		/// <summary>
		/// Sin shell32: arranca el programa con sus argumentos en la carpeta dada y espera a que
		/// termine; devuelve su código de salida.
		/// </summary>
		public static int ShellExecuteSync(IntPtr hWnd, string sVerb, string sFile, string sParameters, string sDirectory, eShowWindowCommands eShow)
		{
			System.Diagnostics.ProcessStartInfo oInfo = new System.Diagnostics.ProcessStartInfo(sFile, sParameters);
			oInfo.UseShellExecute = false;
			oInfo.CreateNoWindow = (eShow == eShowWindowCommands.SW_HIDE);
			if (sDirectory != null && sDirectory.Length > 0) oInfo.WorkingDirectory = sDirectory;
			using (System.Diagnostics.Process oProcess = System.Diagnostics.Process.Start(oInfo))
			{
				oProcess.WaitForExit();
				return oProcess.ExitCode;
			}
		}

		public struct RECT
		{
			public int Left, Top, Right, Bottom;
		}

		/// <summary>El escritorio no es un control: se representa con el handle nulo.</summary>
		public static IntPtr GetDesktopWindow()
		{
			return IntPtr.Zero;
		}

		/// <summary>Área cliente del control del handle; la de la pantalla para el escritorio.</summary>
		public static bool GetClientRect(IntPtr hWnd, ref RECT lpRect)
		{
			Control oControl = Control.FromHandle(hWnd);
			Rectangle oRect = (oControl != null) ? oControl.ClientRectangle : (hWnd == IntPtr.Zero ? Screen.PrimaryScreen.Bounds : Rectangle.Empty);
			lpRect.Left = 0;
			lpRect.Top = 0;
			lpRect.Right = oRect.Width;
			lpRect.Bottom = oRect.Height;
			return oControl != null || hWnd == IntPtr.Zero;
		}
	}

	/// <summary>Códigos de mensaje de ventana que las herramientas de trazado reenvían.</summary>
	public static class Msgs
	{
		public enum eWM
		{
			PAINT = 0x000F,
			KEYDOWN = 0x0100,
		}
	}
}
