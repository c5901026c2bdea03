/*
 * Builds the catalog of cleanup targets and app caches, measures and deletes them, and manages
 * Store packages through PowerShell. It also lists programs from the registry Uninstall keys,
 * uninstalls them, and scans for folders and keys they leave behind. Both measuring and deleting
 * use PathEntries, which turns a file, folder or wildcard pattern into files; the Recycle Bin is a
 * marker value handled by shell calls instead. Uninstall commands come from the registry strings
 * through BuildUninstallCommand and run through the process runner. Leftover scans match
 * normalised names from the app against folder and key names, and DeleteLeftoversAsync removes
 * whichever items the caller passes back.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using GalvoTor.Core.Models;
using GalvoTor.Core.Services;
using Microsoft.Win32;

namespace GalvoTor.App.Services.Implementations;

public sealed partial class SystemConfigService
{
    /// <summary>
    /// Relative to each SOFTWARE root; both the program listing and the leftover check for the
    /// app's own key build paths from it.
    /// </summary>
    private const string UninstallSub = @"Microsoft\Windows\CurrentVersion\Uninstall";

    // ---- Cleanup ----

    public IReadOnlyList<CleanTarget> GetCleanTargets()
    {
        var win = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
        var local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        var roaming = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        var user = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
        var progData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        // Falls back to C:\ when the Windows folder path has no root.
        var sysDrive = Path.GetPathRoot(win) ?? @"C:\";
        // T pre-selects only Safe targets. kill defaults to an empty list, and warning to "".
        CleanTarget T(string id, string group, string name, string desc, CleanRisk risk, string[] paths, string warning = "", string[] kill = null) =>
            new() { Id = id, Group = group, Name = name, Description = desc, Risk = risk, Paths = paths, Warning = warning, AppsToKill = kill ?? [], IsSelected = risk == CleanRisk.Safe };
        // Covers only the Default profile's cache folders plus the shared ShaderCache under the
        // user-data folder.
        string[] Browser(string dataDir) =>
            [Path.Combine(dataDir, @"Default\Cache"), Path.Combine(dataDir, @"Default\Code Cache"), Path.Combine(dataDir, @"Default\GPUCache"), Path.Combine(dataDir, "ShaderCache")];
        // Group tags each target with one of five sections. The Recycle Bin entry uses the
        // CleanTarget.RecycleBin marker instead of a real path, and the thumbnails entry uses a
        // wildcard that PathEntries expands.
        return
        [
            T("user-temp", "scan", "Temp người dùng", "File tạm của ứng dụng (%TEMP%)", CleanRisk.Safe, [Path.GetTempPath()]),
            T("win-temp", "scan", "Temp Windows", @"C:\Windows\Temp", CleanRisk.Safe, [Path.Combine(win, "Temp")]),
            T("thumbnails", "scan", "Cache hình thu nhỏ", "thumbcache_*.db của Explorer", CleanRisk.Safe, [Path.Combine(local, @"Microsoft\Windows\Explorer\thumbcache_*.db")]),
            T("inetcache", "scan", "Cache Internet", "INetCache của Windows", CleanRisk.Safe, [Path.Combine(local, @"Microsoft\Windows\INetCache")]),
            T("d3dcache", "scan", "Cache shader DirectX", "D3DSCache", CleanRisk.Safe, [Path.Combine(local, "D3DSCache")]),
            T("recycle", "scan", "Thùng rác", "Thùng rác của mọi ổ đĩa", CleanRisk.Moderate, [CleanTarget.RecycleBin], "File trong Thùng rác sẽ không khôi phục được"),
            T("wu-cache", "maintenance", "Cache Windows Update", @"SoftwareDistribution\Download", CleanRisk.Safe, [Path.Combine(win, @"SoftwareDistribution\Download")]),
            T("delivery", "maintenance", "Delivery Optimization", "Bản cập nhật đã chia sẻ qua mạng", CleanRisk.Safe, [Path.Combine(win, @"ServiceProfiles\NetworkService\AppData\Local\Microsoft\Windows\DeliveryOptimization\Cache")]),
            T("wer", "maintenance", "Báo cáo lỗi Windows", "WER ReportArchive / ReportQueue", CleanRisk.Safe, [Path.Combine(progData, @"Microsoft\Windows\WER\ReportArchive"), Path.Combine(progData, @"Microsoft\Windows\WER\ReportQueue")]),
            T("dumps", "maintenance", "Crash dump", "Minidump, MEMORY.DMP, CrashDumps", CleanRisk.Safe, [Path.Combine(win, "Minidump"), Path.Combine(win, "MEMORY.DMP"), Path.Combine(local, "CrashDumps")]),
            T("win-logs", "maintenance", "Log Windows", @"C:\Windows\Logs", CleanRisk.Moderate, [Path.Combine(win, "Logs")], "Mất log dùng để chẩn đoán lỗi cài đặt / cập nhật"),
            T("prefetch", "maintenance", "Prefetch", @"C:\Windows\Prefetch", CleanRisk.Moderate, [Path.Combine(win, "Prefetch")], "Lần mở ứng dụng đầu tiên sau khi dọn sẽ chậm hơn"),
            T("chrome", "app", "Cache Google Chrome", "Cache, Code Cache, GPUCache", CleanRisk.Safe, Browser(Path.Combine(local, @"Google\Chrome\User Data")), kill: ["chrome"]),
            T("edge", "app", "Cache Microsoft Edge", "Cache, Code Cache, GPUCache", CleanRisk.Safe, Browser(Path.Combine(local, @"Microsoft\Edge\User Data")), kill: ["msedge"]),
            T("firefox", "app", "Cache Firefox", "Hồ sơ cục bộ (cache2, startupCache)", CleanRisk.Safe, [Path.Combine(local, @"Mozilla\Firefox\Profiles")], kill: ["firefox"]),
            T("npm", "dev", "Cache npm", "npm-cache", CleanRisk.Safe, [Path.Combine(local, "npm-cache")]),
            T("pip", "dev", "Cache pip", @"pip\cache", CleanRisk.Safe, [Path.Combine(local, @"pip\cache")]),
            T("vscode", "dev", "Cache VS Code", "Cache, CachedData", CleanRisk.Safe, [Path.Combine(roaming, @"Code\Cache"), Path.Combine(roaming, @"Code\CachedData")], kill: ["Code"]),
            T("nuget", "dev", "Gói NuGet", @".nuget\packages", CleanRisk.Moderate, [Path.Combine(user, @".nuget\packages")], "Dự án .NET sẽ tải lại gói ở lần build sau"),
            T("gradle", "dev", "Cache Gradle", @".gradle\caches", CleanRisk.Moderate, [Path.Combine(user, @".gradle\caches")], "Dự án Gradle sẽ tải lại thư viện ở lần build sau", ["java"]),
            T("fontcache", "adv", "Cache font", "FontCache của dịch vụ Font Cache", CleanRisk.Moderate, [Path.Combine(win, @"ServiceProfiles\LocalService\AppData\Local\FontCache")], "Font hiển thị chậm hơn đến khi cache được tạo lại"),
            T("upgrade", "adv", "File nâng cấp Windows", "$Windows.~BT, $Windows.~WS", CleanRisk.Risky, [Path.Combine(sysDrive, "$Windows.~BT"), Path.Combine(sysDrive, "$Windows.~WS")], "Cuộc nâng cấp Windows đang dở sẽ phải tải lại"),
            T("windows-old", "adv", "Windows.old", "Bản Windows cũ sau khi nâng cấp", CleanRisk.Risky, [Path.Combine(sysDrive, "Windows.old")], "Không thể quay về bản Windows trước"),
            T("patchcache", "adv", "Installer patch cache", @"C:\Windows\Installer\$PatchCache$", CleanRisk.Risky, [Path.Combine(win, @"Installer\$PatchCache$")], "Có thể không sửa / gỡ được bản vá MSI"),
            T("downloads", "adv", "Thư mục Downloads", "Mọi file đã tải về", CleanRisk.Risky, [Path.Combine(user, "Downloads")], "Xóa toàn bộ file đã tải về"),
        ];
    }

    public IReadOnlyList<AppCacheGroup> GetAppCacheGroups()
    {
        var local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        var roaming = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        // Chromium lists the cache folders, which become CachePaths. Session lists the login and
        // site-data folders, which are kept apart as DataPaths.
        string[] Chromium(string dir) => [Path.Combine(dir, "Cache"), Path.Combine(dir, "Code Cache"), Path.Combine(dir, "GPUCache")];
        string[] Session(string dir) => [Path.Combine(dir, "Network"), Path.Combine(dir, "Local Storage"), Path.Combine(dir, "Session Storage"), Path.Combine(dir, "IndexedDB")];
        (string Root, AppCacheGroup Group)[] all =
        [
            (Path.Combine(local, @"Google\Chrome\User Data"), new() { Name = "Google Chrome", Processes = ["chrome"],
                CachePaths = Chromium(Path.Combine(local, @"Google\Chrome\User Data\Default")), DataPaths = Session(Path.Combine(local, @"Google\Chrome\User Data\Default")) }),
            (Path.Combine(local, @"Microsoft\Edge\User Data"), new() { Name = "Microsoft Edge", Processes = ["msedge"],
                CachePaths = Chromium(Path.Combine(local, @"Microsoft\Edge\User Data\Default")), DataPaths = Session(Path.Combine(local, @"Microsoft\Edge\User Data\Default")) }),
            (Path.Combine(roaming, @"Microsoft\Teams"), new() { Name = "Microsoft Teams (cổ điển)", Processes = ["Teams"],
                CachePaths = Chromium(Path.Combine(roaming, @"Microsoft\Teams")), DataPaths = [.. Session(Path.Combine(roaming, @"Microsoft\Teams")), Path.Combine(roaming, @"Microsoft\Teams\Cookies")] }),
            (Path.Combine(local, @"Packages\MSTeams_8wekyb3d8bbwe"), new() { Name = "Microsoft Teams", Processes = ["ms-teams"],
                CachePaths = [Path.Combine(local, @"Packages\MSTeams_8wekyb3d8bbwe\LocalCache")], DataPaths = [Path.Combine(local, @"Packages\MSTeams_8wekyb3d8bbwe\LocalState")] }),
            (Path.Combine(roaming, "discord"), new() { Name = "Discord", Processes = ["Discord"],
                CachePaths = Chromium(Path.Combine(roaming, "discord")), DataPaths = Session(Path.Combine(roaming, "discord")) }),
            (Path.Combine(roaming, "Slack"), new() { Name = "Slack", Processes = ["slack"],
                CachePaths = Chromium(Path.Combine(roaming, "Slack")), DataPaths = [.. Session(Path.Combine(roaming, "Slack")), Path.Combine(roaming, @"Slack\Cookies")] }),
            (Path.Combine(roaming, "Telegram Desktop"), new() { Name = "Telegram Desktop", Processes = ["Telegram"],
                CachePaths = [Path.Combine(roaming, @"Telegram Desktop\tdata\user_data")], DataPaths = [Path.Combine(roaming, @"Telegram Desktop\tdata")] }),
            (Path.Combine(local, "Spotify"), new() { Name = "Spotify", Processes = ["Spotify"],
                CachePaths = [Path.Combine(local, @"Spotify\Data"), Path.Combine(local, @"Spotify\Browser\Cache")], DataPaths = [Path.Combine(roaming, @"Spotify\Users")] }),
        ];
        // Only apps whose root folder exists are returned; the cache and data paths inside a
        // returned group may still be missing. Telegram's cache folder sits inside its data
        // folder, so deleting the data also removes the cache.
        return all.Where(a => Directory.Exists(a.Root)).Select(a => a.Group).ToList();
    }

    /// <summary>
    /// Runs on the thread pool. Cancellation is checked between paths, not within the files of one
    /// path.
    /// </summary>
    public Task<long> MeasurePathsAsync(IReadOnlyList<string> paths, CancellationToken ct) => Task.Run(() =>
    {
        long total = 0;
        foreach (var p in paths)
        {
            ct.ThrowIfCancellationRequested();
            // Each file's Length read is guarded, so a file that vanishes during the walk counts
            // as 0.
            if (p == CleanTarget.RecycleBin) total += RecycleBinSize();
            else total += PathEntries(p).Sum(f => { try { return f.Length; } catch { return 0L; } });
        }
        return total;
    }, ct);

    /// <summary>
    /// Reparse points are skipped so linked folders are not followed or counted twice. Hidden and
    /// system files, which the default options skip, are included.
    /// </summary>
    private static readonly EnumerationOptions AllFiles = new()
    {
        RecurseSubdirectories = true, IgnoreInaccessible = true, AttributesToSkip = FileAttributes.ReparsePoint,
    };

    /// <summary>The files a path stands for: a file, a folder's files (recursive), or a pattern's matches in its folder.</summary>
    private static IEnumerable<FileInfo> PathEntries(string path)
    {
        // A wildcard is expanded only in the last segment, and the folder part is listed without
        // recursion. ...\Explorer\thumbcache_*.db matches files directly in Explorer only.
        if (path.Contains('*'))
        {
            var dir = new DirectoryInfo(Path.GetDirectoryName(path) ?? "");
            // AttributesToSkip 0 lets the pattern match hidden and system files too. A missing
            // folder yields nothing.
            return dir.Exists ? dir.EnumerateFiles(Path.GetFileName(path), new EnumerationOptions { IgnoreInaccessible = true, AttributesToSkip = 0 }) : [];
        }
        // A plain file yields itself; anything else is treated as a folder, and a missing one
        // yields nothing.
        if (File.Exists(path)) return [new FileInfo(path)];
        var d = new DirectoryInfo(path);
        return d.Exists ? d.EnumerateFiles("*", AllFiles) : [];
    }

    public Task<CleanResult> CleanPathAsync(string path, CancellationToken ct) => Task.Run(() =>
    {
        // Freed space is the bin size before minus after emptying, so items that stay in the bin
        // do not count.
        if (path == CleanTarget.RecycleBin)
        {
            var size = RecycleBinSize();
            SHEmptyRecycleBin(IntPtr.Zero, null, 0x1 | 0x2 | 0x4); // no confirmation, progress UI or sound
            return new CleanResult(size - RecycleBinSize(), 0);
        }
        // Patterns and single files are deleted one by one. ToList fixes the match list before any
        // deletion changes the folder being enumerated.
        if (path.Contains('*') || File.Exists(path))
        {
            long freed = 0;
            var skipped = 0;
            foreach (var f in PathEntries(path).ToList())
                TryDeleteFile(f, ref freed, ref skipped);
            return new CleanResult(freed, skipped);
        }
        // A folder has its contents deleted while the folder itself is kept, and a missing folder
        // gives an empty result.
        return DeleteContents(new DirectoryInfo(path), ct);
    }, ct);

    private static void TryDeleteFile(FileInfo f, ref long freed, ref int skipped)
    {
        try
        {
            // Length is read before the delete, so freed only grows for files that were actually
            // removed.
            var len = f.Length;
            // The read-only flag is cleared first because FileInfo.Delete refuses read-only files.
            if (f.IsReadOnly) f.IsReadOnly = false;
            f.Delete();
            freed += len;
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException) { skipped++; }
    }

    /// <summary>Deletes a folder's files and subfolders, keeping the folder; links are removed, not followed.</summary>
    private static CleanResult DeleteContents(DirectoryInfo dir, CancellationToken ct)
    {
        long freed = 0;
        var skipped = 0;
        if (!dir.Exists) return new CleanResult(0, 0);
        IEnumerable<FileSystemInfo> entries;
        // Entries are listed into a list up front, so deleting does not disturb the enumeration. A
        // folder that cannot be listed counts as one skipped item.
        try { entries = dir.EnumerateFileSystemInfos("*", new EnumerationOptions { IgnoreInaccessible = true, AttributesToSkip = 0 }).ToList(); }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException) { return new CleanResult(0, 1); }
        foreach (var e in entries)
        {
            // Checked per entry; a cancellation throws and the partial totals are discarded.
            ct.ThrowIfCancellationRequested();
            if (e is FileInfo f) { TryDeleteFile(f, ref freed, ref skipped); continue; }
            var sub = (DirectoryInfo)e;
            // Linked folders are not descended, so nothing outside this tree is deleted through
            // them. The link itself still gets the non-recursive delete below.
            if (!sub.Attributes.HasFlag(FileAttributes.ReparsePoint))
            {
                var r = DeleteContents(sub, ct);
                freed += r.FreedBytes;
                skipped += r.Skipped;
            }
            // A non-recursive delete fails on a folder that still holds files; such a folder is
            // left in place and is not added to skipped.
            try { sub.Delete(false); } catch (Exception x) when (x is IOException or UnauthorizedAccessException) { /* still holds files in use */ }
        }
        return new CleanResult(freed, skipped);
    }

    /// <summary>
    /// Kill(true) ends each process with its child processes. Each one is waited on for up to 3
    /// seconds before the next is handled.
    /// </summary>
    public Task CloseAppsAsync(IReadOnlyList<string> processNames, Action<string> log) => Task.Run(() =>
    {
        foreach (var name in processNames)
        {
            var procs = Process.GetProcessesByName(name);
            foreach (var p in procs)
            {
                try { p.Kill(true); p.WaitForExit(3000); }
                catch (Exception e) { log($"⚠️ Không đóng được {name}: {e.Message}"); }
                finally { p.Dispose(); }
            }
            // The closed message is logged whenever any process of that name was found, even if
            // killing one of them failed.
            if (procs.Length > 0) log($"⏹ Đã đóng {name}");
        }
    });

    /// <summary>
    /// Stops the Windows Update service before deleting its DataStore folder and
    /// ReportingEvents.log, then starts it again.
    /// </summary>
    public async Task ClearInstallHistoryAsync(Action<string> log)
    {
        var dist = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "SoftwareDistribution");
        await _proc.RunAsync("net", "stop wuauserv", CancellationToken.None, log).ConfigureAwait(false);
        var r = await CleanPathAsync(Path.Combine(dist, "DataStore"), CancellationToken.None).ConfigureAwait(false);
        await CleanPathAsync(Path.Combine(dist, "ReportingEvents.log"), CancellationToken.None).ConfigureAwait(false);
        await _proc.RunAsync("net", "start wuauserv", CancellationToken.None, log).ConfigureAwait(false);
        // Only the DataStore result decides the message; skips from deleting the log file are not
        // reported.
        log(r.Skipped == 0 ? "✅ Đã xóa lịch sử Windows Update" : $"⚠️ Đã xóa lịch sử Windows Update, bỏ qua {r.Skipped} file đang dùng");
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct ShQueryRbInfo { public int cbSize; public long i64Size; public long i64NumItems; }

    [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
    private static extern int SHQueryRecycleBin(string pszRootPath, ref ShQueryRbInfo info);

    [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
    private static extern int SHEmptyRecycleBin(IntPtr hwnd, string pszRootPath, uint dwFlags);

    private static long RecycleBinSize()
    {
        var info = new ShQueryRbInfo { cbSize = Marshal.SizeOf<ShQueryRbInfo>() };
        // A null root queries the bins of every drive together. A non-zero result or a missing
        // shell32 gives 0.
        try { return SHQueryRecycleBin(null, ref info) == 0 ? info.i64Size : 0; }
        catch (DllNotFoundException) { return 0; }
    }

    // ---- Store apps ----

    private static readonly string[] RecommendedBloat =
    [
        "Microsoft.BingNews", "Microsoft.BingWeather", "Microsoft.BingFinance", "Microsoft.BingSports", "Microsoft.BingSearch",
        "Microsoft.GetHelp", "Microsoft.Getstarted", "Microsoft.MicrosoftSolitaireCollection", "Microsoft.MicrosoftOfficeHub",
        "Microsoft.People", "Microsoft.SkypeApp", "Microsoft.WindowsFeedbackHub", "Microsoft.ZuneMusic", "Microsoft.ZuneVideo",
        "Microsoft.XboxApp", "Microsoft.GamingApp", "Microsoft.YourPhone", "Microsoft.MixedReality.Portal", "Microsoft.Microsoft3DViewer",
        "Microsoft.549981C3F5F10", "Microsoft.WindowsMaps", "Microsoft.Todos", "Microsoft.PowerAutomateDesktop", "MicrosoftTeams",
        "Clipchamp.Clipchamp", "Microsoft.Windows.DevHome", "king.com.", "SpotifyAB.", "Disney.", "Facebook.", "BytedancePte.",
        "AmazonVideo.", "Microsoft.MicrosoftJournal", "Microsoft.WindowsSoundRecorder",
    ];

    /// <summary>
    /// Entries ending in a dot are prefixes matched with StartsWith; an entry "Abc." matches
    /// "Abc.App". All other entries must equal the name. Both checks ignore case.
    /// </summary>
    public static bool IsRecommendedBloat(string name) =>
        RecommendedBloat.Any(b => b.EndsWith('.') ? name.StartsWith(b, StringComparison.OrdinalIgnoreCase) : name.Equals(b, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// Parses `Get-AppxPackage | Select … | ConvertTo-Json` (an array, or one object for a single
    /// package). Frameworks are left out; System-signed packages count as not removable.
    /// </summary>
    public static List<BloatApp> ParseAppxJson(string json)
    {
        var list = new List<BloatApp>();
        // stderr shares the output: progress records come as "#< CLIXML" lines beside the one JSON line.
        json = json.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith('[') || l.StartsWith('{'));
        // When no line starts with [ or {, an empty list is returned without parsing.
        if (json is null) return list;
        using var doc = JsonDocument.Parse(json);
        // A single package comes out as a bare object, so it is wrapped as a one-item list.
        var items = doc.RootElement.ValueKind == JsonValueKind.Array ? doc.RootElement.EnumerateArray().ToList() : [doc.RootElement];
        // A missing or null property reads as "" in Str and as false in Bool.
        string Str(JsonElement e, string n) => e.TryGetProperty(n, out var v) && v.ValueKind != JsonValueKind.Null ? v.ToString() : "";
        bool Bool(JsonElement e, string n) => e.TryGetProperty(n, out var v) && v.ValueKind == JsonValueKind.True;
        foreach (var e in items)
        {
            var full = Str(e, "PackageFullName");
            // Skips items with no full name, frameworks, and any full name already added.
            if (full.Length == 0 || Bool(e, "IsFramework") || list.Any(a => a.PackageFullName == full)) continue;
            var name = Str(e, "Name");
            list.Add(new BloatApp
            {
                Name = name,
                PackageFullName = full,
                Version = Str(e, "Version"),
                NonRemovable = Bool(e, "NonRemovable") || Str(e, "SignatureKind") == "System",
                IsRecommended = IsRecommendedBloat(name),
            });
        }
        return list;
    }

    /// <summary>
    /// The script is passed as an encoded command, so quotes inside it need no command-line
    /// escaping.
    /// </summary>
    private Task<int> RunPowerShellAsync(string script, Action<string> onLine, CancellationToken ct) =>
        _proc.RunAsync("powershell.exe", ProcessRunnerExtensions.PowerShellArgs(script), ct, onLine);

    public async Task<IReadOnlyList<BloatApp>> GetAppxPackagesAsync(Action<string> log, CancellationToken ct)
    {
        var sb = new StringBuilder();
        // Version and SignatureKind are forced to strings so ConvertTo-Json writes plain values.
        // -Compress puts the JSON on the single line that ParseAppxJson looks for.
        var code = await RunPowerShellAsync(
            "$ProgressPreference='SilentlyContinue'; Get-AppxPackage -AllUsers | Select-Object Name,PackageFullName," +
            "@{n='Version';e={\"$($_.Version)\"}},NonRemovable,IsFramework,@{n='SignatureKind';e={\"$($_.SignatureKind)\"}} | ConvertTo-Json -Compress",
            l => sb.AppendLine(l), ct).ConfigureAwait(false);
        // On a non-zero exit, everything the script printed is logged and an empty list is
        // returned.
        if (code != 0)
        {
            log($"❌ Get-AppxPackage lỗi (mã {code}): {sb.ToString().Trim()}");
            return [];
        }
        return ParseAppxJson(sb.ToString());
    }

    public async Task<bool> RemoveAppxAsync(BloatApp app, bool provisioned, Action<string> log)
    {
        // Q wraps a value in single quotes and doubles any quote inside it, PowerShell's
        // literal-string escape; O'Neil becomes 'O''Neil'.
        string Q(string s) => "'" + s.Replace("'", "''") + "'";
        // ErrorActionPreference Stop turns removal errors into exceptions. The catch then prints
        // the message and exits 1, which makes code non-zero.
        var script = "$ProgressPreference='SilentlyContinue'; $ErrorActionPreference='Stop'; try { Remove-AppxPackage -Package " + Q(app.PackageFullName) + " -AllUsers; ";
        // Also removes the provisioned copy whose DisplayName equals the package Name. It is
        // inside the same try, so its failure also fails the call.
        if (provisioned)
            script += "Get-AppxProvisionedPackage -Online | Where-Object DisplayName -eq " + Q(app.Name) + " | Remove-AppxProvisionedPackage -Online | Out-Null; ";
        script += "} catch { Write-Output $_.Exception.Message; exit 1 }";
        // Script output is indented under the caller's log lines; no cancellation is offered.
        var code = await RunPowerShellAsync(script, l => log("   " + l), CancellationToken.None).ConfigureAwait(false);
        log(code == 0 ? $"✅ Đã gỡ {app.Name}{(provisioned ? " (cả gói cài sẵn)" : "")}" : $"❌ Không gỡ được {app.Name}");
        return code == 0;
    }

    // ---- Installed programs ----

    private static readonly (RegistryHive Hive, string Prefix, string Software)[] SoftwareRoots =
    [
        (RegistryHive.LocalMachine, "HKLM", "SOFTWARE"),
        (RegistryHive.LocalMachine, "HKLM", @"SOFTWARE\WOW6432Node"),
        (RegistryHive.CurrentUser, "HKCU", "SOFTWARE"),
    ];

    /// <summary>
    /// Each root is opened in the 64-bit view, and the WOW6432Node root is listed explicitly for
    /// 32-bit programs.
    /// </summary>
    public Task<IReadOnlyList<InstalledApp>> GetInstalledAppsAsync() => Task.Run<IReadOnlyList<InstalledApp>>(() =>
    {
        var apps = new List<InstalledApp>();
        foreach (var (hive, prefix, software) in SoftwareRoots)
        {
            using var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Registry64);
            var path = software + @"\" + UninstallSub;
            using var root = baseKey.OpenSubKey(path);
            if (root is null) continue;
            foreach (var id in root.GetSubKeyNames())
            {
                using var k = root.OpenSubKey(id);
                var name = k?.GetValue("DisplayName") as string;
                // Skips entries with no display name, entries with SystemComponent set to 1, and
                // entries that have a ParentKeyName.
                if (string.IsNullOrWhiteSpace(name) || k.GetValue("SystemComponent") is 1 || k.GetValue("ParentKeyName") != null) continue;
                var version = k.GetValue("DisplayVersion") as string ?? "";
                // The same name and version found under a later root is kept once; the earlier
                // root in SoftwareRoots wins.
                if (apps.Any(a => a.Name == name && a.Version == version)) continue;
                // RegistryKey stores a path such as HKLM\SOFTWARE\...\Uninstall\{id} that
                // OpenKeyPath can reopen later. EstimatedSize counts only when stored as a DWORD,
                // so any other type gives 0.
                apps.Add(new InstalledApp
                {
                    Name = name.Trim(),
                    Publisher = (k.GetValue("Publisher") as string ?? "").Trim(),
                    Version = version,
                    InstallLocation = (k.GetValue("InstallLocation") as string ?? "").Trim().Trim('"'),
                    InstallDate = FormatInstallDate(k.GetValue("InstallDate") as string),
                    EstimatedSizeKb = k.GetValue("EstimatedSize") is int kb ? kb : 0,
                    UninstallString = k.GetValue("UninstallString") as string ?? "",
                    QuietUninstallString = k.GetValue("QuietUninstallString") as string ?? "",
                    RegistryKey = $@"{prefix}\{path}\{id}",
                });
            }
        }
        // Sorted by name with the current culture, ignoring case.
        return apps.OrderBy(a => a.Name, StringComparer.CurrentCultureIgnoreCase).ToList();
    });

    /// <summary>yyyyMMdd → dd/MM/yyyy; anything else → "".</summary>
    public static string FormatInstallDate(string raw) =>
        raw is { Length: 8 } && DateTime.TryParseExact(raw, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out var d)
            ? d.ToString("dd/MM/yyyy") : "";

    /// <summary>
    /// The program and arguments to uninstall quietly when possible: QuietUninstallString, MSI
    /// product codes with /qn, Inno Setup (unins*.exe) /VERYSILENT, NSIS (uninst*.exe) /S _?=its folder
    /// (last and unquoted: the uninstaller then runs in place and returns when it is done);
    /// otherwise the UninstallString as it is. ("", "") when the key has none.
    /// </summary>
    public static (string File, string Args) BuildUninstallCommand(string uninstall, string quiet)
    {
        // A quiet command is trusted as it stands and only split into program and arguments.
        if (!string.IsNullOrWhiteSpace(quiet)) return SplitCommand(quiet);
        if (string.IsNullOrWhiteSpace(uninstall)) return ("", "");
        // Looks for a braced 36-character product code. With msiexec it becomes /x plus the code,
        // whatever flags the original had, so "MsiExec.exe /I{...}" turns into an uninstall
        // without UI.
        var guid = Regex.Match(uninstall, @"\{[0-9A-Fa-f-]{36}\}");
        if (uninstall.Contains("msiexec", StringComparison.OrdinalIgnoreCase) && guid.Success)
            return ("msiexec.exe", $"/x {guid.Value} /qn /norestart");
        var (file, args) = SplitCommand(uninstall);
        // Only the file name after the last slash is checked, in lower case.
        var exe = file[(file.LastIndexOfAny(['\\', '/']) + 1)..].ToLowerInvariant();
        // unins followed by a digit, as in unins000.exe, gets the silent flags, but only when
        // /VERYSILENT is not already there.
        if (Regex.IsMatch(exe, @"^unins\d") && !args.Contains("/VERYSILENT", StringComparison.OrdinalIgnoreCase))
            args = (args + " /VERYSILENT /SUPPRESSMSGBOXES /NORESTART").Trim();
        else if (exe.StartsWith("uninst") && !Regex.IsMatch(args, @"(^|\s)/S(\s|$)"))
        {
            var dir = file.LastIndexOfAny(['\\', '/']);
            args = (args + " /S" + (dir > 0 ? " _?=" + file[..dir] : "")).Trim();
        }
        return (file, args);
    }

    /// <summary>"\"C:\a b\x.exe\" /y" or "C:\a b\x.exe /y" → (path, args).</summary>
    public static (string File, string Args) SplitCommand(string cmd)
    {
        cmd = cmd.Trim();
        if (cmd.StartsWith('"'))
        {
            // A quoted path ends at the next quote. An unclosed quote makes the whole string,
            // without quotes, the path.
            var end = cmd.IndexOf('"', 1);
            return end < 0 ? (cmd.Trim('"'), "") : (cmd[1..end], cmd[(end + 1)..].Trim());
        }
        // An unquoted path with spaces is cut after the first ".exe", so C:\a b\x.exe /y gives
        // (C:\a b\x.exe, /y).
        var exe = cmd.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
        if (exe > 0) return (cmd[..(exe + 4)], cmd[(exe + 4)..].Trim());
        // Without .exe, the split falls back to the first space, or the whole string with no
        // arguments.
        var sp = cmd.IndexOf(' ');
        return sp < 0 ? (cmd, "") : (cmd[..sp], cmd[(sp + 1)..].Trim());
    }

    /// <summary>
    /// Returns -1 without running anything when no command can be built; otherwise returns the
    /// uninstaller's exit code.
    /// </summary>
    public async Task<int> UninstallAsync(InstalledApp app, Action<string> log)
    {
        var (file, args) = BuildUninstallCommand(app.UninstallString, app.QuietUninstallString);
        if (file.Length == 0)
        {
            log($"⚠️ {app.Name} không có lệnh gỡ cài đặt");
            return -1;
        }
        log($"▶ {file} {args}");
        return await _proc.RunAsync(file, args, CancellationToken.None, log).ConfigureAwait(false);
    }

    // ---- Leftovers ----

    private static string Norm(string s) => new((s ?? "").ToLowerInvariant().Where(char.IsLetterOrDigit).ToArray());

    /// <summary>
    /// Normalised names a leftover of the app may have: the name without versions, bitness and
    /// brackets ("7-Zip 23.01 (x64)" → "7zip"), and that name without the publisher's first word
    /// ("Google Chrome" → "chrome"). Names shorter than 3 letters are dropped.
    /// </summary>
    public static IReadOnlyList<string> LeftoverNames(InstalledApp app)
    {
        // A number needs at least one dot to count as a version, so "Office 2016" keeps 2016 and
        // normalises to "office2016".
        var baseName = Regex.Replace(app.Name, @"\(.*?\)|\bv?\d+(\.\d+)+\b|\b(x64|x86|64-bit|32-bit)\b", " ", RegexOptions.IgnoreCase);
        var names = new List<string> { Norm(baseName) };
        var pubWord = PublisherWord(app.Publisher);
        // The publisher's first word is cut only when the name starts with it and something is
        // left. Publisher "Google LLC" with name "googlechrome" adds "chrome".
        if (pubWord.Length > 0 && names[0].StartsWith(pubWord) && names[0].Length > pubWord.Length)
            names.Add(names[0][pubWord.Length..]);
        // Names under 3 characters are dropped; if both go, the app matches nothing by name.
        return names.Where(n => n.Length >= 3).Distinct().ToList();
    }

    /// <summary>
    /// Takes the first word split on spaces, commas and dots, then normalises it; an empty
    /// publisher gives "".
    /// </summary>
    private static string PublisherWord(string publisher) =>
        Norm((publisher ?? "").Split([' ', ',', '.'], StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? "");

    private static bool IsPublisherName(string candidate, string publisher)
    {
        var c = Norm(candidate);
        // The candidate must equal the whole normalised publisher or its first word, and have at
        // least 3 characters.
        return c.Length >= 3 && (c == Norm(publisher) || c == PublisherWord(publisher));
    }

    /// <summary>Folders directly under the roots (or under a publisher folder there) named after the app.</summary>
    public static List<LeftoverItem> ScanLeftoverFolders(InstalledApp app, IEnumerable<string> roots)
    {
        var names = LeftoverNames(app);
        var found = new List<string>();
        // An InstallLocation that is a drive root or a shared folder is never offered for deletion.
        var location = Path.TrimEndingDirectorySeparator(app.InstallLocation ?? "");
        // These folders are never offered as InstallLocation, even when the registry points at one
        // of them.
        var shared = new[] { Environment.SpecialFolder.ProgramFiles, Environment.SpecialFolder.ProgramFilesX86, Environment.SpecialFolder.Windows, Environment.SpecialFolder.UserProfile }
            .Select(f => Path.TrimEndingDirectorySeparator(Environment.GetFolderPath(f)));
        // GetDirectoryName returns null for a drive root, which keeps C:\ itself out.
        if (location.Length > 0 && Directory.Exists(location) && Path.GetDirectoryName(location) is not null
            && !shared.Contains(location, StringComparer.OrdinalIgnoreCase))
            found.Add(location);
        // Only roots that exist are scanned, once each; an unreadable root is skipped.
        foreach (var root in roots.Where(Directory.Exists).Distinct(StringComparer.OrdinalIgnoreCase))
        {
            string[] dirs;
            try { dirs = Directory.GetDirectories(root); } catch (Exception e) when (e is IOException or UnauthorizedAccessException) { continue; }
            foreach (var dir in dirs)
            {
                var name = Path.GetFileName(dir);
                // A match is either a folder directly under a root, or one level deeper inside a
                // folder named after the publisher, such as Program Files\Google\Chrome.
                if (names.Contains(Norm(name))) found.Add(dir);
                else if (IsPublisherName(name, app.Publisher))
                {
                    try { found.AddRange(Directory.GetDirectories(dir).Where(s => names.Contains(Norm(Path.GetFileName(s))))); }
                    catch (Exception e) when (e is IOException or UnauthorizedAccessException) { }
                }
            }
        }
        // Duplicates are removed because InstallLocation can also be found by the name scan. Sizes
        // come from PathEntries with guarded Length reads.
        return found.Distinct(StringComparer.OrdinalIgnoreCase)
            .Select(d => new LeftoverItem { Path = d, SizeBytes = PathEntries(d).Sum(f => { try { return f.Length; } catch { return 0L; } }) })
            .ToList();
    }

    public Task<IReadOnlyList<LeftoverItem>> ScanLeftoversAsync(InstalledApp app, CancellationToken ct) => Task.Run<IReadOnlyList<LeftoverItem>>(() =>
    {
        string F(Environment.SpecialFolder f) => Environment.GetFolderPath(f);
        // Roots that are empty on this machine are dropped before scanning.
        var roots = new[]
        {
            F(Environment.SpecialFolder.ProgramFiles), F(Environment.SpecialFolder.ProgramFilesX86),
            F(Environment.SpecialFolder.CommonApplicationData), F(Environment.SpecialFolder.ApplicationData),
            F(Environment.SpecialFolder.LocalApplicationData), Path.Combine(F(Environment.SpecialFolder.UserProfile), @"AppData\LocalLow"),
            F(Environment.SpecialFolder.CommonPrograms), F(Environment.SpecialFolder.Programs),
        }.Where(r => r.Length > 0);
        var items = ScanLeftoverFolders(app, roots);
        // Checked once between the folder scan and the key scan, not inside either.
        ct.ThrowIfCancellationRequested();
        if (OperatingSystem.IsWindows()) items.AddRange(ScanLeftoverKeys(app));
        return items;
    }, ct);

    private static List<LeftoverItem> ScanLeftoverKeys(InstalledApp app)
    {
        var names = LeftoverNames(app);
        var found = new List<string>();
        foreach (var (hive, prefix, software) in SoftwareRoots)
        {
            using var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Registry64);
            using var root = baseKey.OpenSubKey(software);
            if (root is null) continue;
            foreach (var sub in root.GetSubKeyNames())
            {
                // Same name rules as the folder scan, applied to subkeys of each SOFTWARE root.
                if (names.Contains(Norm(sub))) found.Add($@"{prefix}\{software}\{sub}");
                else if (IsPublisherName(sub, app.Publisher))
                {
                    try
                    {
                        using var pub = root.OpenSubKey(sub);
                        // A SecurityException on a publisher key skips only that key's children.
                        found.AddRange((pub?.GetSubKeyNames() ?? []).Where(s => names.Contains(Norm(s))).Select(s => $@"{prefix}\{software}\{sub}\{s}"));
                    }
                    catch (System.Security.SecurityException) { }
                }
            }
        }
        // The app's own Uninstall key, when the uninstaller left it behind.
        if (app.RegistryKey.Length > 0 && OpenKeyPath(app.RegistryKey, out var hiveKey, out var subPath))
        {
            // The Uninstall key is added only when it still opens; the hive key and the subkey are
            // both disposed.
            using (hiveKey)
            using (var k = hiveKey.OpenSubKey(subPath))
                if (k != null) found.Add(app.RegistryKey);
        }
        // Every key becomes an item marked IsRegistry, and duplicate paths are removed ignoring
        // case.
        return found.Distinct(StringComparer.OrdinalIgnoreCase).Select(p => new LeftoverItem { IsRegistry = true, Path = p }).ToList();
    }

    private static bool OpenKeyPath(string path, out RegistryKey hiveKey, out string sub)
    {
        // The prefix before the first backslash picks the hive, and only HKLM and HKCU are known.
        // A path with no subkey returns false, so a whole hive is never the target.
        var slash = path.IndexOf('\\');
        var hive = slash < 0 ? path : path[..slash];
        sub = slash < 0 ? "" : path[(slash + 1)..];
        hiveKey = hive switch
        {
            "HKLM" => RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64),
            "HKCU" => RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64),
            _ => null,
        };
        return hiveKey != null && sub.Length > 0;
    }

    /// <summary>
    /// Each item is handled on its own, and a failure is logged while the rest go on. Only items
    /// that raised no exception are returned.
    /// </summary>
    public Task<IReadOnlyList<LeftoverItem>> DeleteLeftoversAsync(IReadOnlyList<LeftoverItem> items, Action<string> log) => Task.Run<IReadOnlyList<LeftoverItem>>(() =>
    {
        var deleted = new List<LeftoverItem>();
        foreach (var item in items)
        {
            try
            {
                if (item.IsRegistry)
                {
                    // A registry path that cannot be split into a known hive and subkey is skipped
                    // without a log line.
                    if (!OpenKeyPath(item.Path, out var hiveKey, out var sub)) continue;
                    // With false, DeleteSubKeyTree does not throw when the key is already gone.
                    using (hiveKey) hiveKey.DeleteSubKeyTree(sub, false);
                }
                else if (Directory.Exists(item.Path)) Directory.Delete(item.Path, true);
                // A folder that no longer exists also counts as deleted.
                deleted.Add(item);
                log($"🗑 {item.Path}");
            }
            catch (Exception e)
            {
                log($"⚠️ Không xóa được {item.Path}: {e.Message}");
            }
        }
        return deleted;
    });
}
