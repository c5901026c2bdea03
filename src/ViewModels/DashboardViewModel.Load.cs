/*
 * Fills the dashboard's sections. LoadAllAsync starts the 2-second monitor, runs every section
 * loader at the same time, and builds the alert banner only after all of them finish, because the
 * alert reads the disk list, RAM percentage and disk health cards they fill. Each loader here
 * wraps its work in Guard, so a failing section writes an error string into its own text property
 * while the others still complete. Collections are cleared and refilled on each load, and computed
 * properties are announced by hand with OnPropertyChanged after a refill. A switched policy toggle
 * re-reads the registry afterwards to catch writes that did not take.
 */
using System.ComponentModel;
using GalvoTor.Core.Helpers;
using GalvoTor.Core.Services;

namespace GalvoTor.App.ViewModels;

/// <summary>Loading: specification, RAM modules, licences, power, network, disks, dev variables, policies.</summary>
public sealed partial class DashboardViewModel
{
    /// <summary>Starts the live monitor and reads every section; each section logs its own errors.</summary>
    public async Task LoadAllAsync()
    {
        // The timer's first tick comes only after its interval, so TickAsync is also awaited
        // directly below to show readings at once; StartMonitor returns early if a timer already
        // exists.
        StartMonitor();
        await Task.WhenAll(TickAsync(), ReloadSpecAsync(), LoadLicensesAsync(), LoadPowerAsync(), RefreshNetworkAsync(),
            LoadDisksAsync(), LoadDevEnvAsync(), LoadPoliciesAsync(), RefreshPawnIoAsync(), LoadMemoryCompressionAsync(), LoadSmartCtlAsync());
        // Runs after every section has finished, so low disks, RAM use and SMART cards are all
        // known when the warnings are gathered.
        UpdateAlert();
    }

    /// <summary>Runs one section; an error goes into that section's text, never into the page.</summary>
    private static async Task Guard(Func<Task> work, Action<string> onError)
    {
        // onError receives the exception message prefixed with ❌ and the exception is not
        // rethrown, so Task.WhenAll in LoadAllAsync does not see it; an exception thrown by
        // onError itself is not caught here.
        try { await work(); }
        catch (Exception ex) { onError($"❌ {ex.Message}"); }
    }

    /// <summary>Purge options go back to their defaults on each visit (low-priority purge off).</summary>
    public void ResetRamOptPurgeModes()
    {
        RamOptPurgeStandby = true;
        RamOptPurgeLowStandby = false;
    }

    /// <summary>
    /// Turns the compression switch off and shows a pending message until
    /// LoadMemoryCompressionAsync replaces both.
    /// </summary>
    public void ResetMemoryCompressionStatus()
    {
        MemoryCompressionOn = false;
        MemoryCompressionText = "⏳ Đang kiểm tra nén bộ nhớ…";
    }

    /// <summary>
    /// The spec and app-count reads start on worker threads at once and run while the RAM read is
    /// awaited; the three results are then applied one after another, each in its own Guard. The
    /// app-count row must be added after ApplySpec, because ApplySpec clears SpecSoftware before
    /// refilling it; the row is still added when ApplySpec fails.
    /// </summary>
    public async Task ReloadSpecAsync()
    {
        IsSpecLoading = true;
        try
        {
            var spec = Task.Run(_info.GetSpec);
            var apps = Task.Run(_info.CountInstalledApps);
            await Guard(async () => ApplyRam(await Task.Run(_ramBat.GetRamHardware)), e => RamHwSummary = e);
            await Guard(async () => ApplySpec(await spec), e => SpecCpuText = e);
            await Guard(async () =>
            {
                InstalledAppCount = await apps;
                SpecAppCountText = $"{InstalledAppCount} ứng dụng";
                SpecSoftware.Add(new SpecItem { Label = "Ứng dụng đã cài", Value = SpecAppCountText });
                OnPropertyChanged(nameof(InstalledAppLine));
            }, e => SpecAppCountText = e);
        }
        finally
        {
            // In finally so the loading flag clears even if an onError callback throws.
            IsSpecLoading = false;
        }
    }

