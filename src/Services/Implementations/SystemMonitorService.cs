using System.Management;
using System.Runtime.InteropServices;
using GalvoTor.Core.Services;

namespace GalvoTor.App.Services.Implementations;

/// <summary>
/// CPU load from GetSystemTimes between calls, memory load from GlobalMemoryStatusEx, and what
/// WMI tells about temperature, GPU load and fans (read at most every 10 s on a background task:
/// WMI is slow and the footer asks every 2 s on the UI thread, so it gets the last values at once).
/// </summary>
public sealed class SystemMonitorService : ISystemMonitorService
{
    private static readonly TimeSpan SensorAge = TimeSpan.FromSeconds(10);
    private readonly Lock _lock = new();
    private long _lastIdle, _lastKernel, _lastUser;
    private DateTime _sensorsReadAt = DateTime.MinValue;
    private bool _sensorsReading;
    private double _cpu;
    private double? _temperature;
    private string _gpuLine = "", _fanLine = "";

    public SystemSnapshot GetSnapshot()
    {
        lock (_lock)
        {
            var cpu = ReadCpuPercent();
            var mem = new MemoryStatusEx { Length = (uint)Marshal.SizeOf<MemoryStatusEx>() };
            if (!GlobalMemoryStatusEx(ref mem))
                throw new InvalidOperationException("GlobalMemoryStatusEx thất bại");

            if (!_sensorsReading && DateTime.UtcNow - _sensorsReadAt > SensorAge)
            {
                _sensorsReading = true;
                _ = Task.Run(ReadSensors);
            }

            return new SystemSnapshot
            {
                CpuPercent = cpu,
                RamPercent = mem.TotalPhys == 0 ? mem.MemoryLoad : (mem.TotalPhys - mem.AvailPhys) * 100.0 / mem.TotalPhys,
                CpuTemperatureC = _temperature,
                Hw = new HardwareSnapshot { GpuShortLine = _gpuLine, FanMainText = _fanLine },
            };
        }
    }

    private void ReadSensors()
    {
        try
        {
            var (temperature, gpu, fan) = (ReadCpuTemperature(), ReadGpuLine(), ReadFanLine());
            lock (_lock)
                (_temperature, _gpuLine, _fanLine) = (temperature, gpu, fan);
        }
        finally
        {
            lock (_lock)
                (_sensorsReadAt, _sensorsReading) = (DateTime.UtcNow, false);
        }
    }

    /// <summary>Busy share of the time since the previous call (kernel time includes idle time); calls within one tick keep the previous figure.</summary>
    private double ReadCpuPercent()
    {
        if (!GetSystemTimes(out var idle, out var kernel, out var user))
            throw new InvalidOperationException("GetSystemTimes thất bại");
        var idleDelta = idle - _lastIdle;
        var total = kernel - _lastKernel + (user - _lastUser);
        if (total <= 0) return _cpu;
        (_lastIdle, _lastKernel, _lastUser) = (idle, kernel, user);
        return _cpu = Math.Clamp((total - idleDelta) * 100.0 / total, 0, 100);
    }

    /// <summary>Hottest ACPI thermal zone; the value is in tenths of a kelvin. Null when none answers.</summary>
    private static double? ReadCpuTemperature()
    {
        try
        {
            using var searcher = new ManagementObjectSearcher(@"root\WMI", "SELECT CurrentTemperature FROM MSAcpi_ThermalZoneTemperature");
            double? max = null;
            using var results = searcher.Get();
            foreach (var zone in results)
            {
                using (zone)
                {
                    var c = Convert.ToDouble(zone["CurrentTemperature"]) / 10.0 - 273.15;
                    // Zones that report 0 K or absurd heat have no real sensor behind them.
                    if (c > 0 && c < 150 && (max == null || c > max))
                        max = c;
                }
            }

            return max;
        }
        catch (Exception ex) when (ex is ManagementException or COMException or UnauthorizedAccessException)
        {
            return null;
        }
    }

    /// <summary>"GPU 23%": the 3D engines' utilization summed over processes; empty when unknown.</summary>
    private static string ReadGpuLine()
    {
        try
        {
            using var searcher = new ManagementObjectSearcher(
                "SELECT Name, UtilizationPercentage FROM Win32_PerfFormattedData_GPUPerformanceCounters_GPUEngine");
            double load = 0;
            var any = false;
            using var results = searcher.Get();
            foreach (var engine in results)
            {
                using (engine)
                {
                    if (!(engine["Name"] as string ?? "").EndsWith("engtype_3D", StringComparison.OrdinalIgnoreCase))
                        continue;
                    any = true;
                    load += Convert.ToDouble(engine["UtilizationPercentage"]);
                }
            }

            return any ? $"GPU {Math.Min(load, 100):0}%" : "";
        }
        catch (Exception ex) when (ex is ManagementException or COMException or UnauthorizedAccessException)
        {
            return "";
        }
    }

    /// <summary>First fan that reports a speed (Win32_Fan.DesiredSpeed, RPM); most boards report none.</summary>
    private static string ReadFanLine()
    {
        try
        {
            using var searcher = new ManagementObjectSearcher("SELECT DesiredSpeed FROM Win32_Fan");
            using var results = searcher.Get();
            foreach (var fan in results)
            {
                using (fan)
                {
                    if (fan["DesiredSpeed"] is { } speed && Convert.ToUInt64(speed) > 0)
                        return $"{speed} RPM";
                }
            }

            return "";
        }
        catch (Exception ex) when (ex is ManagementException or COMException or UnauthorizedAccessException)
        {
            return "";
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct MemoryStatusEx
    {
        public uint Length;
        public uint MemoryLoad;
        public ulong TotalPhys, AvailPhys, TotalPageFile, AvailPageFile, TotalVirtual, AvailVirtual, AvailExtendedVirtual;
    }

    [DllImport("kernel32.dll", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool GetSystemTimes(out long idleTime, out long kernelTime, out long userTime);

    [DllImport("kernel32.dll", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool GlobalMemoryStatusEx(ref MemoryStatusEx buffer);
}
