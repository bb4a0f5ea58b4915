/*
 * Records either the whole desktop or a control's on-screen area into an AVI file, using two
 * background threads that pass JPEG frames through a temporary directory. StartPlay starts a
 * producer that captures numbered frame files at the requested rate. It also starts a consumer
 * that reads them in index order, appends each to a video stream and deletes it. The non-null
 * m_sAviFileName is the shared running flag: StopPlay clears it, the producer exits, and the
 * consumer drains the remaining frames, closes the file, removes the directory and invokes the
 * stop callback. Both threads lock on the instance, so a frame file is not read while it is being
 * written.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Threading;
using LORVETEC.Graphics.Win32;

namespace LORVETEC.Graphics.GeomEngine.Utilities.AviFileIO
{
	/// <summary>
	/// Summary description for AviScreenRecoder.
	/// </summary>
	internal class AviScreenRecoder
	{
		public void StartPlay(
			Control oSourceWND,
			string sFileName,
			int iFrameRate)
		{
			// While a recording or its drain is still running, further starts are ignored.
			if (SavingAVI == false)
			{								
				m_sFrameNameHeader = FileHelper.GetTempFileName();
				// The temp file name, stripped of its extension, becomes a directory path ending
				// in a backslash, so frame names can be appended to it directly.
				m_sFrameNameHeader = FileHelper.NormalizeDirectory(System.IO.Path.GetDirectoryName(m_sFrameNameHeader)) +
					System.IO.Path.GetFileNameWithoutExtension(m_sFrameNameHeader) + @"\";
				System.IO.Directory.CreateDirectory(m_sFrameNameHeader);
				
				// Setting the name makes SavingAVI true; it must happen before the threads start,
				// because both loops test it.
				m_sAviFileName = sFileName;
				m_iFrameRate = iFrameRate;
				m_oFrameSourceWND = oSourceWND;
				
				Thread po = new Thread(new ThreadStart(this._MyCreateFrameBitmap_THREAD));
				po.Priority = ThreadPriority.Highest;
				po.IsBackground = true;
				po.Name = "DoProcess_inn";
				po.Start();

				Thread pi = new Thread(new ThreadStart(this._MyRecoveFrameBitmap_THREAD));
				pi.Priority = ThreadPriority.BelowNormal;
				pi.IsBackground = true;
				pi.Name = "DoProcess_out";
				pi.Start();
			}
		}

		public void StartPlay(AviScreenInfo oScreenInfo)
		{
			// When ExtractFromMainForm is false, the null source makes every frame capture the
			// whole desktop.
			StartPlay(oScreenInfo.ExtractFromMainForm ? Control.FromHandle(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle) : null,
				oScreenInfo.SourceName,
				oScreenInfo.FrameRate);
		}

		public void StopPlay(EventHandler OnStopped)
		{
			// The callback is stored before the name is cleared, because the consumer reads it
			// once it finishes draining.
			m_fnOnStopped = OnStopped;
			m_sAviFileName = null;
			Thread.Sleep(500);
		}

		/// <summary>
		/// Opens the file with its associated application; an empty or missing name does nothing.
		/// </summary>
		public static void PlayPlay(string sFileName)
		{
			if (sFileName.Length > 0 &&
				System.IO.File.Exists(sFileName))
			{
				System.Diagnostics.Process po = new System.Diagnostics.Process();
				po.StartInfo.WorkingDirectory = System.IO.Path.GetDirectoryName(sFileName);
				po.StartInfo.FileName = sFileName;
				po.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
				po.Start();
			}
		}

		#region Private properties

		private string m_sFrameNameHeader = string.Empty;

		private int m_iFrameRate = 30;
		
		public bool SavingAVI
		{
			get { return m_sAviFileName != null; }
		}

		private string m_sAviFileName;

		private Control m_oFrameSourceWND;
		
		private EventHandler m_fnOnStopped;
		#endregion

		#region Private methods

		private static void SaveBitmapToFile(
			Control oFrameSourceWND,
			string sFileName,
			int iFrameID)
		{
			if( sFileName != null &&
				sFileName.Length > 0 )
			{
				try
				{
					Point o_LocationPoint;
					int i_Width, i_Height;

					if( oFrameSourceWND == null )
					{
						// With no source control, the desktop window's client rectangle gives the
						// capture size, starting at the screen origin.
						IntPtr ipMainWindowHandle = Win32.Win32.GetDesktopWindow();
						Win32.Win32.RECT oMainWindowClientRect = new LORVETEC.Graphics.Win32.Win32.RECT();
						Win32.Win32.GetClientRect(ipMainWindowHandle, ref oMainWindowClientRect);

						o_LocationPoint = Point.Empty;
						i_Width = oMainWindowClientRect.Right;
						i_Height = oMainWindowClientRect.Bottom;
					}
					else
					{
						// Location is passed to CopyFromScreen as a screen point, which matches
						// screen coordinates for a top-level form.
						o_LocationPoint = oFrameSourceWND.Location;
						i_Width = oFrameSourceWND.Width;
						i_Height = oFrameSourceWND.Height;
					}

					using(Bitmap oFrameBitmap = new Bitmap(i_Width, i_Height, PixelFormat.Format24bppRgb))
					{
						using(System.Drawing.Graphics oFrameGraphics = System.Drawing.Graphics.FromImage(oFrameBitmap))
						{
							oFrameGraphics.CopyFromScreen(o_LocationPoint,
								Point.Empty,
								new Size(i_Width, i_Height),
								CopyPixelOperation.SourceCopy);
														
							oFrameGraphics.Flush();
							oFrameGraphics.Dispose();
						}

						oFrameBitmap.Save(sFileName, ImageFormat.Jpeg);
						oFrameBitmap.Dispose();
					}
				}
				catch( Exception error )
				{
					// Capture or save failures are swallowed; the missing file is then detected by
					// the producer loop.
					string gg = error.Message;
				}
			}
		}

		private delegate void _MySavingEventHandler(Control oSourceWND, string sFileName, int iFrameID);

		private void _MyCreateFrameBitmap_THREAD()
		{
			int iFrameIndex = 0;
			string sFrameName = m_sFrameNameHeader;

			while (this.SavingAVI == true)
			{
				string sTargetFileName = sFrameName + (iFrameIndex++) + ".jpg";

				lock (this)
				{
					if (m_oFrameSourceWND != null)
					{
						// Invoke runs the capture on the control's UI thread, where its properties
						// may be read.
						m_oFrameSourceWND.Invoke(
									   new _MySavingEventHandler(SaveBitmapToFile),
									   new object[] { m_oFrameSourceWND, sTargetFileName, iFrameIndex });
					}
					else
						SaveBitmapToFile(null, sTargetFileName, iFrameIndex);

					// If no file was written, the index is rolled back, so frame names stay
					// contiguous; the consumer waits on the next index and would stall at a gap.
					if (!System.IO.File.Exists(sTargetFileName))
						iFrameIndex--;
				}
				// For example, 30 fps gives a 33 ms pause between captures.
				Thread.Sleep(1000 / m_iFrameRate);
			}
		}

		private void _MyRecoveFrameBitmap_THREAD()
		{
			AviManager po = null;
			VideoStream pi = null;
			int iFrameIndex = 0;
			string sFrameName = m_sFrameNameHeader;
			string sAviFileName = m_sAviFileName;
			string[] asFileNames2;

			do
			{
				// The poll delay applies only while recording, so draining after a stop runs
				// without pauses.
				if (this.SavingAVI)
					Thread.Sleep(50);

				string sSourceFileName = sFrameName + (iFrameIndex) + ".jpg";

				lock (this)
				{
					if (System.IO.File.Exists(sSourceFileName))
					{
						Bitmap pk = BitmapHelper.FromFile(sSourceFileName);

						// The first frame creates the AVI file and stream and also sets the frame
						// size; the stream rate is a quarter of m_iFrameRate, so 30 gives 7.5.
						if (po == null)
						{
							Avi.AVICOMPRESSOPTIONS option = new Avi.AVICOMPRESSOPTIONS();
							option.fccType = Convert.ToUInt32(Avi.streamtypeVIDEO);
							option.fccHandler = Convert.ToUInt32(Avi.mmioFOURCC('c', 'v', 'i', 'd'));
							option.dwFlags = Avi.AVICOMPRESSF_VALID;
							option.dwQuality = 100;

							po = new AviManager(sAviFileName, false);
							pi = po.AddVideoStream(
								option,
								(double)m_iFrameRate / 4.0,
								pk);
						}
						else
							pi.AddFrame(pk);

						pk.Dispose();
						pk = null;
						// Deleting each appended frame lets the loop condition use the count of
						// remaining files.
						System.IO.File.Delete(sSourceFileName);
						iFrameIndex++;
					}
				}

				// After a stop, the priority is raised so the backlog drains faster.
				if( this.SavingAVI == false )
					Thread.CurrentThread.Priority = ThreadPriority.Normal;

				// Looping continues while recording, or while any frame file is left in the
				// directory.
				asFileNames2 = FileHelper.GetFileNames(sFrameName + "*.*",
					true);
			}
			while (this.SavingAVI || (asFileNames2 != null && asFileNames2.GetLength(0) > 0));

			if (po != null)
			{
				po.Close();
				po = null;
				GC.Collect();
				GC.WaitForPendingFinalizers();
			}

			foreach( string sDeletedFrameName in FileHelper.GetFileNames(sFrameName + "*.*",
				true) )
					System.IO.File.Delete(sDeletedFrameName);
			System.IO.Directory.Delete(sFrameName);
			// The header is cleared only if a newer recording has not already replaced it.
			if (m_sFrameNameHeader == sFrameName)
				m_sFrameNameHeader = string.Empty;
			
			if (m_fnOnStopped != null)
			{
				// The callback runs on this background thread, not on the UI thread.
				m_fnOnStopped(this, EventArgs.Empty);
				m_fnOnStopped = null;
			}
		}
		#endregion
	}

	/// <summary>
	/// Settings for the StartPlay overload that takes them.
	/// </summary>
	internal class AviScreenInfo
	{
		public string SourceName = string.Empty;

		public int FrameRate = 30;
				
		public bool ExtractFromMainForm = true;
	}
}
