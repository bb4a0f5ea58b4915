using System;
using System.Collections;
using System.Threading;

namespace LORVETEC.Controls.MapEngine.Streaming
{
	/// <summary>
	/// The queue of items waiting to be streamed in (key -> IStreamItem). Resume wakes a worker
	/// thread that resolves the items by priority, one after another, removes each resolved one
	/// and asks the workspace to redraw once the queue is empty.
	/// </summary>
	internal class cStreamBuffer : Hashtable
	{
		internal bool m_bPurgingStreaming = false;
		internal c3dWorkspace m_oWorkspace = null;

		private Thread m_oThread = null;
		private AutoResetEvent m_oWakeUp = new AutoResetEvent(false);

		public void Resume()
		{
			if (m_oThread == null)
			{
				m_oThread = new Thread(new ThreadStart(this.Run));
				m_oThread.IsBackground = true;
				m_oThread.Name = "cStreamBuffer";
				m_oThread.Start();
			}
			m_oWakeUp.Set();
		}

		public override void Clear()
		{
			m_bPurgingStreaming = true;
			try
			{
				base.Clear();
			}
			finally
			{
				m_bPurgingStreaming = false;
			}
		}

		private void Run()
		{
			while (true)
			{
				m_oWakeUp.WaitOne();

				int iItemsResolved = 0, iGeomsResolved = 0;
				while (true)
				{
					DictionaryEntry[] pEntries;
					lock (SyncRoot)
					{
						if (Count == 0 || m_bPurgingStreaming)
							break;
						pEntries = cStreamPrioritizer.ResolvePriority(this, (Hashtable)this.Clone());
					}

					// The best entry is resolved; the others are sorted again next turn, as
					// priorities change while the camera moves.
					DictionaryEntry oEntry = pEntries[0];
					try
					{
						((IStreamItem)oEntry.Value).Resolve(ref iItemsResolved, ref iGeomsResolved);
					}
					catch (Exception ex)
					{
						System.Diagnostics.Trace.WriteLine("cStreamBuffer: " + ex.Message);
					}
					lock (SyncRoot)
					{
						if (this[oEntry.Key] == oEntry.Value)
							Remove(oEntry.Key);
					}
				}

				c3dWorkspace oWorkspace = m_oWorkspace;
				if (iItemsResolved > 0 && oWorkspace != null)
					oWorkspace.NotifyInvalidate();
			}
		}
	}
}
