/*
 * Two enums give feature kinds fixed integer identifiers: one for standard identifiers and one for
 * standard features such as centroids, lines and labels.
 */
namespace LORVETEC.Controls.MapEngine.Extensions.JalreTec.Altavan.Utils
{
    public enum eStandarIdcrs
    {
        UrbanUnit = 242,
        ElementDiscovered = 243,
        CommonSpace = 244,
        SubareaNormal = 270,
        SubareaBajoRasante = 272,
        Stair = 276,
    }
    public enum eStandardFeatures
    { 	

        FloorCentroid = 2506,

        UrbanUnitLine = 2507,
        UrbanUnitUseCetroid = 2508,
        UrbanUnitPrecint = 2509,
        UrbanUnitCentroid = 2511,
        ElementDiscoveredCentroid = 2572,
        CommonSpaceCentroid = 2575,
        
        SubareaCentroid = 2561,
        SubareaLine = 2562,
        SubAreaFloorCentroid = 2577,
        SubareaCentroidBR = 2564,

        StairCentroid = 2656,

        #region constantes img
        /// <summary>
        /// UseLabel shares 2508 with UrbanUnitUseCetroid, so the two names compare equal.
        /// </summary>
        UseLabel = 2508,
        DoorLabel = 2544,
	#endregion
    }
}
