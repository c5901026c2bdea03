using System.Globalization;
using System.Text.RegularExpressions;
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI.Xaml;
using GalvoTor.App.Helpers;
using GalvoTor.Core.Services;

namespace GalvoTor.App.ViewModels;

/// <summary>Commands: quick actions, RAM, battery, disks / smartctl, PawnIO, dev variables, report.</summary>
public sealed partial class DashboardViewModel
{
    private string _smartCtlPath;

    // ── Quick actions ──
    [RelayCommand] private Task OpenTaskManagerAsync() => LaunchAsync("taskmgr.exe", "");
    [RelayCommand] private Task OpenDiskCleanupAsync() => LaunchAsync("cleanmgr.exe", "");
    [RelayCommand] private Task OpenWindowsUpdateAsync() => LaunchAsync("ms-settings:windowsupdate", "");

    [RelayCommand]
    private void FindMotherboardDrivers()
    {
        var board = MainboardText != "" ? MainboardText : "mainboard";
        _ = LaunchAsync("https://www.google.com/search?q=" + Uri.EscapeDataString($"{board} driver download"), "");
    }

    [RelayCommand] private void OpenEnvironmentVariables() => _ = LaunchAsync("rundll32.exe", "sysdm.cpl,EditEnvironmentVariables");

    private async Task LaunchAsync(string file, string args)
    {
        try
        {
            await _dash.LaunchAsync(file, args);
        }
        catch (Exception ex)
        {
            AlertText = $"❌ Không mở được {file}: {ex.Message}";
            HasAlert = true;
        }
    }

    [RelayCommand]
    private async Task RestartExplorerAsync()
    {
        try
        {
            await _advanced.RestartExplorerAsync(line =>
            {
                if (line.StartsWith('❌')) UiDispatch.Run(_ui, () => { AlertText = line; HasAlert = true; });
            });
        }
        catch (Exception ex)
        {
            AlertText = $"❌ Không khởi động lại được Explorer: {ex.Message}";
            HasAlert = true;
        }
    }

    [RelayCommand] private Task RefreshAllAsync() => LoadAllAsync();

    [RelayCommand]
    private async Task ExportReportAsync()
    {
        ExportReportText = "⏳ Đang xuất báo cáo…";
        try
        {
            var lines = SpecHardware.ToList();
            lines.AddRange(RamSticks.Select(s => new SpecItem { Label = $"RAM {s.SlotText}", Value = $"{s.Title} {s.SpeedText} {s.Manufacturer} {s.PartNumber}".Trim() }));
            lines.AddRange(SpecHardwareAfterRam);
            lines.AddRange(Disks.Select(d => new SpecItem { Label = $"Ổ {d.Name}", Value = d.UsageText }));
            lines.AddRange(DiskHealthCards.Select(c => new SpecItem { Label = c.Title, Value = $"{c.HealthText} {c.TemperatureText} {c.PowerOnText}".Trim() }));
            lines.AddRange(SpecSoftware);
            lines.Add(new SpecItem { Label = "Windows", Value = WindowsLicenseText });
            if (OfficeLicenseText != "") lines.Add(new SpecItem { Label = "Office", Value = OfficeLicenseText });
            lines.Add(new SpecItem { Label = "Mạng", Value = $"{NetworkText} {WifiLine}".Trim() });
            lines.Add(new SpecItem { Label = "Nguồn", Value = $"{PowerPlanText} {BatteryText} {BatteryHealthText}".Trim() });
            var path = await _report.ExportAsync(lines);
            ExportReportText = $"✅ Đã lưu {Path.GetFileName(path)} ra Desktop";
        }
        catch (Exception ex)
        {
            ExportReportText = $"❌ Không xuất được báo cáo: {ex.Message}";
        }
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
        if (!(RamOptProcessWs || RamOptSystemWs || RamOptFlushModified || RamOptPurgeStandby || RamOptPurgeLowStandby))
        {
            RamOptimizeText = "⚠️ Chọn ít nhất một mục để tối ưu";
            return;
        }

        IsBusy = true;
        RamOptimizeText = "⏳ Đang tối ưu RAM…";
        try
        {
            var r = await Task.Run(() => _ramBat.OptimizeRam(options));
            var freed = r.AvailableAfter - r.AvailableBefore;
            var failed = r.Steps.Where(s => s.StartsWith('❌')).ToList();
            RamOptimizeText = (freed > 0 ? $"✅ Giải phóng {ByteSize.Format(freed)}" : "ℹ️ Không giải phóng thêm được")
                + $" · RAM trống {ByteSize.Format(r.AvailableBefore)} → {ByteSize.Format(r.AvailableAfter)}"
                + (failed.Count > 0 ? "\n" + string.Join("\n", failed) : "");
        }
        catch (Exception ex)
        {
            RamOptimizeText = $"❌ Không tối ưu được RAM: {ex.Message}";
        }
        finally
        {
            IsBusy = false;
        }
    }

