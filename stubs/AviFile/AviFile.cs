// Stand-in for the AviFile library (AviManager, VideoStream, Avi) and the Windows avifil32 it wraps,
// which 064's AviScreenRecoder uses to write the recorded frames as an AVI. There is no avifil32 or
// video codec here: this writes the RIFF AVI file itself, one video stream whose frames are JPEG
// images (Motion-JPEG); the codec asked for in the compress options is not available and is ignored.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace LORVETEC.Graphics.GeomEngine.Utilities.AviFileIO
{
	public class Avi
	{
		public const int streamtypeVIDEO = 0x73646976;	// "vids"
		public const int AVICOMPRESSF_VALID = 0x00000008;

		public static int mmioFOURCC(char ch0, char ch1, char ch2, char ch3)
		{
			return (byte)ch0 | ((byte)ch1 << 8) | ((byte)ch2 << 16) | ((byte)ch3 << 24);
		}

		public struct AVICOMPRESSOPTIONS
		{
			public UInt32 fccType;
			public UInt32 fccHandler;
			public UInt32 dwKeyFrameEvery;
			public UInt32 dwQuality;
			public UInt32 dwBytesPerSecond;
			public UInt32 dwFlags;
		}
	}

	/// <summary>An AVI file being written; Close writes the index and the final sizes.</summary>
	public class AviManager
	{
		private FileStream m_oFile;
		private VideoStream m_oStream;
		private long m_lMoviStart;

		public AviManager(string sFileName, bool bOpen)
		{
			if (bOpen)
				throw new NotSupportedException("Only new AVI files can be written");
			m_oFile = new FileStream(sFileName, FileMode.Create, FileAccess.ReadWrite);
		}

		public VideoStream AddVideoStream(Avi.AVICOMPRESSOPTIONS oOptions, double dFrameRate, Bitmap oFirstFrame)
		{
			m_oStream = new VideoStream(this, dFrameRate, oFirstFrame.Width, oFirstFrame.Height);
			WriteHeaders(0);
			m_lMoviStart = m_oFile.Position;
			m_oStream.AddFrame(oFirstFrame);
			return m_oStream;
		}

		internal void WriteFrame(byte[] aJpeg)
		{
			m_oStream.m_aOffsets.Add((int)(m_oFile.Position - m_lMoviStart + 4));
			m_oStream.m_aSizes.Add(aJpeg.Length);
			BinaryWriter w = new BinaryWriter(m_oFile);
			w.Write(Encoding.ASCII.GetBytes("00dc"));
			w.Write(aJpeg.Length);
			w.Write(aJpeg);
			if ((aJpeg.Length & 1) != 0)
				w.Write((byte)0);
		}

		public void Close()
		{
			if (m_oFile == null)
				return;
			if (m_oStream != null)
			{
				long lMoviEnd = m_oFile.Position;
				BinaryWriter w = new BinaryWriter(m_oFile);
				w.Write(Encoding.ASCII.GetBytes("idx1"));
				w.Write(m_oStream.m_aSizes.Count * 16);
				for (int i = 0; i < m_oStream.m_aSizes.Count; i++)
				{
					w.Write(Encoding.ASCII.GetBytes("00dc"));
					w.Write(0x10);	// AVIIF_KEYFRAME
					w.Write(m_oStream.m_aOffsets[i]);
					w.Write(m_oStream.m_aSizes[i]);
				}
				long lEnd = m_oFile.Position;
				m_oFile.Position = 0;
				WriteHeaders((int)(lMoviEnd - m_lMoviStart));
				m_oFile.Position = 4;
				w.Write((int)(lEnd - 8));
			}
			m_oFile.Close();
			m_oFile = null;
		}

		/// <summary>RIFF 'AVI ', the header list (avih, one strl with strh and strf) and the movi list's header.</summary>
		private void WriteHeaders(int iMoviDataSize)
		{
			VideoStream s = m_oStream;
			int iFrames = s.m_aSizes.Count, iMaxSize = 0, iScale = 1000, iRate = (int)Math.Round(s.m_dFrameRate * iScale);
			foreach (int iSize in s.m_aSizes)
				iMaxSize = Math.Max(iMaxSize, iSize);
			BinaryWriter w = new BinaryWriter(m_oFile);
			Action<string> fcc = delegate(string sCode) { w.Write(Encoding.ASCII.GetBytes(sCode)); };
			fcc("RIFF"); w.Write(0); fcc("AVI ");
			fcc("LIST"); w.Write(4 + 8 + 56 + 12 + 8 + 56 + 8 + 40); fcc("hdrl");
			fcc("avih"); w.Write(56);
			w.Write((int)(1000000 / Math.Max(s.m_dFrameRate, 0.001)));	// microseconds per frame
			w.Write(0); w.Write(0); w.Write(0x10);	// max bytes/s, padding, AVIF_HASINDEX
			w.Write(iFrames); w.Write(0); w.Write(1); w.Write(iMaxSize);
			w.Write(s.Width); w.Write(s.Height); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
			fcc("LIST"); w.Write(4 + 8 + 56 + 8 + 40); fcc("strl");
			fcc("strh"); w.Write(56); fcc("vids"); fcc("MJPG");
			w.Write(0); w.Write((short)0); w.Write((short)0); w.Write(0);	// flags, priority, language, initial frames
			w.Write(iScale); w.Write(iRate); w.Write(0); w.Write(iFrames);
			w.Write(iMaxSize); w.Write(-1); w.Write(0);	// buffer size, quality, sample size
			w.Write((short)0); w.Write((short)0); w.Write((short)s.Width); w.Write((short)s.Height);
			fcc("strf"); w.Write(40);	// BITMAPINFOHEADER
			w.Write(40); w.Write(s.Width); w.Write(s.Height); w.Write((short)1); w.Write((short)24);
			fcc("MJPG"); w.Write(s.Width * s.Height * 3); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
			fcc("LIST"); w.Write(4 + iMoviDataSize); fcc("movi");
		}
	}

	/// <summary>The video stream of an AviManager: frames of the first frame's size.</summary>
	public class VideoStream
	{
		private AviManager m_oOwner;
		internal double m_dFrameRate;
		internal List<int> m_aOffsets = new List<int>();
		internal List<int> m_aSizes = new List<int>();
		public readonly int Width;
		public readonly int Height;

		internal VideoStream(AviManager oOwner, double dFrameRate, int iWidth, int iHeight)
		{
			m_oOwner = oOwner;
			m_dFrameRate = dFrameRate;
			Width = iWidth;
			Height = iHeight;
		}

		public void AddFrame(Bitmap oFrame)
		{
			if (oFrame.Width != Width || oFrame.Height != Height)
				throw new ArgumentException("The frame's size is not the stream's");
			using (MemoryStream oJpeg = new MemoryStream())
			{
				oFrame.Save(oJpeg, ImageFormat.Jpeg);
				m_oOwner.WriteFrame(oJpeg.ToArray());
			}
		}
	}
}