    private void ApplySpec(SystemSpec s)
    {
        // Drops null or empty parts before joining: Join(" · ", "", "1920x1080") gives just
        // "1920x1080".
        static string Join(string sep, params string[] parts) => string.Join(sep, parts.Where(p => !string.IsNullOrEmpty(p)));
        CpuNameText = s.CpuName != "" ? s.CpuName : "CPU";
        // Under the 0.0# format a CpuMaxMhz of 3600 shows as 3.6 GHz and 3250 as 3.25 GHz; 0
        // leaves the speed out.
        SpecCpuText = $"{s.CpuName} · {s.CpuCores} nhân / {s.CpuThreads} luồng" + (s.CpuMaxMhz > 0 ? $" · {s.CpuMaxMhz / 1000.0:0.0#} GHz" : "");
        SpecGpuText = s.GpuName;
        if (s.GpuName != "") GpuNameText = s.GpuName;
        SpecGpuVramText = s.GpuVramBytes > 0 ? $"{ByteSize.Format(s.GpuVramBytes)} VRAM riêng" : "";
        // WDDM lets the GPU borrow up to half of the RAM as shared memory.
        SpecGpuVramSharedText = s.TotalRamBytes > 0 ? $"~{ByteSize.Format(s.TotalRamBytes / 2)} dùng chung" : "";
        // The driver part is empty when the driver version is missing, leaving only the
        // resolution, or an empty string if both are missing.
        SpecGpuDetailText = Join(" · ", s.GpuDriver != "" ? $"Driver {s.GpuDriver}" : "", s.GpuResolution);
        MainboardText = s.Mainboard;
        MainboardSerialText = s.MainboardSerial != "" ? $"S/N: {s.MainboardSerial}" : "";
        BiosText = s.Bios;
        BiosSerialText = s.BiosSerial != "" ? $"S/N: {s.BiosSerial}" : "";

        // Replaces the whole list and skips rows whose value is null or empty, so a missing
        // mainboard or an empty disk list (string.Join returns "") yields no row; formatted rows
        // such as the OS name and the dates are never empty and always appear.
        static void Fill(ICollection<SpecItem> list, params (string Label, string Value)[] rows)
        {
            list.Clear();
            foreach (var (label, value) in rows.Where(r => !string.IsNullOrEmpty(r.Value)))
                list.Add(new SpecItem { Label = label, Value = value });
        }
        Fill(SpecHardware, ("CPU", SpecCpuText), ("RAM", ByteSize.Format(s.TotalRamBytes)));
        Fill(SpecHardwareAfterRam, ("Card đồ họa", Join(" · ", s.GpuName, SpecGpuVramText)), ("Bo mạch chủ", s.Mainboard), ("BIOS", s.Bios),
            ("Ổ cứng", string.Join("; ", s.Disks.Select(d => $"{d.Model} ({d.SizeText})"))));
        Fill(SpecSoftware, ("Hệ điều hành", $"{s.OsName} ({s.OsArch})"), ("Phiên bản", s.OsVersion), ("Tên máy", s.ComputerName),
            ("Người dùng", s.UserName), ("Ngày cài Windows", $"{s.OsInstallDate:dd/MM/yyyy}"), ("Khởi động lúc", $"{s.LastBoot:dd/MM/yyyy HH:mm}"));

        SpecDisks.Clear();
        foreach (var d in s.Disks) SpecDisks.Add(d);
        // SpecDiskCount is announced by hand after the refill so bindings re-read it.
        HasSpecDisks = SpecDisks.Count > 0;
        OnPropertyChanged(nameof(SpecDiskCount));

        var real = s.Printers.Where(p => !p.IsVirtual).ToList();
        // Virtual printers are counted apart: 3 printers with 2 virtual give "1 máy in (+2 máy in
        // ảo)", and the driver list and the hint use the real ones only.
        var virt = s.Printers.Count - real.Count;
        SpecPrinterCountText = $"{real.Count} máy in" + (virt > 0 ? $" (+{virt} máy in ảo)" : "");
        SpecPrinterDriverText = real.Count > 0 ? string.Join("\n", real.Select(p => $"{p.Name} — {p.Driver}")) : "—";
        SpecPrinterHintText = real.Count == 0 ? "Chưa có máy in thật: cắm máy in rồi cài driver của hãng." : "";
        SpecScannerText = s.Scanners.Count > 0 ? string.Join("\n", s.Scanners) : "Không thấy máy quét";
    }

