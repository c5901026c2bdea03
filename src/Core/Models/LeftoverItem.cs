using CommunityToolkit.Mvvm.ComponentModel;
using GalvoTor.Core.Helpers;

namespace GalvoTor.Core.Models;

/// <summary>A registry key or folder left behind by an app.</summary>
public sealed partial class LeftoverItem : ObservableObject
{
    public bool IsRegistry { get; init; }
    /// <summary>Folder path, or registry key as HKLM\… / HKCU\….</summary>
    public string Path { get; init; } = "";
    public long SizeBytes { get; init; }
    public string KindText => IsRegistry ? "Registry" : "Thư mục";
    public string SizeText => IsRegistry ? "" : ByteSize.Format(SizeBytes);

    [ObservableProperty] private bool isSelected = true;
}
