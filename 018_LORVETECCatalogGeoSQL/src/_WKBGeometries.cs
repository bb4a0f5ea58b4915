/*
 * An untyped ArrayList subclass that adds nothing beyond a parameterless constructor.
 */
namespace LORVETEC.Catalog.GeoSQL
{
    using System.Collections;
    using LORVETEC.Graphics.GeomEngine;

    public class _WKBGeometries : ArrayList
    {
        public _WKBGeometries()
        {
        }
    }
}
