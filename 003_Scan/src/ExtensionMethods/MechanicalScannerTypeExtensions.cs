/*
 * Sorts the mechanical scanner type into table and feed kinds. Only TableCCD counts as a table
 * scanner, and only FeedCCD and FeedCIS count as feed scanners. Any other type is neither.
 */
using Scan.DataTypes.Enums;

namespace Scan.ExtensionMethods
{
    public static class MechanicalScannerTypeExtensions
    {
        public static bool IsTableScanner(this MechanicalScannerType scannerType)
        {
            return scannerType == MechanicalScannerType.TableCCD;
        }

        public static bool IsFeedScanner(this MechanicalScannerType scannerType)
        {
            switch (scannerType)
            {
                case MechanicalScannerType.FeedCCD:
                case MechanicalScannerType.FeedCIS:
                    return true;
                default:
                    return false;
            }
        }
    }
}
