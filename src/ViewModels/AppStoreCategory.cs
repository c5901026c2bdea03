using CommunityToolkit.Mvvm.ComponentModel;

namespace GalvoTor.App.ViewModels;

/// <summary>Danh mục App Store kèm số lượng ứng dụng.</summary>
public sealed partial class AppStoreCategory : ObservableObject
{
    public string Key { get; init; } = "";

    public string Label { get; init; } = "";

    public int Count { get; init; }

    public string LabelWithCount => $"{Label} ({Count})";

    /// <summary>
    /// Only IsActive raises change notifications; Key, Label and Count are fixed at creation.
    /// </summary>
    [ObservableProperty]
    private bool isActive;
}
