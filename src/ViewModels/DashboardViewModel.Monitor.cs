/*
 * Keeps the dashboard readings live: StartMonitor creates a 2-second dispatcher timer whose ticks
 * call TickAsync, which reads the CPU/RAM snapshot and the hardware sensors and applies them to
 * display properties. Slower work rides on the same tick by counter: top processes, battery and
 * network. The _ticking flag keeps ticks from overlapping, and StopMonitor clears the timer so a
 * later StartMonitor can create a fresh one.
 */
using Microsoft.UI.Dispatching;
using GalvoTor.Core.Helpers;
using GalvoTor.Core.Services;

namespace GalvoTor.App.ViewModels;

/// <summary>Live monitor: CPU / RAM / sensors every 2 s, processes, battery and network less often.</summary>
public sealed partial class DashboardViewModel
{
    /// <summary>
    /// Read once when the type is first used; it is the denominator for the RAM-used figure and the
    /// top-processes share.
    /// </summary>
    private static readonly long TotalRamBytes = GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
    private DispatcherQueueTimer _timer;
    private bool _ticking;

    private void StartMonitor()
    {
        // Returns if a timer already runs or no dispatcher queue is set.
        if (_timer != null || _ui == null) return;
        _timer = _ui.CreateTimer();
        _timer.Interval = TimeSpan.FromSeconds(2);
        _timer.Tick += async (_, _) => await TickAsync();
        _timer.Start();
    }

    /// <summary>Stops the live timer; the page calls it when it is left.</summary>
    public void StopMonitor()
    {
        _timer?.Stop();
        _timer = null;
    }

    private async Task TickAsync()
    {
        // A tick that fires while the previous one is still awaiting is dropped, not queued.
        if (_ticking) return;
        _ticking = true;
        try
        {
            // Started before the snapshot is read so both reads run together; its result is
            // awaited afterwards.
            var hwTask = _hwMon.ReadAsync(CancellationToken.None);
            try
            {
                ApplySnapshot(await Task.Run(_mon.GetSnapshot));
            }
            catch (Exception ex)
            {
                CpuText = $"⚠️ Không đọc được CPU/RAM: {ex.Message}";
            }

            try
            {
                ApplyHardware(await hwTask);
            }
            catch (Exception ex)
            {
                HwRealtimeHint = $"⚠️ {ex.Message}";
                ShowHwRealtimeHint = true;
            }

            // With 2 s ticks: processes at counts 0, 5, 10… (every 10 s), battery at 0, 15, 30…
            // (every 30 s), network at 29, 59… (about once a minute).
            if (_tickCount % 5 == 0) await RefreshTopProcessesAsync();
            if (_tickCount % 15 == 0) await RefreshBatteryAsync();
            if (_tickCount % 30 == 29) await RefreshNetworkAsync();
            _tickCount++;

            // Environment.TickCount64 counts milliseconds since boot; 90,061,000 ms shows as 1 day
            // 1 hour 1 minute.
            var up = TimeSpan.FromMilliseconds(Environment.TickCount64);
            UptimeText = $"⏱ Đã chạy {(int)up.TotalDays} ngày {up.Hours} giờ {up.Minutes} phút";
            LastRefreshText = $"Cập nhật lúc {DateTime.Now:HH:mm:ss}";
        }
        finally
        {
            _ticking = false;
        }
    }

