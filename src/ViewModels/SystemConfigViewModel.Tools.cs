/*
 * Backs the system tools page: driver listing, backup and restore, Wi-Fi status, adapter IP and
 * DNS changes, TCP/IP reset, page file sizing and power plans, each reached through a command that
 * hands the real work to _sys or _proc. Most commands first check their inputs on the UI side, log
 * a ⚠️ line and return a completed task when something is missing, and only then pass a lambda to
 * RunToolStepAsync. That wrapper owns IsBusy and the ▶/✅/❌ lines, so a step reports success
 * through its bool result and never throws back to the command. Results land in the observable
 * collections and text properties the page binds to.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GalvoTor.Core.Helpers;
using GalvoTor.Core.Models;
using GalvoTor.Core.Services;

namespace GalvoTor.App.ViewModels;

/// <summary>Drivers, Wi-Fi, network, virtual memory, power.</summary>
public sealed partial class SystemConfigViewModel
{
    /// <summary>
    /// Replaced as a whole by each ListDriversAsync run, sorted by class name and then provider
    /// name.
    /// </summary>
    public ObservableCollection<DriverEntry> Drivers { get; } = new();
    /// <summary>
    /// Both Wi-Fi lists are refilled by RefreshWifiAsync before ShowWifiInterface reads their
    /// counts for the summary line.
    /// </summary>
    public ObservableCollection<WifiSavedProfile> WifiProfiles { get; } = new();
    public ObservableCollection<WifiAvailableNetwork> AvailableWifi { get; } = new();

    [ObservableProperty] public partial string NetworkDetail { get; set; } = "Bấm Quét mạng để xem card mạng, IPv4, gateway và DNS.";
    [ObservableProperty] public partial string StaticIp { get; set; } = "";
    /// <summary>
    /// Kept as text so the box can hold anything; ApplyStaticIpAsync parses it and accepts only
    /// whole numbers from 1 to 32.
    /// </summary>
    [ObservableProperty] public partial string StaticPrefix { get; set; } = "24";
    [ObservableProperty] public partial string StaticGateway { get; set; } = "";

    /// <summary>Suggested from the installed RAM until the current page file is read.</summary>
    [ObservableProperty] public partial int VirtualRamInitialMb { get; set; } = InstalledRamMb();
    /// <summary>
    /// Twice the suggested initial size, e.g. 16384 → 32768 MB, until LoadPageFileSizesAsync reads
    /// real values and replaces both.
    /// </summary>
    [ObservableProperty] public partial int VirtualRamMaxMb { get; set; } = InstalledRamMb() * 2;

    private static int InstalledRamMb()
    {
        // Whole mebibytes of the memory the GC reports as total available.
        var mb = GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024);
        // Rounds to the nearest whole GiB, expressed in MB, with a floor of 1024: 16203 MB → 15.82
        // → 16 → 16384, and 700 MB → 1024. Math.Round with no mode rounds exact halves to the even
        // neighbour.
        return (int)Math.Max(1024, Math.Round(mb / 1024d) * 1024);
    }

    /// <summary>
    /// Runs one job: ▶ line, IsBusy, ✅ / ❌ line. The work gets LogSink, since tool output arrives
    /// on pool threads.
    /// </summary>
    private async Task RunToolStepAsync(string title, Func<Action<string>, Task<bool>> work)
    {
        // IsBusy goes up before the ▶ line and is always cleared in finally, so a thrown step
        // cannot leave the page stuck busy.
        IsBusy = true;
        AppendLog($"▶ {title}…");
        try
        {
            // A false result and a thrown exception both end in a ❌ line; neither reaches the
            // command, so the returned task never faults.
            var ok = await work(LogSink());
            AppendLog(ok ? $"✅ {title}: xong" : $"❌ {title}: không thành công");
        }
        catch (Exception ex)
        {
            // Only the exception message is logged; the stack trace is not kept.
            AppendLog($"❌ {title}: {ex.Message}");
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>Shell-opens a console, URI or folder; failures go to the log.</summary>
    private async Task OpenToolAsync(string file, string args = "")
    {
        // TrimEnd drops the trailing space left when args is empty. Unlike RunToolStepAsync this
        // method does not touch IsBusy.
        AppendLog($"▶ Mở {file} {args}".TrimEnd());
        try
        {
            var exit = await _proc.RunAsync(file, args, CancellationToken.None, LogSink());
            // Only a negative exit code is treated as a failure to open; zero or positive codes
            // end without a further line.
            if (exit < 0) AppendLog($"❌ Không mở được {file}");
        }
        catch (Exception ex)
        {
            AppendLog($"❌ Không mở được {file}: {ex.Message}");
        }
    }

    // ---------- Drivers ----------

    [RelayCommand]
    private Task ListDriversAsync() => RunToolStepAsync("Liệt kê driver (pnputil)", async log =>
    {
        var list = await _sys.ListDriversAsync(log);
        Drivers.Clear();
        // Sorted before adding so the bound list shows drivers grouped by class.
        foreach (var d in list.OrderBy(d => d.ClassName).ThenBy(d => d.ProviderName))
            Drivers.Add(d);
        DriverCountText = $"{Drivers.Count} driver bên thứ ba";
        DriverHint = Drivers.Count == 0
            ? "Không đọc được driver nào (cần quyền admin)."
            : "Sao lưu để cài lại sau khi cài Windows mới.";
        // The step counts as failed when nothing was read, matching the hint set just above.
        return list.Count > 0;
    });

    [RelayCommand]
    private Task BackupDriversAsync()
    {
        // Checked before the step starts, so an empty folder box neither raises IsBusy nor logs a
        // ▶ line.
        if (string.IsNullOrWhiteSpace(DriverDir))
        {
            AppendLog("⚠️ Chưa nhập thư mục sao lưu driver.");
            return Task.CompletedTask;
        }
        // The trimmed path is captured once, so the title, the backup call and the file count all
        // use the same folder.
        var dir = DriverDir.Trim();
        return RunToolStepAsync($"Sao lưu driver vào {dir}", async log =>
        {
            var ok = await _sys.BackupDriversAsync(dir, log);
            // Counts .inf files in the folder and every subfolder after the backup, whether or not
            // it succeeded; a folder that was never created counts as 0 instead of throwing.
            var count = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.inf", new EnumerationOptions { RecurseSubdirectories = true }).Length : 0;
            DriverHint = $"Đã sao lưu {count} gói driver vào {dir}";
            return ok;
        });
    }

    [RelayCommand]
    private Task RestoreDriversAsync()
    {
        // Null-safe trim; the guard below refuses an empty path, a missing folder or a tree with
        // no .inf file anywhere, so the restore only runs with something to install.
        var dir = DriverDir?.Trim() ?? "";
        if (dir.Length == 0 || !Directory.Exists(dir) ||
            !Directory.EnumerateFiles(dir, "*.inf", new EnumerationOptions { RecurseSubdirectories = true }).Any())
        {
            AppendLog($"⚠️ Thư mục \"{dir}\" không có file .inf nào để cài lại.");
            return Task.CompletedTask;
        }
        return RunToolStepAsync($"Cài lại driver từ {dir}", log => _sys.RestoreDriversAsync(dir, log));
    }

    [RelayCommand]
    private void OpenDriverFolder()
    {
        if (string.IsNullOrWhiteSpace(DriverDir))
        {
            AppendLog("⚠️ Chưa nhập thư mục sao lưu driver.");
            return;
        }
        try
        {
            // Creates the folder, which does nothing if it already exists, so Explorer can open it
            // even before any backup; a path that cannot be created is logged and Explorer is not
            // started.
            Directory.CreateDirectory(DriverDir.Trim());
        }
        catch (Exception ex)
        {
            AppendLog($"❌ Không tạo được thư mục: {ex.Message}");
            return;
        }
        // Quoted so a path with spaces stays one argument; the task is discarded because
        // OpenToolAsync logs its own failures.
        _ = OpenToolAsync("explorer.exe", $"\"{DriverDir.Trim()}\"");
    }

    [RelayCommand]
    private async Task OpenDriverSearchAsync()
    {
        string model;
        try
        {
            // The model is read on a pool thread so the UI thread is not blocked; a throw and a
            // blank result each get their own log line and stop here.
            model = await Task.Run(_sys.GetMachineModel);
        }
        catch (Exception ex)
        {
            AppendLog($"❌ Không đọc được model máy: {ex.Message}");
            return;
        }
        if (string.IsNullOrWhiteSpace(model))
        {
            AppendLog("⚠️ Không đọc được model máy để tìm driver.");
            return;
        }
        await OpenToolAsync(WebSearchUrl($"{model} driver download"));
    }

    /// <summary>
    /// Uri.EscapeDataString percent-encodes the whole query, so spaces become %20 and characters
    /// such as &amp; or # cannot break out of the q parameter.
    /// </summary>
    public static string WebSearchUrl(string query) => "https://www.google.com/search?q=" + Uri.EscapeDataString(query);

    // ---------- Wi-Fi ----------

    [RelayCommand]
    private Task RefreshWifiAsync() => RunToolStepAsync("Đọc Wi-Fi (netsh wlan)", async log =>
    {
        // The three reads run one after another with the same log sink, and each list is cleared
        // and refilled before ShowWifiInterface so its summary counts are current.
        var profiles = await _sys.GetWifiProfilesAsync(log);
        WifiProfiles.Clear();
        foreach (var p in profiles) WifiProfiles.Add(p);

        var networks = await _sys.GetAvailableWifiAsync(log);
        AvailableWifi.Clear();
        foreach (var n in networks) AvailableWifi.Add(n);

        var info = await _sys.GetWifiInterfaceAsync(log);
        ShowWifiInterface(info);
        // Success depends only on the interface read; empty saved or visible network lists do not
        // fail the step.
        return info != null;
    });

    private void ShowWifiInterface(WifiInterfaceInfo info)
    {
        // Blank or null fields show as a dash.
        static string Or(string s) => string.IsNullOrWhiteSpace(s) ? "—" : s;
        // Set before the null check so a missing adapter reads as not connected.
        WifiConnected = info?.IsConnected == true;
        // With no adapter only the SSID and summary texts change; signal, speed and the other
        // detail texts keep whatever the previous refresh put there.
        if (info == null)
        {
            WifiCurrentSsid = "Không có card Wi-Fi";
            WifiSummary = "Máy không có card Wi-Fi, hoặc dịch vụ WLAN AutoConfig chưa chạy.";
            return;
        }
        WifiCurrentSsid = WifiConnected ? info.Ssid : "Chưa kết nối";
        WifiSignalText = $"Tín hiệu: {Or(info.Signal)}";
        // The speed line appears only when a receive rate was read; a missing transmit rate alone
        // shows as a dash inside it.
        WifiSpeedText = info.ReceiveRateMbps.Length > 0
            ? $"Tốc độ: ↓ {info.ReceiveRateMbps} / ↑ {Or(info.TransmitRateMbps)} Mbps"
            : "Tốc độ: —";
        // Channel and radio type are appended with a " · " separator only when non-empty, so a
        // band-only reading gives just the band text.
        WifiBandText = $"Băng tần: {Or(info.Band)}" + (info.Channel.Length > 0 ? $" · kênh {info.Channel}" : "") +
                       (info.RadioType.Length > 0 ? $" · {info.RadioType}" : "");
        WifiAuthText = $"Xác thực: {Or(info.Authentication)}";
        WifiAdapterText = $"Adapter: {Or(info.Description)}";
        WifiMacText = $"MAC: {Or(info.PhysicalAddress)}";
        WifiIpText = $"IPv4: {Or(info.IPv4)}";
        WifiDnsText = $"DNS: {Or(info.Dns)}";
        WifiGatewayText = $"Gateway: {Or(info.Gateway)}";
        var link = WifiConnected ? $"Đang kết nối {info.Ssid} ({Or(info.Signal)})" : $"Wi-Fi chưa kết nối ({Or(info.State)})";
        WifiSummary = $"{link} · {WifiProfiles.Count} mạng đã lưu · {AvailableWifi.Count} mạng xung quanh";
    }

    // ---------- Network ----------

    [RelayCommand]
    private async Task ScanNetworkAsync()
    {
        IsBusy = true;
        AppendLog("▶ Quét card mạng…");
        try
        {
            // Same busy-and-log pattern as RunToolStepAsync, written inline because the result is
            // text rather than a bool; the detail is built on a pool thread.
            NetworkDetail = await Task.Run(_sys.GetNetworkDetail);
            AppendLog("✅ Quét card mạng: xong");
        }
        catch (Exception ex)
        {
            // On failure NetworkDetail keeps its earlier text.
            AppendLog($"❌ Quét card mạng: {ex.Message}");
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>Dotted IPv4 only: "10.1" or an IPv6 address are refused.</summary>
    public static bool IsIPv4(string text) =>
        !string.IsNullOrWhiteSpace(text) &&
        text.Trim().Split('.').Length == 4 &&
        IPAddress.TryParse(text.Trim(), out var a) && a.AddressFamily == AddressFamily.InterNetwork;

    /// <summary>Prefix length 1–32 → dotted mask (24 → 255.255.255.0).</summary>
    public static string PrefixToMask(int prefix)
    {
        // C# uses only the low 5 bits of a uint shift count, so uint.MaxValue >> 32 would shift by
        // 0 and invert to a 0 mask; 32 and above are therefore special-cased to all ones. For 24:
        // MaxValue >> 24 = 0x000000FF, inverted 0xFFFFFF00.
        var bits = prefix >= 32 ? uint.MaxValue : ~(uint.MaxValue >> prefix);
        return $"{bits >> 24}.{(bits >> 16) & 255}.{(bits >> 8) & 255}.{bits & 255}";
    }

    /// <summary>Adapter for netsh, or "" after a ⚠️ line.</summary>
    private string PrimaryAdapter()
    {
        string name;
        try
        {
            name = _sys.GetPrimaryAdapterName();
        }
        catch (Exception ex)
        {
            AppendLog($"❌ Không đọc được card mạng: {ex.Message}");
            return "";
        }
        // The missing-adapter warning is logged here, so callers only test the length and return.
        if (string.IsNullOrEmpty(name)) AppendLog("⚠️ Không tìm thấy card mạng nào đang hoạt động.");
        return name;
    }

    [RelayCommand]
    private Task ApplyStaticIpAsync()
    {
        // The prefix must parse as an integer from 1 to 32: "24" passes, while "0", "33" or "/24"
        // are refused.
        var prefixOk = int.TryParse(StaticPrefix?.Trim(), out var prefix) && prefix is >= 1 and <= 32;
        // All three fields are checked before the adapter is looked up, so bad input changes
        // nothing and never queries the adapter.
        if (!IsIPv4(StaticIp) || !IsIPv4(StaticGateway) || !prefixOk)
        {
            AppendLog("⚠️ IP tĩnh chưa hợp lệ: cần địa chỉ IPv4, prefix 1–32 và gateway IPv4. Không đổi gì.");
            return Task.CompletedTask;
        }
        var adapter = PrimaryAdapter();
        if (adapter.Length == 0) return Task.CompletedTask;
        // Trimmed copies are captured for the lambda, so edits to the boxes while the step runs do
        // not change what is applied; the mask comes from the prefix, e.g. 24 → 255.255.255.0.
        var ip = StaticIp.Trim();
        var gw = StaticGateway.Trim();
        return RunToolStepAsync($"Đặt IP tĩnh {ip}/{prefix} cho \"{adapter}\"",
            log => _sys.SetStaticIpAsync(adapter, ip, PrefixToMask(prefix), gw, log));
    }

    [RelayCommand]
    private Task ApplyDhcpAsync()
    {
        var adapter = PrimaryAdapter();
        return adapter.Length == 0
            ? Task.CompletedTask
            : RunToolStepAsync($"Bật DHCP cho \"{adapter}\"", log => _sys.SetDhcpAsync(adapter, log));
    }

    [RelayCommand]
    private Task RestoreNetworkAsync()
    {
        var adapter = PrimaryAdapter();
        // The single & evaluates both operands, so DNS is set back to automatic even when
        // switching to DHCP failed, and the step succeeds only if both calls return true.
        return adapter.Length == 0
            ? Task.CompletedTask
            : RunToolStepAsync($"Khôi phục mạng tự động cho \"{adapter}\"", async log =>
                await _sys.SetDhcpAsync(adapter, log) & await _sys.SetDnsAsync(adapter, null, null, log));
    }

    /// <summary>
    /// Null primary and secondary, as DnsAutoAsync passes, are the same arguments
    /// RestoreNetworkAsync uses for its DNS half.
    /// </summary>
    private Task SetDnsStepAsync(string caption, string primary, string secondary)
    {
        var adapter = PrimaryAdapter();
        return adapter.Length == 0
            ? Task.CompletedTask
            : RunToolStepAsync($"DNS {caption} cho \"{adapter}\"", log => _sys.SetDnsAsync(adapter, primary, secondary, log));
    }

    [RelayCommand]
    private Task DnsGoogleAsync() => SetDnsStepAsync("Google", "8.8.8.8", "8.8.4.4");

    [RelayCommand]
    private Task DnsCloudflareAsync() => SetDnsStepAsync("Cloudflare", "1.1.1.1", "1.0.0.1");

    [RelayCommand]
    private Task DnsAutoAsync() => SetDnsStepAsync("tự động (DHCP)", null, null);

    [RelayCommand]
    private Task FlushDnsAsync() => RunToolStepAsync("Xóa cache DNS", log => _sys.FlushDnsAsync(log));

    /// <summary>
    /// This command is void and discards the step's task; RunToolStepAsync catches every exception,
    /// so nothing escapes unobserved.
    /// </summary>
    [RelayCommand]
    private void ResetTcpIp() => _ = RunToolStepAsync("Reset TCP/IP và Winsock (khởi động lại máy sau đó)", async log =>
    {
        var ok = await _sys.ResetTcpIpAsync(log);
        // The restart reminder is logged only on success and appears before the ✅ line that
        // RunToolStepAsync adds.
        if (ok) AppendLog("⚠️ Hãy khởi động lại máy để hoàn tất reset mạng.");
        return ok;
    });

    // ---------- Virtual memory ----------

    [RelayCommand]
    private Task SetVirtualRamAsync()
    {
        int initial = VirtualRamInitialMb, max = VirtualRamMaxMb;
        // Sizes are in MB: 16384–32768 passes, while an initial 8, or a max of 4096 below an
        // initial of 8192, is refused before anything runs.
        if (initial < 16 || max < initial)
        {
            AppendLog("⚠️ RAM ảo: kích thước ban đầu tối thiểu 16 MB và tối đa không nhỏ hơn ban đầu.");
            return Task.CompletedTask;
        }
        return RunToolStepAsync($"Đặt RAM ảo {initial}–{max} MB", async log =>
        {
            var ok = await _sys.SetPageFileAsync(initial, max, log);
            // As with the TCP/IP reset, the restart reminder comes only on success.
            if (ok) AppendLog("⚠️ Khởi động lại máy để áp dụng RAM ảo mới.");
            return ok;
        });
    }

    [RelayCommand]
    private Task RestoreVirtualRamAsync() => RunToolStepAsync("RAM ảo do Windows tự quản lý", async log =>
    {
        var ok = await _sys.SetPageFileAutomaticAsync(log);
        if (ok) AppendLog("⚠️ Khởi động lại máy để áp dụng.");
        return ok;
    });

    /// <summary>Shows the current manual page file sizes, if Windows does not manage it.</summary>
    private async Task LoadPageFileSizesAsync()
    {
        try
        {
            // Read on a pool thread; the two values are treated as MB like the bound properties.
            var (initial, max) = await Task.Run(_sys.GetPageFileSizes);
            // If either size is 0 or less, the RAM-based suggestion stays instead of showing zero.
            if (initial > 0 && max > 0)
            {
                VirtualRamInitialMb = initial;
                VirtualRamMaxMb = max;
            }
        }
        catch (Exception ex)
        {
            // A read failure is only a warning; the suggested values remain.
            AppendLog($"⚠️ Không đọc được cấu hình RAM ảo: {ex.Message}");
        }
    }

    // ---------- Power ----------

    [RelayCommand]
    private Task SetHighPerformancePlanAsync() =>
        RunToolStepAsync("Bật gói nguồn High Performance", log => _sys.SetHighPerformancePlanAsync(log));

    [RelayCommand]
    private Task SetUltimatePerformancePlanAsync() =>
        RunToolStepAsync("Bật gói nguồn Ultimate Performance", log => _sys.SetUltimatePerformancePlanAsync(log));

    [RelayCommand]
    private Task DisableHibernateAsync() => RunToolStepAsync("Tắt ngủ đông (hiberfil.sys)", log => _sys.DisableHibernateAsync(log));

    /// <summary>
    /// Opens the power options applet through the shell; the task is discarded since OpenToolAsync
    /// logs its own failures.
    /// </summary>
    [RelayCommand]
    private void OpenPowerOptions() => _ = OpenToolAsync("powercfg.cpl");
}
