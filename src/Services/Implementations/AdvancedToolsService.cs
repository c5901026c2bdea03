/*
 * Applies one-shot Windows tweaks. Some write registry values directly. Others run dism,
 * PowerShell, ie4uinit, wsreset or taskkill through the injected IProcessRunner, and renaming goes
 * through WMI's Win32_ComputerSystem.Rename. Most public methods first wrap the log callback with
 * OnCaller, so lines land on the caller's synchronization context. EnableClassicContextMenuAsync
 * and SetTaskbarAlignmentAsync never await, so they call log directly. RunCheckedAsync turns a
 * nonzero exit code into an exception. The shortcut-arrow methods finish by refreshing icons and
 * restarting Explorer.
 */
using System.Diagnostics;
using System.Management;
using Microsoft.Win32;
using GalvoTor.Core.Services;

namespace GalvoTor.App.Services.Implementations;

/// <summary>
/// Quick Windows tweaks: registry values, DISM, PowerShell cmdlets and WMI. Steps throw when Windows
/// refuses (the caller logs the error); SetWmicAsync and RenameComputerAsync answer false instead.
/// </summary>
public sealed class AdvancedToolsService(IProcessRunner proc) : IAdvancedToolsService
{
    private const string ExplorerAdvanced = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Advanced";
    private const string ShellIcons = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Shell Icons";
    private const string ClassicMenuKey = @"Software\Classes\CLSID\{86ca1aa0-34aa-4e8b-a509-50c905bae2a2}\InprocServer32";

    /// <summary>
    /// In the photoviewer case, every extension here is mapped to the same
    /// PhotoViewer.FileAssoc.Tiff value.
    /// </summary>
    private static readonly string[] PhotoViewerExtensions =
        [".bmp", ".dib", ".gif", ".jfif", ".jpe", ".jpeg", ".jpg", ".jxr", ".png", ".tif", ".tiff", ".wdp"];

    private readonly IProcessRunner _proc = proc;

    public async Task<bool> SetWmicAsync(bool disable, Action<string> log, CancellationToken ct)
    {
        // This wrap must come before the first await: after ConfigureAwait(false),
        // SynchronizationContext.Current is usually null and there would be no context left to
        // capture.
        log = OnCaller(log);
        // For example, disable = true gives "/Online /Remove-Capability /CapabilityName:WMIC~~~~
        // /NoRestart".
        var args = $"/Online /{(disable ? "Remove" : "Add")}-Capability /CapabilityName:WMIC~~~~ /NoRestart";
        var code = await _proc.RunAsync("dism.exe", args, ct, log).ConfigureAwait(false);
        // 3010: done, a restart finishes it.
        if (code is 0 or 3010) return true;
        log($"❌ DISM thoát với mã {code}.");
        return false;
    }

    /// <summary>
    /// Only checks whether the executable is missing under System32\wbem; the capability state
    /// itself is not queried.
    /// </summary>
    public bool IsWmicLocked() => !File.Exists(Path.Combine(Environment.SystemDirectory, "wbem", "WMIC.exe"));

    public async Task SetVietnamLocaleAsync(Action<string> log)
    {
        log = OnCaller(log);
        log("▶ Set-Culture vi-VN");
        await RunPowerShellAsync("Set-Culture vi-VN", log).ConfigureAwait(false);
        log("✅ Định dạng khu vực: Việt Nam (vi-VN) — mở lại ứng dụng để thấy đủ.");
    }

