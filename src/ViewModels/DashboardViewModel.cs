/*
 * Holds the dashboard's state: live CPU, RAM, GPU and battery readings, hardware and software spec
 * lists, RAM stick layout, disk health, license, network and policy display fields, all supplied
 * through twelve injected services. Each [ObservableProperty] field becomes a generated public
 * property that raises change notifications, and its initializer is the value shown before any
 * data arrives. The collections are created once and exposed without setters, so bindings keep the
 * same instances and updates must change their contents. The dispatcher queue is captured when the
 * instance is built, so construction has to happen on the UI thread. LoadSpecAsync is the public
 * entry point for loading the spec data.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Diagnostics.CodeAnalysis;
using System.Net.NetworkInformation;
using System.Timers;
using Microsoft.Win32;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI.Dispatching;
using GalvoTor.Core.Services;

namespace GalvoTor.App.ViewModels;

/// <summary>ViewModel Dashboard System Information.</summary>
public sealed partial class DashboardViewModel : ObservableObject
{
    /// <summary>
    /// The service references are assigned once in the constructor and never replaced, so every
    /// operation on the instance uses the same service objects.
    /// </summary>
    private readonly ISystemMonitorService _mon;
    private readonly IRamBatteryService _ramBat;
    private readonly ISystemInfoService _info;
    private readonly ISystemConfigService _sysConfig;
    private readonly ILicenseService _lic;
    private readonly IPowerPlanService _power;
    private readonly ISystemReportService _report;
    private readonly ISystemDashboardService _dash;
    private readonly IPawnIoService _pawnIo;
    private readonly IHardwareMonitorService _hwMon;
    private readonly IPolicyService _policy;
    private readonly IAdvancedToolsService _advanced;

    /// <summary>
    /// GetForCurrentThread runs during construction and returns null on a thread without a
    /// dispatcher queue, so building the view model off the UI thread leaves _ui unusable for
    /// marshalling updates back to the UI.
    /// </summary>
    private readonly DispatcherQueue _ui = DispatcherQueue.GetForCurrentThread();

    /// <summary>
    /// These collections are getter-only, so bindings attach to one fixed instance; their change
    /// notifications reach the UI directly and are expected on the UI thread.
    /// </summary>
    public ObservableCollection<DiskUsage> Disks { get; } = new();
    public ObservableCollection<DiskVolumeGroup> DiskGroups { get; } = new();
    /// <summary>
    /// Holds the CPU samples for the history chart; the monitor tick keeps it at HistoryLength (60)
    /// points by dropping the oldest.
    /// </summary>
    public List<double> CpuHistory { get; } = new();
    /// <summary>
    /// Declared as a public const, so other code reads the limit without an instance, and the value
    /// is compiled into any assembly that references it.
    /// </summary>
    public const int HistoryLength = 60;
    private int _tickCount;

    // ── Live monitoring ──
    [ObservableProperty] private double cpuPercent;
    /// <summary>
    /// The generator creates RamPercent from this field, and the other fields below follow the same
    /// pattern; the string initializers, such as the dash placeholders, show until the first
    /// reading replaces them.
    /// </summary>
    [ObservableProperty] private double ramPercent;
    [ObservableProperty] private string ramText = "";
    [ObservableProperty] private string cpuText = "";
    [ObservableProperty] private string cpuTempText = "—";
    [ObservableProperty] private string hwGpuText = "—";
    [ObservableProperty] private string gpuNameText = "GPU";
    [ObservableProperty] private string gpuLoadText = "—";
    [ObservableProperty] private string gpuTempText = "—";
    [ObservableProperty] private string gpuClockText = "";
    [ObservableProperty] private string gpuVramText = "";
    [ObservableProperty] private string gpuVramTotalText = "";
    [ObservableProperty] private string gpuPowerText = "";
    [ObservableProperty] private double gpuLoadPercent;
    [ObservableProperty] private string hwFanText = "—";
    [ObservableProperty] private string hwFanDetailText = "";
    [ObservableProperty] private string hwPowerText = "—";
    [ObservableProperty] private string hwNetworkText = "—";
    [ObservableProperty] private string cpuNameText = "CPU";
    [ObservableProperty] private string cpuClockText = "";
    [ObservableProperty] private string cpuClockShort = "";
    [ObservableProperty] private string uptimeText = "";
    [ObservableProperty] private string lastRefreshText = "";
    [ObservableProperty] private string batteryText = "";
    [ObservableProperty] private string batteryHealthText = "Bấm để kiểm tra sức khỏe pin";
    [ObservableProperty] private bool hasBattery;
    [ObservableProperty] private int batteryPercent;
    [ObservableProperty] private double batteryHealthPercent;
    [ObservableProperty] private string acText = "";
    [ObservableProperty] private string ramOptimizeText = "";
    [ObservableProperty] private string topProcessesSummary = "Đang đo RAM tiến trình…";
    [ObservableProperty] private string topProcessesTotalGbText = "—";

    /// <summary>
    /// Bound as a fixed instance like the other collections; the summary and total-size strings
    /// above are separate properties and must be updated alongside it.
    /// </summary>
    public ObservableCollection<ProcessInfo> TopProcesses { get; } = new();

    public ObservableCollection<SpecItem> SpecHardware { get; } = new();
    public ObservableCollection<SpecItem> SpecHardwareAfterRam { get; } = new();
    public ObservableCollection<SpecDiskInfo> SpecDisks { get; } = new();
    /// <summary>
    /// SpecDiskCount and DevEnvCount are plain computed getters with no notification of their own,
    /// so a binding sees a new count only when a PropertyChanged event is raised for that name.
    /// </summary>
    public int SpecDiskCount => SpecDisks.Count;
    public int DevEnvCount => DevEnvVars.Count;
    public ObservableCollection<SpecItem> SpecSoftware { get; } = new();
    public ObservableCollection<PolicyStatusItem> PolicyStatuses { get; } = new();
    public ObservableCollection<DashboardSecurityToggle> PolicyToggles { get; } = new();

    /// <summary>
    /// Starts true, so the spec area shows its loading state from construction until the flag is
    /// cleared.
    /// </summary>
    [ObservableProperty] private bool isSpecLoading = true;
    [ObservableProperty] private string specCpuText = "";
    [ObservableProperty] private string specGpuText = "";
    [ObservableProperty] private string specGpuVramText = "";
    [ObservableProperty] private string specGpuVramSharedText = "";
    [ObservableProperty] private string specGpuDetailText = "";
    [ObservableProperty] private string specAppCountText = "—";
    [ObservableProperty] private string specPrinterDriverText = "—";
    [ObservableProperty] private string specPrinterCountText = "—";
    [ObservableProperty] private string specPrinterHintText = "";
    [ObservableProperty] private string specScannerText = "—";
    public ObservableCollection<DevEnvVar> DevEnvVars { get; } = new();
    [ObservableProperty] private string networkText = "—";
    [ObservableProperty] private string networkAdapter = "";
    [ObservableProperty] private string wifiLine = "";
    [ObservableProperty] private string wifiDetail = "";
    [ObservableProperty] private string powerPlanText = "—";
    [ObservableProperty] private int installedAppCount;
    [ObservableProperty] private string windowsLicenseText = "Đang tải…";
    [ObservableProperty] private string officeLicenseText = "";
    [ObservableProperty] private string alertText = "";
    [ObservableProperty] private bool isBusy;
    [ObservableProperty] private bool isOnline;
    [ObservableProperty] private bool hasAlert;

    /// <summary>
    /// Four of the RAM optimisation options start enabled; the low-priority standby purge is the
    /// only one that starts off.
    /// </summary>
    [ObservableProperty] private bool ramOptProcessWs = true;
    [ObservableProperty] private bool ramOptSystemWs = true;
    [ObservableProperty] private bool ramOptFlushModified = true;
    [ObservableProperty] private bool ramOptPurgeStandby = true;
    [ObservableProperty] private bool ramOptPurgeLowStandby;
    /// <summary>
    /// The dash is shown until the compression state is known; MemoryCompressionOn holds the
    /// matching boolean.
    /// </summary>
    [ObservableProperty] private string memoryCompressionText = "—";
    [ObservableProperty] private bool memoryCompressionOn;

    public ObservableCollection<RamStickInfo> RamSticks { get; } = new();
    public ObservableCollection<RamStickInfo> RamChannelASticks { get; } = new();
    public ObservableCollection<RamStickInfo> RamChannelBSticks { get; } = new();
    public ObservableCollection<RamStickInfo> RamOtherSticks { get; } = new();
    [ObservableProperty] private bool hasRamHardware;
    /// <summary>
    /// Floors the count at 1, so an empty stick list yields 1 and three sticks yield 3; like the
    /// other computed properties it needs an explicit notification to refresh.
    /// </summary>
    public int RamStickCount => Math.Max(1, RamSticks.Count);
    /// <summary>
    /// True as soon as either channel list holds one stick, so a single stick in channel B alone
    /// still counts as a channel layout.
    /// </summary>
    public bool HasRamChannelLayout => RamChannelASticks.Count > 0 || RamChannelBSticks.Count > 0;
    public bool HasRamOtherSticks => RamOtherSticks.Count > 0;

    /// <summary>Số cột lưới tem từ 1–4 (tránh tụt 2 cột dư dải khi chỉ có 3 tem).</summary>
    public int RamStickColumns
    {
        get
        {
            // Traced through the branches: 0 sticks give 1 column, 3 give 3, 4 give 4, 5 and 6
            // give 3 (two rows), and 8 or more give 4.
            var n = RamSticks.Count;
            if (n <= 0) return 1;
            if (n <= 4) return n;
            if (n <= 6) return 3;
            return 4;
        }
    }

    [ObservableProperty] private string ramHwSummary = "";
    [ObservableProperty] private string ramSticksSectionTitle = "Thanh RAM";
    [ObservableProperty] private string ramRatedDisplay = "";
    [ObservableProperty] private string ramRunningDisplay = "";
    [ObservableProperty] private string ramChannelDisplay = "";
    [ObservableProperty] private bool ramSpeedMismatch;
    [ObservableProperty] private string ramMismatchHint = "";
    [ObservableProperty] private string ramInstallAdvice = "";
    [ObservableProperty] private bool showRamInstallAdvice;
    [ObservableProperty] private bool ramInstallOptimal = true;
    [ObservableProperty] private bool showRamSpdHint;
    [ObservableProperty] private string ramSpdHint = "";
    [ObservableProperty] private bool canReadRamSpd;
    [ObservableProperty] private bool isReadingRamSpd;
    [ObservableProperty] private string mainboardText = "";
    [ObservableProperty] private string mainboardSerialText = "";
    [ObservableProperty] private string biosText = "";
    [ObservableProperty] private string biosSerialText = "";
    [ObservableProperty] private bool hasSpecDisks;
    [ObservableProperty] private string smartCtlStatusText = "";
    [ObservableProperty] private bool hasSmartCtl;
    [ObservableProperty] private bool isDiskHealthLoading;
    [ObservableProperty] private bool isSmartCtlBusy;
    [ObservableProperty] private bool showSmartCtlInstallProgress;
    [ObservableProperty] private bool isSmartCtlInstallIndeterminate = true;
    /// <summary>
    /// Progress value used when the install progress is determinate; it starts indeterminate, with
    /// the percentage text empty.
    /// </summary>
    [ObservableProperty] private double smartCtlInstallProgress;
    [ObservableProperty] private string smartCtlInstallProgressText = "";
    [ObservableProperty] private string diskHealthActionText = "";
    public ObservableCollection<DiskHealthCard> DiskHealthCards { get; } = new();
    /// <summary>
    /// The PawnIO banner flags and texts start hidden or empty, and the install button text is the
    /// default label until changed.
    /// </summary>
    [ObservableProperty] private bool showPawnIoBanner;
    [ObservableProperty] private bool canInstallPawnIo;
    [ObservableProperty] private bool canElevateForSensors;
    [ObservableProperty] private bool isPawnIoBusy;
    [ObservableProperty] private string pawnIoStatusText = "";
    [ObservableProperty] private string pawnIoInstallButtonText = "📥 Cài thư viện hỗ trợ";
    [ObservableProperty] private bool showHwRealtimeHint;
    [ObservableProperty] private string hwRealtimeHint = "";
    [ObservableProperty] private string devEnvActionText = "";
    [ObservableProperty] private string exportReportText = "📄 Xuất báo cáo";
    private bool _hwSampled;
    private bool _hwNeedsLibrary;
    private int _networkRefreshGen;
    private RamHardwareSummary? _lastRam;

    /// <summary>
    /// Computed from InstalledAppCount without its own notification, so the line refreshes in the
    /// UI only if a change for InstalledAppLine is raised too.
    /// </summary>
    public string InstalledAppLine => $"📦 {InstalledAppCount} app đã cài";

    public DashboardViewModel(
        ISystemMonitorService mon,
        IRamBatteryService ramBat,
        ISystemInfoService info,
        ISystemConfigService sysConfig,
        ILicenseService lic,
        IPowerPlanService power,
        ISystemReportService report,
        ISystemDashboardService dash,
        IPawnIoService pawnIo,
        IHardwareMonitorService hwMon,
        IPolicyService policy,
        IAdvancedToolsService advanced)
    {
        // Each dependency is stored without a null check, so a null service passed here fails only
        // when the member that uses it runs.
        _mon = mon;
        _ramBat = ramBat;
        _info = info;
        _sysConfig = sysConfig;
        _lic = lic;
        _power = power;
        _report = report;
        _dash = dash;
        _pawnIo = pawnIo;
        _hwMon = hwMon;
        _policy = policy;
        _advanced = advanced;
    }

    /// <summary>
    /// Awaits the reload instead of returning its task directly, so any exception from the spec
    /// load reaches the caller through this method's task.
    /// </summary>
    public async Task LoadSpecAsync()
        => await ReloadSpecAsync();
}
