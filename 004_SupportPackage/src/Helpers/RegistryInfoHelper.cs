/*
 * Dumps the configured registry keys as INI-style text, including all their values and subkeys, in
 * one registry view (32-bit or 64-bit). Create opens each hive and subkey and warns about any that
 * are missing. It then calls AddRegistryInfo, which writes the key name in brackets, then one
 * "name = value" line per value, and then recurses depth-first into each subkey.
 */
using System;
using System.Text;
using Microsoft.Win32;
using SupportPackage.DataTypes;

namespace SupportPackage.Helpers
{
    public static class RegistryInfoHelper
    {
        public static string Create(PackageInfo info, RegistryView view)
        {
            StringBuilder sb = new StringBuilder();
            foreach (RegistryKeyEntry entry in info.RegistryKeyEntries)
            {
                using (RegistryKey hive = RegistryKey.OpenBaseKey(entry.Hive, view))
                using (RegistryKey key = hive.OpenSubKey(entry.SubKey))
                {
                    // OpenSubKey returns null for a missing key, so a missing key is reported as a
                    // warning and the dump continues.
                    if (key != null)
                    {
                        ConsoleOutput.Message(String.Format("Adding {0}...", key.Name), 1);
                        AddRegistryInfo(key, sb);
                    }
                    else
                    {
                        ConsoleOutput.Warning(String.Format(@"{0}\{1} doesn't exist...", entry.Hive, entry.SubKey), 1);
                    }
                }
            }
            // This is empty when no listed key was found, and FillEntries then leaves that
            // registry file out of the archive.
            return sb.ToString();
        }

        private static void AddRegistryInfo(RegistryKey key, StringBuilder sb)
        {
            sb.AppendLine("[" + key.Name + "]");
            foreach (string value in key.GetValueNames())
            {
                object o = key.GetValue(value);
                sb.AppendLine(value + " = " + o);
            }
            foreach (string subkey in key.GetSubKeyNames())
            {
                using (RegistryKey sk = key.OpenSubKey(subkey))
                {
                    if (sk != null)
                        AddRegistryInfo(sk, sb);
                }
            }
        }
    }
}
