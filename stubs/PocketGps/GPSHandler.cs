// Stands in for PocketGpsLib (an outside GPS library, not served): the GPSHandler that 050 cGPSTracker
// starts on a serial port. Reads NMEA 0183 sentences (GPGGA, GPRMC, GPGLL) from the port, or, where the
// application setting "PocketGpsLib.NmeaFile" names a file, from that file (a recorded track), and raises
// NewGPSFix for each sentence read. Only the members the tracker calls.
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Threading;

namespace PocketGpsLib
{
	public enum GPSEventType { GPGGA, GPRMC, GPGLL, TimedOut, UnknownEvent }

	/// <summary>Geographic position in decimal degrees (WGS84).</summary>
	public class Coordinate
	{
		public double Latitude;
		public double Longitude;
		public Coordinate(double dLatitude, double dLongitude) { Latitude = dLatitude; Longitude = dLongitude; }
	}

	public class GPGGA { public Coordinate Position; public double Altitude; }
	public class GPRMC { public Coordinate Position; public double Course; public double Speed; }
	public class GPGLL { public Coordinate Position; }

	public class GPSHandler : IDisposable
	{
		public class GPSEventArgs : EventArgs
		{
			public GPSEventType TypeOfEvent;
			public string Sentence;
		}
		public delegate void NewGPSFixHandler(object sender, GPSEventArgs e);
		public event NewGPSFixHandler NewGPSFix;

		public GPGGA GPGGA = new GPGGA();
		public GPRMC GPRMC = new GPRMC();
		public GPGLL GPGLL = new GPGLL();
		/// <summary>Milliseconds without a sentence before a TimedOut event (and, reading a file, between sentences).</summary>
		public int TimeOut = 5000;

		private SerialPort m_oPort;
		private TextReader m_oReader;
		private Thread m_oThread;
		private volatile bool m_bRunning;

		public void Start(string sPortName, int iBaudRate)
		{
			Stop();
			string sFile = ConfigurationManager.AppSettings["PocketGpsLib.NmeaFile"];
			if (sFile != null && sFile.Length > 0)
				m_oReader = new StreamReader(sFile);
			else
			{
				m_oPort = new SerialPort(sPortName, iBaudRate);
				m_oPort.ReadTimeout = TimeOut;
				m_oPort.NewLine = "\r\n";
				m_oPort.Open();
			}
			m_bRunning = true;
			m_oThread = new Thread(new ThreadStart(ReadLoop));
			m_oThread.IsBackground = true;
			m_oThread.Start();
		}

		public void Stop()
		{
			m_bRunning = false;
			if (m_oPort != null) { m_oPort.Close(); m_oPort = null; }
			if (m_oThread != null && m_oThread != Thread.CurrentThread) m_oThread.Join(1000);
			m_oThread = null;
			if (m_oReader != null) { m_oReader.Close(); m_oReader = null; }
		}

		public void Dispose()
		{
			Stop();
		}

		private void ReadLoop()
		{
			while (m_bRunning)
			{
				string sLine;
				try
				{
					if (m_oReader != null)
					{
						sLine = m_oReader.ReadLine();
						if (sLine == null) break;
						Thread.Sleep(200);
					}
					else
						sLine = m_oPort.ReadLine();
				}
				catch (TimeoutException)
				{
					Raise(GPSEventType.TimedOut, null);
					continue;
				}
				catch (Exception)
				{
					break;
				}
				if (m_bRunning && sLine.Trim().Length > 0)
					Raise(ParseSentence(sLine.Trim()), sLine);
			}
		}

		private void Raise(GPSEventType eType, string sSentence)
		{
			GPSEventArgs e = new GPSEventArgs();
			e.TypeOfEvent = eType;
			e.Sentence = sSentence;
			if (NewGPSFix != null)
				NewGPSFix(this, e);
		}

		/// <summary>
		/// Parses one NMEA sentence into GPGGA/GPRMC/GPGLL and says which it was. Sentences with a bad
		/// checksum, of other kinds, or without a valid fix are UnknownEvent and leave the last fix.
		/// </summary>
		public GPSEventType ParseSentence(string sSentence)
		{
			if (!sSentence.StartsWith("$"))
				return GPSEventType.UnknownEvent;
			int iStar = sSentence.IndexOf('*');
			string sBody = iStar < 0 ? sSentence.Substring(1) : sSentence.Substring(1, iStar - 1);
			if (iStar >= 0)
			{
				int iSum = 0;
				foreach (char c in sBody) iSum ^= c;
				int iGiven;
				if (!int.TryParse(sSentence.Substring(iStar + 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out iGiven) || iGiven != iSum)
					return GPSEventType.UnknownEvent;
			}
			string[] f = sBody.Split(',');
			Coordinate oPos;
			switch (f[0])
			{
				case "GPGGA":	// $GPGGA,time,lat,N,lon,E,quality,sats,hdop,alt,M,...
					if (f.Length < 10 || f[6] == "0" || (oPos = ToCoordinate(f[2], f[3], f[4], f[5])) == null)
						return GPSEventType.UnknownEvent;
					GPGGA.Position = oPos;
					GPGGA.Altitude = ToDouble(f[9]);
					return GPSEventType.GPGGA;
				case "GPRMC":	// $GPRMC,time,status,lat,N,lon,E,speed,course,date,...
					if (f.Length < 9 || f[2] != "A" || (oPos = ToCoordinate(f[3], f[4], f[5], f[6])) == null)
						return GPSEventType.UnknownEvent;
					GPRMC.Position = oPos;
					GPRMC.Speed = ToDouble(f[7]);
					GPRMC.Course = ToDouble(f[8]);
					return GPSEventType.GPRMC;
				case "GPGLL":	// $GPGLL,lat,N,lon,E,time,status
					if (f.Length < 5 || (f.Length > 6 && f[6] != "A") || (oPos = ToCoordinate(f[1], f[2], f[3], f[4])) == null)
						return GPSEventType.UnknownEvent;
					GPGLL.Position = oPos;
					return GPSEventType.GPGLL;
			}
			return GPSEventType.UnknownEvent;
		}

		// NMEA angles are (d)ddmm.mmmm with a hemisphere letter.
		private static Coordinate ToCoordinate(string sLat, string sNS, string sLon, string sEW)
		{
			if (sLat.Length < 4 || sLon.Length < 5)
				return null;
			double dLat = ToDegrees(sLat, 2), dLon = ToDegrees(sLon, 3);
			return new Coordinate(sNS == "S" ? -dLat : dLat, sEW == "W" ? -dLon : dLon);
		}

		private static double ToDegrees(string sValue, int iDegreeDigits)
		{
			return ToDouble(sValue.Substring(0, iDegreeDigits)) + ToDouble(sValue.Substring(iDegreeDigits)) / 60.0;
		}

		private static double ToDouble(string sValue)
		{
			double d;
			return double.TryParse(sValue, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0.0;
		}
	}
}
