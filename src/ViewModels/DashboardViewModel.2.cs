using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GalvoTor.App.Models;
using GalvoTor.App.Services;
using Microsoft.UI.Dispatching;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Win32;
using System.Net.NetworkInformation;
using System.Security.Principal;
using System.Timers;

namespace GalvoTor.App.ViewModels;

public sealed partial class DashboardViewModel : ObservableObject
{
    /// <summary>
    /// The toolkit's source generator supplies each [ObservableProperty] partial property's body
    /// and change notification, so the class must stay partial. IsSpecLoading starts true, so the
    /// view shows its loading state until something sets it false.
    /// </summary>
    [ObservableProperty]
    public partial bool IsSpecLoading { get; set; } = true;

    [ObservableProperty]
    public partial string TopProcessesSummary { get; set; } = "";
    [ObservableProperty]
    public partial string TopProcessesTotalGbText { get; set; } = "";
    [ObservableProperty]
    public partial string NetworkText { get; set; } = "Đang lấy kết nối mạng...";
    [ObservableProperty]
    public partial string NetworkAdapter { get; set; } = "";
    [ObservableProperty]
    public partial string WifiLine { get; set; } = "";
    [ObservableProperty]
    public partial string WifiDetail { get; set; } = "";
    /// <summary>
    /// Starts false, so the dashboard never reports a connection before a status has been assigned.
    /// </summary>
    [ObservableProperty]
    public partial bool IsOnline { get; set; } = false;

    [ObservableProperty]
    public partial string PowerPlanText { get; set; } = "Đang đọc...";

    [ObservableProperty]
    public partial string WindowsLicenseText { get; set; } = "Đang kiểm tra...";
    [ObservableProperty]
    public partial string OfficeLicenseText { get; set; } = "Đang kiểm tra...";
    [ObservableProperty]
    public partial string AlertText { get; set; } = "";
    [ObservableProperty]
    public partial bool HasAlert { get; set; } = false;

    /// <summary>
    /// Only process working-set trimming is selected by default. The other memory-cleaning options
    /// start unchecked.
    /// </summary>
    [ObservableProperty]
    public partial bool RamOptProcessWs { get; set; } = true;
    [ObservableProperty]
    public partial bool RamOptSystemWs { get; set; }
    [ObservableProperty]
    public partial bool RamOptFlushModified { get; set; }
    /// <summary>
    /// This is written by hand but behaves like the generated properties: SetProperty stores the
    /// value and raises PropertyChanged only when the value differs.
    /// </summary>
    private bool _ramOptPurgeStandby;
    public bool RamOptPurgeStandby
    {
        get => _ramOptPurgeStandby;
        set => SetProperty(ref _ramOptPurgeStandby, value);
    }

    private bool _ramOptPurgeLowStandby;
    public bool RamOptPurgeLowStandby
    {
        get => _ramOptPurgeLowStandby;
        set => SetProperty(ref _ramOptPurgeLowStandby, value);
    }

    [ObservableProperty]
    public partial string MemoryCompressionText { get; set; } = "\u0110ang ki\u1ec3m tra...";
    [ObservableProperty]
    public partial bool MemoryCompressionOn { get; set; }

    [ObservableProperty]
    public partial bool HasRamHardware { get; set; }
    [ObservableProperty]
    public partial string RamHwSummary { get; set; } = "";
    [ObservableProperty]
    public partial string RamSticksSectionTitle { get; set; } = "";
    [ObservableProperty]
    public partial string RamRatedDisplay { get; set; } = "";
    [ObservableProperty]
    public partial string RamRunningDisplay { get; set; } = "";
    [ObservableProperty]
    public partial string RamChannelDisplay { get; set; } = "";
    [ObservableProperty]
    public partial string RamMismatchHint { get; set; } = "";
    [ObservableProperty]
    public partial bool RamSpeedMismatch { get; set; }
    [ObservableProperty]
    public partial string RamInstallAdvice { get; set; } = "";
    [ObservableProperty]
    public partial bool ShowRamInstallAdvice { get; set; }
    [ObservableProperty]
    public partial bool RamInstallOptimal { get; set; }
    [ObservableProperty]
    public partial string RamSpdHint { get; set; } = "";
    [ObservableProperty]
    public partial bool ShowRamSpdHint { get; set; }
    /// <summary>
    /// Both start false, so SPD reading stays unavailable and idle until they are set.
    /// </summary>
    [ObservableProperty]
    public partial bool CanReadRamSpd { get; set; }
    [ObservableProperty]
    public partial bool IsReadingRamSpd { get; set; }
}
