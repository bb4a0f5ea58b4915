/*
 * Wraps a .NET Remoting proxy to a DTM server and forwards layer listing, image, point value,
 * profile and range requests to it. InitializeRmtReferences, called directly or through the
 * two-argument constructor, must run before any request. Until then, or after Dispose, the methods
 * skip the server and return null, 0.0, zeroed bounds or a freshly constructed extent.
 */
using General;
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Services.DtmServer
{
    internal class cDtmRmtReader : IDisposable
    {
        /// <summary>
        /// Remote proxy; null means not connected, and every request method checks it first.
        /// </summary>
        IServidorDTM mi_oSlReader;

        #region constructors and destructors
        public cDtmRmtReader() { }
        public cDtmRmtReader(string sRmtChannel, string sRmtObjectUri)
        {
            InitializeRmtReferences(sRmtChannel, sRmtObjectUri);
        }
        /// <summary>
        /// The finalizer only drops the proxy reference, as Dispose does.
        /// </summary>
        ~cDtmRmtReader()
        {
            Dispose();
        }

        public void Dispose()
        {
            // libero la referencia al objeto remoto
            mi_oSlReader = null;
        }
        #endregion

        public void InitializeRmtReferences(string sRmtChannel, string sRmtObjectUri)
        {
            // The comparison ignores case; any other value, including null, selects HTTP.
            if (String.Compare(sRmtChannel, "tcp", true) == 0)
            {
                // An already registered channel with this name is reused, so repeated
                // initializations share one channel.
                IChannel channel = ChannelServices.GetChannel("tcp");
                if (channel == null)
                {
                    channel = new System.Runtime.Remoting.Channels.Tcp.TcpChannel();
                    ChannelServices.RegisterChannel(channel, false);
                }
            }
            else
            {
                IChannel channel = ChannelServices.GetChannel("http");
                if (channel == null)
                {
                    channel = new System.Runtime.Remoting.Channels.Http.HttpChannel();
                    ChannelServices.RegisterChannel(channel, false);
                }
            }

            // GetObject only builds a proxy without contacting the server, so a bad URI shows up
            // on the first request.
            mi_oSlReader = (IServidorDTM)Activator.GetObject(
                typeof(IServidorDTM),
                sRmtObjectUri
            );
        }

        public byte[] AvailabeUniverses()
        {
            if (mi_oSlReader == null) return null;
            return mi_oSlReader.CapasDisponibles();
        }
        public byte[] GetImage(string sUniverse, cExtent oExtent, PaletaColor oColorPalette)
        {
            // The size goes by reference; any value the server writes back is discarded.
            int iSize = 1024;
            return (mi_oSlReader == null) ? null : mi_oSlReader.Imagen(
                oExtent.xLow, oExtent.yLow, oExtent.xHigh, oExtent.yHigh,
                ref iSize,
                oColorPalette,
                sUniverse, DTMFormatoImagen.eCOMPLETO
            );
        }
        public double GetImageValue(string sUniverse, double x, double y)
        {
            // Three-point planar interpolation is requested.
            return (mi_oSlReader == null) ? 0.0 : mi_oSlReader.ValorPuntual(
                x, y,
                (short)TipoMetodoInterpolacion.Planar3P,
                sUniverse, 1.0
            );
        }
        public Perfil GetProfileDlg(string sUniverse, tPoint3D[] pPoints, double dResolution)
        {
            Punto[] puntos;
            // A null point array becomes an empty array; only x and y are copied, z is dropped.
            int n, l =
                pPoints == null ? 0 : pPoints.GetLength(0);

            puntos = new Punto[l];
            for (n =0 ; n < l; n++)
            {
                puntos[n].X = pPoints[n].x;
                puntos[n].Y = pPoints[n].y;
            }
            return (mi_oSlReader == null) ? null : mi_oSlReader.GenerarPerfil(
                puntos, dResolution, sUniverse
            );
        }
        public void GetUniverseInfo(string sUniverse,
                                    out double xLow, out double yLow,
                                    out double xHigh, out double yHigh)
        {
            if (mi_oSlReader != null)
                mi_oSlReader.GetLayerRange(
                    out xLow, out yLow, out xHigh, out yHigh,
                    sUniverse
                );
            else
                xLow = yLow = xHigh = yHigh = 0.0;
        }
        public cExtent GetUniverseExtent(string sUniverse)
        {
            if (mi_oSlReader != null)
            {
                // The server fills the extent's fields in place through the out arguments.
                cExtent oExtent = new cExtent(true);

                mi_oSlReader.GetLayerRange(
                    out oExtent.xLow, out oExtent.yLow, out oExtent.xHigh, out oExtent.yHigh,
                    sUniverse
                );
                return oExtent;
            }
            return new cExtent(true);
        }
    }
}
