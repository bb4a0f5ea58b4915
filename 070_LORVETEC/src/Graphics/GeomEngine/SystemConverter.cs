using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections;

namespace LORVETEC.Graphics.GeomEngine {

  internal class SystemConverter {

    [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi)]
    private static extern int PRJAvailableSystemCount();

    [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi)]
    private static extern int PRJAvailableSystemInfo(int index, StringBuilder pDescription);

    [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi)]
    private static extern int PRJAvailableSystemCode(string sSystemNameID);

    [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi)]
    private static extern int PRJTransformSystemType(int eSystemSRS);

    [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi)]
    private static extern int PRJTransformCoord(int eInputSRS, int eOutputSRS,
      ref double px, ref double py, ref double pz);

    [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi)]
    private static extern int PRJTransformArray(int eInputSRS, int eOutputSRS,
      int iNumCoords, ref double px, ref double py, ref double pz);

	  [DllImport("TcMgrInteropHelper.dll", CharSet = CharSet.Ansi)]
	  private static extern int PRJTransformVrtxs(int eInputSRS, int eOutputSRS,
      int iNumVertices, IntPtr pVertices);

    public static tPoint3D ToSphericSystem(double x, double y)
    {
      // Plane x and y in 0..1 map to a unit sphere: x gives longitude 0..2π, y = 1 is the pole
      // where z = 1.
      double dFi = 2 * Math.PI * x, dLa = Math.PI * (1 - y);
      return new tPoint3D(Math.Cos(dFi) * Math.Sin(dLa), 
        Math.Sin(dFi) * Math.Sin(dLa), Math.Cos(dLa));
    }

    public static tPoint3D ToSphericSystem(tPoint3D pt)
    {
      double dFi = 2 * Math.PI * pt.x, dLa = Math.PI * (1 - pt.y);
      return new tPoint3D(Math.Cos(dFi) * Math.Sin(dLa), 
        Math.Sin(dFi) * Math.Sin(dLa), Math.Cos(dLa));
    }

    public static tPoint3D ToPlaneSystem(double x, double y, double z)
    {
      // Inverse of ToSphericSystem; the input must be a unit vector or Acos gets a value outside
      // -1..1.
      double dFi = tPoint3D.GetNormalizedAngle(Math.Atan2(y, x)),
        dLa = Math.Acos(z);
      return new tPoint3D(dFi / (2 * Math.PI), 1 - dLa / Math.PI, 0);
    }

    public static tPoint3D ToPlaneSystem(tPoint3D normal)
    {
      double dFi = tPoint3D.GetNormalizedAngle(Math.Atan2(normal.y, normal.x)),
        dLa = Math.Acos(normal.z);
      return new tPoint3D(dFi / (2 * Math.PI), 1 - dLa / Math.PI, 0);
    }

    public static tPoint3D ToPolarSystem(double x, double y, double z)
    {
      double dFi = tPoint3D.GetNormalizedAngle(Math.Atan2(y, x)),
        dLa = Math.Acos(z);
      return new tPoint3D(dFi, dLa, 0);
    }

    public static tPoint3D ToPolarSystem(tPoint3D normal)
    {
      double dFi = tPoint3D.GetNormalizedAngle(Math.Atan2(normal.y, normal.x)),
        dLa = Math.Acos(normal.z);
      return new tPoint3D(dFi, dLa, 0);
    }

    //Primero se llama a esta para llenar una ListBox con la que creas al crear el programa
    public static void FillAvailableSystems(ComboBox oListBox, bool bFillUnknownSRS, int iSelectSRS)
    {
      //Minimalista
      oListBox.Items.Clear();
      string[] pSystemSRSs = AvailableSystems(bFillUnknownSRS);
      if (pSystemSRSs != null && pSystemSRSs.GetLength(0) > 0) {
        int i, l;
        l = pSystemSRSs.GetLength(0);
        for (i = 0; i < l; i++) {
          oListBox.Items.Add(pSystemSRSs[i]);
        }
        // Names are "EPSG:nnnnn | text", so characters 5 to 9 hold the five-digit code.
        if (iSelectSRS != -1) {
          for (i = 0; i < l; i++) {
            //Comprobacion sin tener que recrear un SplitOnDelimiter
            if (iSelectSRS == Convert.ToInt32(pSystemSRSs[i].Substring(5, 5))) {
              //Si hay una anterior seleccionada y está dentro de la lista
              oListBox.SelectedIndex = i;
              break;
            }
          }
        }
        // With no match, or no code asked for, the first item is selected.
        if (oListBox.SelectedIndex == -1) {
          oListBox.SelectedIndex = 0;
        }
      }
    }

    public static void FillAvailableSystems(ComboBox oListBox, bool bFillUnknownSRS)
    { 
      FillAvailableSystems(oListBox, bFillUnknownSRS, -1);
    }

    //Para copiar valor de un combobox a otro. Se da uno de los "nombres" creados con FillAvailableSystems
    public static int GetSystemCodeByNameID(string sSystemNameID) { 
      return SystemConverter.PRJAvailableSystemCode(sSystemNameID);
    }

    //Este se da uno de los que viene directamente de SystemCode
    public static int GetSystemCode(string sSystemName)
    {
      //Si tiene una adelante (Mgr)
      if (sSystemName.Length > 5 && // 'EPSG:xxxxx | '
          string.Compare(sSystemName.Substring(0, 5), "EPSG:", true) == 0) {
        sSystemName = sSystemName.Substring(5);
        if (sSystemName.Length > 5)
          sSystemName = sSystemName.Substring(0, 5);
      }
      // - SI el nombre demuestra un codigo lo toma, si no, no. 
      // Es complicado pasar del nombre de SIS a ORG ó ID
      return Convert.ToInt32(sSystemName);
    }

    //Si por cualquier casualidad no te acuerdas del system *code: 
    //Pasas los que te devuvele SystemInfo con su nombre y te devuelve el cod
    public static void GetSystemData(string sSystemName, out int eSystemCode, out string sDescription)
    { 
      //Se le suma a EPSG: 00000 |
      sDescription = sSystemName.Substring(13);
      eSystemCode = Convert.ToInt32(sSystemName.Substring(5, 5));
    }
    public static void GetSystemData(string sSystemName, out int eSystemCode)
    { 
      string sDescription;
      SystemConverter.GetSystemData(sSystemName, out eSystemCode, out sDescription);
    }

    //De un combobox ya puesto verdioso en algoritmo, devuelve el que tenga que devolver
    //lo cual aparece en el sIS que se dejó en la funciuon de arriba, para poderlo devolver
    public static int GetSystemSelected(ComboBox oListBox)
    {
      string sTmp = oListBox.Text;
      // An empty box gives 0, the same code as the "????" entry.
      if (sTmp.Length <= 0) 
        return 00;
      return Convert.ToInt32(sTmp.Substring(5, 5));
    }

    //De un system code coge su texto (de hashtable)
    public static string GetSystemText(int eSystemCode, string[] pSystemSRSs)
    {
      //Si no es valido, vale.
      foreach (string sSrs in pSystemSRSs) {
        if (eSystemCode == Convert.ToInt32(sSrs.Substring(5, 5))) {
          return sSrs;
        }
      }
      // An empty string is returned when no entry has the code.
      return string.Empty;
    }
    //Idem
    public static string GetSystemText(int eSystemCode)
    { 
      //Minimalista
      return GetSystemText(eSystemCode, SystemConverter.AvailableSystems(true));
    }

    //Calcula los sistemas disponibles para mostrar con cualquier programa,
    //el array pSystemSRSs indica los posibles nombres de otros CS, si no se le pasa nada,
    //saldran los que viene directempte. NO USAR DIRECTAMENTE!! Para evitar que vaya lento
    public static Hashtable AvailableSystemsAsHashtable(bool bFillUnknownSRS)
    {
      //No tan minimalista, la aprovecha algo
      Hashtable oSystems = new Hashtable();
      StringBuilder oDescription = new StringBuilder(255);
      int i, iLen, index;
      if (bFillUnknownSRS) {
        // Code 0 stands for the unknown system and comes first.
        oSystems.Add(0, "????");
      }
      iLen = SystemConverter.PRJAvailableSystemCount();
      for (i = 0; i < iLen; i++) {
        index = PRJAvailableSystemInfo(i, oDescription);
        // The native helper may give the same code twice; only the first description is kept.
        if (!oSystems.ContainsKey(index)) 
          oSystems.Add(index, oDescription.ToString());
      }
      return oSystems;
    }
    //Minimalsita para computar. NO USAR DIRECTAMENTE!!
    public static string[] AvailableSystems(bool bFillUnknownSRS)
    {
      ArrayList oSRSs = new ArrayList();
      StringBuilder oDescription = new StringBuilder(255);
      int i, iLen, eCode;
      if (bFillUnknownSRS) {
        oSRSs.Add("EPSG:00000 | ????");
      }
      iLen = SystemConverter.PRJAvailableSystemCount();
      for (i = 0; i < iLen; i++) {
        eCode = SystemConverter.PRJAvailableSystemInfo(i, oDescription);
        //Para que no se reped´jan los de EPSG y tmp, meramente por curiosidad
        if (eCode > 0) {
          // D5 zero-pads the code so it always sits at characters 5 to 9, which the parsers above
          // rely on.
          oSRSs.Add(string.Format("EPSG:{0:D5} | {1}", eCode, oDescription.ToString()));
        }
      }
	  string[] files = new string[oSRSs.Count];
      System.Array.Copy(oSRSs.ToArray(), files, oSRSs.Count);
      return files;
    }

    public static void TransformSRS(int eInputSRS, int eOutputSRS, ref double x, 
      ref double y, ref double z) {
      //Lo comun en 3d: 0 el problema es que puede que estemos queriendo transformar a lineal 0 o ese CS nuestroy luego a nuloquenotranforma
      if (eInputSRS != eOutputSRS && eInputSRS != 0 && eOutputSRS != 0) {
        PRJTransformCoord(eInputSRS, eOutputSRS, ref x, ref y, ref z);
      }
    }

    public static void TransformSRS(int eInputSRS, int eOutputSRS, ref double x, ref double y) {
      //idem en 2d: pasa por 0, 0 que puede en realidad no ser nulo
      double z=0; 
      if (eInputSRS != eOutputSRS && eInputSRS != 0 && eOutputSRS != 0) {
        SystemConverter.PRJTransformCoord(eInputSRS, eOutputSRS, ref x, ref y, ref z);
      }
    }

    public static void TransformSRS(int eInputSRS, int eOutputSRS, ref tPoint3D pt) {
      if (eInputSRS != eOutputSRS && eInputSRS != 0 && eOutputSRS != 0) {
        SystemConverter.PRJTransformCoord(eInputSRS, eOutputSRS, ref pt.x, ref pt.y, ref pt.z);
      }
    }

    public static void TransformSRS(int eInputSRS, int eOutputSRS, tPoint3D[] pts) {
      if (eInputSRS != eOutputSRS && eInputSRS != 0 && eOutputSRS != 0 &&
                                                                pts != null) {
        //Bon rollo
        GCHandle gcVertx = GCHandle.Alloc(pts, GCHandleType.Pinned);
        IntPtr pVertx = Marshal.UnsafeAddrOfPinnedArrayElement((Array)gcVertx.Target, 0);
		SystemConverter.PRJTransformVrtxs(eInputSRS, eOutputSRS, pts.GetLength(0),
          pVertx);
        gcVertx.Free();
      }
    }

    public static void TransformSRS(int eInputSRS, int eOutputSRS, cExtent oExtent) {
      //No esta comprobado que dexitente, no tiene sentido conusltar bboxes dentro del mismo
      if (eInputSRS != eOutputSRS && eInputSRS != 0 && eOutputSRS != 0) {
        // Only the two corners are converted, so the box is not grown to hold the whole converted
        // area.
        PRJTransformCoord(eInputSRS, eOutputSRS, ref oExtent.xLow, ref oExtent.yLow, ref oExtent.zLow);
        PRJTransformCoord(eInputSRS, eOutputSRS, ref oExtent.xHigh, ref oExtent.yHigh, ref oExtent.zHigh);
      }
    }

    public static void TransformSRS(int eInputSRS, int eOutputSRS, cElement oElement) {

      //Estudiar si esto es correcto, incluso un vector *unit en  3D necesita comprobarse en 3D
      //No porque puede dar la vuelta.
      //Hago esto para los simbolos
      if (oElement.pExtent != null) {
        TransformSRS(eInputSRS, eOutputSRS, oElement.pExtent);
      }

      //Si es un vector *unit es que esto no puede dar la vuelta, asi se comprueba de paso
      //que esto solo puede ser vector '*unit' por cojones.
      //Solo miramos 1 punto no importa nada
      if (oElement.pCentroid != null) {
        // Only the first centroid point is converted.
        TransformSRS(eInputSRS, eOutputSRS, ref oElement.pCentroid[0]);
      }

      //Hago esto para la geometria con TCEngine (3D dios)
      if (oElement.Geometry.pPoints != null) {
        TransformSRS(eInputSRS, eOutputSRS, oElement.Geometry.pPoints);
      }

      //No tiene sentido actualizar la "rotación" del símbolo
    }


    public static int GetTransformSystemType(int eSystemSRS)
    {
      return PRJTransformSystemType(eSystemSRS);
    }

    //Converts an angle from Sexagesimal Units (DD*MM'SSsq.)
    //to Decimal Units (DD.dddd)
    //Sign criterion: North & East positive
    public static double sex2dec(int degrees, int minutes, int seconds)
    {
      // The sign comes only from degrees: (-3, 30, 0) gives -3.5; minutes and seconds are taken as
      // positive.
      double angle = (Math.Abs(degrees) + (minutes / 60.0) + (seconds / 3600.0));
      return (degrees >= 0) ? (angle) : (-angle);
    }

    //Function equivalent to Matlab's one
    //Converts an angle from Decimal Units (DD.dddd)
    //to Sexagesimal Units (DD*MM'SSsq.)
    //Sign criterion: North & East positive
    public static void dec2sex(double angle, out int degrees, out int minutes, out double seconds)
    { 
      // Degrees carry the sign and minutes and seconds are positive: -3.5 gives -3, 30, 0.
      double parteentera = Fix(angle);
      double minutes_auxd = ((Math.Abs(angle) - Math.Abs(parteentera)) * 60);
      double seconds_div = ((minutes_auxd - Fix(minutes_auxd)) * 60);
      degrees = Convert.ToInt32(parteentera);
      minutes = Fix(minutes_auxd);
      seconds = seconds_div;
      // Below one degree the sign moves to the first non-zero field after degrees.
      if (angle < 0 && degrees == 0)
      {
        if (minutes != 0) minutes = -minutes;
        else seconds = -seconds;
      }
    }
    //Function equivalent to Matlab's one
    //Fix takes the truncate (round towards zero) of each element.
    //Ex:
    //  Fix(1.4)= 1
    //  Fix(2.8)= 2
    //  Fix(-2.8) = -2
    public static int Fix(double number)
    {
      // Truncates toward zero, so -2.8 gives -2.
      if (Math.Sign(number) <= 0)
        return (int) Math.Ceiling(number);
      else
        return (int) Math.Floor(number);
    }
    
    //Changes from Radians to Decimal Degrees Units
    public static double rad2deg(double value) { 
      return value/Math.PI*180;
    }
    //Changes from Decimal Degrees Units to Radians
    public static double deg2rad(double value) { 
      return value*Math.PI/180;
    }

    //Cambios para mostrar en pantalla
    public static string deg2dms(double value, bool bIsLatitude)
    {
      int positivo_ent = 0, dd = 0, mm = 0;
      double ss = 0, num_aux;
      string record, emisferio;
      // The sign becomes a hemisphere letter and the value is made positive.
      if (bIsLatitude) {
        if (value < 0) {
          emisferio = "S";
          value = -value;
        } else
          emisferio = "N";
      } else {
        if (value < 0) {
          emisferio = "W";
          value = -value;
        } else
          emisferio = "E";
      }
      positivo_ent = (int) value;
      //Sacar minutos y pasarlos a entero
      num_aux = (double) ((value - positivo_ent) * 60);
      mm = (int) num_aux;
      //Sacar segundos
      num_aux = (double) ((num_aux - mm) * 60);
      // Rounding seconds to two places can give 60; the loops carry it into minutes and then
      // degrees, so 59.999996 seconds becomes one more minute with 0 seconds.
      ss = Math.Round(num_aux, 2);
      while (ss >= 60) {
        ss = (int) (ss - 60);
        mm++;
      }
      while (mm >= 60) {
        positivo_ent++;
        mm -= 60;
      }
      // Example: 40.5 as a latitude gives "40 30 00N".
      record = 
        positivo_ent.ToString() + " " + 
        mm.ToString("00") + " " + 
        ss.ToString("00.##");
      //Si hay un punto al final quitarlo
      if (record[record.Length - 1] == '.')
        record = record.Substring(record.IndexOf('.') - 1);
      return record + emisferio;
    }

  }
}
