/*
 * Gathers raster libraries into one universe. Each AddLibrary call loads a cLibrary and checks
 * that its pixel size and scale count match the first library's, unless the library has an image
 * provider. It then gives the library its list index as gid and widens the universe's overall and
 * valid bounding boxes to include it. FixPetitionData moves a request's y range by whole millions
 * so that it lands near the universe's own y.
 */
using System;
using System.Collections;

namespace LORVETEC.Services.RasterServer {

  internal class cUniverse : IDisposable {
    protected string m_sNombre;
    protected double m_dPixelSize;
    protected int m_iEscalas;
    public double xLow, yLow, xHigh, yHigh;
    public double zLow, zHigh;
    internal double xValidLow, yValidLow, xValidHigh, yValidHigh;
    internal ArrayList m_oLibrerias;
    internal ArrayList m_oLibreriasSync;

    /// <summary>
    /// Low bounds start at Double.MaxValue and high bounds at Double.MinValue, so the first
    /// library's min/max comparisons replace them. Until a library is added, each low value is
    /// greater than its high value.
    /// </summary>
    public cUniverse(string sUniverseName) {
      xLow = yLow = Double.MaxValue;
      xHigh = yHigh = Double.MinValue;
      zLow = zHigh = 0;
      m_dPixelSize = 0;
      m_iEscalas = 0;
      m_sNombre = sUniverseName;
      xValidLow = yValidLow = Double.MaxValue;
      xValidHigh = yValidHigh = Double.MinValue;
      m_oLibrerias = new ArrayList();
      m_oLibreriasSync = null;
    }

    /// <summary>
    /// The bounds, pixel size, scale count and name are copied, but the library list starts empty
    /// with no synchronized wrapper. Libraries added later must still match the copied pixel size
    /// and scale count.
    /// </summary>
    public cUniverse(cUniverse oSrcUniverse) {
      xLow = oSrcUniverse.xLow;
      yLow = oSrcUniverse.yLow;
      xHigh = oSrcUniverse.xHigh; 
      yHigh = oSrcUniverse.yHigh;
      zLow = oSrcUniverse.zLow;
      zHigh = oSrcUniverse.zHigh;
      m_dPixelSize = oSrcUniverse.m_dPixelSize;
      m_iEscalas = oSrcUniverse.m_iEscalas;
      m_sNombre = oSrcUniverse.m_sNombre; 
      xValidLow = oSrcUniverse.xValidLow;
      yValidLow = oSrcUniverse.yValidLow;
      xValidHigh = oSrcUniverse.xValidHigh;
      yValidHigh = oSrcUniverse.yValidHigh;
      m_oLibrerias = new ArrayList(); //No cloning!
      m_oLibreriasSync = null;
    }

    ~cUniverse() {
      Dispose();
    }

    /// <summary>
    /// Only drops the references to both lists. The finalizer calls this as well.
    /// </summary>
    public virtual void Dispose() {
      m_oLibrerias = null;
      m_oLibreriasSync = null;
    }

    public string Name { get { return m_sNombre; } }
    public double PixelSize { get { return m_dPixelSize; } }
    public int NumScales { get { return m_iEscalas; } }

    /// <summary>
    /// ArrayList.Synchronized wraps m_oLibrerias itself, so libraries added through AddLibrary
    /// afterwards are visible through the wrapper.
    /// </summary>
    internal void CreateLibrariesSync() {
      m_oLibreriasSync = ArrayList.Synchronized(m_oLibrerias); //No dispose for pre-synchornizers objs!
    }

