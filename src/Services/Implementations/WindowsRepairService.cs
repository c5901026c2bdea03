/*
 * Offers a fixed list of network and printing repairs and runs the chosen ones in order through
 * RepairSteps, which starts each command via IProcessRunner and reports progress through a log
 * callback. A failing step makes the overall result false but does not stop later steps. Nothing
 * here can be cancelled, since every call gets CancellationToken.None.
 */
using GalvoTor.Core.Models;
using GalvoTor.Core.Services;

namespace GalvoTor.App.Services.Implementations;

public sealed class WindowsRepairService(IProcessRunner proc) : IWindowsRepairService
{
    private readonly RepairSteps _steps = new(proc);

    /// <summary>
    /// Returns a new list on each call. Every Id must match a case in RunRepairsAsync, otherwise
    /// that option goes to Unknown and fails.
    /// </summary>
    public List<RepairOption> GetRepairOptions() =>
    [
        new() { Id = "winsock", Category = RepairCategory.Internet, Name = "Reset Winsock", Description = "netsh winsock reset (cần khởi động lại)" },
        new() { Id = "ip", Category = RepairCategory.Internet, Name = "Reset TCP/IP", Description = "netsh int ip reset (cần khởi động lại)" },
        new() { Id = "dns", Category = RepairCategory.Internet, Name = "Xóa cache DNS", Description = "ipconfig /flushdns" },
        new() { Id = "proxy", Category = RepairCategory.Internet, Name = "Reset proxy hệ thống", Description = "netsh winhttp reset proxy" },
        new() { Id = "renew", Category = RepairCategory.Internet, Name = "Xin lại địa chỉ IP", Description = "ipconfig /release rồi /renew" },
        new() { Id = "spooler", Category = RepairCategory.Hardware, Name = "Khởi động lại Print Spooler", Description = "net stop / net start spooler" },
        new() { Id = "printqueue", Category = RepairCategory.Hardware, Name = "Xóa hàng đợi in bị kẹt", Description = @"Dừng spooler, xóa spool\PRINTERS, chạy lại" },
        new() { Id = "devices", Category = RepairCategory.Hardware, Name = "Quét lại thiết bị phần cứng", Description = "pnputil /scan-devices" },
    ];

    public async Task<bool> RunRepairsAsync(List<RepairOption> options, Action<string> log)
    {
        var ct = CancellationToken.None;
        var ok = true;
        foreach (var option in options)
        {
            log?.Invoke($"🔧 {option.Name}");
            // Each awaited step result is combined with &=, so the run reports false after any
            // failure while the loop still runs every remaining option.
            ok &= option.Id switch
            {
                "winsock" => await _steps.RunAsync("netsh", "winsock reset", log, ct).ConfigureAwait(false),
                "ip" => await _steps.RunAsync("netsh", "int ip reset", log, ct).ConfigureAwait(false),
                "dns" => await _steps.RunAsync("ipconfig", "/flushdns", log, ct).ConfigureAwait(false),
                "proxy" => await _steps.RunAsync("netsh", "winhttp reset proxy", log, ct).ConfigureAwait(false),
                "renew" => await _steps.RenewIpAsync(log, ct).ConfigureAwait(false),
                "spooler" => await _steps.RestartSpoolerAsync(false, log, ct).ConfigureAwait(false),
                "printqueue" => await _steps.RestartSpoolerAsync(true, log, ct).ConfigureAwait(false),
                "devices" => await _steps.RunAsync("pnputil", "/scan-devices", log, ct).ConfigureAwait(false),
                _ => Unknown(option, log),
            };
        }

        log?.Invoke(ok ? "✅ Đã chạy xong các mục sửa lỗi." : "⚠️ Có bước thất bại.");
        return ok;
    }

    private static bool Unknown(RepairOption option, Action<string> log)
    {
        log?.Invoke($"❌ Không rõ mục sửa lỗi: {option.Id}");
        return false;
    }
}

/// <summary>Commands shared by the repair options and the packs; every step is logged.</summary>
internal sealed class RepairSteps(IProcessRunner proc)
{
    /// <summary>Logs ▶ command, its output and ✅/❌; true only for exit code 0 (-1: program missing).</summary>
    public async Task<bool> RunAsync(string file, string args, Action<string> log, CancellationToken ct)
    {
        log?.Invoke($"▶ {file} {args}");
        // Each output line has NUL characters removed and is trimmed; blank lines are dropped and
        // the rest are logged indented by three spaces.
        var code = await proc.RunAsync(file, args, ct, line =>
        {
            // sfc writes UTF-16, which arrives with NUL between the characters.
            line = line.Replace("\0", "").Trim();
            if (line.Length > 0)
                log?.Invoke("   " + line);
        }).ConfigureAwait(false);
        // Any exit code other than 0, including -1 for a missing program, is logged with the code
        // and gives false.
        log?.Invoke(code == 0 ? $"✅ {file} {args}" : $"❌ {file} {args} (mã thoát {code})");
        return code == 0;
    }

    public async Task<bool> RenewIpAsync(Action<string> log, CancellationToken ct)
    {
        // Both commands always run, and the result is true only when release and renew both exit
        // with 0.
        var ok = await RunAsync("ipconfig", "/release", log, ct).ConfigureAwait(false);
        ok &= await RunAsync("ipconfig", "/renew", log, ct).ConfigureAwait(false);
        return ok;
    }

    public async Task<bool> RestartSpoolerAsync(bool clearQueue, Action<string> log, CancellationToken ct)
    {
        // net stop fails on a spooler that is already stopped; the start tells whether it runs again.
        await RunAsync("net", "stop spooler /y", log, ct).ConfigureAwait(false);
        // Without clearQueue this is true, so the result depends only on the start. With
        // clearQueue, the queue is emptied while the service is stopped, between the two commands.
        var ok = !clearQueue || ClearPrintQueue(log);
        ok &= await RunAsync("net", "start spooler", log, ct).ConfigureAwait(false);
        return ok;
    }

    /// <summary>
    /// Deletes every file directly inside spool\PRINTERS, counting and logging each file that fails
    /// instead of stopping. A missing folder counts as a failure, and an empty folder succeeds with
    /// a count of 0.
    /// </summary>
    private static bool ClearPrintQueue(Action<string> log)
    {
        var dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "System32", "spool", "PRINTERS");
        log?.Invoke($"▶ Xóa {dir}\\*");
        if (!Directory.Exists(dir))
        {
            log?.Invoke($"❌ Không tìm thấy {dir}");
            return false;
        }

        var failed = 0;
        var files = Directory.GetFiles(dir);
        foreach (var file in files)
        {
            try
            {
                File.Delete(file);
            }
            catch (Exception ex)
            {
                failed++;
                log?.Invoke($"   {Path.GetFileName(file)}: {ex.Message}");
            }
        }

        // Succeeds only when no deletion failed; the failure text shows failed over total, such as
        // 2/5.
        log?.Invoke(failed == 0 ? $"✅ Đã xóa {files.Length} tệp trong hàng đợi in" : $"❌ Không xóa được {failed}/{files.Length} tệp");
        return failed == 0;
    }
}
