namespace GalvoTor.Core.Services;

public interface IPreviewFileService
{
    /// <summary>Ready fixed drives: root path and a label to show ("C:\ Windows · 120 GB trống").</summary>
    IReadOnlyList<(string Path, string Label)> GetFixedDrives();

    /// <summary>Existing user folders (Downloads, Desktop, Documents…) by their English name.</summary>
    IReadOnlyList<(string Path, string Name)> GetQuickTargets();

    /// <summary>
    /// Finds the files under path (a file or a folder) that carry the Zone.Identifier stream.
    /// Unreadable folders are skipped and named in the result's Warning.
    /// </summary>
    Task<PreviewScanResult> ScanAsync(string path, bool recursive,
        IProgress<(int scanned, int blocked, string current)> progress, CancellationToken ct);

    /// <summary>Deletes the Zone.Identifier stream of each file; failures go to log.</summary>
    Task<(int Success, int Failed)> UnblockAsync(IReadOnlyList<string> paths, Action<string> log, CancellationToken ct);

    bool IsPathBlocked(string path);
}

public sealed class PreviewScanResult
{
    public List<BlockedFileInfo> Blocked { get; } = new();
    public int ScannedFiles { get; set; }
    public TimeSpan Elapsed { get; set; }
    public string Warning { get; set; } = "";
}
