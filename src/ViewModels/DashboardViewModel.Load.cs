using System.ComponentModel;
using GalvoTor.Core.Services;

namespace GalvoTor.App.ViewModels;

/// <summary>Loading: specification, RAM modules, licences, power, network, disks, dev variables, policies.</summary>
public sealed partial class DashboardViewModel
{
    /// <summary>Starts the live monitor and reads every section; each section logs its own errors.</summary>
    public async Task LoadAllAsync()
    {
        StartMonitor();
        await Task.WhenAll(
            TickAsync(),
            ReloadSpecAsync(),
            LoadLicensesAsync(),
            LoadPowerAsync(),
            RefreshNetworkAsync(),
            LoadDisksAsync(),
            LoadDevEnvAsync(),
            LoadPoliciesAsync(),
            RefreshPawnIoAsync(),
            LoadMemoryCompressionAsync(),
            LoadSmartCtlAsync());
        UpdateAlert();
    }

    /// <summary>Purge options go back to their defaults on each visit (low-priority purge off).</summary>
    public void ResetRamOptPurgeModes()
    {
        RamOptPurgeStandby = true;
        RamOptPurgeLowStandby = false;
    }

    public void ResetMemoryCompressionStatus()
    {
        MemoryCompressionOn = false;
        MemoryCompressionText = "⏳ Đang kiểm tra nén bộ nhớ…";
    }

    public async Task ReloadSpecAsync()
    {
        IsSpecLoading = true;
        try
        {
            var specTask = Task.Run(_info.GetSpec);
            var ramTask = Task.Run(_ramBat.GetRamHardware);
            var appsTask = Task.Run(_info.CountInstalledApps);
            try
            {
                ApplyRam(await ramTask);
            }
            catch (Exception ex)
            {
                RamHwSummary = $"❌ Không đọc được thanh RAM: {ex.Message}";
            }

            var spec = await specTask;
            ApplySpec(spec);
            try
            {
                InstalledAppCount = await appsTask;
                SpecAppCountText = $"{InstalledAppCount} ứng dụng";
                SpecSoftware.Add(new SpecItem { Label = "Ứng dụng đã cài", Value = SpecAppCountText });
            }
            catch (Exception ex)
            {
                SpecAppCountText = $"❌ {ex.Message}";
            }
            OnPropertyChanged(nameof(InstalledAppLine));
        }
        catch (Exception ex)
        {
            SpecCpuText = $"❌ Không đọc được cấu hình máy: {ex.Message}";
        }
        finally
        {
            IsSpecLoading = false;
        }
    }

