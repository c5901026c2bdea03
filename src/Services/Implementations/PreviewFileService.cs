using System.Diagnostics;
using System.Runtime.InteropServices;
using GalvoTor.Core.Services;

namespace GalvoTor.App.Services.Implementations;

/// <summary>
/// The "Mark of the Web" lives in the file's Zone.Identifier alternate data stream, reached as
/// path + ":Zone.Identifier" (on other systems that string is simply a sibling file name).
/// </summary>
public sealed class PreviewFileService : IPreviewFileService
{
    private const string StreamSuffix = ":Zone.Identifier";
    private static readonly Guid DownloadsFolderId = new("374DE290-123F-4565-9164-39C4925E467B");

    // Hidden and system files are scanned too; unreadable folders must throw so they can be named.
    private static readonly EnumerationOptions Listing = new() { AttributesToSkip = 0, IgnoreInaccessible = false };

    public IReadOnlyList<(string Path, string Label)> GetFixedDrives() =>
        DriveInfo.GetDrives()
            .Where(d => d.DriveType == DriveType.Fixed && d.IsReady)
            .Select(d => (d.RootDirectory.FullName,
                $"{d.Name} {d.VolumeLabel} · {d.AvailableFreeSpace / 1024.0 / 1024 / 1024:0.#} GB trống".Replace("  ", " ")))
            .ToList();

    public IReadOnlyList<(string Path, string Name)> GetQuickTargets()
    {
        var list = new List<(string Path, string Name)>
        {
            (DownloadsPath(), "Downloads"),
            (Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "Desktop"),
            (Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Documents"),
        };
        return list.Where(q => !string.IsNullOrEmpty(q.Path) && Directory.Exists(q.Path)).ToList();
    }

    public Task<PreviewScanResult> ScanAsync(string path, bool recursive,
        IProgress<(int scanned, int blocked, string current)> progress, CancellationToken ct) =>
        Task.Run(() => Scan(path, recursive, progress, ct), ct);

    private PreviewScanResult Scan(string path, bool recursive,
        IProgress<(int scanned, int blocked, string current)> progress, CancellationToken ct)
    {
        var clock = Stopwatch.StartNew();
        var result = new PreviewScanResult();
        if (File.Exists(path))
        {
            result.ScannedFiles = 1;
            if (IsPathBlocked(path))
                result.Blocked.Add(Describe(new FileInfo(path)));
            result.Elapsed = clock.Elapsed;
            return result;
        }

        if (!Directory.Exists(path))
            throw new DirectoryNotFoundException("Không tìm thấy file/thư mục: " + path);

        var pending = new Stack<string>();
        pending.Push(path);
        var unreadable = new List<string>();
        var lastReport = -1000L;
        while (pending.Count > 0)
        {
            ct.ThrowIfCancellationRequested();
            var dir = new DirectoryInfo(pending.Pop());
            FileInfo[] files;
            List<DirectoryInfo> subDirs;
            try
            {
                files = dir.GetFiles("*", Listing);
                // Junctions and symbolic links are not followed (loops such as "Application Data").
                subDirs = recursive
                    ? dir.GetDirectories("*", Listing)
                        .Where(d => !d.Attributes.HasFlag(FileAttributes.ReparsePoint) || d.LinkTarget == null)
                        .ToList()
                    : new List<DirectoryInfo>();
            }
            catch (Exception ex) when (ex is UnauthorizedAccessException or IOException)
            {
                unreadable.Add(dir.FullName);
                continue;
            }

            foreach (var file in files)
            {
                ct.ThrowIfCancellationRequested();
                if (file.Name.EndsWith(StreamSuffix, StringComparison.OrdinalIgnoreCase))
                    continue;
                result.ScannedFiles++;
                if (IsPathBlocked(file.FullName))
                    result.Blocked.Add(Describe(file));
                if (clock.ElapsedMilliseconds - lastReport >= 150)
                {
                    lastReport = clock.ElapsedMilliseconds;
                    progress?.Report((result.ScannedFiles, result.Blocked.Count, file.FullName));
                }
            }

            foreach (var sub in subDirs)
                pending.Push(sub.FullName);
        }

        progress?.Report((result.ScannedFiles, result.Blocked.Count, ""));
        if (unreadable.Count > 0)
            result.Warning = $"Bỏ qua {unreadable.Count:N0} thư mục không đọc được (không có quyền): "
                             + string.Join("; ", unreadable.Take(5)) + (unreadable.Count > 5 ? "; …" : "");
        result.Elapsed = clock.Elapsed;
        return result;
    }

    public Task<(int Success, int Failed)> UnblockAsync(IReadOnlyList<string> paths, Action<string> log, CancellationToken ct) =>
        Task.Run(() =>
        {
            int ok = 0, failed = 0;
            foreach (var path in paths)
            {
                ct.ThrowIfCancellationRequested();
                try
                {
                    File.Delete(path + StreamSuffix);
                    ok++;
                }
                catch (Exception ex)
                {
                    failed++;
                    log?.Invoke($"❌ {Path.GetFileName(path)}: {ex.Message}");
                }
            }

            return (ok, failed);
        }, ct);

    public bool IsPathBlocked(string path) => File.Exists(path + StreamSuffix);

    private static BlockedFileInfo Describe(FileInfo f) =>
        new(f.FullName, f.Name, f.DirectoryName ?? "", f.Length);

    /// <summary>.NET has no SpecialFolder for Downloads; the known-folder API knows where it was moved.</summary>
    private static string DownloadsPath()
    {
        try
        {
            if (SHGetKnownFolderPath(DownloadsFolderId, 0, IntPtr.Zero, out var raw) == 0)
            {
                var path = Marshal.PtrToStringUni(raw);
                Marshal.FreeCoTaskMem(raw);
                return path;
            }
        }
        catch (Exception ex) when (ex is DllNotFoundException or EntryPointNotFoundException)
        {
            // Not on Windows: the usual place.
        }

        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
    }

    [DllImport("shell32.dll")]
    private static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, uint dwFlags, IntPtr hToken, out IntPtr ppszPath);
}
