namespace GalvoTor.Core.Models;

/// <summary>One third-party driver package from <c>pnputil /enum-drivers</c>.</summary>
public sealed class DriverEntry
{
    /// <summary>Name in the driver store, e.g. oem12.inf.</summary>
    public string PublishedName { get; init; } = "";
    public string OriginalName { get; init; } = "";
    public string ProviderName { get; init; } = "";
    public string ClassName { get; init; } = "";
    /// <summary>Date and version as pnputil prints them, e.g. "06/21/2006 10.0.19041.1".</summary>
    public string Version { get; init; } = "";
}
