// Stand-in for the Dinkey dongle (a USB protection device) and its driver: no dongle is present
// on this machine, so every query answers that none was found.
namespace DinkeyPro
{
    public static class DinkeyDongle
    {
        /// <summary>The driver's answer when no dongle is plugged in.</summary>
        public const int DongleNotFound = 401;

        /// <summary>Asks the driver for the protection dongle; returns 0 when one is found.</summary>
        public static int ProtCheck()
        {
            return DongleNotFound;
        }
    }
}
