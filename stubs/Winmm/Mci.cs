// Stand-in for winmm.dll's MCI command strings (mciSendString, mciGetErrorString), the Windows
// multimedia player that 067 MySoundPlayer drives for .mp3 and .cda sounds. There is no MCI here:
// this keeps each opened alias and its mode as the commands set them, and plays no sound.
using System.Collections;
using System.IO;
using System.Text;

namespace Winmm
{
    public static class Mci
    {
        public const int MCIERR_INVALID_DEVICE_NAME = 263;
        public const int MCIERR_FILE_NOT_FOUND = 275;
        public const int MCIERR_UNRECOGNIZED_COMMAND = 261;

        private static readonly Hashtable ms_oModes = new Hashtable();

        /// <summary>"open FILE type T alias A", "play A [repeat]", "stop A", "close A", "status A mode".</summary>
        public static int mciSendString(string sCommand, StringBuilder sReturnString, int uReturnLength, int hwndCallback)
        {
            string[] pWords = sCommand.Split(' ');
            string sVerb = pWords[0].ToLower();
            lock (ms_oModes)
            {
                if (sVerb == "open")
                {
                    int iAlias = System.Array.IndexOf(pWords, "alias");
                    string sFile = string.Join(" ", pWords, 1, (System.Array.IndexOf(pWords, "type") > 0 ? System.Array.IndexOf(pWords, "type") : iAlias) - 1);
                    if (!File.Exists(sFile))
                        return MCIERR_FILE_NOT_FOUND;
                    ms_oModes[pWords[iAlias + 1]] = "stopped";
                    return 0;
                }
                if (pWords.Length < 2 || !ms_oModes.ContainsKey(pWords[1]))
                    return MCIERR_INVALID_DEVICE_NAME;
                switch (sVerb)
                {
                    case "play": ms_oModes[pWords[1]] = "playing"; return 0;
                    case "stop": ms_oModes[pWords[1]] = "stopped"; return 0;
                    case "close": ms_oModes.Remove(pWords[1]); return 0;
                    case "status":
                        if (sReturnString != null)
                            sReturnString.Append((string)ms_oModes[pWords[1]]);
                        return 0;
                }
                return MCIERR_UNRECOGNIZED_COMMAND;
            }
        }

        /// <summary>Non-zero when the code is known, with its text in sErrorText.</summary>
        public static int mciGetErrorString(int fwdError, StringBuilder sErrorText, int cchErrorText)
        {
            string sText = fwdError == MCIERR_FILE_NOT_FOUND ? "Cannot find the specified file."
                : fwdError == MCIERR_INVALID_DEVICE_NAME ? "The specified device is not open or is not recognized by MCI."
                : fwdError == MCIERR_UNRECOGNIZED_COMMAND ? "The driver cannot recognize the specified command."
                : null;
            if (sText == null)
                return 0;
            sErrorText.Append(sText);
            return 1;
        }
    }
}