    internal cLibrary AddLibrary(string sLibFileName) {
      cLibrary oLibMNT; 
      String sTmp;
      String sFin;

      // Any failure in constructing the library is rethrown as a RasterException naming the file.
      // For a RasterException, the inner exception's message is appended.
      try {
        oLibMNT = new cLibrary(sLibFileName);
      } catch (RasterException oEx) {
        sTmp = "Error al crear librería " + sLibFileName + ".\n" + oEx.Message;
        if (oEx.InnerException != null) {
          sTmp += "\n";
          sTmp += oEx.InnerException.Message;
        }
        throw new RasterException(sTmp);
      } catch (Exception oEx) {
        sTmp = "Excepción al crear librería " + sLibFileName + ".\n" + oEx.Message;
        throw new RasterException(sTmp);
      }
      // Zero means no pixel size has been set yet. A library whose own pixel size is 0 leaves it
      // unset, and the next library sets it.
      if (m_dPixelSize == 0) {              //Si es primera
        m_dPixelSize = oLibMNT.PixelSize;
      } else {
        if (m_dPixelSize != oLibMNT.PixelSize &&
                      !oLibMNT.HasLibraryImageProvider) {
          sFin = "Error al añadir la librería " + sLibFileName + ".\n";
          sFin += "El tamaño de píxel de la librería (" + oLibMNT.PixelSize.ToString();
          sFin += ") no coincide con el del universo (" + m_dPixelSize.ToString();
          sFin += ").";
          throw new RasterException(sFin);
        }
      }
      if (m_iEscalas == 0) {                //Si es primera
        m_iEscalas = oLibMNT.NumScales;
      } else {
        if (m_iEscalas != oLibMNT.NumScales &&
                      !oLibMNT.HasLibraryImageProvider) {
          sFin = "Error al añadir la librería " + sLibFileName + ".\n";
          sFin += "El número de escalas de la librería (" + oLibMNT.NumScales.ToString();
          sFin += ") no coincide con el del universo (" + m_iEscalas.ToString();
          sFin += ").";
          throw new RasterException(sFin);
        }
      }
      // gid equals the library's position in m_oLibrerias, taken just before it is added.
      oLibMNT.gid = m_oLibrerias.Count;
      m_oLibrerias.Add(oLibMNT);
      // A library whose valid area has zero width or height does not widen the valid box, but it
      // still widens the overall box below.
      if (oLibMNT.xValidHigh - oLibMNT.xValidLow !=0 &&
                                  oLibMNT.yValidHigh - oLibMNT.yValidLow != 0) {
        if (oLibMNT.xValidLow < xValidLow) 
          xValidLow = oLibMNT.xValidLow;
        if (oLibMNT.yValidLow < yValidLow) 
          yValidLow = oLibMNT.yValidLow;
        if (oLibMNT.xValidHigh > xValidHigh) 
          xValidHigh = oLibMNT.xValidHigh;
        if (oLibMNT.yValidHigh > yValidHigh) 
          yValidHigh = oLibMNT.yValidHigh;
      }
      if (oLibMNT.xLow < xLow) 
        xLow = oLibMNT.xLow;
      if (oLibMNT.yLow < yLow) 
        yLow = oLibMNT.yLow;
      if (oLibMNT.xHigh > xHigh) 
        xHigh = oLibMNT.xHigh;
      if (oLibMNT.yHigh > yHigh) 
        yHigh = oLibMNT.yHigh;

      return oLibMNT;
    }

    /// <summary>
    /// Example: universe yLow 4,300,000 floors to 4,000,000 and request ylow 300,000 floors to 0.
    /// The difference of 4,000,000 gives dOffset 4,000,000, which is added to ylow and yhigh. A gap
    /// under 2,000,000 in either direction gives 0, and a gap over 4,000,000 still uses 4,000,000.
    /// The x values are never changed, and the offset is returned.
    /// </summary>
    internal double FixPetitionData(ref double xlow, ref double ylow, 
                                                    ref double xhigh, ref double yhigh) {
      //Note this is going to be a very hard check to perfect
      double dOffset = 0;
      double yLowUni1000k, yLowPeticion1000k;

      //Needed for CNIG case (only fix with this univers for this datasource)
      yLowUni1000k = Math.Floor(yLow/1000000) * 1000000;
      yLowPeticion1000k = Math.Floor(ylow/1000000) * 1000000;
      //Fix for next indexes in the 4 common cases
      if (yLowUni1000k - yLowPeticion1000k >= 4000000) {
        dOffset = 4000000; 
      } else if (yLowUni1000k - yLowPeticion1000k >= 3000000) {
        dOffset = 3000000; 
      } else if (yLowUni1000k - yLowPeticion1000k >= 2000000) {
        dOffset = 2000000;
      } else if (yLowPeticion1000k - yLowUni1000k >= 4000000) {
        dOffset = -4000000; 
      } else if (yLowPeticion1000k - yLowUni1000k >= 3000000) {
        dOffset = -3000000; 
      } else if (yLowPeticion1000k - yLowUni1000k >= 2000000) {
        dOffset = -2000000;
      }
      if (dOffset != 0) {
        ylow = ylow + dOffset; yhigh = yhigh + dOffset;
      }
      return dOffset;
    }


    /// <summary>
    /// The 100-unit box only gives the four-value overload a y range to shift. Only y is written
    /// back to the caller.
    /// </summary>
    internal double FixPetitionData(ref double x, ref double y) {
      double dx = x + 100, dy = y + 100; //Dot over dataset to safely double the pixels
      return FixPetitionData(ref x, ref y, ref dx, ref dy);
    }

  }

}
