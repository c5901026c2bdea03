namespace GalvoTor.Core.Services;

/// <summary>Live readings beyond ISystemMonitorService: clocks, GPU, battery rate, network speed.</summary>
public interface IHardwareMonitorService
{
    /// <summary>Unknown values stay null; never throws for a missing sensor.</summary>
    Task<HardwareReading> ReadAsync(CancellationToken ct);
}

public sealed class HardwareReading
{
    public double? CpuClockMhz { get; init; }
    public string GpuName { get; init; } = "";
    public double? GpuLoadPercent { get; init; }
    public double? GpuTempC { get; init; }
    public double? GpuClockMhz { get; init; }
    public long? GpuVramUsedBytes { get; init; }
    public long? GpuVramTotalBytes { get; init; }
    public double? GpuPowerW { get; init; }
    public string FanDetail { get; init; } = "";
    /// <summary>Battery charge (+) / discharge (−) rate in watts.</summary>
    public double? BatteryRateW { get; init; }
    public double? NetDownBps { get; init; }
    public double? NetUpBps { get; init; }
}
