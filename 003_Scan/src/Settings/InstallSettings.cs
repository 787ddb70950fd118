using System.Reflection;

namespace Scan.Settings;

/// <summary>
/// What this build of the program is: its product name and version from the assembly, and the
/// brand and skin it is made for.
/// </summary>
public static class InstallSettings
{
    private static readonly AssemblyName Assembly = typeof(InstallSettings).Assembly.GetName();

    public static string Product => Assembly.Name ?? "Scan";
    public static string Brand => "Belmetor";
    public static SkinType Skin => SkinType.Belmetor;
    /// <summary>
    /// Major.Minor.Build of the assembly version, e.g. "1.0.0".
    /// </summary>
    public static string Version => Assembly.Version?.ToString(3) ?? "";
    /// <summary>
    /// The revision of the assembly version.
    /// </summary>
    public static int Build => Assembly.Version?.Revision ?? 0;
}