    private void ApplySpec(SystemSpec s)
    {
        CpuNameText = s.CpuName != "" ? s.CpuName : "CPU";
        SpecCpuText = $"{s.CpuName} · {s.CpuCores} nhân / {s.CpuThreads} luồng" + (s.CpuMaxMhz > 0 ? $" · {s.CpuMaxMhz / 1000.0:0.0#} GHz" : "");
        SpecGpuText = s.GpuName;
        if (s.GpuName != "") GpuNameText = s.GpuName;
        SpecGpuVramText = s.GpuVramBytes > 0 ? $"{ByteSize.Format(s.GpuVramBytes)} VRAM riêng" : "";
        // WDDM lets the GPU borrow up to half of the RAM as shared memory.
        SpecGpuVramSharedText = s.TotalRamBytes > 0 ? $"~{ByteSize.Format(s.TotalRamBytes / 2)} dùng chung" : "";
        SpecGpuDetailText = string.Join(" · ", new[] { s.GpuDriver != "" ? $"Driver {s.GpuDriver}" : "", s.GpuResolution }.Where(x => x != ""));
        MainboardText = s.Mainboard;
        MainboardSerialText = s.MainboardSerial != "" ? $"S/N: {s.MainboardSerial}" : "";
        BiosText = s.Bios;
        BiosSerialText = s.BiosSerial != "" ? $"S/N: {s.BiosSerial}" : "";

        SpecHardware.Clear();
        SpecHardware.Add(new SpecItem { Label = "CPU", Value = SpecCpuText });
        SpecHardware.Add(new SpecItem { Label = "RAM", Value = ByteSize.Format(s.TotalRamBytes) });
        SpecHardwareAfterRam.Clear();
        SpecHardwareAfterRam.Add(new SpecItem { Label = "Card đồ họa", Value = string.Join(" · ", new[] { s.GpuName, SpecGpuVramText }.Where(x => x != "")) });
        SpecHardwareAfterRam.Add(new SpecItem { Label = "Bo mạch chủ", Value = s.Mainboard });
        SpecHardwareAfterRam.Add(new SpecItem { Label = "BIOS", Value = s.Bios });
        SpecHardwareAfterRam.Add(new SpecItem { Label = "Ổ cứng", Value = string.Join("; ", s.Disks.Select(d => $"{d.Model} ({d.SizeText})")) });

        SpecSoftware.Clear();
        SpecSoftware.Add(new SpecItem { Label = "Hệ điều hành", Value = $"{s.OsName} ({s.OsArch})" });
        SpecSoftware.Add(new SpecItem { Label = "Phiên bản", Value = s.OsVersion });
        SpecSoftware.Add(new SpecItem { Label = "Tên máy", Value = s.ComputerName });
        SpecSoftware.Add(new SpecItem { Label = "Người dùng", Value = s.UserName });
        if (s.OsInstallDate is { } inst) SpecSoftware.Add(new SpecItem { Label = "Ngày cài Windows", Value = $"{inst:dd/MM/yyyy}" });
        if (s.LastBoot is { } boot) SpecSoftware.Add(new SpecItem { Label = "Khởi động lúc", Value = $"{boot:dd/MM/yyyy HH:mm}" });

        SpecDisks.Clear();
        foreach (var d in s.Disks) SpecDisks.Add(d);
        HasSpecDisks = SpecDisks.Count > 0;
        OnPropertyChanged(nameof(SpecDiskCount));

        var real = s.Printers.Where(p => !p.IsVirtual).ToList();
        var virt = s.Printers.Count - real.Count;
        SpecPrinterCountText = $"{real.Count} máy in" + (virt > 0 ? $" (+{virt} máy in ảo)" : "");
        SpecPrinterDriverText = real.Count > 0 ? string.Join("\n", real.Select(p => $"{p.Name} — {p.Driver}")) : "—";
        SpecPrinterHintText = real.Count == 0 ? "Chưa có máy in thật: cắm máy in rồi cài driver của hãng." : "";
        SpecScannerText = s.Scanners.Count > 0 ? string.Join("\n", s.Scanners) : "Không thấy máy quét";
    }

    private void ApplyRam(RamHardwareSummary ram)
    {
        _lastRam = ram;
        RamSticks.Clear();
        RamChannelASticks.Clear();
        RamChannelBSticks.Clear();
        RamOtherSticks.Clear();
        foreach (var s in ram.Sticks)
        {
            RamSticks.Add(s);
            (s.Channel == "A" ? RamChannelASticks : s.Channel == "B" ? RamChannelBSticks : RamOtherSticks).Add(s);
        }
        HasRamHardware = RamSticks.Count > 0;
        OnPropertyChanged(nameof(RamStickCount));
        OnPropertyChanged(nameof(RamStickColumns));
        OnPropertyChanged(nameof(HasRamChannelLayout));
        OnPropertyChanged(nameof(HasRamOtherSticks));

        var n = RamSticks.Count;
        RamSticksSectionTitle = ram.TotalSlots > 0 ? $"Thanh RAM ({n}/{ram.TotalSlots} khe)" : $"Thanh RAM ({n})";
        RamHwSummary = n > 0 ? $"{ByteSize.Format(ram.TotalBytes)} {ram.MemoryType} · {n} thanh".Replace("  ", " ") : "Không đọc được thanh RAM";
        RamRatedDisplay = ram.RatedMhz > 0 ? $"{ram.RatedMhz} MHz" : "—";
        RamRunningDisplay = ram.RunningMhz > 0 ? $"{ram.RunningMhz} MHz" : "—";
        RamChannelDisplay = RamChannelText(RamChannelASticks.Count, RamChannelBSticks.Count);

        RamSpeedMismatch = ram.RunningMhz > 0 && ram.RatedMhz > ram.RunningMhz;
        var mixed = ram.Sticks.Select(s => s.RatedMhz).Where(x => x > 0).Distinct().Count() > 1;
        RamMismatchHint = RamSpeedMismatch
            ? $"⚠️ RAM đang chạy {ram.RunningMhz} MHz, thấp hơn mức {ram.RatedMhz} MHz: " +
              (mixed ? "các thanh khác tốc độ nên chạy theo thanh chậm nhất." : "bật XMP / EXPO trong BIOS nếu bo mạch hỗ trợ.")
            : "";

        RamInstallAdvice = RamInstallAdviceFor(RamChannelASticks.Count, RamChannelBSticks.Count, ram.TotalSlots);
        ShowRamInstallAdvice = RamInstallAdvice != "";
        RamInstallOptimal = !ShowRamInstallAdvice;

        ShowRamSpdHint = ram.Sticks.Any(s => s.Manufacturer == "" || s.PartNumber == "");
        RamSpdHint = ShowRamSpdHint ? "ℹ️ BIOS không ghi đủ hãng / mã thanh RAM: bấm đọc SPD để xem thêm." : "";
        CanReadRamSpd = HasRamHardware && !IsReadingRamSpd;
    }

