using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

namespace LORVETEC.Graphics.GeomEngine {
   /// <summary>
   /// Clase que encapsula los métodos necesarios para realizar transformaciones entre sistemas de referencia SRS de elementos <see cref="cElement"/>
   /// </summary>
   internal class SystemConverter {
      #region Methods (Interaterop & SRS Convert)
      /// <summary>
      /// Metodo que retorna el número de sistemas de referencia disponibles
      /// </summary>
      /// <returns></returns>
      [DllImport("TcMgrInteropHelper.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
      private static extern int PRJAvailableSystemCount ();
      /// <summary>
      /// Reading available coordinate systems
      /// </summary>
      /// <param name="index">Index of coordinate system</param>
      /// <param name="pDescription">Buffer which is to receive the nul terminated description of the referred to coordinate system</param>
      /// <returns></returns>
      [DllImport("TcMgrInteropHelper.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
      private static extern int PRJAvailableSystemInfo (int index, StringBuilder pDescription);
      /// <summary>
      /// Gets the code of a coordinate system from its name ID
      /// </summary>
      /// <param name="sSystemNameID">Name ID of the coordinate system</param>
      /// <returns></returns>
      [DllImport("TcMgrInteropHelper.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
      private static extern int PRJAvailableSystemCode (string sSystemNameID);
      /// <summary>
      /// Detecting the type of items (projective or geographic)
      /// </summary>
      /// <param name="eSystemSRS">Projective or projected coordinate system code</param>
      /// <returns></returns>
      [DllImport("TcMgrInteropHelper.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
      private static extern int PRJTransformSystemType (int eSystemSRS);
      /// <summary>
      /// Transformation of individual coordinates
      /// </summary>
      /// <param name="eInputSRS">Code (or EPSG code) of source coordinate system</param>
      /// <param name="eOutputSRS">Destinatin coordinate system code</param>
      /// <param name="px">Source coordinate x</param>
      /// <param name="py">Source coordinate y</param>
      /// <param name="pz">Source coordinate z</param>
      /// <returns></returns>
      [DllImport("TcMgrInteropHelper.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
      private static extern int PRJTransformCoord (int eInputSRS, int eOutputSRS, ref double px, ref double py, ref double pz);
      /// <summary>
      /// Array transformation
      /// </summary>
      /// <param name="eInputSRS">Code (or EPSG code) of source coordinate system</param>
      /// <param name="eOutputSRS">Destinatin coordinate system code</param>
      /// <param name="iNumCoords">Número de coordenadas</param>
      /// <param name="px">Array of source x coordinates</param>
      /// <param name="py">Array of source y coordinates</param>
      /// <param name="pz">Array of source z coordinates</param>
      /// <returns></returns>
      [DllImport("TcMgrInteropHelper.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
      private static extern int PRJTransformArray (int eInputSRS, int eOutputSRS, int iNumCoords, ref double px, ref double py, ref double pz);
      /// <summary>
      /// Vertices transformation
      /// </summary>
      /// <param name="eInputSRS">Code (or EPSG code) of source coordinate system</param>
      /// <param name="eOutputSRS">Destinatin coordinate system code</param>
      /// <param name="iNumVertices">Número de vertices</param>
      /// <param name="pVertices">Array of source vertices</param>
      /// <returns></returns>
      [DllImport("TcMgrInteropHelper.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
      private static extern int PRJTransformVrtxs (int eInputSRS, int eOutputSRS, int iNumVertices, IntPtr pVertices);

      /// <summary>
      /// Convert plane coords (new tPoint3D (x, y)) to a new sphere one
      /// </summary>
      /// <param name="x">Plane x</param>
      /// <param name="y">Plane y</param>
      /// <returns></returns>
      public static tPoint3D ToSphericSystem (double x, double y)
      {
         // Maps a unit-square point onto the unit sphere. x covers longitude 0..2π and y runs
         // inversely over colatitude, so y = 1 is the north pole (theta 0) and y = 0 the south
         // pole (theta π). For example, x = 0.25 and y = 0.5 give fi = π/2 and theta = π/2, which
         // is about (0, 1, 0).
         double fi = (2 * Math.PI) * x;
         double theta = Math.PI * (1d - y);
         return new tPoint3D  // Colatitud & Longitud Coordinate. Colatitud: 0 (North)->PI/2 (Ecuator)
         (
            Math.Cos (fi) * Math.Sin (theta),
            Math.Sin (fi) * Math.Sin (theta),
            Math.Cos (theta)
         );
      }
      /// <summary>
      /// Convert plane coord to a sphere one
      /// </summary>
      /// <param name="pt">Plane point</param>
      /// <returns></returns>
      public static tPoint3D ToSphericSystem (tPoint3D pt) { return ToSphericSystem (pt.x, pt.y); }
      /// <summary>
      /// Convert sphere coords (x, y, z) to a new plane one
      /// </summary>
      /// <param name="x">Sphere x</param>
      /// <param name="y">Sphere y</param>
      /// <param name="z">Sphere z</param>
      /// <returns></returns>
      public static tPoint3D ToPlaneSystem (double x, double y, double z)
      {
         // Inverse of ToSphericSystem. z must lie in [-1, 1], otherwise Acos returns NaN, so the
         // input is expected to be a unit vector. Atan2 yields (-π, π] before normalisation. For
         // example, (0, 1, 0) gives fi = π/2 and theta = π/2, which maps back to (0.25, 0.5, 0).
         double fi = Math.Atan2 (y, x);
         double theta = Math.Acos (z);
         // The plane point always has z = 0. y = 1 - theta/π puts the north pole at y = 1,
         // matching ToSphericSystem.
         return new tPoint3D ((tPoint3D.GetNormalizedAngle (fi) / (2d * Math.PI)), (1d - theta / Math.PI), 0d);
      }
      /// <summary>
      /// Convert spherical normal coord to a new plane normal
      /// </summary>
      /// <param name="normal">Spherical point</param>
      /// <returns></returns>
      public static tPoint3D ToPlaneSystem (tPoint3D normal) { return ToPlaneSystem (normal.x, normal.y, normal.z); }
      /// <summary>
      /// Converts a sphere coord to a polar one
      /// </summary>
      /// <param name="x">Sphere x</param>
      /// <param name="y">Sphere y</param>
      /// <param name="z">Sphere z</param>
      /// <returns></returns>
      public static tPoint3D ToPolarSystem (double x, double y, double z) {
         // Same angles as ToPlaneSystem but kept in radians rather than scaled to 0..1. The result
         // holds longitude in x and colatitude in y, and z is always 0. z must lie in [-1, 1] or
         // theta becomes NaN.
         double fi = Math.Atan2 (y, x);
         double theta = Math.Acos (z);
         return new tPoint3D ((tPoint3D.GetNormalizedAngle (fi)), theta, 0d);
      }
      /// <summary>
      /// Converts a spherical normal coord to a polar one
      /// </summary>
      /// <param name="normal">Spherical point</param>
      /// <returns></returns>
      public static tPoint3D ToPolarSystem (tPoint3D normal) { return ToPolarSystem (normal.x, normal.y, normal.z); }

      /// <summary>
      /// Fills a form combo box with available coordinate systems
      /// </summary>
      /// <param name="oListBox">Form combo box</param>
      /// <param name="bFillUnknownSRS">True to include the unknown system</param>
      /// <param name="iSelectSRS">Selction of item</param>
      public static void FillAvailableSystems (ComboBox oListBox, bool bFillUnknownSRS, int iSelectSRS) {
         // Clearing first resets SelectedIndex to -1, which the fallback below relies on.
         oListBox.Items.Clear ();
         string[] pSystemSRSs = AvailableSystems (bFillUnknownSRS);
         if ((pSystemSRSs != null) && (pSystemSRSs.GetLength (0) > 0)) {
            int i, iNumSRS = pSystemSRSs.GetLength (0);
            for (i = 0; i < iNumSRS; ++i) oListBox.Items.Add (pSystemSRSs[i]);
            if (iSelectSRS != -1) {
               for (i = 0; i < iNumSRS; ++i) {
                  // Parses the five-digit code out of the "EPSG:nnnnn | ..." text built by
                  // AvailableSystems. The first item whose code matches is selected.
                  if (iSelectSRS == Convert.ToInt32 (pSystemSRSs[i].Substring (5, 5))) {
                     oListBox.SelectedIndex = i;
                     break;
                  }
               }
            }
            // When nothing matched, or no selection was requested, the first item is selected.
            // With bFillUnknownSRS that is the "????" entry.
            if (oListBox.SelectedIndex == -1) oListBox.SelectedIndex = 0;
         }
      }
      /// <summary>
      /// Fills a form combo box with available coordinate systems
      /// </summary>
      /// <param name="oListBox"></param>
      /// <param name="bFillUnknownSRS"></param>
      public static void FillAvailableSystems (ComboBox oListBox, bool bFillUnknownSRS) { FillAvailableSystems (oListBox, bFillUnknownSRS, -1); }
      /// <summary>
      /// Gets a SRS code for a SRS NameID
      /// </summary>
      /// <param name="sSystemNameID">SystemNameID</param>
      /// <returns></returns>
      public static int GetSystemCodeByNameID (string sSystemNameID) { return PRJAvailableSystemCode (sSystemNameID); }
      /// <summary>
      /// Gets a SRS code for a SRS type available item
      /// </summary>
      /// <param name="sSystemName">SRS</param>
      /// <returns></returns>
      public static int GetSystemCode (string sSystemName) {
         // Accepts either a plain number or item text such as "EPSG:25830 | name". After the
         // prefix at most five characters are kept, so the example yields "25830". The Length > 5
         // test means text of exactly "EPSG:" is passed on unchanged.
         if ((sSystemName.Length > 5) && (String.Compare (sSystemName.Substring (0, 5), "EPSG:", true) == 0)) {
            sSystemName = sSystemName.Substring (5);
            if (sSystemName.Length > 5) sSystemName = sSystemName.Substring (0, 5);
         }
         return ClassHelper.ToInt32 (sSystemName);
      }
      /// <summary>
      /// Gets data from SRS item text
      /// </summary>
      /// <param name="sSystemName">SRS</param>
      /// <param name="eSystemCode">SRS code</param>
      /// <param name="sDescription">SRS description</param>
      public static void GetSystemData (string sSystemName, out int eSystemCode, out string sDescription) {
         // Item text has the form "EPSG:nnnnn | description". 5 characters of prefix, 5 digits and
         // 3 characters of " | " make 13, so the description starts at offset 13. The code is the
         // five characters at offset 5. Shorter text throws ArgumentOutOfRangeException, and
         // non-numeric digits make Convert throw FormatException.
         sDescription = sSystemName.Substring (13);
         eSystemCode = Convert.ToInt32 (sSystemName.Substring (5, 5));
      }
      /// <summary>
      /// Gets data from SRS item text
      /// </summary>
      /// <param name="sSystemName">SRS</param>
      /// <param name="eSystemCode">SRS code</param>
      public static void GetSystemData (string sSystemName, out int eSystemCode) { string sDescription; GetSystemData (sSystemName, out eSystemCode, out sDescription); }
      /// <summary>
      /// Gets the SRS code of a selected item in a form combo box with available coordinate systems
      /// </summary>
      /// <param name="oListBox">Form combo box</param>
      /// <returns></returns>
      public static int GetSystemSelected (ComboBox oListBox)
      {
         string sSRS = oListBox.Text;
         // Empty combo text yields 0, the code used for the unknown system. Any other text must
         // follow the "EPSG:nnnnn" layout or Substring/Convert throw.
         return (sSRS.Length > 0) ? Convert.ToInt32 (sSRS.Substring (5, 5)) : 0;
      }
      /// <summary>
      /// Get the item text of an available coordinate system
      /// </summary>
      /// <param name="eSystemCode">SRS code</param>
      /// <param name="pSystemSRSs">Available systems list</param>
      /// <returns></returns>
      public static string GetSystemText (int eSystemCode, string[] pSystemSRSs)
      {
         // Returns String.Empty when no entry carries the code. Every entry must follow the
         // "EPSG:nnnnn" layout, since Convert throws on non-numeric text.
         foreach (string sSystemSRS in pSystemSRSs) if (eSystemCode == Convert.ToInt32 (sSystemSRS.Substring (5, 5))) return sSystemSRS;
         return String.Empty;
      }
      /// <summary>
      /// Return the item text of a SRS type
      /// </summary>
      /// <param name="eSystemCode">SRS code</param>
      /// <returns></returns>
      public static string GetSystemText (int eSystemCode) { return GetSystemText (eSystemCode, AvailableSystems (true)); }
      /// <summary>
      /// Gets the systems without EPSG bundle as a hashtable
      /// </summary>
      /// <param name="bFillUnknownSRS">True to include the unknown system</param>
      /// <returns></returns>
      public static Hashtable AvailableSystemsAsHashtable (bool bFillUnknownSRS) {
         Hashtable hashTable = new Hashtable ();
         // A single 255-character buffer is reused for every native call. Its text is copied with
         // ToString before the next call overwrites it.
         StringBuilder sSystemInfo = new StringBuilder (255);
         // The unknown system is keyed by code 0 and added first. Any native entry with code 0 is
         // therefore skipped by the duplicate check below.
         if (bFillUnknownSRS) hashTable.Add (0, "????");
         int i, iCount = PRJAvailableSystemCount ();
         for (i = 0; i < iCount; ++i) {
            int eSystemCode = PRJAvailableSystemInfo (i, sSystemInfo);
            // Duplicate codes keep the first description returned. Unlike AvailableSystems, codes
            // of zero or below are kept here.
            if (!hashTable.ContainsKey (eSystemCode)) hashTable.Add (eSystemCode, sSystemInfo.ToString ());
         }
         return hashTable;
      }
      /// <summary>
      /// Gets systems wih EPSG bundle
      /// </summary>
      /// <param name="bFillUnknownSRS">True to include the unknown system</param>
      /// <returns></returns>
      public static string[] AvailableSystems (bool bFillUnknownSRS) {
         ArrayList aoAvailableSystems = new ArrayList ();
         StringBuilder sSystemInfo = new StringBuilder (255);
         // Code 00000 makes the unknown entry parse back to 0, the value TransformSRS treats as
         // "do not transform".
         if (bFillUnknownSRS) aoAvailableSystems.Add ("EPSG:00000 | ????");
         int i, iCount = PRJAvailableSystemCount ();
         for (i = 0; i < iCount; ++i) {
            int eSystemCode = PRJAvailableSystemInfo (i, sSystemInfo);
            // Only positive codes are listed. The code is zero-padded to at least five digits so
            // that Substring(5, 5) can read it back.
            if (eSystemCode > 0) aoAvailableSystems.Add (String.Format ("EPSG:{0:00000} | {1}", eSystemCode, sSystemInfo.ToString ()));
         }
         return (string[])aoAvailableSystems.ToArray (typeof (string));
      }
      /// <summary>
      /// Transforms coords from one system to another (3D)
      /// </summary>
      /// <param name="eInputSRS">SRS code</param>
      /// <param name="eOutputSRS">Destination SRS code</param>
      /// <param name="x">X</param>
      /// <param name="y">Y</param>
      /// <param name="z">Z</param>
      public static void TransformSRS (int eInputSRS, int eOutputSRS, ref double x, ref double y, ref double z) { if ((eInputSRS != eOutputSRS) && (eInputSRS != 0) && (eOutputSRS != 0)) PRJTransformCoord (eInputSRS, eOutputSRS, ref x, ref y, ref z); }
      /// <summary>
      /// Transforms coords from one system to another (2D)
      /// </summary>
      /// <param name="eInputSRS">SRS code</param>
      /// <param name="eOutputSRS">Destination SRS code</param>
      /// <param name="x">X</param>
      /// <param name="y">Y</param>
      public static void TransformSRS (int eInputSRS, int eOutputSRS, ref double x, ref double y) { double z = 0; if ((eInputSRS != eOutputSRS) && (eInputSRS != 0) && (eOutputSRS != 0)) PRJTransformCoord (eInputSRS, eOutputSRS, ref x, ref y, ref z); }
      /// <summary>
      /// Transforms a 3D point from one system to another
      /// </summary>
      /// <param name="eInputSRS">SRS code</param>
      /// <param name="eOutputSRS">Destination SRS code</param>
      /// <param name="pt">Point</param>
      public static void TransformSRS (int eInputSRS, int eOutputSRS, ref tPoint3D pt) {
         if ((eInputSRS != eOutputSRS) && (eInputSRS != 0) && (eOutputSRS != 0)) PRJTransformCoord (eInputSRS, eOutputSRS, ref pt.x, ref pt.y, ref pt.z);
      }
      /// <summary>
      /// Transforms a 3D point array from one system to another
      /// </summary>
      /// <param name="eInputSRS">SRS code</param>
      /// <param name="eOutputSRS">Destination SRS code</param>
      /// <param name="pts">3D point array</param>
      public static void TransformSRS (int eInputSRS, int eOutputSRS, tPoint3D[] pts) {
         // Code 0 (unknown) on either side, or identical codes, leave the points untouched.
         if ((eInputSRS != eOutputSRS) && (eInputSRS != 0) && (eOutputSRS != 0) && (pts != null)) {
            // The array is pinned so the garbage collector cannot move it while native code reads
            // and rewrites the vertices in place. This relies on tPoint3D having a layout the
            // native side expects.
            GCHandle oHGvrtxs = GCHandle.Alloc (pts, GCHandleType.Pinned);
            IntPtr pVertices = Marshal.UnsafeAddrOfPinnedArrayElement ((Array)oHGvrtxs.Target, 0);
            PRJTransformVrtxs (eInputSRS, eOutputSRS, pts.GetLength (0), pVertices);
            // The handle is freed only after the native call returns. The array stays pinned until
            // then.
            oHGvrtxs.Free ();
         }
      }
      /// <summary>
      /// Transforms a cExtent from one SRS to another
      /// </summary>
      /// <param name="eInputSRS">Input SRS</param>
      /// <param name="eOutputSRS">Destination SRS</param>
      /// <param name="oExtent">Destination standard Extents</param>
      public static void TransformSRS (int eInputSRS, int eOutputSRS, cExtent oExtent) {
         if ((eInputSRS != eOutputSRS) && (eInputSRS != 0) && (eOutputSRS != 0)) {
            // Only the low and high corners are transformed, each on its own. The other corners of
            // the box are not taken into account.
            PRJTransformCoord (eInputSRS, eOutputSRS, ref oExtent.xLow, ref oExtent.yLow, ref oExtent.zLow);
            PRJTransformCoord (eInputSRS, eOutputSRS, ref oExtent.xHigh, ref oExtent.yHigh, ref oExtent.zHigh);
         }
      }
      /// <summary>
      /// Transforms a cElement from one SRS to another
      /// </summary>
      /// <param name="eInputSRS">Input SRS</param>
      /// <param name="eOutputSRS">Destination SRS</param>
      /// <param name="oElement">Destination element</param>
      public static void TransformSRS (int eInputSRS, int eOutputSRS, cElement oElement) {
         if (oElement.pExtent != null) TransformSRS (eInputSRS, eOutputSRS, oElement.pExtent);
         // Only the first centroid entry is transformed.
         if (oElement.pCentroid != null) TransformSRS (eInputSRS, eOutputSRS, ref oElement.pCentroid[0]);
         // Extent, centroid and points are each skipped when null. Each call applies the same
         // 0/equal-code guard.
         if (oElement.Geometry.pPoints != null) TransformSRS (eInputSRS, eOutputSRS, oElement.Geometry.pPoints);
      }
      /// <summary>
      /// Gets the proyective sistem type of the associated SRS
      /// </summary>
      /// <param name="eSystemSRS">SRS code</param>
      /// <returns></returns>
      public static int GetTransformSystemType (int eSystemSRS) { return PRJTransformSystemType (eSystemSRS); }
      /// <summary>
      /// Función que devuelve en grados decimales el valor de una latitud o longitud expresada en formato sexagesimal
      /// </summary>
      /// <param name="degrees">Grados</param>
      /// <param name="minutes">Minutos</param>
      /// <param name="seconds">Segundos</param>
      /// <returns></returns>
      public static double sex2dec (int degrees, int minutes, int seconds) {
         // The sign comes from degrees alone, and minutes and seconds add to the magnitude. For
         // example, (-3, 30, 0) gives 3 + 0.5 = 3.5, returned as -3.5.
         double d = Math.Abs (degrees) + (double) minutes / 60 + (double) seconds / 3600;
         if (degrees >= 0) return d;
         else return -d;
      }
      /// <summary>
      /// Procedimiento que devuelbe desglosado en grados, minutos y segundos un valor de tipo double expresado en grados sexadecimales de Latitud o Longitud
      /// </summary>
      /// <param name="angle">Angulo de entrada en formato sexadecimal</param>
      /// <param name="degrees">Grados</param>
      /// <param name="minutes">Minutos</param>
      /// <param name="seconds">Segundos</param>
      public static void dec2sex (double angle, out int degrees, out int minutes, out double seconds) {
         double minutes_c;
         // Fix truncates toward zero, so the degree part keeps the sign of the angle. Minutes and
         // seconds are taken from the absolute remainder. For example, 40.5125 gives 40°, then
         // 0.5125·60 = 30.75 min, so 30 min and 0.75·60 = 45 s.
         degrees = Fix (angle);
         minutes_c = (Math.Abs (angle) - Math.Abs (degrees)) * 60;
         double seconds_c = ((minutes_c) - Fix (minutes_c)) * 60;
         degrees = Convert.ToInt32 (degrees);
         minutes = Fix (minutes_c);
         seconds = seconds_c;
         // Below one degree the sign moves to the first non-zero field after degrees.
         if ((angle < 0) && (degrees == 0)) {
            if (minutes != 0) minutes = -minutes;
            else seconds = -seconds;
         }
      }
      /// <summary>
      /// Función observadora que devuelve la parte entera de un numero.
      /// </summary>
      /// <param name="number">Número al que se le aplica la operación</param>
      /// <returns></returns>
      public static int Fix (double number) {
         // Truncation toward zero: 2.7 gives 2 and -2.7 gives -2. Zero takes the Ceiling branch
         // and stays 0.
         if (Math.Sign (number) > 0) return (int)Math.Floor (number);
         else return (int)Math.Ceiling (number);
      }
      /// <summary>
      /// Función observadora que devuelve en grados el valor de un Angulo expresado en radianes
      /// </summary>
      /// <param name="value">Valor de angulo en radianes</param>
      /// <returns></returns>
      public static double rad2deg (double value) { return value * (180 / Math.PI); }
      /// <summary>
      /// Función observadora que devuelve en radianes el valor de un Angulo expresado en grados
      /// </summary>
      /// <param name="value">Valor de angulo en grados</param>
      /// <returns></returns>
      public static double deg2rad (double value) { return value * (Math.PI / 180); }
      /// <summary>
      /// Función observadora que convierte los valores de Latitud o Longitud de la reprentación decimal a forma sexagesimal
      /// </summary>
      /// <param name="value">Valor a representar</param>
      /// <param name="bIsLatitude">Determina si es latitud o longitud</param>
      /// <returns></returns>
      public static string deg2dms (double value, bool bIsLatitude) {
         int iDegrees, iMinutes;
         double dSeconds, dMinutes;
         string sResult, sLongOrLat;
         if (bIsLatitude) {
             // The hemisphere letter carries the sign, so the numeric part is made positive.
             if(value < 0) { sLongOrLat = "S"; value *= -1; } else sLongOrLat = "N";
         }
         else {
             if(value < 0) { sLongOrLat = "W"; value *= -1; } else sLongOrLat = "E";
         }
         // Casts truncate the positive value. For example, 40.5125 gives 40°, then dMinutes 30.75,
         // then 30 min and 45.00 s, so the result is "40 30 45N".
         iDegrees = (int)value;
         dMinutes = (value - iDegrees) * 60;
         iMinutes = (int)dMinutes;
         // Rounding to two decimals can produce 60.00, for example from 59.996 s. The loops below
         // carry that into minutes and then into degrees so no field shows 60.
         dSeconds = Math.Round ((dMinutes - iMinutes) * 60, 2);
         while (dSeconds >= 60) {
            dSeconds = (int)(dSeconds - 60);
            ++iMinutes;
         }
         while (iMinutes >= 60) {
            iMinutes -= 60;
            ++iDegrees;
         }
         // Minutes are padded to two digits. Seconds are padded to two integer digits with at most
         // two decimals, so 5.5 shows as "05.5".
         sResult = iDegrees + " " + String.Format ("{0:00}", iMinutes) + " " + String.Format ("{0:00.##}", dSeconds);
         if (sResult[sResult.Length - 1] == '.') sResult = sResult.Substring (sResult.IndexOf ('.') - 1);
         return sResult + sLongOrLat;
      }
      #endregion
   }
}
