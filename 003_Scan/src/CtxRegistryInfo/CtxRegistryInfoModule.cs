namespace CtxRegistryInfo;

/// <summary>
/// Install information of the scanner software, as the installers left it in the registry.
/// </summary>
public static class CtxRegistryInfoModule
{
    /// <summary>
    /// The installed scanner driver; read from the registry on each access.
    /// </summary>
    public static RegistryInstallInfo WideSystem => new RegistryInstallInfo(@"SOFTWARE\Belmetor\WideSystem");
}
