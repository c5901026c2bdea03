using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using GalvoTor.Core.Services;
using Microsoft.Win32;

namespace GalvoTor.App.Services.Implementations;

public sealed class OutlookToolService : IOutlookToolService
{
    private const string AddInsKey = @"Software\Microsoft\Office\Outlook\Addins";
    private const int CopyBufferSize = 4 * 1024 * 1024;
    private const int OlStoreUnicode = 2;

    public string DetectDefaultOutlookFolder() =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Microsoft", "Outlook");

    public string FindOutlookExe()
    {
        foreach (var hive in new[] { Registry.CurrentUser, Registry.LocalMachine })
        {
            using var key = hive.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\OUTLOOK.EXE");
            if (key?.GetValue(null) is string exe && File.Exists(exe.Trim('"')))
                return exe.Trim('"');
        }

        // Click-to-Run installs under "root\OfficeNN", MSI installs directly under "OfficeNN".
        foreach (var programFiles in new[] { Environment.SpecialFolder.ProgramFiles, Environment.SpecialFolder.ProgramFilesX86 })
        {
            var office = Path.Combine(Environment.GetFolderPath(programFiles), "Microsoft Office");
            foreach (var version in new[] { "Office16", "Office15", "Office14" })
            {
                foreach (var candidate in new[] { Path.Combine(office, "root", version, "OUTLOOK.EXE"), Path.Combine(office, version, "OUTLOOK.EXE") })
                {
                    if (File.Exists(candidate))
                        return candidate;
                }
            }
        }

        return null;
    }

    public async Task CloseOutlookAsync()
    {
        foreach (var process in Process.GetProcessesByName("OUTLOOK"))
        {
            using (process)
            {
                try
                {
                    process.CloseMainWindow();
                    if (await WaitExitAsync(process, TimeSpan.FromSeconds(15)).ConfigureAwait(false))
                        continue;
                    process.Kill(true);
                    await WaitExitAsync(process, TimeSpan.FromSeconds(10)).ConfigureAwait(false);
                }
                catch (Exception ex) when (ex is InvalidOperationException or Win32Exception)
                {
                    // The process ended on its own meanwhile.
                }
            }
        }
    }

    private static async Task<bool> WaitExitAsync(Process process, TimeSpan timeout)
    {
        using var cts = new CancellationTokenSource(timeout);
        try
        {
            await process.WaitForExitAsync(cts.Token).ConfigureAwait(false);
            return true;
        }
        catch (OperationCanceledException)
        {
            return false;
        }
    }

