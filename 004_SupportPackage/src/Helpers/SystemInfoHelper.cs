/*
 * Builds a plain-text report on the runtime, the operating system, memory, culture and input
 * languages. Each group of "name: value" lines sits under an 80-character banner made by
 * AppendHeader. The report is returned as one string for MakePackage to store in the archive.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic.Devices;

namespace SupportPackage.Helpers
{
    public static class SystemInfoHelper
    {
        public static string Create()
        {
            var sb = new StringBuilder();

            AppendHeader(sb, "System.Environment");

            sb.AppendLine(String.Format("Is64BitOperatingSystem: {0}", Environment.Is64BitOperatingSystem));
            sb.AppendLine(String.Format("Is64BitProcess: {0}", Environment.Is64BitProcess));
            sb.AppendLine(String.Format("OSVersion.Platform: {0}", Environment.OSVersion.Platform));
            sb.AppendLine(String.Format("OSVersion.ServicePack: {0}", Environment.OSVersion.ServicePack));
            sb.AppendLine(String.Format("OSVersion.Version: {0}", Environment.OSVersion.Version));
            sb.AppendLine(String.Format("ProcessorCount: {0}", Environment.ProcessorCount));
            sb.AppendLine(String.Format("Version: {0}", Environment.Version));


            AppendHeader(sb, "Microsoft.VisualBasic.Devices.ComputerInfo");
            // ComputerInfo comes from the Visual Basic runtime library and reports its memory
            // figures in bytes.
            ComputerInfo ci = new ComputerInfo();
            sb.AppendLine(String.Format("AvailablePhysicalMemory: {0}", ci.AvailablePhysicalMemory));
            sb.AppendLine(String.Format("AvailableVirtualMemory: {0}", ci.AvailableVirtualMemory));
            sb.AppendLine(String.Format("InstalledUICulture: {0}", ci.InstalledUICulture));
            sb.AppendLine(String.Format("OSFullName: {0}", ci.OSFullName));
            sb.AppendLine(String.Format("OSPlatform: {0}", ci.OSPlatform));
            sb.AppendLine(String.Format("OSVersion: {0}", ci.OSVersion));
            sb.AppendLine(String.Format("TotalPhysicalMemory: {0}", ci.TotalPhysicalMemory));
            sb.AppendLine(String.Format("TotalVirtualMemory: {0}", ci.TotalVirtualMemory));


            AppendHeader(sb, "System.Globalization.CultureInfo");
            sb.AppendLine(String.Format("CurrentCulture: {0}", System.Globalization.CultureInfo.CurrentCulture));
            sb.AppendLine(String.Format("CurrentUICulture: {0}", System.Globalization.CultureInfo.CurrentUICulture));
            sb.AppendLine(String.Format("InstalledUICulture: {0}", System.Globalization.CultureInfo.InstalledUICulture));


            AppendHeader(sb, "System.Windows.Forms.InputLanguage");
            sb.AppendLine(String.Format("CurrentInputLanguage: {0}", InputLanguage.CurrentInputLanguage.Culture));
            sb.AppendLine(String.Format("DefaultInputLanguage: {0}", InputLanguage.DefaultInputLanguage.Culture));
            // InstalledInputLanguages is a non-generic collection, so Cast is needed before each
            // language is projected to its culture; the cultures are joined with "; ".
            sb.AppendLine(String.Format("InstalledInputLanguages: {0}", String.Join("; ", InputLanguage.InstalledInputLanguages.Cast<InputLanguage>().Select<InputLanguage, System.Globalization.CultureInfo>(p => p.Culture))));


            return sb.ToString();
        }

        /// <summary>
        /// Appends three lines: a full row of dashes, the header centred among dashes with one
        /// space on each side, and another full row.
        /// </summary>
        private static void AppendHeader(StringBuilder sb, string header)
        {
            const int length = 80;
            // For example, "System.Environment" has 18 characters, so remainder is 80 - 18 - 2 =
            // 60, which gives 30 dashes on each side. An odd remainder puts the extra dash on the
            // right. A header longer than 78 characters makes remainder negative, and the side
            // dashes disappear.
            int remainder = length - header.Length - 2; // remove 2 for header spacing
            StringBuilder sb2 = new StringBuilder();

            for (int i = 0; i < length; i++) sb2.Append('-');
            sb2.AppendLine();

            for (int i = 0; i < Math.Floor(remainder / 2.0); i++) sb2.Append('-');
            sb2.Append(" " + header + " ");
            for (int i = 0; i < Math.Ceiling(remainder / 2.0); i++) sb2.Append('-');
            sb2.AppendLine();

            for (int i = 0; i < length; i++) sb2.Append('-');
            sb2.AppendLine();

            sb.Append(sb2);
        }
    }
}
