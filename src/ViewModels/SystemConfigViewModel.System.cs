/*
 * Commands for the tools tabs cover date, time and computer name, taskbar alignment, quick tools,
 * the hosts file, machine specs, winget, firewall, Defender and USB storage status. They also
 * cover the UAC settings that decide whether a Quick Assist helper sees elevation prompts. Most
 * commands check their input and log a warning when it is bad. Otherwise they pass a title and a
 * service callback to RunToolStepAsync; the callback returns whether the step succeeded. Reads
 * that feed status lines catch their own exceptions and write the error into the log or the line.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GalvoTor.Core.Helpers;
using GalvoTor.Core.Services;

namespace GalvoTor.App.ViewModels;

/// <summary>Clock, name, taskbar, quick tools, hosts, specs, winget, security, Quick Assist.</summary>
public sealed partial class SystemConfigViewModel
{
    /// <summary>
    /// Parsed and printed with the invariant culture, so the slashes and colons stay literal
    /// whatever the system culture is.
    /// </summary>
    private const string DateFormat = "dd/MM/yyyy HH:mm:ss";

    /// <summary>
    /// Starts as the current local time in DateFormat, the same form SetManualDateAsync expects.
    /// </summary>
    [ObservableProperty] public partial string ManualDateText { get; set; } = DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture);
    [ObservableProperty] public partial string NewComputerName { get; set; } = Environment.MachineName;

    public bool IsWindows11 => OsVersionHelper.IsWindows11;
    public bool IsWindows10Only => OperatingSystem.IsWindows() && !OsVersionHelper.IsWindows11;

    public ObservableCollection<SpecItem> SoftwareSpec { get; } = new();
    public ObservableCollection<SpecItem> HardwareSpec { get; } = new();

    [ObservableProperty] public partial string SecurityFirewall { get; set; } = "Tường lửa: —";
    [ObservableProperty] public partial string SecurityDefender { get; set; } = "Defender: —";
    [ObservableProperty] public partial string SecurityTamper { get; set; } = "Tamper Protection: —";
    [ObservableProperty] public partial string QuickAssistStatusText { get; set; } = "Chưa đọc cấu hình UAC.";

    /// <summary>Captions of the eight quick-tool keys, for the log.</summary>
    private static readonly Dictionary<string, string> QuickToolNames = new()
    {
        ["photoviewer"] = "Bật Photo Viewer",
        ["showext"] = "Hiện đuôi file",
        ["showhidden"] = "Hiện file ẩn",
        ["thispc"] = "Explorer mở This PC",
        ["numlock"] = "Bật NumLock khi khởi động",
        ["fastbootoff"] = "Tắt Fast Startup",
        ["iconcache"] = "Làm mới cache biểu tượng",
        ["wsreset"] = "Reset Microsoft Store",
    };

    /// <summary>
    /// First look at the tools tabs: hosts file, specs, page file sizes and the UAC settings.
    /// Slow tool runs (Wi-Fi, security) wait for their buttons.
    /// </summary>
    public async Task LoadToolsAsync()
    {
        // The hosts and UAC reads are synchronous and run first. Page file sizes and specs are
        // then awaited one after the other.
        LoadHosts();
        ReadQuickAssistStatus();
        await LoadPageFileSizesAsync();
        await RefreshSpecsAsync();
    }

    // ---------- Date, time, name, taskbar ----------

    [RelayCommand]
    private Task SetVnTimezoneAsync() =>
        RunToolStepAsync("Múi giờ Việt Nam (UTC+7)", log => _sys.SetTimeZoneAsync("SE Asia Standard Time", log));

    [RelayCommand]
    private Task SyncInternetTimeAsync() => RunToolStepAsync("Đồng bộ giờ Internet", log => _sys.SyncInternetTimeAsync(log));

    [RelayCommand]
    private void FillCurrentDateTime() => ManualDateText = DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture);

    /// <summary>"dd/MM/yyyy HH:mm:ss" (seconds or the time may be left out); null when it does not parse.</summary>
    public static DateTime? ParseManualDate(string text) =>
        DateTime.TryParseExact(text?.Trim(), new[] { DateFormat, "dd/MM/yyyy HH:mm", "dd/MM/yyyy" },
            CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : null;

    [RelayCommand]
    private Task SetManualDateAsync()
    {
        // ParseManualDate tries the full format, then the form without seconds, then date only,
        // which parses as midnight. The text is trimmed first. Null or non-matching text yields
        // null, so this command logs and stops.
        if (ParseManualDate(ManualDateText) is not DateTime time)
        {
            AppendLog($"⚠️ Ngày giờ \"{ManualDateText}\" không đúng dạng dd/MM/yyyy HH:mm:ss.");
            return Task.CompletedTask;
        }
        // SetLocalTime is synchronous, so it runs on the calling thread and its result is wrapped
        // in a completed task.
        return RunToolStepAsync($"Đặt ngày giờ {time.ToString(DateFormat, CultureInfo.InvariantCulture)}",
            log => Task.FromResult(_sys.SetLocalTime(time, log)));
    }

    [RelayCommand]
    private Task RenameComputerAsync()
    {
        // Null becomes empty. A blank name, or one equal to the current name ignoring case, is
        // refused before any service call.
        var name = NewComputerName?.Trim() ?? "";
        if (name.Length == 0 || name.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase))
        {
            AppendLog("⚠️ Nhập tên máy mới khác tên hiện tại.");
            return Task.CompletedTask;
        }
        return RunToolStepAsync($"Đổi tên máy thành {name} (có hiệu lực sau khi khởi động lại)",
            log => _advanced.RenameComputerAsync(name, log));
    }

    private Task SetTaskbarStepAsync(bool center)
    {
        if (!IsWindows11)
        {
            AppendLog("⚠️ Căn thanh tác vụ chỉ có trên Windows 11.");
            return Task.CompletedTask;
        }
        // The service call returns no result, so the step reports success whenever it completes
        // without throwing.
        return RunToolStepAsync(center ? "Thanh tác vụ ở giữa" : "Thanh tác vụ sang trái", async log =>
        {
            await _advanced.SetTaskbarAlignmentAsync(center, log);
            return true;
        });
    }

    [RelayCommand]
    private Task TaskbarLeftAsync() => SetTaskbarStepAsync(false);

    [RelayCommand]
    private Task TaskbarCenterAsync() => SetTaskbarStepAsync(true);

    // ---------- Quick tools ----------

    [RelayCommand]
    private Task QuickToolAsync(string key)
    {
        // A null or empty key does nothing. An unknown key is logged under its own text, because
        // GetValueOrDefault falls back to the key.
        if (string.IsNullOrEmpty(key)) return Task.CompletedTask;
        var title = QuickToolNames.GetValueOrDefault(key, key);
        return RunToolStepAsync(title, async log =>
        {
            await _advanced.RunQuickToolAsync(key, log);
            return true;
        });
    }

    /// <summary>
    /// The task is discarded, so the command returns at once and does not wait for the tool.
    /// </summary>
    [RelayCommand]
    private void OpenDiskManagement() => _ = OpenToolAsync("diskmgmt.msc");

    [RelayCommand]
    private void OpenControlPanel() => _ = OpenToolAsync("control.exe");

    [RelayCommand]
    private async Task OpenCpuLookupAsync()
    {
        string cpu;
        try
        {
            // The CPU name is read on the thread pool. A throw and a blank name are logged
            // separately, and only a non-blank name opens the web search.
            cpu = await Task.Run(_sys.GetCpuName);
        }
        catch (Exception ex)
        {
            AppendLog($"❌ Không đọc được tên CPU: {ex.Message}");
            return;
        }
        if (string.IsNullOrWhiteSpace(cpu))
        {
            AppendLog("⚠️ Không đọc được tên CPU.");
            return;
        }
        await OpenToolAsync(WebSearchUrl($"{cpu} specifications"));
    }

    // ---------- Hosts ----------

    [RelayCommand]
    private void LoadHosts()
    {
        try
        {
            // On failure, HostsContent keeps its previous text and only the log shows the error.
            HostsContent = _sys.ReadHosts();
        }
        catch (Exception ex)
        {
            AppendLog($"❌ Không đọc được file hosts: {ex.Message}");
        }
    }

    [RelayCommand]
    private Task SaveHostsAsync()
    {
        // The TextBox gives lines ending in \r only; the hosts file gets \r\n.
        var content = (HostsContent ?? "").Replace("\r\n", "\n").Replace('\r', '\n').Replace("\n", "\r\n");
        // content is normalised before the lambda. Both a\rb and a\r\nb first become a\nb and then
        // a\r\nb, so no line ends with a doubled \r. The write runs on the thread pool, and the
        // DNS flush result is the step's success.
        return RunToolStepAsync("Lưu file hosts", async log =>
        {
            await Task.Run(() => _sys.WriteHosts(content));
            return await _sys.FlushDnsAsync(log);
        });
    }

    // ---------- Specs ----------

    [RelayCommand]
    private async Task RefreshSpecsAsync()
    {
        try
        {
            // The lists are cleared only after GetSpecs returns, so a failure leaves the previous
            // specs shown. Filling happens back on the command's thread.
            var (software, hardware) = await Task.Run(_sys.GetSpecs);
            SoftwareSpec.Clear();
            foreach (var s in software) SoftwareSpec.Add(s);
            HardwareSpec.Clear();
            foreach (var h in hardware) HardwareSpec.Add(h);
        }
        catch (Exception ex)
        {
            AppendLog($"❌ Không đọc được cấu hình máy: {ex.Message}");
        }
    }

    // ---------- Package manager ----------

    [RelayCommand]
    private Task InstallWingetAsync() => RunToolStepAsync("Cài / đăng ký winget (App Installer)", log => _sys.InstallWingetAsync(log));

    [RelayCommand]
    private Task RefreshLibraryAsync() => RunToolStepAsync("Cập nhật nguồn winget", log => _sys.UpdateWingetSourcesAsync(log));

    // ---------- Security ----------

    private static string OnOff(bool? on) => on switch { true => "BẬT", false => "TẮT", _ => "không rõ" };

    [RelayCommand]
    private Task RefreshSecurityAsync() => RunToolStepAsync("Đọc trạng thái bảo mật", async log =>
    {
        var firewall = await _sys.GetFirewallStateAsync(log);
        // An empty profile list is shown as unreadable rather than as all off. Success of the
        // whole step depends only on reading at least one profile.
        SecurityFirewall = firewall.Count == 0
            ? "Tường lửa: không đọc được"
            : "Tường lửa: " + string.Join(" · ", firewall.Select(f => $"{f.Profile} {OnOff(f.On)}"));
        var (realTime, tamper) = await _sys.GetDefenderStatusAsync(log);
        SecurityDefender = $"Defender (thời gian thực): {OnOff(realTime)}";
        SecurityTamper = $"Tamper Protection: {OnOff(tamper)}";
        try
        {
            // Read in its own try, so a failure only adds a warning and the rest of the refresh
            // still runs.
            AppendLog($"   USB lưu trữ: {(_sys.IsUsbStorageAllowed() switch { true => "cho phép", false => "đang chặn", _ => "không rõ" })}");
        }
        catch (Exception ex)
        {
            AppendLog($"⚠️ Không đọc được USBSTOR: {ex.Message}");
        }
        ReadQuickAssistStatus();
        return firewall.Count > 0;
    });

    private async Task SetFirewallStepAsync(bool on)
    {
        // The status refresh runs after the change whether or not it succeeded, so the firewall
        // lines show the state actually read.
        await RunToolStepAsync(on ? "Bật tường lửa (mọi profile)" : "Tắt tường lửa (mọi profile)", log => _sys.SetFirewallAsync(on, log));
        await RefreshSecurityAsync();
    }

    [RelayCommand]
    private Task FirewallOnAsync() => SetFirewallStepAsync(true);

    [RelayCommand]
    private Task FirewallOffAsync() => SetFirewallStepAsync(false);

    private void SetUsbStorage(bool allow)
    {
        try
        {
            // The value is read back after writing. The success line appears only when the read
            // equals the requested state; otherwise the unchanged message is logged.
            _sys.SetUsbStorageAllowed(allow);
            AppendLog(_sys.IsUsbStorageAllowed() == allow
                ? $"✅ USB lưu trữ: {(allow ? "đã cho phép" : "đã chặn")} (cắm lại USB để áp dụng)"
                : "❌ USB lưu trữ: giá trị USBSTOR không đổi");
        }
        catch (Exception ex)
        {
            AppendLog($"❌ USB lưu trữ: {ex.Message}");
        }
    }

    [RelayCommand]
    private void UsbAllow() => SetUsbStorage(true);

    [RelayCommand]
    private void UsbBlock() => SetUsbStorage(false);

    [RelayCommand]
    private void OpenWindowsSecurity() => _ = OpenToolAsync("windowsdefender:");

    /// <summary>Exclusions sit under Virus &amp; threat protection settings.</summary>
    [RelayCommand]
    private void OpenDefenderExclusions() => _ = OpenToolAsync("windowsdefender://threatsettings");

    // ---------- Quick Assist and UAC ----------

    /// <summary>Status line for PromptOnSecureDesktop / ConsentPromptBehaviorAdmin (null = absent, Windows default).</summary>
    public static string DescribeUac(int? promptOnSecureDesktop, int? consentPromptBehaviorAdmin)
    {
        // Missing values fall back to consent 5 and secure desktop on. For (0, 2) the prompt still
        // counts as secure because consent 2 forces it, while (0, 5) counts as off. An unlisted
        // consent such as 7 is shown by its number.
        var consent = consentPromptBehaviorAdmin ?? 5;
        var consentText = consent switch
        {
            0 => "nâng quyền không hỏi",
            1 => "hỏi tài khoản admin trên secure desktop",
            2 => "hỏi đồng ý trên secure desktop",
            3 => "hỏi tài khoản admin",
            4 => "hỏi đồng ý",
            5 => "hỏi đồng ý với app ngoài Windows (mặc định)",
            _ => $"giá trị {consent}",
        };
        // 1 and 2 always use the secure desktop, whatever PromptOnSecureDesktop says.
        var secure = (promptOnSecureDesktop ?? 1) != 0 || consent is 1 or 2;
        var helper = secure
            ? "Secure desktop BẬT: người hỗ trợ Quick Assist KHÔNG thấy hộp UAC"
            : "Secure desktop TẮT: người hỗ trợ Quick Assist thấy và trả lời được hộp UAC";
        return $"{helper} · UAC admin: {consentText}";
    }

    private void ReadQuickAssistStatus()
    {
        try
        {
            var (secure, consent) = _sys.ReadUacPolicy();
            QuickAssistStatusText = DescribeUac(secure, consent);
        }
        catch (Exception ex)
        {
            // A read failure replaces the status line with the error instead of throwing.
            QuickAssistStatusText = $"Không đọc được cấu hình UAC: {ex.Message}";
        }
    }

    private Task WriteUacStepAsync(string title, Func<(int? Secure, int? Consent), (int? Secure, int? Consent)> change) =>
        RunToolStepAsync(title, log =>
        {
            // Reads the current pair, computes the target from it, writes, refreshes the status
            // line, then reads again. Success requires each non-null target value to match the new
            // read; a null value is not checked. For EnableQuickAssistAdminAsync, a current
            // consent of 2 gives the target (0, 5), and a consent of 3 gives (0, null).
            var target = change(_sys.ReadUacPolicy());
            _sys.WriteUacPolicy(target.Secure, target.Consent);
            ReadQuickAssistStatus();
            var now = _sys.ReadUacPolicy();
            return Task.FromResult((target.Secure == null || now.PromptOnSecureDesktop == target.Secure) &&
                                   (target.Consent == null || now.ConsentPromptBehaviorAdmin == target.Consent));
        });

    /// <summary>Prompts leave the secure desktop; 1 / 2 would force it back, so they become 5.</summary>
    [RelayCommand]
    private Task EnableQuickAssistAdminAsync() =>
        WriteUacStepAsync("Cho người hỗ trợ Quick Assist trả lời UAC", cur => (0, cur.Consent is 1 or 2 ? 5 : null));

    /// <summary>
    /// Sets PromptOnSecureDesktop to 1 and passes null for consent, so consent is not checked
    /// afterwards.
    /// </summary>
    [RelayCommand]
    private Task DisableQuickAssistAdminAsync() =>
        WriteUacStepAsync("Đưa UAC về secure desktop", _ => (1, null));

    /// <summary>
    /// Sets only consent 3. Whether the prompt shows on the secure desktop still follows
    /// PromptOnSecureDesktop, as DescribeUac reports.
    /// </summary>
    [RelayCommand]
    private Task PromptAdminCredentialsAsync() =>
        WriteUacStepAsync("UAC hỏi tài khoản admin", _ => (null, 3));
}