    /// <summary>
    /// Stores the summary in _lastRam, rebuilds the stick lists and derives every RAM display
    /// string and flag from it.
    /// </summary>
    private void ApplyRam(RamHardwareSummary ram)
    {
        _lastRam = ram;
        // All four lists are cleared first so a re-read never keeps sticks from the previous call.
        foreach (var list in new[] { RamSticks, RamChannelASticks, RamChannelBSticks, RamOtherSticks }) list.Clear();
        foreach (var s in ram.Sticks)
        {
            // Each stick goes into RamSticks and into exactly one channel list; any channel label
            // other than "A" or "B" lands in RamOtherSticks.
            RamSticks.Add(s);
            (s.Channel == "A" ? RamChannelASticks : s.Channel == "B" ? RamChannelBSticks : RamOtherSticks).Add(s);
        }
        HasRamHardware = RamSticks.Count > 0;
        foreach (var name in new[] { nameof(RamStickCount), nameof(RamStickColumns), nameof(HasRamChannelLayout), nameof(HasRamOtherSticks) })
            OnPropertyChanged(name);

        var n = RamSticks.Count;
        // 2 sticks in 4 reported slots give "(2/4 khe)"; when the slot count is 0 only the stick
        // count is shown.
        RamSticksSectionTitle = ram.TotalSlots > 0 ? $"Thanh RAM ({n}/{ram.TotalSlots} khe)" : $"Thanh RAM ({n})";
        RamHwSummary = n > 0 ? $"{ByteSize.Format(ram.TotalBytes)} {ram.MemoryType} · {n} thanh" : "Không đọc được thanh RAM";
        RamRatedDisplay = ram.RatedMhz > 0 ? $"{ram.RatedMhz} MHz" : "—";
        RamRunningDisplay = ram.RunningMhz > 0 ? $"{ram.RunningMhz} MHz" : "—";
        RamChannelDisplay = RamChannelText(RamChannelASticks.Count, RamChannelBSticks.Count);

        // True only when the running speed is known and below the rated one: rated 3200 with
        // running 2666 sets it, running 0 never does.
        RamSpeedMismatch = ram.RunningMhz > 0 && ram.RatedMhz > ram.RunningMhz;
        // More than one distinct positive per-stick rating counts as mixed sticks, which picks the
        // slowest-stick hint instead of the XMP/EXPO hint.
        var mixed = ram.Sticks.Select(s => s.RatedMhz).Where(x => x > 0).Distinct().Count() > 1;
        RamMismatchHint = !RamSpeedMismatch ? ""
            : $"⚠️ RAM đang chạy {ram.RunningMhz} MHz, thấp hơn mức {ram.RatedMhz} MHz: "
              + (mixed ? "các thanh khác tốc độ nên chạy theo thanh chậm nhất." : "bật XMP / EXPO trong BIOS nếu bo mạch hỗ trợ.");

        // Sticks outside channels A and B are not counted in the advice; ShowRamInstallAdvice and
        // RamInstallOptimal are always opposite.
        RamInstallAdvice = RamInstallAdviceFor(RamChannelASticks.Count, RamChannelBSticks.Count, ram.TotalSlots);
        ShowRamInstallAdvice = RamInstallAdvice != "";
        RamInstallOptimal = !ShowRamInstallAdvice;

        ShowRamSpdHint = ram.Sticks.Any(s => s.Manufacturer == "" || s.PartNumber == "");
        RamSpdHint = ShowRamSpdHint ? "ℹ️ BIOS không ghi đủ hãng / mã thanh RAM: bấm đọc SPD để xem thêm." : "";
        // Reading SPD is offered only when sticks were found and no read is in progress.
        CanReadRamSpd = HasRamHardware && !IsReadingRamSpd;
    }

    /// <summary>
    /// a and b are the stick counts of channels A and B: (2,2) gives dual channel, (1,0) single A,
    /// (0,1) single B, (0,0) an empty string.
    /// </summary>
    public static string RamChannelText(int a, int b) =>
        a > 0 && b > 0 ? "Dual Channel (kênh A + B)" : a > 0 ? "Single Channel (chỉ kênh A)" : b > 0 ? "Single Channel (chỉ kênh B)" : "";

    /// <summary>Advice for dual channel from the sticks per channel; "" when the layout is already balanced.</summary>
    public static string RamInstallAdviceFor(int a, int b, int slots)
    {
        // One stick gets advice only with at least two slots; with slots 0 or 1 a single stick
        // matches no case and the result is "".
        if (a + b == 1 && slots >= 2)
            return "💡 Chỉ có 1 thanh RAM (Single Channel): thêm 1 thanh cùng loại vào kênh còn lại để chạy Dual Channel.";
        // Two or more sticks all in one channel: (2,0) advises moving one to B, (0,3) moving one
        // to A.
        if (a + b >= 2 && (a == 0 || b == 0))
            return $"💡 Các thanh đang cùng kênh {(a > 0 ? "A" : "B")}: chuyển 1 thanh sang kênh {(a > 0 ? "B" : "A")} để chạy Dual Channel.";
        // Both channels used but unequal, as (2,1); balanced layouts such as (1,1) or (2,2) fall
        // through to "".
        if (a > 0 && b > 0 && a != b)
            return $"💡 Kênh A có {a} thanh, kênh B có {b} thanh: cắm cân hai kênh để Dual Channel dùng trọn dung lượng.";
        return "";
    }

