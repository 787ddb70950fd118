using Microsoft.Win32;

namespace CtxRegistryInfo;

/// <summary>
/// The version values that an installer left under its key in HKEY_LOCAL_MACHINE; a missing key
/// or value reads as "".
/// </summary>
public class RegistryInstallInfo
{
    public RegistryInstallInfo(string subKey)
    {
        using var key = Registry.LocalMachine.OpenSubKey(subKey);
        Version = key?.GetValue("Version")?.ToString() ?? "";
        InstallBuild = key?.GetValue("InstallBuild")?.ToString() ?? "";
    }

    public string Version { get; }

    public string InstallBuild { get; }
}
