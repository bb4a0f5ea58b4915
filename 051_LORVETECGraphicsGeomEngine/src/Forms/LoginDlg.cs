using System;
using System.Text;
using System.Text.RegularExpressions;

namespace LORVETEC.Forms
{
	/// <summary>
	/// Login of a database source: the password of a connection string is kept encoded in the
	/// source names that documents store, and decoded again to connect.
	/// </summary>
	internal sealed class LoginDlg
	{
		private const string ENCODED_MARK = "~";
		private static readonly Regex ms_oPassword = new Regex(@"(Password\s*=\s*)([^;]*)", RegexOptions.IgnoreCase);

		private LoginDlg()
		{
		}

		/// <summary>
		/// Password value as Base64 behind a mark; other names and encoded values are left as they are.
		/// </summary>
		public static string EncodeConnectionString(string sSourceName)
		{
			if (sSourceName == null)
				return null;
			return ms_oPassword.Replace(sSourceName, delegate(Match m) {
				string sValue = m.Groups[2].Value;
				if (sValue.Length == 0 || sValue.StartsWith(ENCODED_MARK))
					return m.Value;
				return m.Groups[1].Value + ENCODED_MARK + Convert.ToBase64String(Encoding.UTF8.GetBytes(sValue));
			});
		}

		public static string DecodeConnectionString(string sSourceName)
		{
			if (sSourceName == null)
				return null;
			return ms_oPassword.Replace(sSourceName, delegate(Match m) {
				string sValue = m.Groups[2].Value;
				if (!sValue.StartsWith(ENCODED_MARK))
					return m.Value;
				return m.Groups[1].Value + Encoding.UTF8.GetString(Convert.FromBase64String(sValue.Substring(ENCODED_MARK.Length)));
			});
		}
	}
}
