/*
 * Holds the dashboard's user commands: launching Windows tools and a web search, building and
 * exporting a text report, RAM optimisation and module readout, battery health, disk SMART cards
 * with smartctl installation, PawnIO driver state and install, and setting missing developer
 * environment variables. Most commands first set a status text, run their work through Guard with
 * a handler that receives error text, then update bound properties. Busy flags make repeated
 * clicks return early during a run. Slow work moves to Task.Run, and installer output callbacks
 * are posted to the UI through UiDispatch.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using CommunityToolkit.Mvvm.Input;
using GalvoTor.App.Helpers;
using GalvoTor.Core.Helpers;
using GalvoTor.Core.Services;

namespace GalvoTor.App.ViewModels;

/// <summary>Commands: quick actions, RAM, battery, disks / smartctl, PawnIO, dev variables, report.</summary>
public sealed partial class DashboardViewModel
{
    /// <summary>
    /// Holds the path found by FindSmartCtl. Null means smartctl was not found, which
    /// RefreshDiskHealthCardsAsync checks before reading SMART data.
    /// </summary>
    private string _smartCtlPath;

    // ── Quick actions ──
    [RelayCommand] private Task OpenTaskManagerAsync() => LaunchAsync("taskmgr.exe", "");
    [RelayCommand] private Task OpenDiskCleanupAsync() => LaunchAsync("cleanmgr.exe", "");
    [RelayCommand] private Task OpenWindowsUpdateAsync() => LaunchAsync("ms-settings:windowsupdate", "");

    [RelayCommand]
    private void FindMotherboardDrivers()
    {
        // An empty MainboardText falls back to the word "mainboard". The whole query is
        // URL-escaped before being appended to the search address.
        var board = MainboardText != "" ? MainboardText : "mainboard";
        _ = LaunchAsync("https://www.google.com/search?q=" + Uri.EscapeDataString($"{board} driver download"), "");
    }

    [RelayCommand] private void OpenEnvironmentVariables() => _ = LaunchAsync("rundll32.exe", "sysdm.cpl,EditEnvironmentVariables");

    /// <summary>
    /// Every launcher goes through Guard, and ShowAlert receives any error text.
    /// </summary>
    private Task LaunchAsync(string file, string args) => Guard(() => _dash.LaunchAsync(file, args), ShowAlert);

    [RelayCommand]
    private Task RestartExplorerAsync() => Guard(() => _advanced.RestartExplorerAsync(line =>
    {
        // Only output lines beginning with ❌ become alerts, and they are posted through UiDispatch
        // with _ui so that ShowAlert runs on the UI side.
        if (line.StartsWith('❌')) UiDispatch.Run(_ui, () => ShowAlert(line));
    }), ShowAlert);

    [RelayCommand] private Task RefreshAllAsync() => LoadAllAsync();

    [RelayCommand]
    private Task ExportReportAsync()
    {
        ExportReportText = "⏳ Đang xuất báo cáo…";
        static SpecItem Row(string label, string value) => new() { Label = label, Value = value };
        // Report row order is: hardware specs, one row per RAM stick, the remaining hardware rows,
        // disk usage, SMART cards, software, then license, network and power rows. The license row
        // joins two texts with a newline, which the report indents as a continuation line.
        var lines = SpecHardware
            .Concat(RamSticks.Select(s => Row($"RAM {s.SlotText}", $"{s.Title} {s.SpeedText} {s.Manufacturer} {s.PartNumber}")))
            .Concat(SpecHardwareAfterRam)
            .Concat(Disks.Select(d => Row($"Ổ {d.Name}", d.UsageText)))
            .Concat(DiskHealthCards.Select(c => Row(c.Title, $"{c.HealthText} {c.TemperatureText} {c.PowerOnText}")))
            .Concat(SpecSoftware)
            .Append(Row("Giấy phép", $"{WindowsLicenseText}\n{OfficeLicenseText}".Trim()))
            .Append(Row("Mạng", $"{NetworkText} {WifiLine}"))
            .Append(Row("Nguồn", $"{PowerPlanText} {BatteryText}"))
            .ToList();
        // Only the file name is shown; on failure the error text replaces the waiting message.
        return Guard(async () => ExportReportText = $"✅ Đã lưu {Path.GetFileName(await _report.ExportAsync(lines))} ra Desktop",
            e => ExportReportText = e);
    }

    // ── RAM ──
    [RelayCommand]
    private async Task OptimizeRamAsync()
    {
        if (IsBusy) return;
        var options = new RamOptimizeOptions
        {
            ProcessWorkingSets = RamOptProcessWs,
            SystemWorkingSets = RamOptSystemWs,
            FlushModified = RamOptFlushModified,
            PurgeStandby = RamOptPurgeStandby,
            PurgeLowStandby = RamOptPurgeLowStandby,
        };
        // With no option chosen, the method warns and returns before IsBusy is set, so no busy
        // state is left behind.
        if (!(RamOptProcessWs || RamOptSystemWs || RamOptFlushModified || RamOptPurgeStandby || RamOptPurgeLowStandby))
        {
            RamOptimizeText = "⚠️ Chọn ít nhất một mục để tối ưu";
            return;
        }

        IsBusy = true;
        RamOptimizeText = "⏳ Đang tối ưu RAM…";
        await Guard(async () =>
        {
            var r = await Task.Run(() => _ramBat.OptimizeRam(options));
            // Freed memory is the rise in available RAM. For example, 2.0 GB before and 2.6 GB
            // after gives 0.6 GB, while zero or a drop shows the info message instead.
            var freed = r.AvailableAfter - r.AvailableBefore;
            RamOptimizeText = (freed > 0 ? $"✅ Giải phóng {ByteSize.Format(freed)}" : "ℹ️ Không giải phóng thêm được")
                + $" · RAM trống {ByteSize.Format(r.AvailableBefore)} → {ByteSize.Format(r.AvailableAfter)}"
                + string.Concat(r.Steps.Where(s => s.StartsWith('❌')).Select(s => "\n" + s));
        }, e => RamOptimizeText = e);
        // Runs once Guard has returned, which lets the command run again.
        IsBusy = false;
    }

    [RelayCommand]
    private async Task ReadRamSpdAsync()
    {
        // Guards against re-entry; clearing CanReadRamSpd also disables the button during the
        // read.
        if (IsReadingRamSpd) return;
        IsReadingRamSpd = true;
        CanReadRamSpd = false;
        await Guard(async () =>
        {
            var details = await Task.Run(_ramBat.ReadModuleDetails);
            foreach (var s in RamSticks)
                s.SpdText = details.TryGetValue(s.Slot, out var d) ? d : "Không có dữ liệu";
            RamSpdHint = details.Count > 0 ? $"✅ Đã đọc thông tin {details.Count} thanh RAM (SMBIOS)" : "⚠️ BIOS không cung cấp thông tin thanh RAM";
        }, e => RamSpdHint = e);
        ShowRamSpdHint = true;
        IsReadingRamSpd = false;
        // The button is re-enabled only when RAM hardware was detected.
        CanReadRamSpd = HasRamHardware;
    }

    // ── Battery ──
    [RelayCommand]
    private Task CheckBatteryHealthAsync()
    {
        BatteryHealthText = "⏳ Đang tạo báo cáo pin (powercfg)…";
        return Guard(async () =>
        {
            var h = await _ramBat.GetBatteryHealthAsync(CancellationToken.None);
            // A missing report, or a design capacity of zero or less, leaves no health ratio to
            // show, so the bar is zeroed and a message explains why.
            if (h == null || h.DesignMwh <= 0)
            {
                BatteryHealthPercent = 0;
                BatteryHealthText = "Báo cáo không có dung lượng thiết kế của pin";
                return;
            }
            // The bar is capped at 100, while the text keeps the raw percent, which may be higher.
            BatteryHealthPercent = Math.Min(100, h.Percent);
            // At 80 or above the mark is ✅, from 50 to below 80 it is ⚠️, and lower values get ❌.
            // For example, 72% gets ⚠️.
            var mark = h.Percent >= 80 ? "✅" : h.Percent >= 50 ? "⚠️" : "❌";
            BatteryHealthText = $"{mark} Sức khỏe pin {h.Percent:0}% ({h.FullChargeMwh:N0} / {h.DesignMwh:N0} mWh)"
                + (h.CycleCount is { } c ? $" · {c} lần sạc" : "");
        }, e => BatteryHealthText = e);
    }

    // ── Disks / smartctl ──
    [RelayCommand] private void RefreshDisks() => _ = RefreshDisksAsync();

    private async Task RefreshDisksAsync()
    {
        await LoadDisksAsync();
        // UpdateAlert runs after the disks are reloaded, so it sees the new list.
        UpdateAlert();
    }

    private Task LoadSmartCtlAsync() => Guard(async () =>
    {
        // The lookup runs off the UI thread, and when a path is found the SMART cards are read at
        // once.
        _smartCtlPath = await Task.Run(_dash.FindSmartCtl);
        HasSmartCtl = _smartCtlPath != null;
        SmartCtlStatusText = HasSmartCtl ? "" : "Chưa có smartctl: cài để xem sức khỏe ổ cứng (SMART).";
        if (HasSmartCtl) await RefreshDiskHealthCardsAsync();
    }, e => SmartCtlStatusText = e);

    [RelayCommand]
    private async Task RefreshDiskHealthCardsAsync()
    {
        // This check comes before the loading flag, so a missing smartctl only produces the hint.
        if (_smartCtlPath == null)
        {
            DiskHealthActionText = "⚠️ Cần cài smartctl trước.";
            return;
        }
        if (IsDiskHealthLoading) return;
        IsDiskHealthLoading = true;
        DiskHealthActionText = "⏳ Đang đọc SMART…";
        await Guard(async () =>
        {
            var cards = await _dash.GetDiskHealthAsync(_smartCtlPath, CancellationToken.None);
            // The bound collection is cleared and refilled in place rather than replaced.
            DiskHealthCards.Clear();
            foreach (var c in cards) DiskHealthCards.Add(c);
            DiskHealthActionText = cards.Count > 0 ? $"✅ Đã đọc {cards.Count} ổ lúc {DateTime.Now:HH:mm}" : "⚠️ smartctl không thấy ổ nào (cần quyền quản trị).";
            UpdateAlert();
        }, e => DiskHealthActionText = e);
        IsDiskHealthLoading = false;
    }

    [RelayCommand]
    private async Task InstallSmartCtlAsync()
    {
        if (IsSmartCtlBusy) return;
        IsSmartCtlBusy = true;
        ShowSmartCtlInstallProgress = true;
        IsSmartCtlInstallIndeterminate = true;
        SmartCtlInstallProgress = 0;
        SmartCtlInstallProgressText = "⏳ Đang cài smartmontools qua winget…";
        var ok = false;
        // ok stays false when Guard catches an error, which leads to the failure branch below with
        // the error text already in SmartCtlStatusText.
        await Guard(async () => ok = await _dash.InstallSmartCtlAsync(line => UiDispatch.Run(_ui, () => OnSmartCtlInstallLine(line)), CancellationToken.None),
            e => SmartCtlStatusText = e);
        IsSmartCtlBusy = false;
        ShowSmartCtlInstallProgress = false;
        // On success the path is looked up again, which also loads the SMART cards.
        if (ok) await LoadSmartCtlAsync();
        else SmartCtlStatusText = $"❌ winget không cài được smartmontools. {SmartCtlStatusText}";
    }

    private void OnSmartCtlInstallLine(string line)
    {
        // A recognised percentage switches the bar from indeterminate to a fixed value. Lines with
        // neither letters nor a percentage, such as spinner characters, are ignored.
        if (WingetPercent(line) is { } p)
        {
            IsSmartCtlInstallIndeterminate = false;
            SmartCtlInstallProgress = p;
            SmartCtlInstallProgressText = $"⏳ Đang tải… {p:0}%";
        }
        else if (line.Any(char.IsLetter))
        {
            SmartCtlInstallProgressText = line.Trim();
        }
    }

    /// <summary>Progress of a winget output line ("2.50 MB / 10.0 MB" or "40%"), or null.</summary>
    public static double? WingetPercent(string line)
    {
        // Both sizes are converted to bytes, so mixed units work: "512 KB / 2 MB" gives 524288 ×
        // 100 / 2097152 = 25. The unit match is case-sensitive.
        var m = Regex.Match(line ?? "", @"([\d.]+)\s*(KB|MB|GB)\s*/\s*([\d.]+)\s*(KB|MB|GB)");
        if (m.Success)
        {
            static double Bytes(string n, string u) =>
                double.Parse(n, CultureInfo.InvariantCulture) * (u == "KB" ? 1 << 10 : u == "MB" ? 1 << 20 : 1 << 30);
            var total = Bytes(m.Groups[3].Value, m.Groups[4].Value);
            // A zero total gives null rather than a division by zero, and the result is capped at
            // 100.
            return total > 0 ? Math.Min(100, Bytes(m.Groups[1].Value, m.Groups[2].Value) * 100 / total) : null;
        }
        // Falls back to a plain percentage of one to three digits, also capped, so "40%" gives 40
        // and "250%" gives 100.
        m = Regex.Match(line ?? "", @"(\d{1,3})\s*%");
        return m.Success ? Math.Min(100, int.Parse(m.Groups[1].Value)) : null;
    }

    // ── PawnIO / sensors ──
    private Task RefreshPawnIoAsync() => Guard(async () =>
    {
        var state = await _pawnIo.GetStateAsync();
        var admin = AdminHelper.IsRunningAsAdmin();
        // Install is offered only when the driver is not installed and no install is running.
        CanInstallPawnIo = state == PawnIoState.NotInstalled && !IsPawnIoBusy;
        CanElevateForSensors = !admin;
        PawnIoInstallButtonText = state == PawnIoState.NotInstalled ? "📥 Cài thư viện hỗ trợ" : "✅ Đã cài thư viện hỗ trợ";
        PawnIoStatusText = (state switch
        {
            PawnIoState.Running => "✅ Driver PawnIO đang chạy",
            PawnIoState.Stopped => "⚠️ Driver PawnIO đã cài nhưng chưa chạy (khởi động lại máy)",
            _ => "❌ Chưa cài driver PawnIO (đọc cảm biến nhiệt độ, quạt, SPD)",
        }) + (admin ? "" : " · ứng dụng chưa chạy bằng quyền quản trị");
        // The banner stays visible until the driver is running and the app has administrator
        // rights.
        ShowPawnIoBanner = state != PawnIoState.Running || !admin;
    }, e => (PawnIoStatusText, ShowPawnIoBanner) = (e, true));

    [RelayCommand]
    private async Task InstallPawnIoAsync()
    {
        if (IsPawnIoBusy) return;
        IsPawnIoBusy = true;
        CanInstallPawnIo = false;
        PawnIoInstallButtonText = "⏳ Đang cài…";
        var ok = false;
        await Guard(async () => ok = await _pawnIo.InstallAsync(line => UiDispatch.Run(_ui, () =>
        {
            if (line.Any(char.IsLetter)) PawnIoStatusText = line.Trim();
        }), CancellationToken.None), e => PawnIoStatusText = e);
        // The error is built now because RefreshPawnIoAsync below overwrites PawnIoStatusText, and
        // it is written back afterwards so the failure stays visible.
        var error = ok ? "" : $"❌ winget không cài được PawnIO. {PawnIoStatusText}";
        // The flag is cleared before the refresh so that CanInstallPawnIo is recomputed with the
        // busy flag off.
        IsPawnIoBusy = false;
        await RefreshPawnIoAsync();
        if (!ok) PawnIoStatusText = error;
    }

    [RelayCommand]
    private void ElevateForSensors()
    {
        // A false result means no elevated restart happened, and the status says rights were not
        // granted.
        if (!App.RestartAsAdmin())
            PawnIoStatusText = "⚠️ Chưa được cấp quyền quản trị (đã hủy UAC?)";
    }

    // ── Developer environment ──
    [RelayCommand] private void ConfigureAllMissingDevEnv() => _ = ConfigureDevEnvAsync();

    private async Task ConfigureDevEnvAsync()
    {
        DevEnvActionText = "⏳ Đang đặt biến môi trường…";
        await Guard(async () =>
        {
            var lines = new List<string>();
            // lines.Add is passed as the callback, so each variable the service sets is collected
            // for the message. n is the count the service returns.
            var n = await Task.Run(() => _dash.ConfigureMissingDevEnv(lines.Add));
            DevEnvActionText = n > 0
                ? $"✅ Đã đặt {n} biến (mở lại terminal / IDE để nhận):\n" + string.Join("\n", lines)
                : "ℹ️ Không có biến thiếu nào tìm được thư mục cài đặt";
        }, e => DevEnvActionText = e);
        // Variables are reloaded after Guard returns, so the list reflects whatever was set.
        await LoadDevEnvAsync();
    }
}