    private void ApplySnapshot(SystemSnapshot s)
    {
        CpuPercent = Math.Round(s.CpuPercent, 1);
        CpuText = $"CPU {s.CpuPercent:0}%";
        CpuHistory.Add(s.CpuPercent);
        while (CpuHistory.Count > HistoryLength) CpuHistory.RemoveAt(0);

        RamPercent = Math.Round(s.RamPercent, 1);
        // Used bytes are estimated from the percentage: 50% of 16 GB shows as 8 GB.
        RamText = $"RAM {s.RamPercent:0}% · {ByteSize.Format(TotalRamBytes * s.RamPercent / 100)} / {ByteSize.Format(TotalRamBytes)}";

        CpuTempText = s.CpuTemperatureC is { } t ? $"{t:0}°C" : "—";
        if (!string.IsNullOrWhiteSpace(s.Hw.GpuShortLine)) HwGpuText = s.Hw.GpuShortLine;
        HwFanText = string.IsNullOrWhiteSpace(s.Hw.FanMainText) ? "—" : s.Hw.FanMainText;

        _hwSampled = true;
        // True when neither CPU temperature nor fan text came back; the driver hint is then shown,
        // but only once a sample exists.
        _hwNeedsLibrary = s.CpuTemperatureC == null && string.IsNullOrWhiteSpace(s.Hw.FanMainText);
        UpdateSensorHint();
    }

    private void ApplyHardware(HardwareReading hw)
    {
        if (hw.CpuClockMhz is { } mhz)
        {
            CpuClockText = $"⏱ Xung nhịp {mhz / 1000:0.00} GHz";
            CpuClockShort = $"{mhz / 1000:0.0} GHz";
        }

        if (hw.GpuName != "") GpuNameText = hw.GpuName;
        // A missing load gives 0 for the gauge and a dash for the text.
        GpuLoadPercent = hw.GpuLoadPercent ?? 0;
        GpuLoadText = hw.GpuLoadPercent is { } load ? $"{load:0}%" : "—";
        GpuTempText = hw.GpuTempC is { } gt ? $"{gt:0}°C" : "—";
        GpuClockText = hw.GpuClockMhz is { } gc ? $"{gc:0} MHz" : "";
        GpuVramText = hw.GpuVramUsedBytes is { } used ? $"VRAM {ByteSize.Format(used)}" : "";
        GpuVramTotalText = hw.GpuVramTotalBytes is { } total ? $"/ {ByteSize.Format(total)}" : "";
        GpuPowerText = hw.GpuPowerW is { } gp ? $"{gp:0} W" : "";
        if (HwGpuText == "—" && hw.GpuLoadPercent != null)
            HwGpuText = $"GPU {GpuLoadText}" + (hw.GpuTempC != null ? $" · {GpuTempText}" : "");

        HwFanDetailText = hw.FanDetail;
        // A negative battery rate means discharging and a positive one charging, so -12.5 shows
        // discharge 12.5 W; a zero or missing rate falls back to GPU power, then to a dash.
        HwPowerText = hw.BatteryRateW is { } rate && rate != 0
            ? (rate < 0 ? $"🔋 Xả {-rate:0.0} W" : $"🔌 Sạc {rate:0.0} W")
            : hw.GpuPowerW is { } w ? $"GPU {w:0} W" : "—";
        HwNetworkText = hw.NetDownBps is { } down
            ? $"↓ {ByteSize.Format(down)}/s  ↑ {ByteSize.Format(hw.NetUpBps ?? 0)}/s"
            : "—";
    }

    private void UpdateSensorHint()
    {
        ShowHwRealtimeHint = _hwSampled && _hwNeedsLibrary;
        HwRealtimeHint = ShowHwRealtimeHint
            ? "ℹ️ Chưa đọc được nhiệt độ / quạt: cần driver PawnIO và chạy ứng dụng bằng quyền quản trị."
            : "";
    }

    private Task RefreshTopProcessesAsync() => Guard(async () =>
    {
        var list = await Task.Run(() => _dash.GetTopProcesses(8));
        TopProcesses.Clear();
        foreach (var p in list) TopProcesses.Add(p);
        var sum = list.Sum(p => p.WorkingSetBytes);
        // Total working set over 2^30: 4 GiB of processes shows 4.0 GB; Math.Max keeps a zero
        // total from dividing by zero.
        TopProcessesTotalGbText = $"{sum / (double)(1L << 30):0.0} GB";
        TopProcessesSummary = $"{list.Count} nhóm tiến trình dùng nhiều RAM nhất · {sum * 100.0 / Math.Max(1, TotalRamBytes):0}% RAM máy";
    }, e => TopProcessesSummary = e);
}