    private Task LoadLicensesAsync() => Guard(async () =>
    {
        // Windows first: it starts the one fresh SoftwareLicensingProduct query that Office then shares.
        var windows = _lic.GetWindowsLicenseAsync();
        // Both requests are started before either is awaited, so the two queries run together.
        var office = _lic.GetOfficeLicenseAsync();
        WindowsLicenseText = await windows;
        OfficeLicenseText = await office;
    }, e => (WindowsLicenseText, OfficeLicenseText) = (e, ""));

    /// <summary>
    /// The plan and the battery each have their own Guard, so a failed plan read still lets the
    /// battery refresh run afterwards.
    /// </summary>
    private async Task LoadPowerAsync()
    {
        await Guard(async () =>
        {
            var name = await _power.GetActivePlanNameAsync();
            PowerPlanText = $"⚡ Gói nguồn: {(name != "" ? name : "không rõ")}";
        }, e => PowerPlanText = e);
        await RefreshBatteryAsync();
    }

    /// <summary>
    /// Also run every 15 monitor ticks. Charging wins over plugged in, which wins over remaining
    /// time; 135 minutes left shows as 2 hours 15 minutes, and an unknown runtime shows only the
    /// percentage.
    /// </summary>
    private Task RefreshBatteryAsync() => Guard(async () =>
    {
        var b = await Task.Run(_ramBat.GetBattery);
        HasBattery = b.HasBattery;
        BatteryPercent = b.Percent;
        BatteryText = !b.HasBattery ? ""
            : $"🔋 {b.Percent}%" + (b.Charging ? " · đang sạc" : b.OnAc ? " · đã cắm sạc"
                : b.RunTimeMinutes is { } m ? $" · còn ~{m / 60} giờ {m % 60} phút" : "");
        AcText = !b.HasBattery ? "🔌 Nguồn điện trực tiếp (máy không có pin)" : b.OnAc ? "🔌 Đang cắm nguồn điện" : "🔋 Đang dùng pin";
    }, e => AcText = e);

    private Task RefreshNetworkAsync()
    {
        // The generation is taken synchronously before the await, so each call has its own: if
        // call 1 (gen 1) is still waiting when call 2 sets gen 2, call 1's result is dropped when
        // it arrives.
        var gen = ++_networkRefreshGen;
        return Guard(async () =>
        {
            var n = await _dash.GetNetworkAsync(CancellationToken.None);
            // A newer refresh started meanwhile: its answer wins.
            if (gen != _networkRefreshGen) return;
            (IsOnline, NetworkText, NetworkAdapter, WifiLine, WifiDetail) = (n.IsOnline, n.Text, n.Adapter, n.WifiLine, n.WifiDetail);
        }, e => NetworkText = e);
    }

    private Task LoadDisksAsync() => Guard(async () =>
    {
        // Disks receives every volume of every group in group order; UpdateAlert checks it for low
        // free space.
        var groups = await Task.Run(_dash.GetDiskGroups);
        DiskGroups.Clear();
        Disks.Clear();
        foreach (var g in groups)
        {
            DiskGroups.Add(g);
            foreach (var v in g.Volumes) Disks.Add(v);
        }
    }, e => DiskHealthActionText = e);

    private Task LoadDevEnvAsync() => Guard(async () =>
    {
        var vars = await Task.Run(_dash.GetDevEnvVars);
        DevEnvVars.Clear();
        foreach (var v in vars) DevEnvVars.Add(v);
        OnPropertyChanged(nameof(DevEnvCount));
        // The action text is set only when at least one missing variable can be configured;
        // otherwise its previous value stays.
        var fixable = vars.Count(v => v.CanConfigure);
        if (fixable > 0) DevEnvActionText = $"⚠️ {fixable} biến môi trường thiếu có thể tự đặt";
    }, e => DevEnvActionText = e);

