/*
 * Extends cElement with public fields for an identifier name and a spatial filter with its
 * operator name.
 */
namespace LORVETEC.Catalog.GeoSQL
{
    using LORVETEC.Graphics.GeomEngine;

    public class _WKBGeometry : cElement
    {
        public bool IsIdentifier;
        public string IdentifierName;
        public GeoSQLDefinition SpFilter;
        public string SpOperatorName;

        public _WKBGeometry()
        {
            // The other fields are left at their defaults, so the strings and the filter start
            // null.
            IsIdentifier = false;
        }
    }
}
