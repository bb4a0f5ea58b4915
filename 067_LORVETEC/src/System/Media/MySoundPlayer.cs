/*
 * Extends SoundPlayer so that existing .mp3 and .cda files are played through the Windows MCI
 * command-string interface, while every other location falls back to the base player. Each public
 * member first checks IsMciSoundFile. For MCI files, Load opens the file under a random alias,
 * Play and PlayLooping send play commands on that alias, Stop halts it, and Dispose closes it.
 * Progress is kept as bit flags in m_eMciState, and any nonzero MCI return code is raised as an
 * Exception carrying the text from mciGetErrorString.
 */
namespace System.Media
{
    /// <summary>提供了一种用于扩充SoundPlayer以让系统加载mp3和cda文件的类。</summary>
    internal class MySoundPlayer : SoundPlayer, IDisposable
    {
        #region API引用...

        // winmm.dll's MCI is Windows only: its stand-in (stubs/Winmm) takes the commands.
        private static int mciSendString(string sCommand, System.Text.StringBuilder sReturnString,
            int uReturnLengh, int hwndCallback) { return Winmm.Mci.mciSendString(sCommand, sReturnString, uReturnLengh, hwndCallback); }

        [System.Runtime.InteropServices.DllImport("winmm.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi,
                        SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall),
		System.Security.SuppressUnmanagedCodeSecurity]
        private static extern int waveOutGetNumDevs();

        private static int mciGetErrorString(int fwdError, System.Text.StringBuilder sErrorText, int cchErrorText) { return Winmm.Mci.mciGetErrorString(fwdError, sErrorText, cchErrorText); }
        #endregion

        #region 变量通用定义...
        /// <summary>
        /// Bit flags: 0x1 is set after a successful open and 0x2 after a play command. A value of 0
        /// means nothing has been opened yet; 3 means opened and played.
        /// </summary>
        int m_eMciState = 0;
        /// <summary>
        /// MCI alias used in every command string. It is a 32-character hex GUID without dashes,
        /// created on the first load and cleared by Dispose.
        /// </summary>
        string m_sMciID;

        /// <summary>
        /// Closes the MCI device if the open bit is set and drops the alias so the next load makes
        /// a new one; for other sounds it defers to the base player. If close fails it throws,
        /// leaving both the bit and the alias unchanged.
        /// </summary>
        public void Dispose()
        {
            if (this.IsMciSoundFile || (this.m_eMciState & 0x1) != 0)
            {
                if ((this.m_eMciState & 0x1) != 0)
                {
                    string sMciCmd = "close " + m_sMciID;
                    int uRet = mciSendString(sMciCmd, null, 0, 0);
                    if (uRet != 0)
                    {
                        throw new System.Exception(GetMciErrorMessage(uRet));
                    }
                    // Clears only the open bit; 0x2 is left as it was.
                    m_eMciState &= (~1);
                }
                m_sMciID = null;
            }
            else
            {
                base.Dispose();
            }
        } 

