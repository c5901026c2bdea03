using GalvoTor.Core.Helpers;

namespace GalvoTor.Core.Models;

/// <summary>One program from the Uninstall registry keys.</summary>
public sealed class InstalledApp
{
    public string Name { get; init; } = "";
    public string Publisher { get; init; } = "";
    public string Version { get; init; } = "";
    public string InstallLocation { get; init; } = "";
    /// <summary>dd/MM/yyyy, or "" when the key has no InstallDate.</summary>
    public string InstallDate { get; init; } = "";
    public long EstimatedSizeKb { get; init; }
    public string SizeText => EstimatedSizeKb > 0 ? ByteSize.Format(EstimatedSizeKb * 1024) : "—";
    public string UninstallString { get; init; } = "";
    public string QuietUninstallString { get; init; } = "";
    /// <summary>The app's own Uninstall key, e.g. HKLM\SOFTWARE\…\Uninstall\{GUID}.</summary>
    public string RegistryKey { get; init; } = "";
}
