/*
 * Holds one static progress interface, which Attach replaces and Detach clears.
 */
namespace LORVETEC.Graphics.GeomEngine {
	internal sealed class _IProgressCallback {
		private static _IProgressInterface mp_Interface;

		public static void Attach(_IProgressInterface pCallbackInterface) {
			mp_Interface = pCallbackInterface;
		}

		public static void Detach() {
			mp_Interface = null;
		}
	}
}
