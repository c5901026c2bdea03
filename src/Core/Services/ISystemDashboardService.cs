namespace GalvoTor.Core.Services;

/// <summary>Dashboard readings and actions: processes, volumes, network, disk health, dev variables.</summary>
public interface ISystemDashboardService
{
    /// <summary>Processes grouped by name, biggest working set first.</summary>
    IReadOnlyList<ProcessInfo> GetTopProcesses(int count);

    /// <summary>Fixed volumes grouped by the physical disk that holds them.</summary>
    IReadOnlyList<DiskVolumeGroup> GetDiskGroups();

    Task<NetworkStatus> GetNetworkAsync(CancellationToken ct);

    IReadOnlyList<DevEnvVar> GetDevEnvVars();

    /// <summary>Sets each missing user variable whose known install folder exists; returns how many.</summary>
    int ConfigureMissingDevEnv(Action<string> log);

    /// <summary>Full path of smartctl.exe, or null.</summary>
    string FindSmartCtl();

    Task<IReadOnlyList<DiskHealthCard>> GetDiskHealthAsync(string smartctl, CancellationToken ct);

    /// <summary>winget install smartmontools; each output line goes to onLine.</summary>
    Task<bool> InstallSmartCtlAsync(Action<string> onLine, CancellationToken ct);

    /// <summary>Starts a program, or shell-executes a URI / .cpl / .msc.</summary>
    Task LaunchAsync(string file, string args);
}

public sealed class ProcessInfo
{
    public string Name { get; init; } = "";
    /// <summary>How many processes carry this name.</summary>
    public int Count { get; init; }
    public long WorkingSetBytes { get; init; }
    public string MemoryText { get; init; } = "";
    /// <summary>Share of physical memory, 0–100.</summary>
    public double Percent { get; init; }
    public string DisplayName => Count > 1 ? $"{Name} ({Count})" : Name;
}

public sealed class DiskUsage
{
    public string Name { get; init; } = "";
    public string Label { get; init; } = "";
    public long TotalBytes { get; init; }
    public long FreeBytes { get; init; }
    public double UsedPercent => TotalBytes > 0 ? Math.Round((TotalBytes - FreeBytes) * 100.0 / TotalBytes, 1) : 0;
    public string Title => string.IsNullOrEmpty(Label) ? Name : $"{Name} {Label}";
    public string UsageText { get; init; } = "";
    public string FreeText { get; init; } = "";
    /// <summary>Less than 10 % free.</summary>
    public bool IsLow => TotalBytes > 0 && FreeBytes * 10 < TotalBytes;
}

public sealed class DiskVolumeGroup
{
    public string DiskTitle { get; init; } = "";
    public string DiskDetail { get; init; } = "";
    public IReadOnlyList<DiskUsage> Volumes { get; init; } = [];
}

public sealed class DiskHealthCard
{
    public string Title { get; init; } = "";
    public string Device { get; init; } = "";
    public string Serial { get; init; } = "";
    public string CapacityText { get; init; } = "";
    /// <summary>"ok", "warn" or "danger".</summary>
    public string Tone { get; init; } = "ok";
    public string HealthText { get; init; } = "";
    public string TemperatureText { get; init; } = "";
    public string PowerOnText { get; init; } = "";
    public string WrittenText { get; init; } = "";
    /// <summary>Remaining life 0–100 when the drive reports wear; null otherwise.</summary>
    public double? LifePercent { get; init; }
    public string LifeText => LifePercent is { } p ? $"Tuổi thọ còn {p:0}%" : "";
}

public sealed class DevEnvVar
{
    public string Name { get; init; } = "";
    public string Value { get; init; } = "";
    public bool IsSet => Value != "";
    /// <summary>Install folder found on this machine for a missing variable, else "".</summary>
    public string SuggestedPath { get; init; } = "";
    public bool CanConfigure => !IsSet && SuggestedPath != "";
    public string StatusText => IsSet ? "✅ Đã đặt" : CanConfigure ? "⚠️ Thiếu — có thể tự đặt" : "— Chưa cài";
    public string ValueText => IsSet ? Value : SuggestedPath;
}

public sealed record NetworkStatus
{
    public bool IsOnline { get; init; }
    public string Text { get; init; } = "";
    public string Adapter { get; init; } = "";
    public string WifiLine { get; init; } = "";
    public string WifiDetail { get; init; } = "";
}

public sealed class PolicyStatusItem
{
    public string Name { get; init; } = "";
    public string StatusText { get; init; } = "";
}