    /// <summary>
    /// An unknown key only logs a warning. For the known keys, a registry or process failure
    /// propagates to the caller, and the success line is skipped.
    /// </summary>
    public async Task RunQuickToolAsync(string key, Action<string> log)
    {
        log = OnCaller(log);
        switch (key)
        {
            case "photoviewer":
                using (var assoc = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows Photo Viewer\Capabilities\FileAssociations", true))
                {
                    foreach (var ext in PhotoViewerExtensions)
                        assoc.SetValue(ext, "PhotoViewer.FileAssoc.Tiff", RegistryValueKind.String);
                }
                log("✅ Đã bật Windows Photo Viewer — chọn nó trong «Mở bằng» / Ứng dụng mặc định.");
                break;
            case "showext":
                SetDword(Registry.CurrentUser, ExplorerAdvanced, "HideFileExt", 0);
                log("✅ Đã hiện đuôi file.");
                break;
            case "showhidden":
                SetDword(Registry.CurrentUser, ExplorerAdvanced, "Hidden", 1);
                log("✅ Đã hiện file ẩn.");
                break;
            case "thispc":
                SetDword(Registry.CurrentUser, ExplorerAdvanced, "LaunchTo", 1);
                log("✅ Explorer sẽ mở This PC.");
                break;
            case "numlock":
                // HKEY_USERS\.DEFAULT is the default profile rather than the signed-in user's
                // hive, so this does not touch HKCU.
                using (var kb = Registry.Users.CreateSubKey(@".DEFAULT\Control Panel\Keyboard", true))
                    kb.SetValue("InitialKeyboardIndicators", "2", RegistryValueKind.String);
                log("✅ NumLock sẽ bật khi khởi động.");
                break;
            case "fastbootoff":
                SetDword(Registry.LocalMachine, @"SYSTEM\CurrentControlSet\Control\Session Manager\Power", "HiberbootEnabled", 0);
                log("✅ Đã tắt Fast Startup.");
                break;
            case "iconcache":
                // RunCheckedAsync throws on any nonzero exit, so the success line is logged only
                // after exit code 0.
                await RunCheckedAsync("ie4uinit.exe", "-show", log).ConfigureAwait(false);
                log("✅ Đã làm mới cache biểu tượng.");
                break;
            case "wsreset":
                log("⏳ Đang reset Microsoft Store (wsreset)…");
                await RunCheckedAsync("wsreset.exe", "", log).ConfigureAwait(false);
                log("✅ Đã reset Microsoft Store.");
                break;
            default:
                log("⚠️ Không có công cụ «" + key + "».");
                break;
        }
    }

    public Task EnableClassicContextMenuAsync(Action<string> log)
    {
        // An empty InprocServer32 default value makes Windows 11 fall back to the full menu.
        using (var key = Registry.CurrentUser.CreateSubKey(ClassicMenuKey, true))
            key.SetValue("", "", RegistryValueKind.String);
        log("✅ Menu chuột phải kiểu cũ — có hiệu lực khi Explorer khởi động lại.");
        return Task.CompletedTask;
    }

    /// <summary>Icon 29 (the overlay arrow) becomes shell32's blank icon; Explorer is restarted here.</summary>
    public async Task RemoveShortcutArrowAsync(Action<string> log)
    {
        log = OnCaller(log);
        // CreateSubKey creates Shell Icons when it is absent. The restore path uses OpenSubKey
        // with key?, and DeleteValue with false, so a missing key or value is a no-op there.
        using (var key = Registry.LocalMachine.CreateSubKey(ShellIcons, true))
            key.SetValue("29", Path.Combine(Environment.SystemDirectory, "shell32.dll") + ",-50", RegistryValueKind.String);
        log("✅ Đã xóa mũi tên shortcut.");
        await RefreshIconsAsync(log).ConfigureAwait(false);
    }

    public async Task RestoreShortcutArrowAsync(Action<string> log)
    {
        log = OnCaller(log);
        using (var key = Registry.LocalMachine.OpenSubKey(ShellIcons, true))
            key?.DeleteValue("29", false);
        log("✅ Đã khôi phục mũi tên shortcut.");
        await RefreshIconsAsync(log).ConfigureAwait(false);
    }

    public async Task CleanKeyboardLayoutsAsync(Action<string> log)
    {
        log = OnCaller(log);
        // Prints the tag of each language it removes; Vietnamese and English ones stay.
        const string script = """
            $list = Get-WinUserLanguageList
            $drop = @($list | Where-Object { $_.LanguageTag -notmatch '^(vi|en)(-|$)' })
            if ($drop.Count -eq 0) { return }
            foreach ($l in $drop) { [void]$list.Remove($l); $l.LanguageTag }
            if ($list.Count -eq 0) { $list = New-WinUserLanguageList en-US }
            Set-WinUserLanguageList $list -Force
            """;
        log("▶ Dọn bố cục bàn phím: giữ tiếng Việt / tiếng Anh, bỏ các ngôn ngữ khác…");
        // With a list of vi-VN, en-US and fr-FR, only fr-FR fails the '^(vi|en)(-|$)' match; it is
        // printed, removed, and the list is written back. When every language is dropped, en-US is
        // put in so the list written is never empty.
        await RunPowerShellAsync(script, log).ConfigureAwait(false);
        log("✅ Đã dọn bố cục bàn phím.");
    }

    public Task SetTaskbarAlignmentAsync(bool center, Action<string> log)
    {
        SetDword(Registry.CurrentUser, ExplorerAdvanced, "TaskbarAl", center ? 1 : 0);
        log(center ? "✅ Taskbar căn giữa." : "✅ Taskbar căn trái.");
        return Task.CompletedTask;
    }

    public Task<bool> RenameComputerAsync(string newName, Action<string> log)
    {
        log = OnCaller(log);
        // OnCaller runs before Task.Run because the pool thread has no synchronization context to
        // capture.
        return Task.Run(() => Rename(newName, log));
    }

    private static bool Rename(string newName, Action<string> log)
    {
        try
        {
            // EnablePrivileges asks WMI to enable the caller token's privileges for these calls.
            var scope = new ManagementScope(@"\\.\root\cimv2", new ConnectionOptions { EnablePrivileges = true });
            using var searcher = new ManagementObjectSearcher(scope, new ObjectQuery("SELECT * FROM Win32_ComputerSystem"));
            // The first instance that returns a nonzero ReturnValue ends the loop with false.
            foreach (ManagementObject computer in searcher.Get())
            {
                using (computer)
                {
                    using var args = computer.GetMethodParameters("Rename");
                    args["Name"] = newName;
                    using var result = computer.InvokeMethod("Rename", args, null);
                    var code = Convert.ToUInt32(result["ReturnValue"]);
                    if (code != 0)
                    {
                        log($"❌ Không đổi được tên máy (WMI mã {code}).");
                        return false;
                    }
                }
            }

            log($"✅ Đã đổi tên máy thành «{newName}».");
            return true;
        }
        catch (Exception ex)
        {
            log("❌ Đổi tên máy: " + ex.Message);
            return false;
        }
    }

    public async Task RestartExplorerAsync(Action<string> log)
    {
        log = OnCaller(log);
        log("⏳ Đang khởi động lại Explorer…");
        // taskkill's exit code is ignored, and the default token means the kill cannot be
        // cancelled.
        await _proc.RunAsync("taskkill.exe", "/f /im explorer.exe", default, log).ConfigureAwait(false);
        // Winlogon usually brings the shell back by itself; start it only when it did not.
        await Task.Delay(2000).ConfigureAwait(false);
        // The Process objects are disposed right away; only the array length is used afterwards.
        var running = Process.GetProcessesByName("explorer");
        foreach (var p in running) p.Dispose();
        if (running.Length == 0)
            Process.Start(new ProcessStartInfo("explorer.exe") { UseShellExecute = true })?.Dispose();
        log("✅ Explorer đã chạy lại.");
    }

    /// <summary>
    /// Unlike the iconcache tool, ie4uinit's exit code is not checked here. RestartExplorerAsync
    /// wraps the log again, and either way lines still reach the first caller's context.
    /// </summary>
    private async Task RefreshIconsAsync(Action<string> log)
    {
        await _proc.RunAsync("ie4uinit.exe", "-show", default, log).ConfigureAwait(false);
        await RestartExplorerAsync(log).ConfigureAwait(false);
    }

    /// <summary>
    /// Callers pass log callbacks that touch the UI; lines from process threads and from after an
    /// await go back to the caller's context (in order: the dispatcher queue is first in, first out).
    /// </summary>
    private static Action<string> OnCaller(Action<string> log)
    {
        // The context is read at the moment of the call; that is why each public method calls
        // OnCaller before any await.
        var context = SynchronizationContext.Current;
        return context == null ? log : line => context.Post(_ => log(line), null);
    }

    /// <summary>
    /// CreateSubKey opens the key, or creates it when missing, before the DWORD is written.
    /// </summary>
    private static void SetDword(RegistryKey root, string path, string name, int value)
    {
        using var key = root.CreateSubKey(path, true);
        key.SetValue(name, value, RegistryValueKind.DWord);
    }

    /// <summary>
    /// The prefix $ErrorActionPreference = 'Stop' makes any cmdlet error end the script instead of
    /// being written and passed over.
    /// </summary>
    private Task RunPowerShellAsync(string script, Action<string> log) =>
        RunCheckedAsync("powershell.exe", ProcessRunnerExtensions.PowerShellArgs("$ErrorActionPreference = 'Stop'\n" + script), log);

    private async Task RunCheckedAsync(string file, string args, Action<string> log)
    {
        // The default token means these runs cannot be cancelled.
        var code = await _proc.RunAsync(file, args, default, log).ConfigureAwait(false);
        if (code != 0)
            throw new InvalidOperationException($"{file} thoát với mã {code}.");
    }
}
