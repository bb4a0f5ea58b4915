/*
 * A cleaner module that reorients each element's ring winding via FixCounterClockwiseRings. It
 * uses cPartsSenseFixerEditor as its editor.
 */
using System;
using System.Drawing;

using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
  class cPartsSenseFixer : cGpcCleaner.IGpcCleanerModule
  {
    public cPartsSenseFixer() : base() {}

    public override string TypeName
    {
      get {return "Corrector de Islas";}
    }
    public override Type EditorType
    {
      get { return typeof(cPartsSenseFixerEditor);}
    }
    public override bool ProcessElement(ref cElement oElement)
    {
      if(oElement != null && oElement.Geometry != null)
      {
        oElement.Geometry.FixCounterClockwiseRings();
      }
      else
      {
        // A null element or geometry becomes null, which drops the element from the output.
        // Returning true means this module never cancels processing.
        oElement = null;
      }

      return true;
    }
  }
}
