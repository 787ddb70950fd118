/*
 * Builds a two-line label for a network scanner: its name, then its model with the IP address in
 * parentheses.
 */
using System;
using Scan.DataTypes;

namespace Scan.ExtensionMethods
{
    public static class NetworkScannerInfoExtensions
    {
        public static string ShownText(this NetworkScannerInfo info)
        {
            return info.Name + Environment.NewLine + info.Model + " (" + info.IPAddress + ")";
        }
    }
}
