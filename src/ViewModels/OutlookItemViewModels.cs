/*
 * View-model rows for Outlook data files and add-ins; the ObservableProperty fields generate
 * change-notifying properties such as IsSelected and Status for binding.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using GalvoTor.Core.Services;

namespace GalvoTor.App.ViewModels;

public sealed partial class OutlookFileItemVm : ObservableObject
{
    public string Name { get; init; } = "";
    public string FullName { get; init; } = "";

    [ObservableProperty] private bool isSelected;
    [ObservableProperty] private long sizeBytes;
    [ObservableProperty] private string sizeMB = "";
    [ObservableProperty] private string status = "";
}

public sealed partial class OutlookAddInItemVm : ObservableObject
{
    public string ProgId { get; init; } = "";
    public string Hive { get; init; } = "";
    public string Name { get; init; } = "";

    /// <summary>
    /// IsEnabled and LoadLabel are both set in From from the same LoadBehavior bit, so they agree
    /// when an item is created.
    /// </summary>
    [ObservableProperty] private bool isEnabled;
    [ObservableProperty] private string loadLabel = "";

    /// <summary>Bit 1 of LoadBehavior means "loaded"; 3 is the usual on value, 2 off.</summary>
    public static OutlookAddInItemVm From(OutlookAddIn a) => new()
    {
        ProgId = a.ProgId,
        Hive = a.Hive,
        Name = a.Name,
        IsEnabled = (a.LoadBehavior & 1) != 0,
        LoadLabel = (a.LoadBehavior & 1) != 0 ? "Bật" : "Tắt",
    };
}