    public async Task CopyFileWithProgressAsync(string source, string destination, Action<string> log, Action<OutlookProgress> progress)
    {
        var name = Path.GetFileName(source);
        var created = false;
        try
        {
            await using var input = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.Read, CopyBufferSize, FileOptions.SequentialScan | FileOptions.Asynchronous);
            await using var output = new FileStream(destination, FileMode.CreateNew, FileAccess.Write, FileShare.None, CopyBufferSize, FileOptions.Asynchronous);
            created = true;
            var total = input.Length;
            var buffer = new byte[CopyBufferSize];
            long done = 0;
            var lastPercent = -1;
            int read;
            while ((read = await input.ReadAsync(buffer).ConfigureAwait(false)) > 0)
            {
                await output.WriteAsync(buffer.AsMemory(0, read)).ConfigureAwait(false);
                done += read;
                var percent = (int)(done * 100 / total);
                if (percent == lastPercent)
                    continue;
                lastPercent = percent;
                progress?.Invoke(new OutlookProgress(percent, $"Copy {name}: {Mb(done)} / {Mb(total)}", false));
            }

            if (lastPercent != 100)
                progress?.Invoke(new OutlookProgress(100, $"Copy {name}: {Mb(done)} / {Mb(total)}", false));
            log?.Invoke($"    Đã copy {name} ({Mb(done)}) → {destination}");
        }
        catch when (created)
        {
            // A half-written copy must not stay: the next run would link the original to it.
            TryDelete(destination);
            throw;
        }
    }

    public Task<OutlookCompactResult> CompactDataFileAsync(string path, Action<string> log, Action<OutlookProgress> progress) =>
        Task.Run(() => Compact(path, log, progress));

    /// <summary>
    /// Outlook compacts an open data file by itself; this opens the file in Outlook (adding a .pst
    /// to the profile when it is not in it), then waits while Outlook shrinks it and measures it.
    /// </summary>
    private static OutlookCompactResult Compact(string path, Action<string> log, Action<OutlookProgress> progress)
    {
        if (!File.Exists(path))
            return new OutlookCompactResult(false, "Không tìm thấy file: " + path, 0);

        // A data file moved by this page is a symbolic link of length 0: measure its final target.
        long Size() => new FileInfo(File.ResolveLinkTarget(path, true)?.FullName ?? path).Length;
        long before = 0;
        dynamic app = null, ns = null, store = null;
        var added = false;
        try
        {
            before = Size();
            progress?.Invoke(new OutlookProgress(0, "Mở Outlook (COM)…", true));
            var type = Type.GetTypeFromProgID("Outlook.Application");
            if (type == null)
                return new OutlookCompactResult(false, "Outlook chưa được cài (không có Outlook.Application).", before);
            app = Activator.CreateInstance(type);
            ns = app.GetNamespace("MAPI");
            ns.Logon("", "", false, false);

            store = FindStore(ns, path);
            if (store == null)
            {
                if (!path.EndsWith(".pst", StringComparison.OrdinalIgnoreCase))
                    return new OutlookCompactResult(false, "File không thuộc profile Outlook hiện tại (chỉ .pst mới thêm được).", before);
                log?.Invoke("    Thêm file vào profile Outlook…");
                ns.AddStoreEx(path, OlStoreUnicode);
                added = true;
                store = FindStore(ns, path);
                if (store == null)
                    return new OutlookCompactResult(false, "Outlook không mở được file dữ liệu.", before);
            }

            // Opening the root folder loads the store, which is what lets Outlook compact it.
            dynamic root = store.GetRootFolder();
            log?.Invoke($"    Outlook đã mở \"{root.Name}\" ({Mb(before)}) — chờ Outlook nén…");

            // Waits until the size stops changing (30 s) or 5 minutes have passed.
            var clock = Stopwatch.StartNew();
            long last = before;
            var stableSince = clock.Elapsed;
            while (clock.Elapsed < TimeSpan.FromMinutes(5) && clock.Elapsed - stableSince < TimeSpan.FromSeconds(30))
            {
                Thread.Sleep(2000);
                var now = Size();
                if (now != last)
                {
                    last = now;
                    stableSince = clock.Elapsed;
                }

                progress?.Invoke(new OutlookProgress(0, $"Outlook đang nén {Path.GetFileName(path)}: {Mb(now)}", true));
            }

            if (added)
                ns.RemoveStore(root);

            var after = Size();
            progress?.Invoke(new OutlookProgress(100, "Xong", false));
            return after < before
                ? new OutlookCompactResult(true, $"{Path.GetFileName(path)}: {Mb(before)} → {Mb(after)}", after)
                : new OutlookCompactResult(false,
                    $"{Path.GetFileName(path)} vẫn {Mb(after)} — Outlook chưa nén (cần khoảng trống đã xóa). " +
                    "Có thể nén tay: File → Account Settings → Data Files → Settings → Compact Now.", after);
        }
        catch (Exception ex) when (ex is COMException or Microsoft.CSharp.RuntimeBinder.RuntimeBinderException or InvalidCastException)
        {
            return new OutlookCompactResult(false, "Outlook COM lỗi: " + ex.Message, before);
        }
        catch (Exception ex)
        {
            return new OutlookCompactResult(false, "Không nén được: " + ex.Message, before);
        }
        finally
        {
            foreach (var com in new object[] { store, ns, app })
            {
                if (com != null && Marshal.IsComObject(com))
                    Marshal.ReleaseComObject(com);
            }
        }
    }

    private static dynamic FindStore(dynamic ns, string path)
    {
        dynamic stores = ns.Stores;
        for (var i = 1; i <= (int)stores.Count; i++)
        {
            dynamic store = stores[i];
            string file = null;
            try { file = store.FilePath; } catch (COMException) { /* server stores have no file */ }
            if (string.Equals(file, path, StringComparison.OrdinalIgnoreCase))
                return store;
        }

        return null;
    }

    public async Task<bool> LaunchSafeModeAsync()
    {
        var exe = FindOutlookExe();
        if (exe == null)
            return false;
        // A running Outlook would only open another window, without /safe taking effect.
        await CloseOutlookAsync().ConfigureAwait(false);
        Process.Start(new ProcessStartInfo(exe, "/safe") { UseShellExecute = true })?.Dispose();
        return true;
    }

    public Task<IReadOnlyList<OutlookAddIn>> ScanAddInsAsync() => Task.Run<IReadOnlyList<OutlookAddIn>>(() =>
    {
        var list = new List<OutlookAddIn>();
        foreach (var hive in new[] { "HKCU", "HKLM", "HKLM32" })
        {
            using var root = OpenHive(hive);
            using var addIns = root.OpenSubKey(AddInsKey);
            if (addIns == null)
                continue;
            foreach (var progId in addIns.GetSubKeyNames())
            {
                using var key = addIns.OpenSubKey(progId);
                var name = key?.GetValue("FriendlyName") as string;
                var load = key?.GetValue("LoadBehavior") is int lb ? lb : 0;
                list.Add(new OutlookAddIn(progId, string.IsNullOrWhiteSpace(name) ? progId : name, hive, load));
            }
        }

        return list;
    });

    public Task<bool> SetAddInEnabledAsync(string progId, bool enabled, string hive) => Task.Run(() =>
    {
        try
        {
            using var root = OpenHive(hive);
            using var key = root.OpenSubKey(AddInsKey + "\\" + progId, writable: true);
            if (key == null)
                return false;
            key.SetValue("LoadBehavior", enabled ? 3 : 2, RegistryValueKind.DWord);
            return true;
        }
        catch (Exception ex) when (ex is UnauthorizedAccessException or System.Security.SecurityException or IOException)
        {
            return false;
        }
    });

    private static RegistryKey OpenHive(string hive) => hive switch
    {
        "HKCU" => RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default),
        "HKLM32" => RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32),
        _ => RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64),
    };

    private static void TryDelete(string path)
    {
        try { File.Delete(path); } catch (IOException) { } catch (UnauthorizedAccessException) { }
    }

    private static string Mb(long bytes) => $"{bytes / 1024.0 / 1024.0:0.##} MB";
}
