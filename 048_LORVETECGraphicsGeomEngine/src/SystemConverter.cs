using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace LORVETEC.Graphics.GeomEngine
{
    /// <summary>
    /// SystemConverter is an utility class for handle coordinates systems and datums transformations
    /// </summary>
    class SystemConverter
    {
        #region External TcMgrInteropHelper functions

        /// <summary>
        /// Gets number of the available coordiantes systems
        /// </summary>
        /// <returns>Number of available coordiates systems</returns>
		[DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
		private static extern int PRJAvailableSystemCount();


        /// <summary>
        /// Gets the NameID of a system by index
        /// </summary>
        /// <param name="index">Index of the system List</param>
        /// <param name="pDescription">Name of the system</param>
        /// <returns>NameID wich is equal to EPSG code</returns>
		[DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
		private static extern int PRJAvailableSystemInfo(int index, StringBuilder pDescription);


        /// <summary>
        /// Gets the NameID of a system by name of the system
        /// </summary>
        /// <param name="sSystemNameID">Name of the system</param>
        /// <returns>NameID wich is equal to EPSG code</returns>
		[DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
		private static extern int PRJAvailableSystemCode(string sSystemNameID);


        /// <summary>
        /// Gets the type of the system (only system supported is plane system)
        /// </summary>
        /// <param name="eSystemSRS">Code of SRS</param>
        /// <returns>Returns 0 if is spheric, or 1 if it is plane system</returns>
		[DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
		private static extern int PRJTransformSystemType(int eSystemSRS);


        /// <summary>
        /// Transforms a single coordinates between two coordiantes systems. This function deals with the calculation of the  
        /// transformation parameters between the two coordiante systems.
        /// </summary>
        /// <param name="eInputSRS">
        /// The input coordinate system. eInputSRS refers to an integer NameID or EPSG number which identifyes the source 
        /// coordinate system. <see cref="PRJAvailableSystemCode(string)"/>.
        /// </param>
        /// <param name="eOutputSRS">
        /// The output coordinate system. It refers to an integer NameID or EPSG number which identifyes the destination 
        /// coordinate system.<see cref="PRJAvailableSystemCode(string)"/>.
        /// </param>
        /// <param name="px">e coordinate of the point</param>
        /// <param name="py">n coordinate of the point</param>
        /// <param name="pz">z coordinate of the point</param>
        /// <returns>Returns 0 if successful, or error code if an error occurs</returns>
		[DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
		private static extern int PRJTransformCoord(int eInputSRS, int eOutputSRS, ref double px, ref double py, ref double pz);


        /// <summary>
        /// Transforms a list of coordinates between two coordiantes systems. This function deals with the 
        /// calculation of the transformation parameters between the two coordiante systems.
        /// </summary>
        /// <param name="eInputSRS">
        /// The input coordinate system. eInputSRS refers to an integer NameID or EPSG number which identifyes the 
        /// source coordinate system. <see cref="PRJAvailableSystemCode(string)"/>.
        /// </param>
        /// <param name="eOutputSRS">
        /// The output coordinate system. It refers to an integer NameID or EPSG number which identifyes the destination
        /// coordinate system.<see cref="PRJAvailableSystemCode(string)"/>.
        /// </param>
        /// <param name="iNumCoords">Number of coordinates to transform</param>
        /// <param name="px">e coordinate array</param>
        /// <param name="py">n coordinate array</param>
        /// <param name="pz">z coordinate array</param>
        /// <returns>Returns 0 if successful, or error code if an error occurs</returns>
		[DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
		private static extern int PRJTransformArray(int eInputSRS, int eOutputSRS, int iNumCoords, ref double px,
            ref double py, ref double pz);


        /// <summary>
        /// Transforms an array of tPoint3D to another coordinates system
        /// </summary>
        /// <param name="eInputSRS">Input coordiantes system</param>
        /// <param name="eOutputSRS">Output coordiantes system</param>
        /// <param name="iNumVertices">Number of points</param>
        /// <param name="pVertices">Array of points</param>
		[DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
		private static extern int PRJTransformVrtxs(int eInputSRS, int eOutputSRS, int iNumVertices, IntPtr pVertices);

        #endregion


        #region Public static methods

		/// <summary>
		/// Transforms point from plane system {0..1} to spheric system
		/// </summary>
		/// <param name="x">x coordinate</param>
		/// <param name="y">y coordinate</param>
		/// <returns>The transformed point</returns>
		public static tPoint3D ToSphericSystem( double x, double y ) {
			// Maps x in 0..1 to a longitude angle 0..2PI and y in 0..1 to a polar angle PI..0, so
			// y=1 is the +z pole and y=0 the -z pole.
			double a = (Math.PI * 2.0) * x;
			double b = Math.PI * (1 - y);
			// Unit-sphere point from the two angles; for example x=0.25, y=0.5 gives a=PI/2,
			// b=PI/2 and the point (0, 1, 0).
			return new tPoint3D( Math.Cos( a ) * Math.Sin( b ), Math.Sin( a ) * Math.Sin( b ), Math.Cos( b ) );
		}


		/// <summary>
		/// Transforms point from plane system {0..1} to spheric system
		/// </summary>
		/// <param name="pt">The point</param>
		/// <returns>The transformed point</returns>
		public static tPoint3D ToSphericSystem( tPoint3D pt ) {
			return ToSphericSystem( pt.x, pt.y );
		}


		/// <summary>
		/// Converts a normal to plane coordinates system {0..1}
		/// </summary>
		/// <param name="x">X normal component</param>
		/// <param name="y">Y normal component</param>
		/// <param name="z">Z normal component</param>
		/// <returns>The converted normal</returns>
		public static tPoint3D ToPlaneSystem( double x, double y, double z ) {
			// The Atan2 angle is normalized so the x output lands in 0..1 after dividing by 2PI
			// rather than going negative.
			double a = tPoint3D.GetNormalizedAngle( Math.Atan2( y, x ) );
			// Acos expects z in -1..1, so the input must be a unit normal; a larger z gives NaN.
			double b = Math.Acos( z );
			// Inverse of ToSphericSystem: (0, 1, 0) gives a=PI/2, b=PI/2 and so (0.25, 0.5, 0); z
			// of the result is always 0.
			return new tPoint3D( a / (Math.PI * 2.0), 1 - b / Math.PI, 0 );
		}


		/// <summary>
		/// Converts a normal to plane coordinates system {0..1}
		/// </summary>
		/// <param name="normal">The normal</param>
		/// <returns>The converted normal</returns>
		public static tPoint3D ToPlaneSystem( tPoint3D normal ) {
			return ToPlaneSystem( normal.x, normal.y, normal.z );
		}


		/// <summary>
		/// Converts a normal to polar coordinates system {0..2PI}
		/// </summary>
		/// <param name="x">X normal component</param>
		/// <param name="y">Y normal component</param>
		/// <param name="z">Z normal component</param>
		/// <returns>The converted normal</returns>
		public static tPoint3D ToPolarSystem( double x, double y, double z ) {
			double a = tPoint3D.GetNormalizedAngle( Math.Atan2( y, x ) );
			double b = Math.Acos( z );
			// Returns the raw angles (longitude, polar angle) in radians rather than the 0..1
			// scaled form of ToPlaneSystem.
			return new tPoint3D( a, b, 0 );
		}


		/// <summary>
		/// Converts a normal to polar coordinates system {0..2PI}
		/// </summary>
		/// <param name="normal">The normal</param>
		/// <returns>The converted normal</returns>
		public static tPoint3D ToPolarSystem( tPoint3D normal ) {
			return ToPolarSystem( normal.x, normal.y, normal.z );
		}


        /// <summary>
        /// Fills a ComboBox with the available coordinates systems.
        /// </summary>
        /// <param name="oListBox">Combobox</param>
        /// <param name="bFillUnknownSRS">Indicates if coordinates unknown must be added to the combo box</param>
        /// <param name="iSelectSRS">Code of the system which must be selected in the combo box</param>
		static public void FillAvailableSystems(ComboBox oListBox, bool bFillUnknownSRS, int iSelectSRS) {
            oListBox.Items.Clear();

            // Items have the form "EPSG:NNNNN | description", which the Substring(5, 5) calls
            // below depend on.
            string[] pSystemSRSs = AvailableSystems(bFillUnknownSRS);
            if (pSystemSRSs != null && pSystemSRSs.GetLength(0) > 0) {
				int i, iLength = pSystemSRSs.GetLength(0);
				for (i = 0; i < iLength; i++) {
                    oListBox.Items.Add(pSystemSRSs[i]);
                }
                
				if (iSelectSRS != -1) {
					for (i = 0; i < iLength; i++) {
						// Characters 5..9 hold the zero-padded five-digit code, so "EPSG:04326 |
						// ..." yields 4326.
						if (iSelectSRS == Convert.ToInt32(pSystemSRSs[i].Substring(5, 5))) {
							oListBox.SelectedIndex = i;
							break;
						}
					}
				}
				// When no code is requested or the code is not found, the first item is selected,
				// which is the "????" entry when unknown systems are included.
				if (oListBox.SelectedIndex == -1 ) {
					oListBox.SelectedIndex = 0;
				}
            }
        }


       /// <summary>
        /// Fills a combo box control with the available systems
       /// </summary>
        /// <param name="oListBox">Combo box control to fill</param>
	    /// <param name="bFillUnknownSRS">Indicates if the item unknown shall be filled</param>
		static public void FillAvailableSystems(ComboBox oListBox, bool bFillUnknownSRS) {
			FillAvailableSystems(oListBox, bFillUnknownSRS, -1);
		}

      
      /// <summary>
      /// Gets the system code by the complete name of the system without the "EPSG:XXXXX | " prefix.
      /// <see cref="GetSystemCode(String)"/>
        /// </summary>
      /// <param name="sSystemNameID">System name</param>
		/// <returns>Returns the system code</returns>
		static public int GetSystemCodeByNameID(String sSystemNameID) {
			return( PRJAvailableSystemCode( sSystemNameID ) );
		}



        /// <summary>
        /// Gets the system code by the name of the system.
        /// </summary>
        /// <param name="sSystemName">SRS name as XXXXX | NAME. Or the first five digits as the code of the system.</param>
		/// <returns>Returns the code of the system</returns>
		static public int GetSystemCode(String sSystemName) {
            // The prefix check is case-insensitive; only five characters after "EPSG:" are kept,
            // so "EPSG:04326 | name" becomes "04326".
            if (sSystemName.Length > 5 && String.Compare(sSystemName.Substring(0, 5), "EPSG:", true) == 0) {
				sSystemName = sSystemName.Substring(5);
				if( sSystemName.Length > 5) {
					sSystemName = sSystemName.Substring(0, 5);
				}
            }
			// A string without the prefix is handed on whole, so a plain code such as "4326" is
			// accepted as well.
			return ClassHelper.ToInt32(sSystemName);
		}


        /// <summary>
        /// Gets the system code and description
        /// </summary>
        /// <param name="sSystemName">SRS name as XXXXX | NAME</param>
        /// <param name="eSystemCode">Code of the system as output parameter</param>
        /// <param name="sDescription">Description of the system as output parameter</param>
        static public void GetSystemData(String sSystemName, out int eSystemCode, out String sDescription) {
            // Index 13 skips "EPSG:" (5), the five digits (5) and " | " (3); shorter strings
            // throw.
            sDescription = sSystemName.Substring(13);
			eSystemCode = Convert.ToInt32(sSystemName.Substring(5, 5));
        }


        /// <summary>
        /// Gets the system code. The first five digit of sSystemName argument must be the code of the system
        /// </summary>
		/// <param name="sSystemName">SRS name, first five digit must be the code of the system</param>
		/// <param name="eSystemCode">Code of the system as output parameter</param>
        static public void GetSystemData(String sSystemName, out int eSystemCode) {
            String sData;
            GetSystemData(sSystemName, out eSystemCode, out sData);
        }


        /// <summary>
        /// Gets the selected system on the combo box
        /// </summary>
        /// <param name="oListBox">Combo box</param>
		/// <returns>Gets the SRS code of the selected item in the combo box</returns>
		static public int GetSystemSelected(ComboBox oListBox) {
            String s = oListBox.Text;
			if (s.Length > 0) {
				// Assumes the combo text follows the "EPSG:NNNNN | name" format; any other
				// non-empty text makes Substring or ToInt32 throw.
				return Convert.ToInt32(s.Substring(5, 5));
			}
			// An empty combo text gives 0, the code used for an unknown system.
			return 0;
        }


       /// <summary>
        /// Gets coordiante system information complete text by the system code. 
        /// String is ok form
        /// </summary>
        /// <param name="eSystemCode">EPSG number</param>
        /// <param name="pSystemSRSs">SRS name </param>
		/// <returns>Returns the full SRS string</returns>
		static public String GetSystemText(int eSystemCode, String[] pSystemSRSs) {
            foreach (String s in pSystemSRSs) {
                // Every entry must follow the "EPSG:NNNNN | name" format or this conversion
                // throws; the first match wins.
                if (eSystemCode == Convert.ToInt32(s.Substring(5, 5))) {
                    return s;
                }
            }
            // No match gives an empty string rather than null.
            return String.Empty;
        }


       /// <summary>
        /// Gets coordiante system information complete text by the system code
       /// </summary>
        /// <param name="eSystemCode">EPSG number</param>
		/// <returns>Returns the full SRS string</returns>
		static public String GetSystemText(int eSystemCode) {
			return GetSystemText(eSystemCode, AvailableSystems(true));
		}


        /// <summary>
        /// Gets all available coordiante systems as hash list
        /// </summary>
        /// <param name="bFillUnknownSRS">Unknwown system enabled</param>
		/// <returns>Hastable with al lthe SRSs</returns>
		static public Hashtable AvailableSystemsAsHashtable(bool bFillUnknownSRS) {
			Hashtable pHash = new Hashtable();
			// One buffer of capacity 255 is reused for every native call, so each description is
			// copied out with ToString before the next call overwrites it.
			StringBuilder oDescription = new StringBuilder(255);
			// Key 0 is the unknown system, matching the code 0 that the transform methods treat as
			// "do not transform".
			if (bFillUnknownSRS)
				pHash.Add(0, "????");

			int iCount = PRJAvailableSystemCount();
			for (int i = 0; i < iCount; i++) {
				int iEPSGCode = PRJAvailableSystemInfo(i, oDescription);
				// Duplicate codes keep the first description; unlike AvailableSystems, codes of
				// zero or below are not filtered out here.
				if (!pHash.ContainsKey(iEPSGCode)) {
					pHash.Add(iEPSGCode, oDescription.ToString());
				}
			}
			return pHash;
		}

        /// <summary>
        /// Gets all available coordiante systems
        /// </summary>
        /// <param name="bFillUnknownSRS">Unknwown system enabled</param>
		/// <returns>Array of SRSs</returns>
		static public String[] AvailableSystems(bool bFillUnknownSRS) {
            ArrayList oSRSs = new ArrayList();
            StringBuilder oDescription = new StringBuilder(255);
			if (bFillUnknownSRS )
				oSRSs.Add("EPSG:00000 | ????");

			int iCount = PRJAvailableSystemCount();
			for (int i = 0; i < iCount; i++) {
				int iEPSGCode = PRJAvailableSystemInfo(i, oDescription);
				// Codes of zero or below are skipped so they cannot clash with the "00000" unknown
				// entry or break the five-digit format.
				if( iEPSGCode > 0 ) {
					// The {0:00000} format pads to five digits, e.g. 4326 becomes "EPSG:04326 |
					// name"; a code above 99999 would give six digits and shift what Substring(5,
					// 5) reads.
					oSRSs.Add( "EPSG:" + String.Format("{0:00000}", iEPSGCode) + " | " + oDescription.ToString());
				}
			}
			return (String[])oSRSs.ToArray(typeof(String));
		}


        #region Coordinates transformations

        /// <summary>
        /// Transforms a point between two coordiante systems. The transformation between coordiante systems is performed
        /// by the TcMgrInteropHelper library.
        /// </summary>
        /// <param name="eInputSRS">Input SRS code. Get by <see cref="AvailableSystems"/>.</param>
        /// <param name="eOutputSRS">Output SRS code. Get by <see cref="AvailableSystems"/>. </param>
        /// <param name="x">Input x coordiante, and output x coordiante as reference</param>
        /// <param name="y">Input coordiante y, and output y coordiante as reference</param>
        /// <param name="z">Input coordiante z, and output z coordiante as reference</param>
       static public void TransformSRS(int eInputSRS, int eOutputSRS, ref double x, ref double y, ref double z) {
            // Code 0 means unknown and equal codes need no change; in both cases the point is left
            // untouched and the native return code is ignored.
            if (eInputSRS != eOutputSRS && eInputSRS != 0 && eOutputSRS != 0) {
                PRJTransformCoord(eInputSRS, eOutputSRS, ref x, ref y, ref z);
            }
       }

        /// <summary>
        /// Transforms a point between two coordiante systems. The transformation between coordiante systems is performed
        /// by the TcMgrInteropHelper library.
        /// z=0 is used as input coordinate.
        /// </summary>
        /// <param name="eInputSRS">Input SRS code. Get by <see cref="AvailableSystems"/>.</param>
        /// <param name="eOutputSRS">Output SRS code. Get by <see cref="AvailableSystems"/>. </param>
        /// <param name="x">Input x coordiante, and output x coordiante as reference</param>
        /// <param name="y">Input coordiante y, and output y coordiante as reference</param>
        static public void TransformSRS(int eInputSRS, int eOutputSRS, ref double x, ref double y) {
			// The native call needs a z reference, so a local 0 is supplied and its result
			// discarded.
			double z = 0.0;
            if (eInputSRS != eOutputSRS && eInputSRS != 0 && eOutputSRS != 0) {
                PRJTransformCoord(eInputSRS, eOutputSRS, ref x, ref y, ref z);
            }
        }

        /// <summary>
        /// Transforms a point between two coordiante systems. The transformation between coordiante systems is performed
        /// by the TcMgrInteropHelper library.
        /// </summary>
        /// <param name="eInputSRS">Input SRS code. Get by <see cref="AvailableSystems"/>.</param>
        /// <param name="eOutputSRS">Output SRS code. Get by <see cref="AvailableSystems"/>. </param>
        /// <param name="pt">Input (x, y, z) coordinate and reference to output (x, y, z) coordinate</param>
        static public void TransformSRS(int eInputSRS, int eOutputSRS, ref tPoint3D pt) {
            if (eInputSRS != eOutputSRS && eInputSRS != 0 && eOutputSRS != 0) {
                PRJTransformCoord(eInputSRS, eOutputSRS, ref pt.x, ref pt.y, ref pt.z);
            }
        }

        /// <summary>
        /// Transforms an array of points between two coordiante systems. The transformation between coordiante systems is performed
        /// by the TcMgrInteropHelper library.
        /// </summary>
        /// <param name="eInputSRS">Input SRS code. Get by <see cref="AvailableSystems"/></param>
        /// <param name="eOutputSRS">Output SRS code. Get by <see cref="AvailableSystems"/></param>
        /// <param name="pts">Input array of points and reference to output array of points</param>
        static public void TransformSRS(int eInputSRS, int eOutputSRS, tPoint3D[] pts) {
            // A null array or an unknown or equal system leaves the points unchanged.
            if (eInputSRS != eOutputSRS && eInputSRS != 0 && eOutputSRS != 0 && pts != null) {
                /**
                 * Retrieve the memory address of the first element and pass it to 
                 * the C++ library. This mechanism is faster than call 
                 * PRJTransformCoord N times, where N is the number of points. 
                 */
                GCHandle hval = GCHandle.Alloc( pts, GCHandleType.Pinned );
                IntPtr memptr = Marshal.UnsafeAddrOfPinnedArrayElement( (Array)hval.Target, 0 );
                PRJTransformVrtxs(eInputSRS, eOutputSRS, pts.GetLength(0), memptr );
                // The handle must be freed or the array stays pinned for the life of the process;
                // it is not in a finally block, so an exception from the native call would leak
                // the pin.
                hval.Free();
            }
        }

        /// <summary>
        /// Transforms a cExtent between two coordiante systems. The transformation between coordiante systems is performed
        /// by the TcMgrInteropHelper library.
        /// </summary>
        /// <param name="eInputSRS">Input SRS code. Get by <see cref="AvailableSystems"/>.</param>
        /// <param name="eOutputSRS">Output SRS code. Get by <see cref="AvailableSystems"/>. </param>
        /// <param name="oExtent">Input cExtent and reference to output cExtent</param>
        static public void TransformSRS(int eInputSRS, int eOutputSRS, cExtent oExtent) {
            // Only the two corners are transformed, so the result is not recomputed as the
            // bounding box of the transformed geometry.
            if (eInputSRS != eOutputSRS && eInputSRS != 0 && eOutputSRS != 0) {
                /*
                 * Perform transformation lower bound extent
                 */
                PRJTransformCoord(eInputSRS, eOutputSRS, ref oExtent.xLow, ref oExtent.yLow, ref oExtent.zLow);
                /*
                 * Perform transformation higher bound extent
                 */
                PRJTransformCoord(eInputSRS, eOutputSRS, ref oExtent.xHigh, ref oExtent.yHigh, ref oExtent.zHigh);
            }
        }

        /// <summary>
        /// Transforms a cElement between two coordiante systems. The transformation between coordiante systems is performed
        /// by the TcMgrInteropHelper library.
        /// </summary>
        /// <param name="eInputSRS">Input SRS code. Get by <see cref="AvailableSystems"/>.</param>
        /// <param name="eOutputSRS">Output SRS code. Get by <see cref="AvailableSystems"/>. </param>
        /// <param name="oElement">Input cElement and reference to output cElement</param>
		static public void TransformSRS(int eInputSRS, int eOutputSRS, cElement oElement) {
            /*
             * Perform transformation Extent
             */
			if (oElement.pExtent != null) {
				TransformSRS(eInputSRS, eOutputSRS, oElement.pExtent);
			}

            /*
             * Perform transformation Centroid
             */
			if (oElement.pCentroid != null) {
				// Only the first centroid entry is transformed; an empty non-null array would
				// throw here.
				TransformSRS(eInputSRS, eOutputSRS, ref oElement.pCentroid[0]);
			}

            /*
             * Perform transformation Geometry
             */
			if (oElement.Geometry.pPoints != null) {
				// Geometry itself is dereferenced without a null check, unlike the extent and
				// centroid.
				TransformSRS(eInputSRS, eOutputSRS, oElement.Geometry.pPoints);
			}
		}
        #endregion



        /// <summary>
        /// Gets spheric and plane system transfomination
        /// </summary>
        /// <param name="eSystemSRS">Code of SRS</param>
        /// <returns>Returns a number which indicates if the system is a spheric (0) system or plane system (1)</returns>
		static public int GetTransformSystemType(int eSystemSRS) {
			return (PRJTransformSystemType(eSystemSRS));
        }


        /// <summary>
        /// Converts a value in sexagesimal degrees in a decimal degree value
        /// </summary>
        /// <param name="degrees">Degrees in the angle</param>
        /// <param name="minutes">Minutes in the angle</param>
        /// <param name="seconds">Seconds in the angle</param>
        /// <returns>The angle in decimal degrees</returns>
        static public double sex2dec(int degrees, int minutes, int seconds) {
            // The sign is taken from degrees alone, so minutes and seconds are treated as
            // magnitudes; for example (-3, 30, 0) gives -3.5. A negative angle with zero degrees,
            // such as -0 30 0, cannot be expressed.
            double angle = Math.Abs(degrees) + minutes / 60.0 + seconds / 3600.0;
            return System.Math.Sign(degrees) >= 0 ? angle : -angle;
        }


        /// <summary>
        /// Converts a value in decimal degrees into sexagesimal degree
        /// </summary>
        /// <param name="angle">Angle</param>
        /// <param name="degrees">Returns the degrees of the angle</param>
        /// <param name="minutes">Returns the minutes of the angle</param>
        /// <param name="seconds">Returns the seconds of the angle</param>
        static public void dec2sex(double angle, out int degrees, out int minutes, out double seconds) {
            double dTmp;
            double dDGD = Fix(angle);
            // Minutes and seconds are built from absolute values, so only degrees carry the sign;
            // for example -3.5 gives -3, 30, 0.0.
            dTmp = (Math.Abs(angle) - Math.Abs(dDGD)) * 60;
            double dMIN = Fix(dTmp);
            double dSeg = (dTmp - dMIN) * 60;
            degrees = Convert.ToInt32(dDGD);
            minutes = (int)dMIN;
            seconds = dSeg;
            // Below one degree the sign moves to the first non-zero field after degrees.
            if (angle < 0 && degrees == 0) {
                if (minutes != 0) minutes = -minutes;
                else seconds = -seconds;
            }
        }


        /// <summary>
        /// Truncates a floating point number towards zero.
        /// </summary>
        /// <param name="number">Value to truncate</param>
        /// <returns>The truncated value</returns>
        static public int Fix(double number) {
            // Truncation toward zero: 2.7 gives 2 and -2.7 gives -2; values beyond the int range
            // overflow.
            return (System.Math.Sign(number) <= 0) ? (int)Math.Ceiling(number) : (int)Math.Floor(number);
        }


        /// <summary>
        /// Converts a value from decimal radians to sexagesimal degree
        /// </summary>
        /// <param name="value">Radian value</param>
        /// <returns>Returns the equivalent value in degrees</returns>
        static public double rad2deg(double value) {
            return (value * (180.0 / Math.PI));
        }


        /// <summary>
        /// Converts a value from sexagesimal degrees to decimal radians
        /// </summary>
        /// <param name="value">Degrees value</param>
        /// <returns>Returns the equivalent value in radians</returns>
        static public double deg2rad(double value) {
            return (value * (Math.PI / 180.0));
        }
        
        
        /// <summary>
        /// Converts an angle in decimal degree values into sexagesimal deegres dms format
        /// </summary>
        /// <param name="value">Angle in decimal degrees</param>
        /// <param name="bIsLatitude">The type of the angle. Possibilities: latitude or longitude</param>
        /// <returns>The angle as degrees, minutes and seconds followed by the hemisphere letter</returns>
        static public String deg2dms(double value, bool bIsLatitude) {
			int Grad;
			int Min;
            double Sec;
            String Resp;
            String Quad;
            
            // The hemisphere letter carries the sign, so the numeric parts are built from the
            // absolute value.
            if (bIsLatitude) {
				if (value < 0) {
					Quad = "S";
					value = -value;
				} else {
					Quad = "N";
				}
			} else {
				if (value < 0) { 
					Quad = "W";
					value = -value;
				} else {
					Quad = "E";
				}
			}
			
			Grad = (int)value;
			double temp = ((value - Grad) * 60);
			Min = (int)temp;
			// Rounding to 2 decimals can produce 60.00 seconds, e.g. from 59.999, which the loops
			// below carry into minutes and degrees.
			Sec = Math.Round(((temp - Min) * 60), 2);
			while (Sec >= 60) {
				// The int cast drops the fractional seconds left after the carry.
				Sec = (int)(Sec - 60);
				Min += 1;
			}
			while (Min >= 60) {
				Min -= 60;
				Grad += 1;
			}
			// Output looks like "40 26 46.3" followed by the letter, e.g. 40.446 with latitude
			// gives "40 26 45.6N".
			Resp = Grad + " " + String.Format("{0:00}", Min) + " " + String.Format("{0:00.##}", Sec);
			// Guards against a trailing decimal point from the {0:00.##} format before the
			// hemisphere letter is appended.
			if (Resp[Resp.Length-1] == '.')
				Resp = Resp.Substring(Resp.IndexOf('.')-1);
			return (Resp + Quad);
        }

    }
}
#endregion
