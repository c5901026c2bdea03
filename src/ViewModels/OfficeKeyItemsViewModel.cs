/*
 * Defines two bindable item types: an app choice with display data and a selection flag that
 * starts true, and an offline path entry whose readiness flag drives a badge text and colour.
 */
using System.IO;
using CommunityToolkit.Mvvm.ComponentModel;

namespace GalvoTor.App.ViewModels;

public sealed partial class OfficeAppChoice : ObservableObject
{
    public string Id { get; init; } = "";
    public string DisplayName { get; init; } = "";
    public string Letter { get; init; } = "?";
    public string BrandHex { get; init; } = "#173A63";
    public string IconPath { get; init; } = "";

    [ObservableProperty] private bool isSelected = true;

    public bool HasIcon => !string.IsNullOrWhiteSpace(IconPath);
}

public sealed partial class OfficeOfflinePathEntry : ObservableObject
{
    public string Path { get; init; } = "";

    [ObservableProperty] private bool isReady;
    [ObservableProperty] private bool isActive;
    [ObservableProperty] private string summary = "";

    public string ReadyBadge => IsReady ? "Sẵn sàng" : "Chưa đủ";
    public string ReadyTone => IsReady ? "#FF0F7A4A" : "#FF8A5A10";

    /// <summary>
    /// The badge and colour are computed from IsReady and have no setters, so without these
    /// notifications bound views would keep the old badge after IsReady changes.
    /// </summary>
    partial void OnIsReadyChanged(bool value)
    {
        OnPropertyChanged(nameof(ReadyBadge));
        OnPropertyChanged(nameof(ReadyTone));
    }
}