    private Task LoadPoliciesAsync() => Guard(async () =>
    {
        // Both hives are read on the same worker thread: false for the current user, true for the
        // machine.
        var (user, machine) = await Task.Run(() => (_policy.GetPolicies(false), _policy.GetPolicies(true)));
        PolicyStatuses.Clear();
        foreach (var (name, items) in new[] { ("Người dùng hiện tại (HKCU)", user), ("Toàn máy (HKLM)", machine) })
        {
            // Each hive's line counts locked policies over all of that hive's policies, e.g. 3/10.
            var on = items.Count(p => p.IsOn);
            PolicyStatuses.Add(new PolicyStatusItem { Name = name, StatusText = $"{on}/{items.Count} đang khóa" });
        }

        // Handlers of the old toggles are removed before the list is cleared, so discarded toggles
        // can no longer write policies.
        foreach (var t in PolicyToggles) t.PropertyChanged -= OnPolicyToggleChanged;
        PolicyToggles.Clear();
        // WMIC is switched through DISM on the policy page; Set ignores it, so no toggle here.
        foreach (var p in machine.Where(p => p.Id != "wmic"))
        {
            // Only machine-wide policies become toggles; IsOn is set in the initializer before the
            // handler is attached, so building the list writes nothing.
            var t = new DashboardSecurityToggle { Id = p.Id, Label = p.Name, Kind = "lock", SystemOnly = true, IsOn = p.IsOn };
            t.RefreshTone();
            t.PropertyChanged += OnPolicyToggleChanged;
            PolicyToggles.Add(t);
        }
    }, e => PolicyStatuses.Add(new PolicyStatusItem { Name = "Chính sách", StatusText = e }));

    /// <summary>A switched toggle writes its policy at once (HKLM for SystemOnly, else HKCU).</summary>
    private void OnPolicyToggleChanged(object sender, PropertyChangedEventArgs e)
    {
        // Ignores every property except IsOn, and senders that are not toggles.
        if (e.PropertyName != nameof(DashboardSecurityToggle.IsOn) || sender is not DashboardSecurityToggle t) return;
        try
        {
            _policy.Set(t.Id, t.IsOn, t.SystemOnly);
            // Set swallows access denied: when the machine still reads the old state, put the switch back.
            var live = _policy.GetPolicies(t.SystemOnly).FirstOrDefault(p => p.Id == t.Id);
            if (live is not null && live.IsOn != t.IsOn)
            {
                ShowAlert($"❌ Không đổi được “{t.Label}” — cần chạy ứng dụng với quyền Admin.");
                // The handler is detached while the switch is put back, so the revert does not
                // call Set again.
                t.PropertyChanged -= OnPolicyToggleChanged;
                t.IsOn = live.IsOn;
                t.PropertyChanged += OnPolicyToggleChanged;
            }
        }
        catch (Exception ex)
        {
            ShowAlert($"❌ Không đổi được “{t.Label}”: {ex.Message}");
        }
        // Runs on every path, including after an exception, so the tone follows the final IsOn.
        t.RefreshTone();
    }

    private Task LoadMemoryCompressionAsync() => Guard(async () =>
    {
        var on = await _sysConfig.GetMemoryCompressionAsync();
        // The service returns a nullable bool: null means unknown, which leaves the switch off and
        // shows the unreadable text.
        MemoryCompressionOn = on == true;
        MemoryCompressionText = on switch
        {
            true => "✅ Nén bộ nhớ (Memory Compression) đang bật",
            false => "Nén bộ nhớ (Memory Compression) đang tắt",
            _ => "⚠️ Không đọc được trạng thái nén bộ nhớ",
        };
    }, e => MemoryCompressionText = e);

    /// <summary>
    /// Sets the text and shows the banner in one step; UpdateAlert keeps alerts that start with ❌.
    /// </summary>
    private void ShowAlert(string text) => (AlertText, HasAlert) = (text, true);

    /// <summary>Low disk space, high RAM use, SMART failures; an action's error stays until a warning replaces it.</summary>
    private void UpdateAlert()
    {
        // Warnings are gathered in order: low disks, then RAM at 90% or more, then any
        // danger-toned health card; two low disks and 92% RAM give three parts joined by dots.
        var parts = Disks.Where(d => d.IsLow).Select(d => $"Ổ {d.Name} sắp đầy (còn {d.FreeText})").ToList();
        if (RamPercent >= 90) parts.Add($"RAM đang dùng {RamPercent:0}%");
        if (DiskHealthCards.Any(c => c.Tone == "danger")) parts.Add("Có ổ cứng báo lỗi SMART");
        // With no warnings the banner is cleared unless it holds an action error starting with ❌,
        // which stays until a later warning overwrites it.
        if (parts.Count > 0) ShowAlert("⚠️ " + string.Join(" · ", parts));
        else if (!AlertText.StartsWith('❌')) (AlertText, HasAlert) = ("", false);
    }
}
