using Scan.DataTypes.Enums;
using Scan.ExtensionMethods;

namespace Scan.Helpers
{
    /// <summary>
    /// What the connected scanner's family can do, from its model name and mechanical type.
    /// </summary>
    public class ScannerFamilyHelper
    {
        public ScannerFamilyHelper(string name, MechanicalScannerType scannerType)
        {
            Name = name;
            ScannerType = scannerType;
        }

        /// <summary>
        /// The model name, e.g. "HD Torriro 42"; it also names the family's scanner profile.
        /// </summary>
        public string Name { get; }

        public MechanicalScannerType ScannerType { get; }

        /// <summary>
        /// Only a table scanner scans the whole bed, so only there the original's size can be
        /// detected in the scanned data; a feed scanner measures the sheet while feeding it.
        /// </summary>
        public bool SupportsAutoSize => ScannerType.IsTableScanner();
    }
}