    [RelayCommand]
    private async Task ReadRamSpdAsync()
    {
        if (IsReadingRamSpd) return;
        IsReadingRamSpd = true;
        CanReadRamSpd = false;
        try
        {
            var details = await Task.Run(_ramBat.ReadModuleDetails);
            foreach (var s in RamSticks)
                s.SpdText = details.TryGetValue(s.Slot, out var d) ? d : "Không có dữ liệu";
            RamSpdHint = details.Count > 0
                ? $"✅ Đã đọc thông tin {details.Count} thanh RAM (SMBIOS)"
                : "⚠️ BIOS không cung cấp thông tin chi tiết của thanh RAM";
        }
        catch (Exception ex)
        {
            RamSpdHint = $"❌ Không đọc được SPD: {ex.Message}";
        }
        finally
        {
            ShowRamSpdHint = true;
            IsReadingRamSpd = false;
            CanReadRamSpd = HasRamHardware;
        }
    }

    // ── Battery ──
    [RelayCommand]
    private async Task CheckBatteryHealthAsync()
    {
        BatteryHealthText = "⏳ Đang tạo báo cáo pin (powercfg)…";
        try
        {
            var h = await _ramBat.GetBatteryHealthAsync(CancellationToken.None);
            if (h == null || h.DesignMwh <= 0)
            {
                BatteryHealthPercent = 0;
                BatteryHealthText = "Báo cáo không có dung lượng thiết kế của pin";
                return;
            }
            BatteryHealthPercent = Math.Min(100, h.Percent);
            var mark = h.Percent >= 80 ? "✅" : h.Percent >= 50 ? "⚠️" : "❌";
            BatteryHealthText = $"{mark} Sức khỏe pin {h.Percent:0}% ({h.FullChargeMwh:N0} / {h.DesignMwh:N0} mWh)"
                + (h.CycleCount is { } c ? $" · {c} lần sạc" : "");
        }
        catch (Exception ex)
        {
            BatteryHealthText = $"❌ Không kiểm tra được pin: {ex.Message}";
        }
    }

    // ── Disks / smartctl ──
    [RelayCommand] private void RefreshDisks() => _ = RefreshDisksAsync();

    private async Task RefreshDisksAsync()
    {
        await LoadDisksAsync();
        UpdateAlert();
    }

    private async Task LoadSmartCtlAsync()
    {
        try
        {
            _smartCtlPath = await Task.Run(_dash.FindSmartCtl);
        }
        catch (Exception ex)
        {
            _smartCtlPath = null;
            SmartCtlStatusText = $"❌ {ex.Message}";
        }
        HasSmartCtl = _smartCtlPath != null;
        if (!HasSmartCtl)
        {
            SmartCtlStatusText = "Chưa có smartctl: cài để xem sức khỏe ổ cứng (SMART).";
            return;
        }
        SmartCtlStatusText = "";
        await RefreshDiskHealthCardsAsync();
    }

    [RelayCommand]
    private async Task RefreshDiskHealthCardsAsync()
    {
        if (_smartCtlPath == null)
        {
            DiskHealthActionText = "⚠️ Cần cài smartctl trước.";
            return;
        }
        if (IsDiskHealthLoading) return;
        IsDiskHealthLoading = true;
        DiskHealthActionText = "⏳ Đang đọc SMART…";
        try
        {
            var cards = await _dash.GetDiskHealthAsync(_smartCtlPath, CancellationToken.None);
            DiskHealthCards.Clear();
            foreach (var c in cards) DiskHealthCards.Add(c);
            DiskHealthActionText = cards.Count > 0
                ? $"✅ Đã đọc {cards.Count} ổ lúc {DateTime.Now:HH:mm}"
                : "⚠️ smartctl không thấy ổ nào (cần quyền quản trị).";
            UpdateAlert();
        }
        catch (Exception ex)
        {
            DiskHealthActionText = $"❌ Không đọc được SMART: {ex.Message}";
        }
        finally
        {
            IsDiskHealthLoading = false;
        }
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
        try
        {
            var ok = await _dash.InstallSmartCtlAsync(line => UiDispatch.Run(_ui, () => OnSmartCtlInstallLine(line)), CancellationToken.None);
            SmartCtlInstallProgressText = ok ? "✅ Đã cài smartmontools" : "❌ winget không cài được smartmontools";
            if (ok) await LoadSmartCtlAsync();
        }
        catch (Exception ex)
        {
            SmartCtlInstallProgressText = $"❌ Lỗi cài smartctl: {ex.Message}";
        }
        finally
        {
            IsSmartCtlBusy = false;
            ShowSmartCtlInstallProgress = false;
        }
    }

