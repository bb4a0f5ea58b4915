using System;
using DinkeyPro;

namespace LORVETEC.Graphics.GpcEngine
{
	/// <summary>
	/// Licence check: asks the protection dongle before an element is built.
	/// </summary>
	internal sealed class DinkeyHelper
	{
		private DinkeyHelper()
		{
		}

		/// <summary>
		/// Throws when the driver does not find the protection dongle.
		/// </summary>
		public static void CheckDinkey()
		{
			int iRet = DinkeyDongle.ProtCheck();
			if (iRet != 0)
				throw new InvalidOperationException(String.Format("No protection dongle was found (error {0}).", iRet));
		}
	}
}
