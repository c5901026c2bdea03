/*
 * Holds the view model's observable state and the change hooks that keep derived UI text and
 * filtered lists in step with it. The CommunityToolkit source generator turns each
 * [ObservableProperty] field into a property whose setter raises change notification and then
 * calls the matching partial On…Changed method shown here. Most hooks just re-run a refresh of one
 * visible list. Selecting an app resets all leftover state so no counts from the previous app
 * remain.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using GalvoTor.Core.Models;

namespace GalvoTor.App.ViewModels;

public sealed partial class SystemConfigViewModel : ObservableObject
{
    /// <summary>
    /// The leftover counters and HasLeftovers are reset together in OnSelectedAppChanged.
    /// </summary>
    [ObservableProperty]
    private int leftoverRegCount;

    [ObservableProperty]
    private int leftoverFileCount;

    [ObservableProperty]
    private bool hasLeftovers;

    /// <summary>
    /// While true, OnSelectedAppChanged leaves the clean progress texts alone.
    /// </summary>
    [ObservableProperty]
    private bool isWiping;
    [ObservableProperty] private string sidePaneTitle = "Thiết lập hệ thống";
    [ObservableProperty] private string sideQueueTitle = "Tiến trình đang xử lý";
    [ObservableProperty] private string sideFreedLabel = "Đã giải phóng:";

    /// <summary>
    /// Wi-Fi fields are display-ready strings with a dash placeholder until real values are
    /// written.
    /// </summary>
    [ObservableProperty] private bool wifiConnected;
    [ObservableProperty] private string wifiCurrentSsid = "Chưa kết nối";
    [ObservableProperty] private string wifiSignalText = "Tín hiệu: —";
    [ObservableProperty] private string wifiSpeedText = "Tốc độ: —";
    [ObservableProperty] private string wifiBandText = "Băng tần: —";
    [ObservableProperty] private string wifiAuthText = "Xác thực: WPA2-PSK";
    [ObservableProperty] private string wifiIpText = "IPv4: —";
    [ObservableProperty] private string wifiMacText = "MAC: —";
    [ObservableProperty] private string wifiDnsText = "DNS: —";
    [ObservableProperty] private string wifiGatewayText = "Gateway: —";
    [ObservableProperty] private string wifiAdapterText = "Adapter: —";
    [ObservableProperty] private string wifiSummary = "Kết nối Wi-Fi đã bật. Chọn mạng và nhập thông tin để sẵn sàng.";

    partial void OnHostsContentChanged(string value)
    {
        UpdateHostsPreview();
    }

    partial void OnSelectedTabIndexChanged(int value)
    {
        // Flags the single tab whose Index equals value; if no tab matches, none is active.
        foreach (var item in ConfigTabs)
            item.IsActive = item.Index == value;
        UpdateSidePaneChrome(value);
    }

    partial void OnCleanGroupChanged(string value) => RefreshVisibleCleanTargets();

    partial void OnShowRiskyCleanItemsChanged(bool value)
    {
        // Both filter properties are computed from ShowRiskyCleanItems, so their notifications
        // must be raised by hand.
        OnPropertyChanged(nameof(IsCleanRiskFilterSafe));
        OnPropertyChanged(nameof(IsCleanRiskFilterAll));
        RefreshVisibleCleanTargets();
    }

    /// <summary>
    /// CleanProgressLine is built from both texts, so a change to either must re-notify it.
    /// </summary>
    partial void OnCleanProgressTextChanged(string value) => OnPropertyChanged(nameof(CleanProgressLine));
    partial void OnCleanFreedTextChanged(string value) => OnPropertyChanged(nameof(CleanProgressLine));

    partial void OnSelectedAppChanged(InstalledApp? value)
    {
        Leftovers.Clear();
        VisibleLeftovers.Clear();
        HasLeftovers = false;
        LeftoverRegCount = 0;
        LeftoverFileCount = 0;
        LeftoverStatsText = value is null ? "Chọn app → Quét tàn dư Registry & Files" : $"Sẵn sàng quét tàn dư: {value.Name}";

        // Only updates the pane texts on tab index 2 and when no wipe is running, so a wipe's live
        // status is not overwritten.
        if (SelectedTabIndex == 2 && !IsWiping)
        {
            CleanCurrentItem = value?.Name ?? "Chọn ứng dụng bên trái";
            CleanProgressText = value is null ? "Gỡ sạch · quét Registry · xóa tàn dư" : $"{value.Publisher} · {value.SizeText}";
        }
    }

    partial void OnBloatSearchChanged(string value) => RefreshVisibleBloatware();
    partial void OnBloatFilterChanged(string value) => RefreshVisibleBloatware();
    partial void OnAppSearchChanged(string value) => RefreshVisibleInstalledApps();
    partial void OnLeftoverFilterChanged(string value) => RefreshVisibleLeftovers();
}
