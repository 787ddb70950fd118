/*
 * A registry key to dump: a hive, which defaults to LocalMachine, and a subkey path under it.
 */
using Microsoft.Win32;

namespace SupportPackage.DataTypes
{
    public class RegistryKeyEntry
    {
        public RegistryHive Hive { get; set; } = RegistryHive.LocalMachine;
        public string SubKey { get; set; } = "";
    }
}
