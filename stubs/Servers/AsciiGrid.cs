// Reads the height grids the server stand-ins serve (scripts/servers.sh): an ESRI ASCII grid
// (ncols, nrows, xllcorner or xllcenter, yllcorner or yllcenter, cellsize, optional NODATA_value,
// then the heights row by row from north to south), and draws it as a grey picture, low dark and
// high light, one pixel a cell.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;

namespace Stubs.Servers
{
    public class AsciiGrid
    {
        public double X0, Y0, Celda;     // centro de la celda suroeste y lado de la celda
        public double[,] Z;              // Z[fila, columna], fila 0 al sur
        public double zLow = double.MaxValue, zHigh = double.MinValue;
        public RectangleF Extent;        // el borde de las celdas
        public Bitmap Picture;

        public AsciiGrid(string sFile)
        {
            string[] t = File.ReadAllText(sFile).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            Dictionary<string, double> h = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
            int n = 0;
            for (; char.IsLetter(t[n][0]); n += 2)
                h[t[n]] = double.Parse(t[n + 1], CultureInfo.InvariantCulture);
            int cols = (int)h["ncols"], rows = (int)h["nrows"];
            double noData;
            if (!h.TryGetValue("NODATA_value", out noData)) noData = double.NaN;
            Celda = h["cellsize"];
            X0 = h.ContainsKey("xllcenter") ? h["xllcenter"] : h["xllcorner"] + Celda / 2;
            Y0 = h.ContainsKey("yllcenter") ? h["yllcenter"] : h["yllcorner"] + Celda / 2;
            Extent = RectangleF.FromLTRB((float)(X0 - Celda / 2), (float)(Y0 - Celda / 2), (float)(X0 + Celda * (cols - 0.5)), (float)(Y0 + Celda * (rows - 0.5)));
            Z = new double[rows, cols];
            for (int j = rows - 1; j >= 0; j--)
                for (int i = 0; i < cols; i++)
                {
                    double z = Z[j, i] = double.Parse(t[n++], CultureInfo.InvariantCulture);
                    if (z != noData) { zLow = Math.Min(zLow, z); zHigh = Math.Max(zHigh, z); }
                }
            Picture = new Bitmap(cols, rows);
            for (int j = 0; j < rows; j++)
                for (int i = 0; i < cols; i++)
                {
                    int g = (int)(255 * (Z[j, i] - zLow) / Math.Max(zHigh - zLow, 1e-9));
                    Picture.SetPixel(i, rows - 1 - j, Z[j, i] == noData ? Color.White : Color.FromArgb(g, g, g));
                }
        }
    }
}