    public static string RamChannelText(int a, int b) =>
        a > 0 && b > 0 ? "Dual Channel (kênh A + B)"
        : a > 0 ? "Single Channel (chỉ kênh A)"
        : b > 0 ? "Single Channel (chỉ kênh B)"
        : "";

    /// <summary>Advice for dual channel from the sticks per channel; "" when the layout is already balanced.</summary>
    public static string RamInstallAdviceFor(int a, int b, int slots)
    {
        if (a + b == 0) return "";
        if (a + b == 1)
            return slots >= 2 ? "💡 Chỉ có 1 thanh RAM (Single Channel): thêm 1 thanh cùng loại vào kênh còn lại để chạy Dual Channel." : "";
        if (a == 0 || b == 0)
            return $"💡 Các thanh đang cùng kênh {(a > 0 ? "A" : "B")}: chuyển 1 thanh sang kênh {(a > 0 ? "B" : "A")} để chạy Dual Channel.";
        if (a != b)
            return $"💡 Kênh A có {a} thanh, kênh B có {b} thanh: cắm cân hai kênh để Dual Channel dùng trọn dung lượng.";
        return "";
    }

    private async Task LoadLicensesAsync()
    {
        try
        {
            var win = _lic.GetWindowsLicenseAsync();
            var office = _lic.GetOfficeLicenseAsync();
            WindowsLicenseText = await win;
            OfficeLicenseText = await office;
        }
        catch (Exception ex)
        {
            WindowsLicenseText = $"❌ Không đọc được giấy phép: {ex.Message}";
            OfficeLicenseText = "";
        }
    }

    private async Task LoadPowerAsync()
    {
        try
        {
            var name = await _power.GetActivePlanNameAsync();
            PowerPlanText = $"⚡ Gói nguồn: {(name != "" ? name : "không rõ")}";
        }
        catch (Exception ex)
        {
            PowerPlanText = $"❌ Không đọc được gói nguồn: {ex.Message}";
        }
        await RefreshBatteryAsync();
    }

    private async Task RefreshBatteryAsync()
    {
        try
        {
            var b = await Task.Run(_ramBat.GetBattery);
            HasBattery = b.HasBattery;
            BatteryPercent = b.Percent;
            BatteryText = !b.HasBattery ? ""
                : $"🔋 {b.Percent}%" + (b.Charging ? " · đang sạc"
                    : b.OnAc ? " · đã cắm sạc"
                    : b.RunTimeMinutes is { } m ? $" · còn ~{m / 60} giờ {m % 60} phút" : "");
            AcText = !b.HasBattery ? "🔌 Nguồn điện trực tiếp (máy không có pin)"
                : b.OnAc ? "🔌 Đang cắm nguồn điện" : "🔋 Đang dùng pin";
        }
        catch (Exception ex)
        {
            AcText = $"❌ Không đọc được pin: {ex.Message}";
        }
    }

    private async Task RefreshNetworkAsync()
    {
        var gen = ++_networkRefreshGen;
        try
        {
            var n = await _dash.GetNetworkAsync(CancellationToken.None);
            // A newer refresh started meanwhile: its answer wins.
            if (gen != _networkRefreshGen) return;
            IsOnline = n.IsOnline;
            NetworkText = n.Text;
            NetworkAdapter = n.Adapter;
            WifiLine = n.WifiLine;
            WifiDetail = n.WifiDetail;
        }
        catch (Exception ex)
        {
            if (gen == _networkRefreshGen) NetworkText = $"❌ Không đọc được mạng: {ex.Message}";
        }
    }

