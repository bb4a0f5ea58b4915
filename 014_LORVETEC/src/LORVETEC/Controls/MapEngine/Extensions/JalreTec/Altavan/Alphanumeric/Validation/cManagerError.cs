using System;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Controls.MapEngine.Extensions.JalreTec.Altavan.Alphanumeric.Validation
{
    internal class cManagerError
    {
        /// <summary>
        /// Throws instead of recording, so every caller stops at the first message. CheckFloor
        /// catches it and shows the text to the user.
        /// </summary>
        public static void SaveError(string sError)
        {
            throw new Exception(sError);
        }

        /// <summary>
        /// Appends one catalog error per element, all with the same code and state; each element's
        /// owner file is the sketch file of its feature. An empty collection appends nothing.
        /// </summary>
        internal static void SaveError(cEcfConfiguration catalog, iFloorController oFloorController, cElements cElements, enumError penumError, cEcfConfiguration.cErrorsHandler.eErrorStates peErrorStates)
        {
            for (int i = 0; i < cElements.Count; i++)
                catalog.ErrorsHandler.AppendError(oFloorController.GetSketchGisFile(cElements[i].idFeature), cElements[i], (int)penumError, peErrorStates, null);
        }
    }
}
