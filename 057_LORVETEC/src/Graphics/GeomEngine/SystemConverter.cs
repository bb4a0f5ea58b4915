using System;
using System.Runtime.InteropServices;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// @brief Classes and functions to perform SRS transformations.
	///
	/// Class <see cref="SystemConverter"/> contains several methods to perform
	/// some transformations between related spatial reference systems, to list
	/// the available systems and to convert angles.
	/// The transformations are carried out by the native TcMgrInteropHelper DLL.
	/// </summary>
	internal class SystemConverter
    {
        #region P/Invoke

		/// <summary>
		/// @brief Get available number of projection systems.
		///
		/// @return number of projection systems
		/// </summary>
		[DllImport("TcMgrInteropHelper.dll", EntryPoint = "PRJAvailableSystemCount",
		 CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
		private static extern int PRJAvailableSystemCount();

		/// <summary>
		/// @brief Get available projection system info by given index.
		///
		/// @param index of the projection system
		/// @param pDescription receives the description of the projection system
		/// @return code of the projection system, not positive on failure
		/// </summary>
		[DllImport("TcMgrInteropHelper.dll", EntryPoint = "PRJAvailableSystemInfo",
		 CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
		private static extern int PRJAvailableSystemInfo(int index,
															System.Text.StringBuilder pDescription);

		/// <summary>
		/// @brief Get available projection system code by given NameID.
		///
		/// @param sSystemNameID name id of the projection system
		/// @return available projection system code
		/// </summary>
		[DllImport("TcMgrInteropHelper.dll", EntryPoint = "PRJAvailableSystemCode",
		 CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
		private static extern int PRJAvailableSystemCode(string sSystemNameID);

		/// <summary>
		/// @brief Get the transformation type of a given coord. system.
		///
		/// @param eSystemSRS coordinate reference system (SRS) code
		/// @return transformation type of the system
		/// </summary>
		[DllImport("TcMgrInteropHelper.dll", EntryPoint = "PRJTransformSystemType",
		 CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
		private static extern int PRJTransformSystemType(int eSystemSRS);

		/// <summary>
		/// @brief Transform a single coordinate from one system to another.
		///
		/// @param eInputSRS coordinate reference system (SRS) code of the input coordinate
		/// @param eOutputSRS coordinate reference system (SRS) code of the output coordinate
		/// @param px in: the x coordinate, out: the transformed x coordinate
		/// @param py in: the y coordinate, out: the transformed y coordinate
		/// @param pz in: the z coordinate, out: the transformed z coordinate
		/// @return result code of the transformation
		/// </summary>
		[DllImport("TcMgrInteropHelper.dll", EntryPoint = "PRJTransformCoord",
		 CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
		private static extern int PRJTransformCoord(int eInputSRS, int eOutputSRS, ref double px, ref double py, ref double pz);

		/// <summary>
		/// @brief Transform multiple coordinates from one system to another.
		///
		/// @param eInputSRS coordinate reference system (SRS) code of the input coordinates
		/// @param eOutputSRS coordinate reference system (SRS) code of the output coordinates
		/// @param iNumCoords the number of coordinates
		/// @param px in: the x coordinates, out: the transformed x coordinates
		/// @param py in: the y coordinates, out: the transformed y coordinates
		/// @param pz in: the z coordinates, out: the transformed z coordinates
		/// @return result code of the transformation
		/// </summary>
		[DllImport("TcMgrInteropHelper.dll", EntryPoint = "PRJTransformArray",
		 CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
		private static extern int PRJTransformArray(int eInputSRS, int eOutputSRS, int iNumCoords, ref double px, ref double py, ref double pz);

		/// <summary>
		/// @brief Transform an array of vertices from one system to another.
		///
		/// @param eInputSRS coordinate reference system (SRS) code of the input vertices
		/// @param eOutputSRS coordinate reference system (SRS) code of the output vertices
		/// @param iNumVertices the number of vertices
		/// @param pVertices pointer to the pinned array of tPoint3D vertices
		/// @return result code of the transformation
		/// </summary>
		[DllImport("TcMgrInteropHelper.dll", EntryPoint = "PRJTransformVrtxs",
		 CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
		private static extern int PRJTransformVrtxs(int eInputSRS, int eOutputSRS, int iNumVertices, IntPtr pVertices);

		#endregion

		#region Normalized Coordinate System
		/// <summary>
		/// @brief Convert a geopoint from planar to spherical system.
		///
		/// The input geopoint is normalized and its coordinates are expected to be in the range 0.0 ~ 1.0.
		/// @param x normalized x coordinate input geopoint.
		/// @param y normalized y coordinate input geopoint.
		/// @returns the same geopoint converted in the spherical space.
		/// </summary>
		public static tPoint3D ToSphericSystem(double x, double y)
		{
			// x in 0..1 maps to a longitude of 0..2π; for example, x = 0.25 gives π/2.
			double lng = Math.PI * 2.0 * x;

			// phi is a vertex from -90 to +90 degrees
			// theta is a vertex from 0 to 360 degrees
			// vx = cos (theta) * cos (phi);
			// vy = sin (theta) * cos (phi);
			// vz = sin (phi);
			double t0 = Math.PI * (1.0 - y);

			// compute the sine of the angle to avoid repetitive
			// calls to the sin function.
			double t0sin = Math.Sin(t0);
            return new tPoint3D(
			  Math.Cos(lng) * t0sin,
			  Math.Sin(lng) * t0sin,
			  Math.Cos(t0)
			 );
		}
		public static tPoint3D ToSphericSystem(tPoint3D pt)
		{
			return ToSphericSystem(pt.x, pt.y);
		}

		/// <summary>
		/// @brief Convert a geopoint from spherical to planar system.
		///
		/// The output geopoint is normalized, its coordinates are in the range 0.0 ~ 1.0.
		/// @param x global x coordinate input geopoint in spherical space.
		/// @param y global y coordinate input geopoint in spherical space.
		/// @param z global z coordinate input geopoint in spherical space.
		/// @returns the same geopoint converted in the planar space.
		/// </summary>
		public static tPoint3D ToPlaneSystem(double x, double y, double z)
		{
			// Atan2 returns -π..π; normalizing it keeps px in 0..2π, so the x output stays in
			// 0..1.
			double px = tPoint3D.GetNormalizedAngle(Math.Atan2(y, x));
			// Acos needs z in -1..1, so a non-unit input with |z| > 1 gives NaN.
			double theta = Math.Acos(z);
			double py = theta / Math.PI;

			// This inverts ToSphericSystem: px/2π gives x back, and y = 1 - theta/π.
			return new tPoint3D(px / (Math.PI * 2.0), 1.0 - py, 0.0);
		}
		public static tPoint3D ToPlaneSystem(tPoint3D normal)
		{
			return ToPlaneSystem(normal.x, normal.y, normal.z);
		}

		/// <summary>
		/// @brief Convert a geopoint from 3D to (simplified) polar coordinates.
		///
		/// The input geopoint is expected in its normalized form and the output is a polar geopoint,
		/// between 0.0 and 2π for the longitude and 0.0 and π for the latitude.
		/// @param x normalized x coordinate input geopoint.
		/// @param y normalized y coordinate input geopoint.
		/// @param z normalized z coordinate input geopoint.
		/// @returns the same geopoint converted in polar coordinates.
		/// </summary>
		public static tPoint3D ToPolarSystem(double x, double y, double z)
		{
			// Unlike ToPlaneSystem, the angles are left in radians and are not scaled to 0..1.
			double px = tPoint3D.GetNormalizedAngle(Math.Atan2(y, x));
			double py = Math.Acos(z);

			return new tPoint3D(px, py, 0.0);
		}
		public static tPoint3D ToPolarSystem(tPoint3D normal)
		{
			return ToPolarSystem(normal.x, normal.y, normal.z);
		}

		#endregion

		#region Utils

		/// <summary>
		/// Each list entry is formatted as "EPSG:nnnnn | description", so the code sits at
		/// characters 5..9. The selection relies on that layout.
		/// </summary>
		public static void FillAvailableSystems(System.Windows.Forms.ComboBox oListBox, bool bFillUnknownSRS, int iSelectSRS)
		{
			// The list is always emptied first, so an empty or failed system query leaves an empty
			// ComboBox with no selection.
			oListBox.Items.Clear();

			string[] pAvailSRS = SystemConverter.AvailableSystems(bFillUnknownSRS);
			if(pAvailSRS != null && pAvailSRS.GetLength(0) > 0)
			{
				// Fill list with all SRSs
				int iMax = pAvailSRS.GetLength(0);
				for (int i = 0; i < iMax; i++)
					oListBox.Items.Add(pAvailSRS[i]);

				// Select the requested one
				if (iSelectSRS != -1)
				{
                    for (int i = 0; i < iMax; i++)
                    {
                        // This matches on the five-digit code field, so a code above 99999 would
                        // not fit the field width used here.
                        if (iSelectSRS == Convert.ToInt32(pAvailSRS[i].Substring(5, 5)))
                        {
                            oListBox.SelectedIndex = i;
                            break;
                        }
                    }
				}

				// Make sure it is selected at least the first one
				if (oListBox.SelectedIndex == -1)
					oListBox.SelectedIndex = 0;
			}
		}

		public static void FillAvailableSystems(System.Windows.Forms.ComboBox oListBox, bool bFillUnknownSRS)
		{
			FillAvailableSystems (oListBox, bFillUnknownSRS, -1);
		}

		public static int GetSystemCodeByNameID(string sSystemNameID)
		{
			return PRJAvailableSystemCode(sSystemNameID);
		}

		public static int GetSystemCode(string sSystemName)
		{
			// Only an "EPSG:" prefix (case-insensitive) is stripped, and at most five digits are
			// kept. For example, "EPSG:326330" becomes "32633".
			if(sSystemName.Length > 5 && String.Compare(sSystemName.Substring(0,5),"EPSG:",true) == 0)
			{
				sSystemName = sSystemName.Substring(5);

				if (sSystemName.Length > 5)
					sSystemName = sSystemName.Substring(0,5);
			}
			return System.ClassHelper.ToInt32(sSystemName);
		}

		public static void GetSystemData(string sSystemName, out int eSystemCode, out string sDescription)
		{
			// Offset 13 skips "EPSG:nnnnn | ", which is 5 + 5 + 3 characters, leaving only the
			// description.
			sDescription = sSystemName.Substring(13);
			eSystemCode = Convert.ToInt32(sSystemName.Substring(5,5));
		}

		public static void GetSystemData(string sSystemName, out int eSystemCode)
		{
			string sDescription;
			GetSystemData (sSystemName, out eSystemCode, out sDescription);
		}

		public static int GetSystemSelected(System.Windows.Forms.ComboBox oListBox)
		{
			string sSelected = oListBox.Text;
			// An empty ComboBox text gives 0, the same code as the unknown entry.
			if(sSelected.Length <= 0)
				return 0;

			return Convert.ToInt32(sSelected.Substring(5,5));
		}

		/// <summary>
		/// Returns an empty string when no entry matches. Every entry must use the "EPSG:nnnnn"
		/// layout or Substring/ToInt32 will throw.
		/// </summary>
		public static string GetSystemText(int eSystemCode, string[] pSystemSRSs)
		{
			//Loop for Finding what we want in list...
			foreach(string sSRS in pSystemSRSs)
			{
				if(eSystemCode == Convert.ToInt32(sSRS.Substring(5,5)))
				{
					return sSRS;
				}
			}

			return String.Empty;
		}

		public static string GetSystemText(int eSystemCode)
		{
			// The list includes the unknown entry, so code 0 resolves to "EPSG:00000 | ????".
			return GetSystemText(eSystemCode, AvailableSystems(true));
		}

		public static System.Collections.Hashtable AvailableSystemsAsHashtable(bool bFillUnknownSRS)
		{
            System.Collections.Hashtable pSRS_Systems = new System.Collections.Hashtable();
			// The native call writes the description into this buffer, so its capacity of 255
			// bounds the description length.
			System.Text.StringBuilder pBuilder = new System.Text.StringBuilder(255);

			if (bFillUnknownSRS)
			{
				// Add unknown SRS as the first
				pSRS_Systems.Add(0, "????");
			}

			int numSystems = PRJAvailableSystemCount();
			for(int i = 0; i < numSystems; i++)
			{
				// Unlike AvailableSystems, non-positive error codes are not skipped here; only
				// duplicates are. With the unknown entry present, a returned 0 is dropped as a
				// duplicate.
				int systemCode = PRJAvailableSystemInfo(i, pBuilder);

				// Skip if system is already known
				if(pSRS_Systems.ContainsKey(systemCode))
					continue;

				pSRS_Systems.Add(systemCode, pBuilder.ToString());
			}

			return pSRS_Systems;
		}

		public static string[] AvailableSystems(bool bFillUnknownSRS)
		{
            System.Collections.ArrayList pSRS_Systems = new System.Collections.ArrayList();
			System.Text.StringBuilder pBuilder = new System.Text.StringBuilder(255);

			if (bFillUnknownSRS)
			{
				// Add unknown SRS as the first
				pSRS_Systems.Add("EPSG:00000 | ????");
			}

			int numSystems = PRJAvailableSystemCount();
			for(int i = 0; i < numSystems; i++)
			{
				// The same builder is reused on every iteration, so its text is read before the
				// next call overwrites it.
				int systemCode = PRJAvailableSystemInfo(i, pBuilder);

				// Skip if error
				if(systemCode <= 0)
					continue;

				// The code is zero-padded to five digits to keep the fixed offsets that the
				// parsers above use. For example, 4326 becomes "EPSG:04326 | ...".
				string sSystemName = string.Format("EPSG:{0:00000} | {1}", systemCode, pBuilder.ToString());
				pSRS_Systems.Add(sSystemName);
			}

			return (string[])pSRS_Systems.ToArray(typeof(string));
		}
		#endregion

		#region Transform

		public static void TransformSRS(int eInputSRS, int eOutputSRS, ref double x, ref double y, ref double z)
		{
			// Code 0 means unknown; no conversion is done for it or when the systems match, and x,
			// y, z are left unchanged.
			if(eInputSRS != eOutputSRS && eInputSRS != 0 && eOutputSRS != 0)
				{
				PRJTransformCoord(eInputSRS, eOutputSRS, ref x, ref y, ref z);
				}
		}
		
		public static void TransformSRS(int eInputSRS, int eOutputSRS, ref double x, ref double y)
		{
			// The height is ignored: z is a local value and only x and y are returned.
			double z = 0.0;
			if(eInputSRS != eOutputSRS  && eInputSRS != 0 && eOutputSRS != 0)
			{
				PRJTransformCoord(eInputSRS, eOutputSRS, ref x, ref y, ref z);
			}
		}

		public static void TransformSRS(int eInputSRS, int eOutputSRS, ref tPoint3D pt)
		{
			if(eInputSRS != eOutputSRS && eInputSRS != 0 && eOutputSRS != 0)
				PRJTransformCoord(eInputSRS, eOutputSRS, ref pt.x, ref pt.y, ref pt.z);
		}

		/// <summary>
		/// This relies on the tPoint3D array layout matching what the native side expects for its
		/// vertices.
		/// </summary>
		public static void TransformSRS(int eInputSRS, int eOutputSRS, tPoint3D[] pts)
		{
			if(eInputSRS != eOutputSRS && eInputSRS != 0 && eOutputSRS != 0 && pts != null)
			{
				// Pin the array so the native side can transform it in place
				GCHandle gchPts = GCHandle.Alloc (pts, GCHandleType.Pinned);
				// The array must stay pinned until the native call returns, because the GC could
				// otherwise move it while native code writes to it.
				IntPtr pntArray = Marshal.UnsafeAddrOfPinnedArrayElement ((System.Array)gchPts.Target, 0);
				PRJTransformVrtxs (eInputSRS, eOutputSRS, pts.GetLength(0), pntArray);
				gchPts.Free();
			}
		}

		/// <summary>
		/// Only the two corners are transformed, so under a non-linear projection the result may
		/// not bound the transformed area, and low/high may swap.
		/// </summary>
		public static void TransformSRS(int eInputSRS, int eOutputSRS, cExtent oExtent)
		{
			if(eInputSRS != eOutputSRS && eInputSRS != 0 && eOutputSRS != 0)
			{
				// Min
				PRJTransformCoord(eInputSRS, eOutputSRS, ref oExtent.xLow, ref oExtent.yLow, ref oExtent.zLow);

				// Max
				PRJTransformCoord(eInputSRS, eOutputSRS, ref oExtent.xHigh, ref oExtent.yHigh, ref oExtent.zHigh);
			}
		}

		public static void TransformSRS(int eInputSRS, int eOutputSRS, cElement oElement)
		{
			if(oElement.pExtent != null)
				TransformSRS(eInputSRS, eOutputSRS, oElement.pExtent);

			if (oElement.pCentroid != null)
				TransformSRS(eInputSRS, eOutputSRS, ref oElement.pCentroid[0]);

			if (oElement.Geometry.pPoints != null)
				TransformSRS(eInputSRS, eOutputSRS, oElement.Geometry.pPoints);
		}

		public static int GetTransformSystemType(int eSystemSRS)
		{
			return PRJTransformSystemType(eSystemSRS);
		}
		#endregion

		#region Angle Functions

		// From sexa to decimal
		public static double sex2dec(int degrees, int minutes, int seconds)
		{
			// The sign comes from degrees alone, so an angle between -1° and 0° (degrees = 0)
			// cannot be negative. For example, (-3, 30, 0) gives -3.5.
			double angle = Math.Abs(degrees) + (minutes / 60.0D) + (seconds / 3600.0D);
			return (degrees < 0) ? -angle : angle;
		}

		// From decimal to sexa
		public static void dec2sex(double angle, out int degrees, out int minutes, out double seconds)
		{
			double aux = Fix(angle);
			// The absolute values keep minutes and seconds non-negative for negative angles. For
			// example, -3.5 gives -3°, 30′, 0″.
			double dblMinute = (Math.Abs(angle) - Math.Abs(aux)) * 60.0;
			double dblSec = (dblMinute - Fix(dblMinute)) * 60.0;

			degrees = Convert.ToInt32(aux);
			minutes = Fix(dblMinute);
			seconds = dblSec;
			// Below one degree the sign moves to the first non-zero field after degrees.
			if(angle < 0 && degrees == 0)
			{
				if(minutes != 0) minutes = -minutes;
				else seconds = -seconds;
			}
		}

		// Works as fix in vb6
		public static int Fix(double number)
		{
			// Truncates toward zero, so -2.7 gives -2 and 2.7 gives 2.
			return (Math.Sign(number) > 0) ? (int)Math.Floor(number) : (int)Math.Ceiling(number);
		}

		public static double rad2deg(double value)
		{
			return value * (180.0 / Math.PI);
		}

		public static double deg2rad(double value)
		{
			return value * (Math.PI / 180.0);
		}

		public static string deg2dms(double value, bool bIsLatitude)
		{
			string sAngle, sDesignator;
			int iAngle, iMinute;
			double dMinute, dSecond;

			// Find out the designator
			if(bIsLatitude) // negative is south (true = latitude, false = longitude)
			{
				if(value < 0)
				{
					sDesignator = "S";
				   value = -value;
				}
				else
					sDesignator = "N";
			}
			else // negative is west
			{
				if(value < 0)
				{
					sDesignator = "W";
				   value = -value;
				}
				else
					sDesignator = "E";
			}

			// Convert to DMS
			iAngle = (int)value;
			
			dMinute = (value - iAngle)*60.0D;
			iMinute = (int)dMinute;

			// Rounding to two decimals can produce 60.00. The loops below carry that into minutes
			// and degrees. For example, 59.999″ becomes 1′ 0″.
			dSecond = Math.Round((dMinute - iMinute)*60.0D, 2);
			
			//Round to nearest minute if necessary...
			while (dSecond >= 60)
			{
				dSecond = (int)(dSecond - 60);
				iMinute++;
			}
			//Round to nearest degree if necessary...
			while (iMinute >= 60)
			{
				iMinute = iMinute - 60;
				iAngle++;
			}

			//Format string and remove the last '.' if any...
			sAngle = iAngle + " " + iMinute.ToString("00") + " " + dSecond.ToString("00.##");
			// This branch runs only when the formatted text ends in '.'.
			if(sAngle[sAngle.Length - 1] == '.')
				sAngle = sAngle.Substring(sAngle.IndexOf ('.') - 1);

			sAngle += sDesignator;
			return sAngle;
		}
		#endregion
	}
}
