// Stands in for the image-library reader of the raster server (ECW, JPEG 2000 and MrSID files
// opened as raster libraries). Those decoders are outside code that can't be had here: the
// source names are still recognised, but no reader is created, so such a library does not open.
using System;
using System.IO;

namespace LORVETEC.Services.CoreServer
{
    public abstract class ILibraryImageProvider
    {
        /// <summary>True for the image formats served through an image library: .ecw, .jp2, .sid.</summary>
        public static bool MatchSourceName(string sSourceName)
        {
            if (sSourceName == null) return false;
            string sExt = Path.GetExtension(sSourceName).ToLower();
            return sExt == ".ecw" || sExt == ".jp2" || sExt == ".sid";
        }

        /// <summary>No decoder is available: always null (the caller reports the library as not opened).</summary>
        public static ILibraryImageProvider CreateInstance(string sImageFile)
        {
            return null;
        }

        public static ILibraryImageProvider CloneInstance(ILibraryImageProvider oSource)
        {
            return (oSource == null) ? null : CreateInstance(null);
        }

        public static void DestroyInstance(ref ILibraryImageProvider oProvider)
        {
            oProvider = null;
        }

        public abstract bool OpenImage(string sImageFile, ref double xLow, ref double yLow, ref double xHigh, ref double yHigh,
            ref int iWidth, ref int iHeight, ref int iCompresion, ref double dPixelSizeFactorX, ref double dPixelSizeFactorY);

        public abstract bool OverlapsExtent(double xLow, double yLow, double xHigh, double yHigh);

        public abstract byte[] GetViewImage(double xLow, double yLow, double xHigh, double yHigh, int iWidth, int iHeight, ref int iCompresion);
    }
}
