using System;
using LORVETEC.Graphics.GeomEngine;
using System.Xml.Serialization;

namespace LORVETEC.Services.RasterServer
{
	/******************************************************************************
	Summary:		 A tile is a rectangle region of a 2D map
	******************************************************************************/
	[Serializable]
	public class cTile : IDisposable
	{
		#region Public

		/// <summary>
		/// Layout of gid is set by gidTile below.
		/// </summary>
		public ulong gid;				//Unique id of the tile. Codified gid of library, scale, row and col
		public double LibPixelSize;		//The library minimun pixel size
		public int Row;
		public int Col;
		public int Scale;
		public int ImageSize;
		public double xLow;
		public double yLow;
		public double xHigh;
		public double yHigh;
		protected byte[] m_pImagen;

        public cTile()
        {
        }

        /******************************************************************************
		Summary:		Copy constructor 
		Parameters:		The tile to be copied
		******************************************************************************/
		public cTile(cTile oSrcTile) 
		{
			// This is a shallow copy: the image buffer is shared with oSrcTile.
			LibPixelSize = oSrcTile.LibPixelSize;
			Row = oSrcTile.Row;
			Col = oSrcTile.Col;
			Scale = oSrcTile.Scale;
			ImageSize = oSrcTile.ImageSize;
			xLow = oSrcTile.xLow;
			yLow = oSrcTile.yLow;
			xHigh = oSrcTile.xHigh;
			yHigh = oSrcTile.yHigh;
			m_pImagen = oSrcTile.m_pImagen;
			gid = oSrcTile.gid;
		}

		/******************************************************************************
		Summary:		Constructs a new tile. 
		Parameters:		
		******************************************************************************/
		internal cTile(
			int gidLib, 
			double dLibPixelSize, 
			int iRow, 
			int iCol, 
			int iScale, 
			double xlow, 
			double ylow, 
			double xhigh, 
			double yhigh, 
			int iImageSize) 
		{
			LibPixelSize = dLibPixelSize;
			Row = iRow;
			Col = iCol;
			Scale = iScale;
			ImageSize = iImageSize;
			xLow = xlow;
			yLow = ylow;
			xHigh = xhigh;
			yHigh = yhigh;
			m_pImagen = null;
			// gidLib is not stored on its own. It can be recovered only from gid, through
			// gidTile_to_gidlib.
			this.gid = gidTile(gidLib, iScale, iRow, iCol);
		}
		#endregion
 
		#region Destructor
		/******************************************************************************
		Summary:		Disposes the tile data. 
		Input:			None
		Output:			None
		Returns:		Nothing
		******************************************************************************/
		public virtual void Dispose()
		{
			// This only drops the reference to the buffer, so other tiles sharing the same array
			// keep it.
			m_pImagen = null;
		}
		#endregion

		/******************************************************************************
		Summary:		Gets or sets the image data buffer.
		Input:			None
		Output:			None
		Returns:		None
		******************************************************************************/
		public byte[] Image
		{
			get {return m_pImagen;}
			set {m_pImagen = value;}
		}

		/******************************************************************************
		Summary:		Rounds a 'double' to int.
		Input:			
		Output:			None
		Returns:		The double converted to int
		******************************************************************************/
		internal static int RoundDoubleToInt32(double d)
		{
			double floor = Math.Floor(d);
			double ceiling = Math.Ceiling(d);

			// On an exact half the floor wins, so 2.5 gives 2 and -2.5 gives -3. Whole numbers are
			// returned unchanged.
			if(d - floor <= ceiling - d)
				return (int)floor;
			
			return (int)ceiling;
		}

		/******************************************************************************
		Summary:		Codifies the values of a tile into an gid
		Input:			id of the library, scale, row and column of the tile
		Output:			None
		Returns:		None
		******************************************************************************/
		public static ulong gidTile(int gidLib, int scale, int row, int col)
		{
			// The packed value is lib*100000000 + scale*1000000 + (row+1)*1000 + col. For lib 3,
			// scale 5, row 0 and col 7 it gives 305001007. It decodes back correctly only for col
			// 0..999, row -1..998 and scale 0..99.
			ulong gidVal = (((ulong) gidLib)*100000000) +  (uint)(scale*1000000+(row+1)*1000+col);
			return gidVal;
		}

		public static int gidTile_to_gidlib(ulong gidVal)
		{
			// The division goes through double, so results are exact only while gidVal stays below
			// 2^53.
			int gidLib = (int) Math.Floor((double)gidVal/100000000);
			return gidLib;
		}
		
		public static int gidTile_to_scale(ulong gidVal)
		{
			// Decoding 305001007 leaves 5001007 after removing the library part, which gives scale
			// 5.
			int scale = (int) Math.Floor((gidVal-(gidTile_to_gidlib(gidVal)*100000000.0))/1000000.0);
			return scale;
		}

		public static int gidTile_to_row(ulong gidVal)
		{			
			// The -1 undoes the +1 added when packing. For 305001007 the remainder is 1007, so row
			// comes out as 0.
			int row = (int) Math.Floor((gidVal - (gidTile_to_gidlib(gidVal)*100000000.0) - (gidTile_to_scale(gidVal)*1000000.0))/1000.0) - 1;
			return row;
		}
		
		public static int gidTile_to_col(ulong gidVal)
		{			
			// This method recomputes the library, the scale and the row, each through its own
			// chain of calls. gidTile_to_values does all of it in one pass.
			int col = (int) (gidVal - (gidTile_to_gidlib(gidVal)*100000000.0) - (gidTile_to_scale(gidVal)*1000000.0) - ((gidTile_to_row(gidVal)+1)*1000.0));
			return col;
		}

		public static void gidTile_to_values(ulong gidVal, out int gidLib, out int scale, out int row, out int col)
		{
			// This uses the same arithmetic as the single-field decoders above, so the two must
			// stay in step.
			uint auxgidlib = (uint) Math.Floor((double)gidVal/100000000);
			int auxscale = (int) Math.Floor((gidVal-(auxgidlib*100000000.0))/1000000.0);
			int auxrow = (int) Math.Floor((gidVal - (auxgidlib*100000000.0) - (auxscale*1000000.0))/1000.0) - 1;
			int auxcol = (int) (gidVal - (auxgidlib*100000000.0) - (auxscale*1000000.0) - ((auxrow+1)*1000.0));

			gidLib = (int) auxgidlib;
			scale = auxscale;
			row = auxrow;
			col = auxcol;
		}
	}
}