    private void OnSmartCtlInstallLine(string line)
    {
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
        var m = Regex.Match(line ?? "", @"([\d.]+)\s*(KB|MB|GB)\s*/\s*([\d.]+)\s*(KB|MB|GB)");
        if (m.Success)
        {
            static double Bytes(string n, string u) =>
                double.Parse(n, CultureInfo.InvariantCulture) * (u == "KB" ? 1 << 10 : u == "MB" ? 1 << 20 : 1 << 30);
            var total = Bytes(m.Groups[3].Value, m.Groups[4].Value);
            return total > 0 ? Math.Min(100, Bytes(m.Groups[1].Value, m.Groups[2].Value) * 100 / total) : null;
        }
        m = Regex.Match(line ?? "", @"(\d{1,3})\s*%");
        return m.Success ? Math.Min(100, int.Parse(m.Groups[1].Value)) : null;
    }

    // ── PawnIO / sensors ──
    private async Task RefreshPawnIoAsync()
    {
        try
        {
            var state = await _pawnIo.GetStateAsync();
            var admin = AdminHelper.IsRunningAsAdmin();
            CanInstallPawnIo = state == PawnIoState.NotInstalled && !IsPawnIoBusy;
            CanElevateForSensors = !admin;
            PawnIoInstallButtonText = state == PawnIoState.NotInstalled ? "📥 Cài thư viện hỗ trợ" : "✅ Đã cài thư viện hỗ trợ";
            PawnIoStatusText = (state switch
            {
                PawnIoState.Running => "✅ Driver PawnIO đang chạy",
                PawnIoState.Stopped => "⚠️ Driver PawnIO đã cài nhưng chưa chạy (khởi động lại máy)",
                _ => "❌ Chưa cài driver PawnIO (đọc cảm biến nhiệt độ, quạt, SPD)",
            }) + (admin ? "" : " · ứng dụng chưa chạy bằng quyền quản trị");
            ShowPawnIoBanner = state != PawnIoState.Running || !admin;
        }
        catch (Exception ex)
        {
            PawnIoStatusText = $"❌ Không đọc được trạng thái PawnIO: {ex.Message}";
            ShowPawnIoBanner = true;
        }
    }

    [RelayCommand]
    private async Task InstallPawnIoAsync()
    {
        if (IsPawnIoBusy) return;
        IsPawnIoBusy = true;
        CanInstallPawnIo = false;
        PawnIoInstallButtonText = "⏳ Đang cài…";
        try
        {
            var ok = await _pawnIo.InstallAsync(line => UiDispatch.Run(_ui, () =>
            {
                if (line.Any(char.IsLetter)) PawnIoStatusText = line.Trim();
            }), CancellationToken.None);
            IsPawnIoBusy = false;
            await RefreshPawnIoAsync();
            if (!ok) PawnIoStatusText = "❌ winget không cài được PawnIO · " + PawnIoStatusText;
        }
        catch (Exception ex)
        {
            PawnIoStatusText = $"❌ Lỗi cài PawnIO: {ex.Message}";
        }
        finally
        {
            IsPawnIoBusy = false;
        }
    }

    [RelayCommand]
    private void ElevateForSensors()
    {
        if (AdminHelper.TryRestartAsAdmin())
            Application.Current.Exit();
        else
            PawnIoStatusText = "⚠️ Chưa được cấp quyền quản trị (đã hủy UAC?)";
    }

    // ── Developer environment ──
    [RelayCommand] private void ConfigureAllMissingDevEnv() => _ = ConfigureDevEnvAsync();

    private async Task ConfigureDevEnvAsync()
    {
        DevEnvActionText = "⏳ Đang đặt biến môi trường…";
        try
        {
            var lines = new List<string>();
            var n = await Task.Run(() => _dash.ConfigureMissingDevEnv(lines.Add));
            DevEnvActionText = n > 0
                ? $"✅ Đã đặt {n} biến (mở lại terminal / IDE để nhận):\n" + string.Join("\n", lines)
                : "ℹ️ Không có biến thiếu nào tìm được thư mục cài đặt" + (lines.Count > 0 ? "\n" + string.Join("\n", lines) : "");
        }
        catch (Exception ex)
        {
            DevEnvActionText = $"❌ Không đặt được biến môi trường: {ex.Message}";
        }
        await LoadDevEnvAsync();
    }
}
