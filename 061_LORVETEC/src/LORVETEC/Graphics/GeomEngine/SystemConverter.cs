/*
 * Converts points between a unit square, the unit sphere and polar angles, moves coordinates
 * between spatial reference systems through a native helper library, and converts degree values to
 * and from degree-minute-second form. Reference systems travel as text in the form "EPSG:nnnnn |
 * description". AvailableSystems builds these strings, and the parsing methods read the code back
 * at fixed character offsets, so the two must keep the same layout. The TransformSRS overloads
 * change their arguments in place. They skip the native call when the two codes are equal or
 * either is 0. Every member is static and no state is kept between calls.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace LORVETEC.Graphics.GeomEngine
{
  using pReal = Double;
  using pInt  = Int32;
  using pChar = System.Char;
  using pChars = System.String;
  using pBool = Boolean;
  using pMath = System.Math;
  using COORD3 = tPoint3D;

  class SystemConverter
  {
    #region DLL INTEROPERABILITY

    [DllImport("TcMgrInteropHelper.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    static extern pInt PRJAvailableSystemCount();
    
    [DllImport ("TcMgrInteropHelper.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    static extern pInt PRJAvailableSystemInfo (pInt index, StringBuilder pDescription);

    [DllImport("TcMgrInteropHelper.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    static extern pInt PRJAvailableSystemCode(pChars sSystemNameID);  

    [DllImport("TcMgrInteropHelper.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    static extern pInt PRJTransformSystemType (pInt eSystemSRS);

    [DllImport ("TcMgrInteropHelper.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    static extern pInt PRJTransformCoord (pInt eInputSRS,pInt eOutputSRS,ref pReal px,ref pReal py,ref pReal pz);
    
    [DllImport ("TcMgrInteropHelper.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    static extern pInt PRJTransformArray (pInt eInputSRS,pInt eOutputSRS,pInt iNumCoords,ref pReal px,ref pReal py,ref pReal pz);

    [DllImport ("TcMgrInteropHelper.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.StdCall)]
    static extern pInt PRJTransformVrtxs (pInt eInputSRS, pInt eOutputSRS, pInt iNumVertices, IntPtr pVertices);

    #endregion

    public static COORD3 ToSphericSystem(pReal x, pReal y)
    {
      // x scales to a longitude of 0..2π. y is flipped so that y=1 gives phi=0 (z=1) and y=0 gives
      // phi=π (z=-1). For example, x=0.25 and y=0.5 give lam=π/2 and phi=π/2, so the point is
      // about (0,1,0).
      pReal pLam = ((System.Math.PI + System.Math.PI) * x);
      pReal pPhi = (System.Math.PI * (1.0 - y));

      return new COORD3(System.Math.Cos(pLam) * System.Math.Sin(pPhi),
                System.Math.Sin(pLam) * System.Math.Sin(pPhi),
                System.Math.Cos(pPhi));
    }

    public static COORD3 ToSphericSystem(COORD3 pt)
    {
      return ToSphericSystem(pt.x, pt.y);
    }

    public static COORD3 ToPlaneSystem(pReal x, pReal y, pReal z)
    {
      pReal pLam = tPoint3D.GetNormalizedAngle(System.Math.Atan2(y, x));
      // Math.Acos returns NaN when z is outside [-1,1], so the input should be a unit vector, such
      // as one produced by ToSphericSystem. This method maps it back to the square.
      pReal pPhi = System.Math.Acos(z);

      return new COORD3(pLam / (System.Math.PI + System.Math.PI),
                1.0 - pPhi / System.Math.PI,
                0.0);
    }

    public static COORD3 ToPlaneSystem(COORD3 normal)
    {
      return ToPlaneSystem(normal.x, normal.y, normal.z);
    }

    public static COORD3 ToPolarSystem(pReal x, pReal y, pReal z)
    {
      pReal pLam = tPoint3D.GetNormalizedAngle(System.Math.Atan2(y, x));
      pReal pPhi = System.Math.Acos(z);

      // Takes the same two angles as ToPlaneSystem but returns them in radians, without scaling
      // them into the unit square.
      return new COORD3(pLam, pPhi, 0.0);
    }

    public static COORD3 ToPolarSystem(COORD3 normal)
    {
      return ToPolarSystem(normal.x, normal.y, normal.z);
    }


    #region SOURCE/DESTINATION

    /// <summary>
    /// Fills a ComboBox with the SRSs of the SDK
    /// </summary>
    /// <param name="oListBox">The <see cref="ComboBox"/> to be fill</param>
    /// <param name="bFillUnknownSRS">Indicates whether to fill the EPSG:00000 | ???? SRS or not</param>
    public static void FillAvailableSystems(ComboBox oListBox,pBool bFillUnknownSRS)
    {
      FillAvailableSystems(oListBox, bFillUnknownSRS, -1);
    }

    /// <summary>
    /// Fills a ComboBox with the SRSs of the SDK
    /// </summary>
    /// <param name="oListBox">The <see cref="ComboBox"/> to be fill</param>
    /// <param name="bFillUnknownSRS">Indicates whether to fill the EPSG:00000 | ???? SRS or not</param>
    /// <param name="iSelectSRS">The SRS to be selected</param>
    public static void FillAvailableSystems(ComboBox oListBox, pBool bFillUnknownSRS, pInt iSelectSRS)
    {
      // The list is cleared first, so repeated calls replace the items instead of appending. If no
      // systems are returned, the combo stays empty and nothing is selected.
      oListBox.Items.Clear();

      String[] sSystems=AvailableSystems(bFillUnknownSRS);
      if ((sSystems!=null)&&(sSystems.GetLength(0)>0))
      {
        Int32 iSys;
        for (iSys=0;iSys<sSystems.GetLength(0);iSys++)
          oListBox.Items.Add(sSystems[iSys]);

        if (iSelectSRS!=-1)
        {
          for (iSys=0; iSys<sSystems.GetLength(0); iSys++)
            if (iSelectSRS==System.Convert.ToInt32(sSystems[iSys].Substring(5,5)))
            {
              oListBox.SelectedIndex=iSys;
              break;
            }
        }

        // Selects the first entry when iSelectSRS is -1 or matches no code.
        if (oListBox.SelectedIndex==-1) oListBox.SelectedIndex=0;
      }
    }

    public static pInt GetSystemCodeByNameID (pChars sSystemNameID)
    {
      return PRJAvailableSystemCode (sSystemNameID);
    }
    
    public static pInt GetSystemCode(pChars sSystemName)
    {
      // Accepts either a full entry or a bare number. The prefix is matched case-insensitively,
      // and only the five characters after it are kept. For example, "epsg:04326 | X" becomes
      // "04326 | X" and then "04326". A string of five characters or fewer is passed on unchanged.
      if ((sSystemName.Length>5)&&(String.Compare(sSystemName.Substring(0,5),"EPSG:",true)==0))
      {
        sSystemName=sSystemName.Substring(5);
        if (sSystemName.Length>5) sSystemName=sSystemName.Substring(0,5);
      }

      return System.ClassHelper.ToInt32 (sSystemName);
    }
    
    public static void GetSystemData(pChars sSystemName,out pInt eSystemCode,out pChars sDescription)
    {
      // Relies on the layout: prefix at 0–4, code at 5–9, " | " at 10–12, and the description from
      // 13 on. A shorter string throws ArgumentOutOfRangeException.
      sDescription=sSystemName.Substring(13);
      eSystemCode=System.Convert.ToInt32(sSystemName.Substring(5,5));
    }
    
    public static void GetSystemData(pChars sSystemName,out pInt eSystemCode)
    {
      pChars sDescription; GetSystemData(sSystemName,out eSystemCode,out sDescription);
    }
    
    public static pInt GetSystemSelected (ComboBox oListBox)
    {
      pChars sSystem=oListBox.Text;
      // An empty combo text returns 0, the code used for the unknown system.
      return ((sSystem.Length>0)?System.Convert.ToInt32(sSystem.Substring(5,5)):0);
    }
    
    public static pChars GetSystemText(pInt eSystemCode,pChars[] pSystemSRSs)
    {
      // Linear scan in which the first matching entry wins. String.Empty is returned when no entry
      // matches.
      foreach(pChars sCurrentSRS in pSystemSRSs)
        if (eSystemCode==System.Convert.ToInt32(sCurrentSRS.Substring(5,5))) return sCurrentSRS;

      return String.Empty;
    }
    
    public static pChars GetSystemText(pInt eSystemCode)
    {
      // Passes true so that code 0 resolves to the "????" entry.
      return GetSystemText(eSystemCode,AvailableSystems(true));
    }

    public static Hashtable AvailableSystemsAsHashtable(pBool bFillUnknownSRS)
    {
      Hashtable pSRSList=new Hashtable();

      // A single 255-character buffer is handed to the native call to fill, and it is reused for
      // every index.
      StringBuilder pDescription=new StringBuilder(255);
      pInt iCodEPSG;

      // Keys are the integer codes. When the flag is set, key 0 is reserved first, so any native
      // entry with code 0 is skipped. For duplicate codes only the first description is kept.
      // Unlike AvailableSystems, this method does not drop codes of 0 or below.
      if (bFillUnknownSRS) pSRSList.Add(0,"????");

      for (pInt iSys=0, iCount=PRJAvailableSystemCount(); iSys<iCount; iSys++)
      {
        iCodEPSG=PRJAvailableSystemInfo (iSys,pDescription);
        if (!pSRSList.ContainsKey(iCodEPSG)) pSRSList.Add(iCodEPSG,pDescription.ToString());
      }

      return pSRSList;
    }

    public static String[] AvailableSystems(pBool bFillUnknownSRS)
    {
      ArrayList pSRSs=new ArrayList();

      StringBuilder pDescription=new StringBuilder(255);
      pInt iCodEPSG;
      System.String sEPSGText;

      if (bFillUnknownSRS) pSRSs.Add("EPSG:00000 | ????");

      for (pInt iSys=0, iCount=PRJAvailableSystemCount(); iSys<iCount; iSys++)
      {
        iCodEPSG=PRJAvailableSystemInfo(iSys,pDescription);
        // {0:00000} zero-pads the code to five digits (4326 becomes "04326"), which keeps the
        // fixed Substring offsets valid.
        sEPSGText=System.String.Format("EPSG:{0:00000} | {1}",iCodEPSG,pDescription.ToString());

        // Only positive codes are listed, so the unknown entry appears only through the flag.
        if (iCodEPSG>0) pSRSs.Add(sEPSGText);
      }

      return ((String[])pSRSs.ToArray(typeof (String)));
    }

    #endregion

    #region TRANSFORM

    public static void TransformSRS (pInt eInputSRS,pInt eOutputSRS,ref pReal x,ref pReal y,ref pReal z) 
    {
      // Equal or unknown (0) systems leave the values untouched. The native return value is not
      // checked.
      if ((eInputSRS==eOutputSRS)||(eInputSRS==0)||(eOutputSRS==0)) return;
      PRJTransformCoord(eInputSRS,eOutputSRS,ref x,ref y,ref z);
    }

    public static void TransformSRS (pInt eInputSRS,pInt eOutputSRS,ref pReal x,ref pReal y) 
    {
      // z is a throwaway value for the native call, so 2D callers get back only x and y.
      pReal z=0.0;
      if ((eInputSRS==eOutputSRS)||(eInputSRS==0)||(eOutputSRS==0)) return;
      PRJTransformCoord(eInputSRS,eOutputSRS,ref x,ref y,ref z);
    }

    public static void TransformSRS (pInt eInputSRS,pInt eOutputSRS,ref COORD3 pt)
    {
      if ((eInputSRS==eOutputSRS)||(eInputSRS==0)||(eOutputSRS==0)) return;
      PRJTransformCoord(eInputSRS,eOutputSRS,ref pt.x,ref pt.y,ref pt.z);
    }

    public static void TransformSRS(pInt eInputSRS,pInt eOutputSRS,COORD3[] pts)
    {
      if ((eInputSRS==eOutputSRS)||(eInputSRS==0)||(eOutputSRS==0)||(pts==null)) return;

      // Pinning stops the garbage collector from moving the array while the native code writes
      // through the pointer to element 0. The handle is released right after the call.
      GCHandle PinnedPoints=GCHandle.Alloc(pts, GCHandleType.Pinned);
      IntPtr pPoints=System.Runtime.InteropServices.Marshal.UnsafeAddrOfPinnedArrayElement((Array)PinnedPoints.Target, 0);
      PRJTransformVrtxs(eInputSRS, eOutputSRS, pts.GetLength(0), pPoints);
      PinnedPoints.Free();
    }

    public static void TransformSRS(pInt eInputSRS, pInt eOutputSRS, cExtent oExtent)
    {
      if ((eInputSRS==eOutputSRS)||(eInputSRS==0)||(eOutputSRS==0)) return;

      // The low and high corners are transformed independently, and the box is not rebuilt from
      // its other corners.
      PRJTransformCoord(eInputSRS,eOutputSRS,ref oExtent.xLow,ref oExtent.yLow, ref oExtent.zLow);
      PRJTransformCoord(eInputSRS,eOutputSRS,ref oExtent.xHigh,ref oExtent.yHigh, ref oExtent.zHigh);
    }

    public static void TransformSRS(int eInputSRS,int eOutputSRS,cElement oElement) 
    {
      // Has no guard of its own; each delegated overload checks the codes. Only the first centroid
      // element is converted.
      if (oElement.pExtent !=null ) TransformSRS(eInputSRS,eOutputSRS,oElement.pExtent);
      if (oElement.pCentroid!=null) TransformSRS(eInputSRS,eOutputSRS,ref oElement.pCentroid[0]);
      if (oElement.Geometry.pPoints !=null) TransformSRS(eInputSRS,eOutputSRS,oElement.Geometry.pPoints);
    }

    public static pInt GetTransformSystemType (pInt eSystemSRS)
    {
      return PRJTransformSystemType(eSystemSRS);
    }
    #endregion


    #region SEX<->DEC

    public static pReal sex2dec (pInt degrees,pInt minutes,pInt seconds)
    {
      // The sign comes only from degrees, and minutes and seconds are added to its magnitude. For
      // example, (-3,30,0) gives -3.5. Because degrees of 0 carries no sign, angles between -1 and
      // 0 always come out positive.
      pReal iPos=pMath.Abs(degrees)+minutes/60.0+seconds/3600.0;

      return ((degrees<0)?-iPos:iPos);
    }

    public static void dec2sex(pReal angle,out pInt degrees,out pInt minutes,out pReal seconds)
    {
      pInt decimals;
      pReal tmp,aux1,aux2;

      // Fix truncates toward zero, and the fractions are taken from absolute values. For 12.755
      // this gives degrees 12, minutes 45 and seconds of about 18. For -0.5 it gives degrees 0 and
      // minutes 30, which the sign rule below turns into -30.
      tmp=Fix(angle);
      aux1=(pMath.Abs(angle)-pMath.Abs(tmp))*60;
      decimals=Fix(aux1);
      aux2=(aux1-Fix(aux1))*60;

      degrees=System.Convert.ToInt32(tmp);
      minutes=decimals;
      seconds=aux2;
      // Below one degree the sign moves to the first non-zero field after degrees.
      if((angle<0)&&(degrees==0))
      {
        if(minutes!=0) minutes=-minutes;
        else seconds=-seconds;
      }
    }
    
    public static pInt Fix(pReal number)
    {
      // Truncates toward zero: 2.7 gives 2, -2.7 gives -2, and 0 goes through Ceiling to give 0.
      return ((Math.Sign(number)>0)?(pInt)Math.Floor(number):(pInt)Math.Ceiling(number));
    }

    public static pReal rad2deg(pReal value)
    {
      return (value*(180.0/Math.PI));
    }

    public static pReal deg2rad(pReal value)
    {
      return (value*(Math.PI/180.0));
    }

    /// <summary>
    /// Conversion from Decimal degree to Degree, minute, seconds
    /// </summary>
    /// <param name="value">Decimal value to convert</param>
    /// <param name="bIsLatitude">if set to <c>true</c> [is latitude].</param>
    /// <returns>Returns a string of the Decimal degree in DMS</returns>
    public static pChars deg2dms(pReal value,pBool bIsLatitude)
    {
      pInt deg, min;
      pReal sec;
      pChars orientation;

      // The hemisphere letter is chosen from the sign, and the value is made positive so the
      // arithmetic below works on its magnitude.
      if (bIsLatitude)
      {
        if (value < 0)
        {
          orientation = "S";
          value = -value;
        }
        else orientation = "N";
      }
      else
      {
        if (value < 0)
        {
          orientation = "W";
          value = -value;
        }
        else orientation = "E";
      }

      deg = (int)value;
      double aux = (value - deg) * 60.0;
      min = (int)aux;
      // Rounding to two decimals can produce 60.00. For 10.9999999, aux is 59.999994 and min is
      // 59, so sec rounds to 60.00. The loops then carry this to min 60 with sec 0, and then to
      // deg 11 with min 0.
      sec = System.Math.Round(((aux - min) * 60.0), 2);

      while (sec >= 60.0)
      {
        min++;
        // The carry truncates any fractional seconds left after subtracting 60.
        sec = (int)(sec - 60.0);
      }

      while (min >= 60)
      {
        deg++;
        min -= 60;
      }
      // Degrees are unpadded and minutes are two digits. "00.##" gives seconds at least two
      // integer digits and up to two decimals, so the example above becomes "11 00 00".
      pChars sceaux = deg + " " + String.Format("{0:00}", min) + " " + String.Format("{0:00.##}", sec);

      if (sceaux[sceaux.Length - 1] == '.')
        sceaux = sceaux.Substring(sceaux.IndexOf('.') - 1);
      // The orientation letter is appended with no separator, giving for example "11 00 00N".
      return sceaux+orientation;
    }
    #endregion SEX<->DEC
  }
}
