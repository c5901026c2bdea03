/*
 * Gathers one hardware reading per ReadAsync call. The nvidia-smi query starts first, and only
 * when the executable was found at construction. It runs while WMI performance and battery
 * counters are read on the thread pool and network byte counters are sampled. nvidia-smi values
 * win over WMI for GPU load and VRAM. Name and total VRAM come from a cached WMI lookup. Each
 * source fails on its own and leaves its fields null. Network rates rely on _lastNet from the
 * previous call, so the first call has none.
 */
using System.Globalization;
using System.Management;
using System.Net.NetworkInformation;
using GalvoTor.Core.Services;

namespace GalvoTor.App.Services.Implementations;

/// <summary>
/// Readings through WMI performance classes (CPU clock, GPU engines and memory), root\wmi
/// BatteryStatus, interface byte counters and, for NVIDIA cards, nvidia-smi.
/// </summary>
public sealed class HardwareMonitorService(IProcessRunner proc) : IHardwareMonitorService
{
    private readonly IProcessRunner _proc = proc;
    /// <summary>
    /// Lazy runs ReadGpu once. In its default mode an exception is cached, so every later Value
    /// rethrows it; the catch in ReadAsync handles that on each call.
    /// </summary>
    private readonly Lazy<(string Name, long Vram, string Driver, string Resolution)> _gpu = new(SystemInfoService.ReadGpu);
    /// <summary>
    /// Resolved once: the first of the two paths that exists, or null when neither does.
    /// </summary>
    private readonly string _nvidiaSmi = new[]
    {
        Path.Combine(Environment.SystemDirectory, "nvidia-smi.exe"),
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"NVIDIA Corporation\NVSMI\nvidia-smi.exe"),
    }.FirstOrDefault(File.Exists);
    private (long Down, long Up, DateTime At)? _lastNet;

    public async Task<HardwareReading> ReadAsync(CancellationToken ct)
    {
        // Started before the WMI read so both run at the same time; when there is no nvidia-smi, a
        // completed null stands in.
        var nv = _nvidiaSmi != null ? ReadNvidiaAsync(ct) : Task.FromResult<double?[]>(null);
        var w = await Task.Run(ReadWmi, ct).ConfigureAwait(false);
        var (down, up) = ReadNetRates();
        double?[] n = null;
        // Any failure except cancellation leaves n null, so GPU fields fall back to WMI values or
        // stay null.
        try { n = await nv.ConfigureAwait(false); }
        catch (Exception e) when (e is not OperationCanceledException) { /* no NVIDIA reading this time */ }

        (string Name, long Vram, string, string) gpu = ("", 0, "", "");
        try { gpu = _gpu.Value; }
        catch (ManagementException) { /* no GPU name */ }

        return new HardwareReading
        {
            CpuClockMhz = w.CpuMhz,
            GpuName = gpu.Name,
            GpuLoadPercent = n?[3] ?? w.GpuLoad,
            GpuTempC = n?[0],
            GpuClockMhz = n?[1],
            GpuPowerW = n?[2],
            GpuVramUsedBytes = n?[4] is { } mib ? (long)(mib * 1048576) : w.VramUsed,
            GpuVramTotalBytes = n?[5] is { } tmib ? (long)(tmib * 1048576) : gpu.Vram > 0 ? gpu.Vram : null,
            FanDetail = n?[6] is { } fan ? $"Quạt GPU {fan:0}%" : "",
            BatteryRateW = w.BatteryW,
            NetDownBps = down,
            NetUpBps = up,
        };
    }

    private static (double? CpuMhz, double? GpuLoad, long? VramUsed, double? BatteryW) ReadWmi()
    {
        double? cpu = null, gpu = null, battery = null;
        long? vram = null;
        try
        {
            // For example, ProcessorFrequency 2800 and PercentProcessorPerformance 125 give 2800 ×
            // 125 / 100 = 3500 MHz; a frequency of 0 leaves cpu null.
            var p = Wmi.Query("SELECT PercentProcessorPerformance, ProcessorFrequency FROM Win32_PerfFormattedData_Counters_ProcessorInformation WHERE Name = '_Total'").FirstOrDefault();
            if (p != null && p.Long("ProcessorFrequency") > 0) cpu = p.Long("ProcessorFrequency") * p.Long("PercentProcessorPerformance") / 100.0;
        }
        catch (ManagementException) { }
        try
        {
            // Task Manager's GPU load: the busiest engine type, summed over processes.
            var engines = Wmi.Query("SELECT Name, UtilizationPercentage FROM Win32_PerfFormattedData_GPUPerformanceCounters_GPUEngine");
            if (engines.Count > 0)
                gpu = Math.Min(100, engines.GroupBy(e => e.Str("Name").Split("engtype_").Last()).Max(g => g.Sum(e => e.Long("UtilizationPercentage"))));
            var mem = Wmi.Query("SELECT DedicatedUsage FROM Win32_PerfFormattedData_GPUPerformanceCounters_GPUAdapterMemory");
            // Takes the largest adapter's dedicated usage, not the sum over adapters.
            if (mem.Count > 0) vram = mem.Max(m => m.Long("DedicatedUsage"));
        }
        catch (ManagementException) { }
        try
        {
            var b = Wmi.Query("SELECT ChargeRate, DischargeRate, Charging, Discharging FROM BatteryStatus", @"root\wmi").FirstOrDefault();
            if (b != null)
                battery = b["Discharging"] is true ? -b.Long("DischargeRate") / 1000.0 : b["Charging"] is true ? b.Long("ChargeRate") / 1000.0 : 0;
        }
        catch (ManagementException) { }
        // Each block catches separately, so a missing class drops only its own values.
        return (cpu, gpu, vram, battery);
    }

    private (double? Down, double? Up) ReadNetRates()
    {
        long down = 0, up = 0;
        foreach (var n in NetworkInterface.GetAllNetworkInterfaces())
        {
            // The counters are running totals, summed over adapters that are up and not loopback.
            if (n.OperationalStatus != OperationalStatus.Up || n.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
            var s = n.GetIPStatistics();
            down += s.BytesReceived;
            up += s.BytesSent;
        }
        var now = DateTime.UtcNow;
        var last = _lastNet;
        // Stored before the check, so the first call only primes the baseline and returns nulls.
        _lastNet = (down, up, now);
        // now <= l.At also guards against dividing by zero or by a negative span.
        if (last is not { } l || now <= l.At) return (null, null);
        var secs = (now - l.At).TotalSeconds;
        // For example, 5,000,000 more bytes received over 2 s gives 2,500,000 B/s. Max clamps the
        // drop that happens when an adapter goes down and its totals leave the sum.
        return (Math.Max(0, (down - l.Down) / secs), Math.Max(0, (up - l.Up) / secs));
    }

    private async Task<double?[]> ReadNvidiaAsync(CancellationToken ct)
    {
        string line = null;
        await _proc.RunAsync(_nvidiaSmi, "--query-gpu=temperature.gpu,clocks.gr,power.draw,utilization.gpu,memory.used,memory.total,fan.speed --format=csv,noheader,nounits",
            ct, l => line ??= l).ConfigureAwait(false);
        return ParseNvidiaSmi(line);
    }

    /// <summary>One CSV line of nvidia-smi (no header, no units); "[N/A]" fields become null.</summary>
    public static double?[] ParseNvidiaSmi(string line)
    {
        if (string.IsNullOrWhiteSpace(line)) return null;
        // Padding with seven nulls and taking seven fixes the length: "45, 1500, [N/A]" becomes
        // 45, 1500, then five nulls. The invariant culture reads "35.50" the same under a
        // comma-decimal locale.
        return line.Split(',').Select(f => double.TryParse(f.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : (double?)null)
            .Concat(Enumerable.Repeat<double?>(null, 7)).Take(7).ToArray();
    }
}
