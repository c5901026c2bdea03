using CommunityToolkit.Mvvm.ComponentModel;

namespace GalvoTor.Core.Models;

/// <summary>One Store (Appx) package from Get-AppxPackage.</summary>
public sealed partial class BloatApp : ObservableObject
{
    public string Name { get; init; } = "";
    public string PackageFullName { get; init; } = "";
    public string Version { get; init; } = "";
    /// <summary>On the list of apps commonly removed (games, news, ads …).</summary>
    public bool IsRecommended { get; init; }
    public bool NonRemovable { get; init; }

    public string CategoryText => NonRemovable ? "Hệ thống" : IsRecommended ? "Nên gỡ" : "Ứng dụng Store";

    [ObservableProperty] private bool isSelected;
}