    private async Task LoadDisksAsync()
    {
        try
        {
            var groups = await Task.Run(_dash.GetDiskGroups);
            DiskGroups.Clear();
            Disks.Clear();
            foreach (var g in groups)
            {
                DiskGroups.Add(g);
                foreach (var v in g.Volumes) Disks.Add(v);
            }
        }
        catch (Exception ex)
        {
            DiskHealthActionText = $"❌ Không đọc được ổ đĩa: {ex.Message}";
        }
    }

    private async Task LoadDevEnvAsync()
    {
        try
        {
            var vars = await Task.Run(_dash.GetDevEnvVars);
            DevEnvVars.Clear();
            foreach (var v in vars) DevEnvVars.Add(v);
            OnPropertyChanged(nameof(DevEnvCount));
            var fixable = vars.Count(v => v.CanConfigure);
            if (DevEnvActionText == "" || fixable > 0)
                DevEnvActionText = fixable > 0 ? $"⚠️ {fixable} biến môi trường thiếu có thể tự đặt" : "";
        }
        catch (Exception ex)
        {
            DevEnvActionText = $"❌ Không đọc được biến môi trường: {ex.Message}";
        }
    }

    private async Task LoadPoliciesAsync()
    {
        try
        {
            var (user, machine) = await Task.Run(() => (_policy.GetPolicies(false), _policy.GetPolicies(true)));
            PolicyStatuses.Clear();
            PolicyStatuses.Add(PolicySummary("Người dùng hiện tại (HKCU)", user));
            PolicyStatuses.Add(PolicySummary("Toàn máy (HKLM)", machine));

            foreach (var t in PolicyToggles) t.PropertyChanged -= OnPolicyToggleChanged;
            PolicyToggles.Clear();
            foreach (var p in machine)
            {
                var t = new DashboardSecurityToggle { Id = p.Id, Label = p.Name, Kind = "lock", SystemOnly = true, IsOn = p.IsOn };
                t.RefreshTone();
                t.PropertyChanged += OnPolicyToggleChanged;
                PolicyToggles.Add(t);
            }
        }
        catch (Exception ex)
        {
            PolicyStatuses.Clear();
            PolicyStatuses.Add(new PolicyStatusItem { Name = "Chính sách", StatusText = $"❌ {ex.Message}" });
        }
    }

    private static PolicyStatusItem PolicySummary(string name, IReadOnlyList<PolicyItem> items)
    {
        var on = items.Count(p => p.IsOn);
        return new PolicyStatusItem { Name = name, IsLocked = on > 0, StatusText = $"{on}/{items.Count} đang khóa" };
    }

    /// <summary>A switched toggle writes its policy at once (HKLM for SystemOnly, else HKCU).</summary>
    private void OnPolicyToggleChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName != nameof(DashboardSecurityToggle.IsOn) || sender is not DashboardSecurityToggle t) return;
        try
        {
            _policy.Set(t.Id, t.IsOn, t.SystemOnly);
        }
        catch (Exception ex)
        {
            AlertText = $"❌ Không đổi được “{t.Label}”: {ex.Message}";
            HasAlert = true;
        }
        t.RefreshTone();
    }

    private async Task LoadMemoryCompressionAsync()
    {
        try
        {
            var on = await _sysConfig.GetMemoryCompressionAsync();
            MemoryCompressionOn = on == true;
            MemoryCompressionText = on switch
            {
                true => "✅ Nén bộ nhớ (Memory Compression) đang bật",
                false => "Nén bộ nhớ (Memory Compression) đang tắt",
                _ => "⚠️ Không đọc được trạng thái nén bộ nhớ",
            };
        }
        catch (Exception ex)
        {
            MemoryCompressionText = $"❌ {ex.Message}";
        }
    }

    private void UpdateAlert()
    {
        var parts = Disks.Where(d => d.IsLow).Select(d => $"Ổ {d.Name} sắp đầy (còn {d.FreeText})").ToList();
        if (RamPercent >= 90) parts.Add($"RAM đang dùng {RamPercent:0}%");
        if (DiskHealthCards.Any(c => c.Tone == "danger")) parts.Add("Có ổ cứng báo lỗi SMART");
        if (parts.Count == 0 && AlertText.StartsWith('❌')) return;
        AlertText = parts.Count > 0 ? "⚠️ " + string.Join(" · ", parts) : "";
        HasAlert = AlertText != "";
    }
}
