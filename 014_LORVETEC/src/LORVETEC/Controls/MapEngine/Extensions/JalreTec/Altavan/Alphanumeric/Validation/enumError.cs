/*
 * Error codes with explicit numeric values, 62006 to 62008.
 */
namespace LORVETEC.Controls.MapEngine.Extensions.JalreTec.Altavan.Alphanumeric.Validation
{
    enum enumError
    {
        ErrorTextNoPolygon = 62006,
        ErrorPolygonNoCentroid = 62007,
        ErrorTextDuplicate = 62008,
    }
}