        /// <summary>
        /// True only when SoundLocation names an existing file whose extension, ignoring case, is
        /// .mp3 or .cda. A missing file takes the base SoundPlayer paths.
        /// </summary>
        private bool IsMciSoundFile
        {
            get
            {
                if (System.IO.File.Exists(this.SoundLocation))
                {
                    string ext = System.IO.Path.GetExtension(this.SoundLocation).ToLower();
                    return ((ext == ".mp3") || (ext == ".cda"));
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Maps the extension to the MCI device type used in the open command: .mp3 to MPEGVIDEO,
        /// .cda to CDAUDIO, and anything else or a missing file to UNKNOWN.
        /// </summary>
        private string GetMciSoundType()
        {
            if (System.IO.File.Exists(this.SoundLocation))
            {
                string ext = System.IO.Path.GetExtension(this.SoundLocation).ToLower();
                if (ext == ".mp3")
                {
                    return "MPEGVIDEO";
                }
                else if (ext == ".cda")
                {
                    return "CDAUDIO";
                }
            }
            return "UNKNOWN";
        }

        /// <summary>
        /// Queries the mode of the opened alias into a 260-character buffer and returns the text.
        /// </summary>
        private string GetMciStateMode()
        {
            string sMciCmd = "status " + m_sMciID + " mode";
            System.Text.StringBuilder sRetVal = new System.Text.StringBuilder(260);
            mciSendString(sMciCmd, sRetVal, 260, 0);
            return sRetVal.ToString();
        }

        private string GetMciErrorMessage(int eErrorCode)
        {
            System.Text.StringBuilder sError = new System.Text.StringBuilder(260);
            // mciGetErrorString returns nonzero when it found text for the code; otherwise an
            // empty message is returned.
            if (mciGetErrorString(eErrorCode, sError, 260) != 0)
            {
                return sError.ToString();
            }
            return string.Empty;
        } 
        #endregion

        #region 绑定SoundPlayer变量...
		/// <summary>获取一个值，该值指示声音是否已完成加载。</summary>
        public bool IsLoadCompleted
        {
            get
            {
                if (!this.IsMciSoundFile)
                {
                    return base.IsLoadCompleted;
                }
                // For MCI files any set bit counts as loaded, so a state of 1, 2 or 3 returns
                // true.
                return m_eMciState > 0;
            }
        } 
        #endregion

        #region 绑定SoundPlayer方法...
		/// <summary>预载声音，以便及时播放。</summary>
        private void LoadMciFile(object state)
        {
            // Closes any device opened earlier under the old alias before reopening, so repeated
            // loads do not stack open aliases.
            this.Dispose();

            if (this.m_sMciID == null)
            {
                this.m_sMciID = Guid.NewGuid().ToString().Replace("-", "");
            }

            // Builds a space-separated command such as "open <short path> type MPEGVIDEO alias <32
            // hex chars>". The path goes through GetShortPathName2 first.
            string sMciCommand = "open " + LORVETEC.Graphics.Win32.Win32.GetShortPathName2(this.SoundLocation) + " type " + GetMciSoundType() + " alias " + m_sMciID;
            int uRet = mciSendString(sMciCommand, null, 0, 0);
            if (uRet == 0)
            {
                m_eMciState |= 0x1;
                // Raises LoadCompleted with no error and not cancelled. This happens on the
                // calling thread for both Load and LoadAsync, since both call this method
                // directly.
                base.OnLoadCompleted(new System.ComponentModel.AsyncCompletedEventArgs(null, false, null));
            }
            else
            {
                throw new System.Exception(GetMciErrorMessage(uRet));
            }
        }

		/// <summary>异步预载声音，以便及时播放。</summary>
        public new void LoadAsync()
        {
            if (this.IsMciSoundFile)
            {
                this.LoadMciFile(null);
            }
            else
            {
                base.LoadAsync();
            }
        }

		/// <summary>预载声音，以便及时播放。</summary>
        public new void Load()
        {
            if (this.IsMciSoundFile)
            {
                this.LoadMciFile(null);
            }
            else
            {
                base.Load();
            }
        }

		/// <summary>播放由SoundLocation属性指定的声音。</summary>
        public new void PlayLooping()
        {
            // CD audio is routed to Play, so it plays once without the repeat keyword.
            if (this.GetMciSoundType().ToUpper() == "CDAUDIO")
            {
                this.Play();
                return;
            }

            if (IsMciSoundFile)
            {
                // Opens the file on first use. Load throws if the open fails, so no play command
                // is sent on an unopened alias.
                if (this.m_eMciState == 0)
                {
                    this.Load();
                }
                // The repeat keyword makes MCI restart the media at its end until Stop is called.
                string sMciCommand = "play " + m_sMciID + " repeat";
                int uRet = mciSendString(sMciCommand, null, 0, 0);
                if (uRet != 0)
                {
                    throw new System.Exception(GetMciErrorMessage(uRet));
                }
                m_eMciState |= 0x2;
            }
            else
            {
                base.PlayLooping();
            }
        }

		/// <summary>播放声音。</summary>
        public void Play()
        {
            if (this.IsMciSoundFile)
            {
                if (this.m_eMciState == 0)
                {
                    this.Load();
                }
                string sMciCommand = "play " + m_sMciID;
                int uRet = mciSendString(sMciCommand, null, 0, 0);
                if (uRet != 0)
                {
                    throw new System.Exception(GetMciErrorMessage(uRet));
                }
                m_eMciState |= 0x2;
            }
            else
            {
                base.Play();
            }
        }

		/// <summary>播放声音。</summary>
        public new void PlaySync()
        {
            // For MCI files this delegates to Play, whose command carries no wait keyword, so it
            // returns right after sending.
            if (this.IsMciSoundFile)
            {
                this.Play();
            }
            else
            {
                base.PlaySync();
            }
        }

		/// <summary>停止播放声音。</summary>
        public new void Stop()
        {
            if (this.IsMciSoundFile)
            {
                // Sends stop only when the play bit is set, so calling Stop before Play, or twice,
                // does nothing.
                if ((this.m_eMciState & 0x2) != 0)
                {
                    string sMciCommand = "stop " + m_sMciID;
                    int uRet = mciSendString(sMciCommand, null, 0, 0);
                    if (uRet != 0)
                    {
                        throw new System.Exception(GetMciErrorMessage(uRet));
                    }
                    // Clears the play bit but keeps the device open, so a later Play skips
                    // reloading.
                    m_eMciState &= (~0x2);
                }
            }
            else
            {
                base.Stop();
            }
        }
        #endregion
    }
} 
