namespace GalvoTor.Core.Services;

public interface ISystemMonitorService
{
    /// <summary>CPU load since the previous call, memory load and what sensors tell; may throw.</summary>
    SystemSnapshot GetSnapshot();
}

public sealed class SystemSnapshot
{
    public double CpuPercent { get; init; }
    public double RamPercent { get; init; }
    public double? CpuTemperatureC { get; init; }
    public HardwareSnapshot Hw { get; init; } = new();
}

public sealed class HardwareSnapshot
{
    /// <summary>Short GPU line, empty when no sensor answers.</summary>
    public string GpuShortLine { get; init; } = "";
    /// <summary>Main fan reading, empty when no sensor answers.</summary>
    public string FanMainText { get; init; } = "";
}
