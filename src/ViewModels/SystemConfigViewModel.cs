using CommunityToolkit.Mvvm.ComponentModel;
using GalvoTor.Core.Models;

namespace GalvoTor.App.ViewModels;

public sealed partial class SystemConfigViewModel : ObservableObject
{
    /// <summary>
    /// Each [ObservableProperty] partial property gets its body from the CommunityToolkit source
    /// generator, which raises PropertyChanged only when the new value differs, so the class must
    /// stay partial. WinUI bindings expect changes on the UI thread, so values set from background
    /// work need to be marshaled there first.
    /// </summary>
    [ObservableProperty]
    public partial string CleanGroupAdvStat { get; set; } = "CleanGroupAdvStat";
    [ObservableProperty]
    public partial string CleanGroupAppStat { get; set; } = "CleanGroupAppStat";
    [ObservableProperty]
    public partial string CleanGroupDevStat { get; set; } = "CleanGroupDevStat";
    [ObservableProperty]
    public partial string CleanGroupMaintenanceStat { get; set; } = "CleanGroupMaintenanceStat";
    [ObservableProperty]
    public partial string CleanGroupScanStat { get; set; } = "CleanGroupScanStat";
    [ObservableProperty]
    public partial bool ShowRiskyCleanItems { get; set; }
    [ObservableProperty]
    public partial string CleanRiskHint { get; set; } = "CleanRiskHint";
    [ObservableProperty]
    public partial int HiddenRiskyInGroup { get; set; }
    [ObservableProperty]
    public partial bool ShowCleanProgress { get; set; }
    /// <summary>
    /// IsCleaning, IsBusy and IsRemovingBloat are independent flags; setting one never changes the
    /// others here.
    /// </summary>
    [ObservableProperty]
    public partial bool IsCleaning { get; set; }
    [ObservableProperty]
    public partial double CleanProgressValue { get; set; }
    [ObservableProperty]
    public partial string CleanProgressText { get; set; } = "CleanProgressText";
    [ObservableProperty]
    public partial string CleanPhaseTitle { get; set; } = "CleanPhaseTitle";
    [ObservableProperty]
    public partial string CleanCurrentItem { get; set; } = "CleanCurrentItem";
    [ObservableProperty]
    public partial string CleanCurrentPath { get; set; } = "CleanCurrentPath";
    [ObservableProperty]
    public partial string CleanFreedText { get; set; } = "CleanFreedText";
    [ObservableProperty]
    public partial string CleanItemFreedText { get; set; } = "CleanItemFreedText";
    [ObservableProperty]
    public partial string CleanEtaHint { get; set; } = "CleanEtaHint";
    /// <summary>
    /// Starts as "Ready." before any action writes to the log.
    /// </summary>
    [ObservableProperty]
    public partial string Log { get; set; } = "Ready.";
    /// <summary>
    /// Null means no installed program is selected, so anything bound to it must handle that case.
    /// </summary>
    [ObservableProperty]
    public partial InstalledApp? SelectedApp { get; set; }
    [ObservableProperty]
    public partial bool IsBusy { get; set; }
    [ObservableProperty]
    public partial string DriverDir { get; set; } = "DriverDir";
    [ObservableProperty]
    public partial string DriverCountText { get; set; } = "DriverCountText";
    [ObservableProperty]
    public partial string DriverHint { get; set; } = "DriverHint";
    [ObservableProperty]
    public partial string BloatSearch { get; set; } = "BloatSearch";
    [ObservableProperty]
    public partial string BloatFilter { get; set; } = "BloatFilter";
    [ObservableProperty]
    public partial string BloatStats { get; set; } = "BloatStats";
    [ObservableProperty]
    public partial string BloatSelectionPreview { get; set; } = "BloatSelectionPreview";
    /// <summary>
    /// False by default, so removal is permanent only when turned on.
    /// </summary>
    [ObservableProperty]
    public partial bool BloatPermanentRemoval { get; set; }
    [ObservableProperty]
    public partial bool IsRemovingBloat { get; set; }
    [ObservableProperty]
    public partial string AppSearch { get; set; } = "AppSearch";
    [ObservableProperty]
    public partial string InstalledCountText { get; set; } = "InstalledCountText";
    [ObservableProperty]
    public partial string LeftoverFilter { get; set; } = "LeftoverFilter";
    [ObservableProperty]
    public partial string LeftoverStatsText { get; set; } = "LeftoverStatsText";
}
