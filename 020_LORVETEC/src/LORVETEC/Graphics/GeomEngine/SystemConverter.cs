using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections;
using System.Windows.Forms;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Wraps the native projection library and formats reference systems as "EPSG:NNNNN |
	/// description" strings.
	/// </summary>
	internal sealed class SystemConverter
	{
		[DllImport("TcMgrInteropHelper.dll",EntryPoint="PRJAvailableSystemCount", CallingConvention=CallingConvention.StdCall, CharSet=CharSet.Ansi)]
		private static extern int PRJAvailableSystemCount();
		[DllImport("TcMgrInteropHelper.dll",EntryPoint="PRJAvailableSystemInfo", CallingConvention=CallingConvention.StdCall, CharSet=CharSet.Ansi)]
		private static extern int PRJAvailableSystemInfo(int index, StringBuilder pDescription);
		[DllImport("TcMgrInteropHelper.dll",EntryPoint="PRJAvailableSystemCode", CallingConvention=CallingConvention.StdCall, CharSet=CharSet.Ansi)]
		private static extern int PRJAvailableSystemCode(string sSystemNameID);
		
		[DllImport("TcMgrInteropHelper.dll",EntryPoint="PRJTransformSystemType", CallingConvention=CallingConvention.StdCall, CharSet=CharSet.Ansi)]
		private static extern int PRJTransformSystemType(int eSystemSRS);
		
		[DllImport("TcMgrInteropHelper.dll",EntryPoint="PRJTransformCoord", CallingConvention=CallingConvention.StdCall, CharSet=CharSet.Ansi)]
		private static extern int PRJTransformCoord(int eInputSRS, int eOutputSRS,
			ref double px, ref double py, ref double pz, IntPtr fnRetransformFunction);
		
		[DllImport("TcMgrInteropHelper.dll",EntryPoint="PRJTransformArray", CallingConvention=CallingConvention.StdCall, CharSet=CharSet.Ansi)]
		private static extern int PRJTransformArray(int eInputSRS, int eOutputSRS, 
			int iNumCoords, ref double px, ref double py, ref double pz, IntPtr fnRetransformFunction);
		
		[DllImport("TcMgrInteropHelper.dll",EntryPoint="PRJTransformVrtxs", CallingConvention=CallingConvention.StdCall, CharSet=CharSet.Ansi)]
		private static extern int PRJTransformVrtxs(int eInputSRS, int eOutputSRS, 
			int iNumVertices, IntPtr pVertices, IntPtr fnRetransformFunction);
		

		#region Spherical Transformation related routines
		/// <summary>
		/// Converts the geographic coordinates to spherical coordinate system
		/// </summary>
		/// <param name="x">X S[0;1]</param>
		/// <param name="y">Y S[0;1]</param>
		/// <returns>tPoint3D object instance</returns>
		public static tPoint3D ToSphericSystem(double x, double y)
		{
			// x in [0;1] spans the full azimuth 0..2π. y runs the polar angle from π down to 0, so
			// y=1 is the +Z pole. For example, x=0.25 and y=0.5 give (0, 1, 0).
			double xAzimuth = 2 * Math.PI * x;
			double yPolar = Math.PI * (1 - y);
			tPoint3D retVal = new tPoint3D(Math.Cos(xAzimuth) * Math.Sin(yPolar), 
				Math.Sin(xAzimuth) * Math.Sin(yPolar), Math.Cos(yPolar));
			return retVal;
		}
		/// <summary>
		/// Converts the geographic coordinates to spherical coordinate system
		/// </summary>
		/// <param name="pt">point referenced to spherical system of coordinates</param>
		/// <returns>tPoint3D object instance</returns>
		public static tPoint3D ToSphericSystem(tPoint3D pt)
		{
			return SystemConverter.ToSphericSystem(pt.x, pt.y);
		}
		/// <summary>
		/// Converts a spheric system to its plane representation
		/// </summary>
		/// <param name="x">the spherical X coordinate</param>
		/// <param name="y">the spherical Y coordinate</param>
		/// <param name="z">the spherical Z coordinate</param>
		/// <returns></returns>
		public static tPoint3D ToPlaneSystem(double x, double y, double z)
		{
			// This inverts ToSphericSystem. z must lie in [-1;1], because Acos returns NaN
			// otherwise, so the input should be a unit vector.
			double xAzimuth = tPoint3D.GetNormalizedAngle(Math.Atan2(y, x));
			double yPolar = Math.Acos(z);
			tPoint3D retVal = new tPoint3D(xAzimuth / (2 * Math.PI),
				1-(yPolar / Math.PI), 0);
			return retVal;
		}
		/// <summary>
		/// Converts a spheric system to its plane representation
		/// </summary>
		/// <param name="normal">the point clipped to sphere normal vector coordinates</param>
		/// <returns></returns>
		public static tPoint3D ToPlaneSystem(tPoint3D normal)
		{
			return SystemConverter.ToPlaneSystem(normal.x, normal.y, normal.z);
		}
		/// <summary>
		/// Converts a spheric system to its polar representation
		/// </summary>
		/// <param name="x">the spherical X coordinate</param>
		/// <param name="y">the spherical Y coordinate</param>
		/// <param name="z">the spherical Z coordinate</param>
		/// <returns></returns>
		public static tPoint3D ToPolarSystem(double x, double y, double z)
		{
			// Unlike ToPlaneSystem, both angles stay in radians and are not scaled to [0;1].
			double xAzimuth = tPoint3D.GetNormalizedAngle(Math.Atan2(y, x));
			double yPolar = Math.Acos(z);
			return new tPoint3D(xAzimuth,yPolar, 0);
		}
		/// <summary>
		/// Converts a spheric system to its polar representation
		/// </summary>
		/// <param name="normal">the point clipped to sphere normal vector coordinates</param>
		/// <returns></returns>
		public static tPoint3D ToPolarSystem(tPoint3D normal)
		{
			return SystemConverter.ToPolarSystem(normal.x, normal.y, normal.z);
		}

		#endregion //Spherical Transformation related routines
		#region SRS and other stuff

		public static void FillAvailableSystems(ComboBox oListBox, bool bFillUnknownSRS, int iSelectSRS)
		{
			oListBox.Items.Clear();
			string[] sAvailableSystems = SystemConverter.AvailableSystems(bFillUnknownSRS);
			if((sAvailableSystems != null) && (sAvailableSystems.GetLength(0) > 0))
			{
				int i;
				int nCount = sAvailableSystems.GetLength(0);
				for(i = 0; i < nCount; i++)
				{
					oListBox.Items.Add(sAvailableSystems[i]);
				}
				if(iSelectSRS != -1)
				{
					for(i = 0; i < nCount; i++)
					{
						// Characters 5-9 hold the zero-padded code, so "EPSG:00123 | Text" matches
						// 123. This relies on every entry coming from AvailableSystems and every
						// code fitting five digits.
						if(iSelectSRS == Convert.ToInt32(sAvailableSystems[i].Substring(5, 5)))
						{
							oListBox.SelectedIndex = i;
							break;
						}
					}
				}
				// When no code matched, or none was requested, the first entry is selected.
				if(oListBox.SelectedIndex == -1)
				{
					oListBox.SelectedIndex = 0;
				}
			}
		}
        /// <summary>
        /// Fills the list box with all spatial reference systems.
        /// </summary>
        /// <param name="oListBox">the Combo Box</param>
        /// <param name="bFillUnknownSRS">pass true if the unknown SRS is also to be filled</param>
		public static void FillAvailableSystems(ComboBox oListBox, bool bFillUnknownSRS)
		{
			SystemConverter.FillAvailableSystems(oListBox, bFillUnknownSRS, -1);
		}
		public static int GetSystemCodeByNameID(string sSystemNameID)
		{
			return SystemConverter.PRJAvailableSystemCode(sSystemNameID);
		}
		
		/// <summary>
		/// Gets the code corresponding to the geographic reference system as a string
		/// </summary>
		/// <param name="sSystemName">geographic reference system in "EPSG:12345 | Description Text" format</param>
		/// <returns>geographic reference system code number to be passed to other methods</returns>
		public static int GetSystemCode(string sSystemName)
		{
			// The prefix check ignores case. Only the five characters after "EPSG:" are kept, so
			// "EPSG:12345 | Text" yields "12345". A string without the prefix is converted whole.
			if((sSystemName.Length > 5) && (string.Compare(sSystemName.Substring(0, 5), "EPSG:", true)==0))
			{
				sSystemName = sSystemName.Substring(5);
				if(sSystemName.Length > 5)
					sSystemName = sSystemName.Substring(0, 5);
			}
			return ClassHelper.ToInt32(sSystemName);
		}
		/// <summary>
		/// Gets information about the geographic reference system passed as a string from 
		/// the collection of supported geographic reference systems
		/// </summary>
		/// <param name="sSystemName">geographic reference system in "EPSG:12345 | Description Text" format</param>
		/// <param name="eSystemCode">geographic system refernce system corresponding to the one in text form</param>
		/// <param name="sDescription">geographic system reference system description</param>
		public static void GetSystemData(string sSystemName, out int eSystemCode, out string sDescription)
		{
			// Fixed offsets follow the "EPSG:{0:00000} | {1}" layout: code digits sit at 5-9 and
			// the description starts at 13, so "EPSG:00123 | Text" gives 123 and "Text".
			sDescription = sSystemName.Substring(13);
			eSystemCode = Convert.ToInt32(sSystemName.Substring(5, 5));
		}
		/// <summary>
		/// Gets information about the geographic reference system passed as a string from 
		/// the collection of supported geographic reference systems
		/// </summary>
		/// <param name="sSystemName">geographic reference system in "EPSG:12345 | Description Text" format</param>
		/// <param name="eSystemCode">geographic system refernce system corresponding to the one in text form</param>
		public static void GetSystemData(string sSystemName, out int eSystemCode)
		{
			string sDescription;
			GetSystemData(sSystemName, out eSystemCode, out sDescription);
		}

		public static int GetSystemSelected(ComboBox oListBox)
		{
			string sSRS = oListBox.Text;
			// An empty selection returns 0, which the TransformSRS overloads treat as unknown and
			// skip.
			if(sSRS.Length <= 0)
				return 0;
			return Convert.ToInt32(sSRS.Substring(5, 5));
		}

		public static string GetSystemText(int eSystemCode, string[] pSystemSRSs)
		{
			string s;
			for (int i = 0, n = pSystemSRSs.Length; i < n; i++)
			{
				s = pSystemSRSs[i];
				if (eSystemCode == Convert.ToInt32(s.Substring(5, 5)))
					return s;
			}
			return string.Empty;
		}

		public static string GetSystemText(int eSystemCode)
		{
			return SystemConverter.GetSystemText(eSystemCode, SystemConverter.AvailableSystems(true));
		}

		public static System.Collections.Hashtable AvailableSystemsAsHashtable(bool bFillUnknownSRS)
		{
			Hashtable retVal = new Hashtable();
			StringBuilder sbText = new StringBuilder(255);
			int iSRS;
			if(bFillUnknownSRS)
				retVal.Add(0, "????");
			for (int i = 0, n = PRJAvailableSystemCount(); i < n; i++)
			{
				iSRS = PRJAvailableSystemInfo(i, sbText);
				// The first description for a code wins. With bFillUnknownSRS, key 0 is taken by
				// "????" before native entries are added.
				if(!retVal.ContainsKey(iSRS))
					retVal.Add(iSRS, sbText.ToString());
			}
			return retVal;
		}
		public static string[] AvailableSystems(bool bFillUnknownSRS)
		{
			System.Collections.ArrayList vStr = new System.Collections.ArrayList();
			StringBuilder sbText = new StringBuilder(255);
			int iSRS;
			if(bFillUnknownSRS)
				vStr.Add("EPSG:00000 | ????");
			for (int i = 0, n = PRJAvailableSystemCount(); i < n; i++)
			{
				iSRS = PRJAvailableSystemInfo(i, sbText);
				// Non-positive codes from the native list are skipped.
				if(iSRS > 0)
					vStr.Add(String.Format("EPSG:{0:00000} | {1}", iSRS, sbText.ToString()));
			}
			return (String[])(vStr.ToArray(typeof(string)));
		}
		public static void TransformSRS(int eInputSRS, int eOutputSRS, 
			ref double x, ref double y, ref double z, 
			tPoint3D.RetransformCoordinateHandler fnRetransformPNT)
		{
			// Code 0 is the unknown system listed as "????". Same or unknown systems leave the
			// coordinates untouched.
			if((eInputSRS == eOutputSRS) || (eInputSRS == 0) || (eOutputSRS == 0))
				return;
			if(fnRetransformPNT != null)
			{
				// The handle keeps the delegate alive while native code may call back through the
				// pointer. It is freed right after the call, so native code must not keep the
				// pointer.
				GCHandle hFuncPNT = GCHandle.Alloc(fnRetransformPNT, GCHandleType.Normal);
				IntPtr ptrFNC = Marshal.GetFunctionPointerForDelegate(fnRetransformPNT);				
				SystemConverter.PRJTransformCoord(eInputSRS, eOutputSRS, ref x, ref y, ref z, ptrFNC);
				hFuncPNT.Free();
			}
			else
				SystemConverter.PRJTransformCoord(eInputSRS, eOutputSRS, ref x, ref y, ref z, IntPtr.Zero);
		}
		public static void TransformSRS(int eInputSRS, int eOutputSRS, 
			ref double x, ref double y, ref double z)
		{
			if((eInputSRS == eOutputSRS) || (eInputSRS == 0) || (eOutputSRS == 0))
				return;
			SystemConverter.PRJTransformCoord(eInputSRS, eOutputSRS, ref x, ref y, ref z, IntPtr.Zero);
		}
		/// <summary>
		/// Transforms a two-dimensional coordinates from one geographic spatial reference system to the one specified
		/// </summary>
		/// <param name="eInputSRS">input geographic spatial reference system</param>
		/// <param name="eOutputSRS">output geographic spatial reference system</param>
		/// <param name="x">X coordinate reference to be transformed</param>
		/// <param name="y">Y coordinate reference to be transformed</param>
		public static void TransformSRS(int eInputSRS, int eOutputSRS, 
			ref double x, ref double y)
		{
			// z is scratch space for the native call and is discarded.
			double z = 0;
			if((eInputSRS == eOutputSRS) || (eInputSRS == 0) || (eOutputSRS == 0))
				return;
			SystemConverter.PRJTransformCoord(eInputSRS, eOutputSRS, ref x, ref y, ref z, IntPtr.Zero);
		}
		public static void TransformSRS(int eInputSRS, int eOutputSRS, ref tPoint3D pt)
		{
			if((eInputSRS == eOutputSRS) || (eInputSRS == 0) || (eOutputSRS == 0))
				return;
			SystemConverter.PRJTransformCoord(eInputSRS, eOutputSRS, ref pt.x, ref pt.y, ref pt.z, IntPtr.Zero);
		}

		public static void TransformSRS(int eInputSRS, int eOutputSRS, tPoint3D[] pts)
		{
			if((eInputSRS == eOutputSRS) || (eInputSRS == 0) || (eOutputSRS == 0))
				return;
			if(pts != null)
			{
				// Pinning stops the array from moving while native code rewrites the vertices in
				// place. The count passed is the array length.
				GCHandle hPTS = GCHandle.Alloc(pts, GCHandleType.Pinned);
				IntPtr ptrPTS = Marshal.UnsafeAddrOfPinnedArrayElement(hPTS.Target as Array, 0);
				SystemConverter.PRJTransformVrtxs(eInputSRS, eOutputSRS, pts.GetLength(0), ptrPTS, IntPtr.Zero);
				hPTS.Free();
			}
		}
		/// <summary>
		/// The function transforms a cExtent spatial extent from one geographic spatial
		/// reference system to another one.
		/// </summary>
		/// <param name="eInputSRS">input geographic spatial reference placeSystem</param>
		/// <param name="eOutputSRS">output geographic spatial placeSystem</param>
		/// <param name="oExtent">Spatial extent to be transformed</param>
		public static void TransformSRS(int eInputSRS, int eOutputSRS, cExtent oExtent)
		{
			if((eInputSRS == eOutputSRS) || (eInputSRS == 0) || (eOutputSRS == 0))
				return;
			// Only the low and high corners are transformed, each on its own.
			SystemConverter.PRJTransformCoord(eInputSRS, eOutputSRS, ref oExtent.xLow, ref oExtent.yLow, ref oExtent.zLow, IntPtr.Zero);
			SystemConverter.PRJTransformCoord(eInputSRS, eOutputSRS, ref oExtent.xHigh, ref oExtent.yHigh, ref oExtent.zHigh, IntPtr.Zero);
		}
		/// <summary>
		/// The function transforms a cElement spatial entity from one geographic spatial
		/// reference system to another one.
		/// </summary>
		/// <param name="eInputSRS">input geographic spatial reference placeSystem</param>
		/// <param name="eOutputSRS">output geographic spatial placeSystem</param>
		/// <param name="oElement">Spatial entity to be transformed</param>
		public static void TransformSRS(int eInputSRS, int eOutputSRS, cElement oElement)
		{
			if(oElement.pExtent != null)
				SystemConverter.TransformSRS(eInputSRS, eOutputSRS, oElement.pExtent);
			if(oElement.pCentroid != null)
				SystemConverter.TransformSRS(eInputSRS, eOutputSRS, ref oElement.pCentroid[0]);
			if(oElement.Geometry.pPoints != null)
				SystemConverter.TransformSRS(eInputSRS, eOutputSRS, oElement.Geometry.pPoints);
		}

		/// <summary>
		/// Gets the spatial placeSystem type corresponding to the spatial spatial referencing placeSystem passed as parameter
		/// </summary>
		/// <param name="eSystemSRS">spatial spatial referencing placeSystem number</param>
		/// <returns>spatial placeSystem type corresponding to the spatial spatial referencing placeSystem passed as parameter</returns>
		public static int GetTransformSystemType(int eSystemSRS)
		{
			return SystemConverter.PRJTransformSystemType(eSystemSRS);
		}


		#endregion
		#region Degree / Second(Minute) and vice versa routines
		/// <summary>
		/// Converts sexagesimal angle expression into sexadecimal angle value
		/// </summary>
		/// <param name="degrees">Degrees part of an angle in sexagesimal angle expression</param>
		/// <param name="minutes">Minutes part of an angle in sexagesimal angle expression</param>
		/// <param name="seconds">Seconds part of an angle in sexagesimal angle expression</param>
		/// <returns></returns>
		public static double sex2dec(int degrees, int minutes, int seconds)
		{
			// The sign comes from degrees alone, and minutes and seconds add to the magnitude. For
			// example, (-10, 30, 0) gives -10.5.
			double retVal = Math.Abs(degrees) + (double)minutes / 60 + (double)seconds / 3600;
			if(degrees>=0)
				return retVal;
			return -retVal;
		}
		/// <summary>
		/// Converts sexagesimal angle value into sexagesimal angle expression
		/// </summary>
		/// <param name="angle">Angle expression in sexadecimal format</param>
		/// <param name="degrees">Degrees part of an angle in sexagesimal angle expression</param>
		/// <param name="minutes">Minutes part of an angle in sexagesimal angle expression</param>
		/// <param name="seconds">Seconds part of an angle in sexagesimal angle expression</param>
		public static void dec2sex(double angle, out int degrees, out int minutes, out double seconds)
		{
			double atemp, d;
			// Degrees keep the sign, while minutes and seconds are non-negative. For example,
			// -10.5 gives -10°, 30', 0". When degrees are zero, the first non-zero of minutes
			// or seconds carries the sign instead, so -0.5 gives 0°, -30', 0".
			d = Fix(angle);
			atemp = (Math.Abs(angle) - Math.Abs(d)) * 60.0;
			double sec = (atemp - Fix(atemp)) * 60.0;
			degrees = Convert.ToInt32(d);
			minutes = Fix(atemp);
			seconds = sec;
			if((d == 0) && (angle < 0))
			{
				if(minutes != 0)
					minutes = -minutes;
				else
					seconds = -seconds;
			}
		}

		/// <summary>
		/// Function returns the integer result of floating-point value number
		/// </summary>
		/// <param name="number">A floating-point number</param>
		/// <returns>Returns the integer integer result of the floating-point value number</returns>
		public static int Fix(double number)
		{ 
			// Truncates toward zero, so 2.7 gives 2 and -2.7 gives -2. Math.Sign throws on NaN.
			if(Math.Sign(number) > 0)
				return (int)Math.Floor(number);
			else 
				return (int)Math.Ceiling(number);
		}


		/// <summary>
		/// Converts radian angle expression into degree angle expression
		/// </summary>
		/// <param name="value">value of an angle in radians</param>
		/// <returns>angle value converted to decimal format</returns>
		public static double rad2deg(double value)
		{
			// 180/pi = 57.29577951308232286464772187174
			return value * 57.29577951308232286464772187174; 
		}

		/// <summary>
		/// Converts radian angle into decimal-degree angle value
		/// </summary>
		/// <param name="value">value of an angle in decimal-degree representation</param>
		/// <returns>angle value converted to radians</returns>
		public static double deg2rad(double value)
		{
			// pi/180 = 0.01745329251994329444444444444445
			return value * 0.01745329251994329444444444444445; 
		}

		
		/// <summary>
		/// Formats decimal degrees as "D MM SS.ss" followed by N/S or E/W with no space. The sign
		/// becomes the letter, so latitude -12.5 gives "12 30 00S".
		/// </summary>
		public static string deg2dms(double value, bool bIsLatitude)
		{
			int degrees, minutes;
			double remainder, seconds;
			string retVal, direction;
		
			if(bIsLatitude)
			{
				if (value < 0) 
				{ 
					direction = "S";
					value = -value;
				} 
				else    
					direction = "N";
			}
			else
			{
				if (value < 0) 
				{ 
					direction = "W";
					value = -value;
				} 
				else    
					direction = "E";
			}

			degrees = (int)value;
			remainder = (value - (int)value) * 60.0;
			minutes = (int)remainder;
			seconds = Math.Round((remainder - (int)remainder) * 60.0, 2);
			
			// Rounding seconds to two decimals can reach 60, which carries into minutes and then
			// degrees. For example, 10.9999999 east gives 59.99964 seconds, which rounds to 60, so
			// the result is "11 00 00E".
			while (seconds >= 60)
			{
				minutes++;
				seconds = (int)(seconds - 60);
			}

			while (minutes >= 60)
			{
				degrees++;
				minutes -= 60;
			}

			retVal = degrees.ToString() + " " + minutes.ToString("00") + " " + seconds.ToString("00.##");

			if (retVal[retVal.Length - 1] == '.')
			{
				retVal = retVal.Substring(retVal.IndexOf('.') - 1);
			}

			return retVal + direction;
		}



		#endregion
	}
}
