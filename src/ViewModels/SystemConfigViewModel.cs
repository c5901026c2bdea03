/*
 * Holds the bindable state of a system configuration screen: status text for five cleanup groups,
 * cleanup progress, driver backup settings, Store app removal and installed-app leftover scanning.
 * Each property is declared partial with [ObservableProperty], so the CommunityToolkit source
 * generator supplies the bodies, and each assignment raises PropertyChanged. The class has no
 * methods, so whatever logic assigns these values lives elsewhere.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using GalvoTor.Core.Models;

namespace GalvoTor.App.ViewModels;

public sealed partial class SystemConfigViewModel : ObservableObject
{
    /// <summary>
    /// The five group statuses all start with the same "not scanned yet" text and are display
    /// strings, not counts.
    /// </summary>
    [ObservableProperty]
    public partial string CleanGroupAdvStat { get; set; } = "Chưa quét";
    [ObservableProperty]
    public partial string CleanGroupAppStat { get; set; } = "Chưa quét";
    [ObservableProperty]
    public partial string CleanGroupDevStat { get; set; } = "Chưa quét";
    [ObservableProperty]
    public partial string CleanGroupMaintenanceStat { get; set; } = "Chưa quét";
    [ObservableProperty]
    public partial string CleanGroupScanStat { get; set; } = "Chưa quét";
    /// <summary>
    /// Defaults to false, which matches the initial CleanRiskHint text saying only safe items are
    /// shown.
    /// </summary>
    [ObservableProperty]
    public partial bool ShowRiskyCleanItems { get; set; }
    [ObservableProperty]
    public partial string CleanRiskHint { get; set; } = "Chỉ hiện mục an toàn";
    [ObservableProperty]
    public partial int HiddenRiskyInGroup { get; set; }
    [ObservableProperty]
    public partial bool ShowCleanProgress { get; set; }
    [ObservableProperty]
    public partial bool IsCleaning { get; set; }
    /// <summary>
    /// Plain double that defaults to 0, and no range is enforced here.
    /// </summary>
    [ObservableProperty]
    public partial double CleanProgressValue { get; set; }
    [ObservableProperty]
    public partial string CleanProgressText { get; set; } = "Chọn mục rồi bấm Dọn dẹp";
    [ObservableProperty]
    public partial string CleanPhaseTitle { get; set; } = "Sẵn sàng dọn dẹp";
    [ObservableProperty]
    public partial string CleanCurrentItem { get; set; } = "Chưa chạy";
    [ObservableProperty]
    public partial string CleanCurrentPath { get; set; } = "";
    /// <summary>
    /// Freed space is kept as preformatted text starting at "0 B", not as a byte count.
    /// </summary>
    [ObservableProperty]
    public partial string CleanFreedText { get; set; } = "0 B";
    [ObservableProperty]
    public partial string CleanItemFreedText { get; set; } = "";
    [ObservableProperty]
    public partial string CleanEtaHint { get; set; } = "";
    [ObservableProperty]
    public partial string Log { get; set; } = "Ready.";
    /// <summary>
    /// Null, the default, means no installed app is selected.
    /// </summary>
    [ObservableProperty]
    public partial InstalledApp? SelectedApp { get; set; }
    [ObservableProperty]
    public partial bool IsBusy { get; set; }
    /// <summary>
    /// Evaluated once per instance from MyDocuments. If that folder resolves to an empty string,
    /// Path.Combine returns the relative path "DriverBackup".
    /// </summary>
    [ObservableProperty]
    public partial string DriverDir { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "DriverBackup");
    [ObservableProperty]
    public partial string DriverCountText { get; set; } = "Chưa liệt kê driver";
    [ObservableProperty]
    public partial string DriverHint { get; set; } = "Sao lưu: pnputil /export-driver vào thư mục trên · Khôi phục: pnputil /add-driver từ thư mục đó";
    [ObservableProperty]
    public partial string BloatSearch { get; set; } = "";
    /// <summary>
    /// BloatFilter and LeftoverFilter are free string keys ("recommended", "all"), and nothing here
    /// limits them to known values.
    /// </summary>
    [ObservableProperty]
    public partial string BloatFilter { get; set; } = "recommended";
    [ObservableProperty]
    public partial string BloatStats { get; set; } = "Chưa tải danh sách ứng dụng Store";
    [ObservableProperty]
    public partial string BloatSelectionPreview { get; set; } = "Chưa chọn ứng dụng nào";
    /// <summary>
    /// Defaults to false, so permanent removal must be turned on explicitly.
    /// </summary>
    [ObservableProperty]
    public partial bool BloatPermanentRemoval { get; set; }
    [ObservableProperty]
    public partial bool IsRemovingBloat { get; set; }
    [ObservableProperty]
    public partial string AppSearch { get; set; } = "";
    [ObservableProperty]
    public partial string InstalledCountText { get; set; } = "Chưa tải danh sách ứng dụng";
    [ObservableProperty]
    public partial string LeftoverFilter { get; set; } = "all";
    [ObservableProperty]
    public partial string LeftoverStatsText { get; set; } = "Chọn app → Quét tàn dư Registry & Files";
}
