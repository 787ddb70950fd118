using System.Threading.Tasks;
using Scan.PropertyInterface;
using Scan.Settings;

namespace Scan.Helpers
{
    public static class SpeedLimitHelper
    {
        /// <summary>
        /// Sets the scanner to the scan's speed limit before it scans; false when the scanner
        /// refuses it.
        /// </summary>
        public static Task<bool> SetLimit(ScannerInterface scanner, ScanSettings scan)
        {
            return scanner.SetSpeedLimit(scan.SpeedLimit);
        }
    }
}
