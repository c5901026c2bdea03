using CommunityToolkit.Mvvm.ComponentModel;

namespace GalvoTor.Core.Services;

/// <summary>Memory modules, memory lists and the battery.</summary>
public interface IRamBatteryService
{
    /// <summary>Modules from Win32_PhysicalMemory (+ slot count); empty Sticks when WMI gives none.</summary>
    RamHardwareSummary GetRamHardware();

    /// <summary>SMBIOS details the BIOS copied from each module's SPD, keyed by slot (DeviceLocator).</summary>
    IReadOnlyDictionary<string, string> ReadModuleDetails();

    BatteryStatus GetBattery();

    /// <summary>powercfg /batteryreport /xml; null when the report names no battery.</summary>
    Task<BatteryHealth> GetBatteryHealthAsync(CancellationToken ct);

    /// <summary>Empties working sets / memory lists as asked (needs admin); steps logged in the result.</summary>
    RamOptimizeResult OptimizeRam(RamOptimizeOptions options);
}

public sealed partial class RamStickInfo : ObservableObject
{
    public string Slot { get; init; } = "";
    public string BankLabel { get; init; } = "";
    /// <summary>"A", "B", or "" when the labels name no channel A/B.</summary>
    public string Channel { get; init; } = "";
    public long CapacityBytes { get; init; }
    public string CapacityText { get; init; } = "";
    public string MemoryType { get; init; } = "";
    public string Manufacturer { get; init; } = "";
    public string PartNumber { get; init; } = "";
    public int RatedMhz { get; init; }
    public int RunningMhz { get; init; }
    public string SpeedText { get; init; } = "";
    public string Title => $"{CapacityText} {MemoryType}".Trim();
    public string SlotText => string.IsNullOrEmpty(BankLabel) ? Slot : $"{Slot} · {BankLabel}";

    /// <summary>Filled by "read SPD" after the list is shown.</summary>
    [ObservableProperty] private string spdText = "";
}

public sealed class RamHardwareSummary
{
    public IReadOnlyList<RamStickInfo> Sticks { get; init; } = [];
    /// <summary>Slots on the board (Win32_PhysicalMemoryArray.MemoryDevices); 0 when unknown.</summary>
    public int TotalSlots { get; init; }
    public long TotalBytes { get; init; }
    public string MemoryType { get; init; } = "";
    public int RatedMhz { get; init; }
    public int RunningMhz { get; init; }
}

public sealed class BatteryStatus
{
    public bool HasBattery { get; init; }
    public int Percent { get; init; }
    public bool OnAc { get; init; }
    public bool Charging { get; init; }
    /// <summary>Minutes left on battery; null on AC or when Windows does not know.</summary>
    public int? RunTimeMinutes { get; init; }
}

public sealed class BatteryHealth
{
    public long DesignMwh { get; init; }
    public long FullChargeMwh { get; init; }
    public int? CycleCount { get; init; }
    public double Percent => DesignMwh > 0 ? Math.Round(FullChargeMwh * 100.0 / DesignMwh, 1) : 0;
}

public sealed class RamOptimizeOptions
{
    public bool ProcessWorkingSets { get; init; }
    public bool SystemWorkingSets { get; init; }
    public bool FlushModified { get; init; }
    public bool PurgeStandby { get; init; }
    public bool PurgeLowStandby { get; init; }
}

public sealed class RamOptimizeResult
{
    public long AvailableBefore { get; init; }
    public long AvailableAfter { get; init; }
    public IReadOnlyList<string> Steps { get; init; } = [];
}
