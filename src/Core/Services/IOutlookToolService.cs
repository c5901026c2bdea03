namespace GalvoTor.Core.Services;

public interface IOutlookToolService
{
    /// <summary>%LOCALAPPDATA%\Microsoft\Outlook, where Outlook keeps its .ost/.pst files.</summary>
    string DetectDefaultOutlookFolder();

    /// <summary>Full path of OUTLOOK.EXE, or null when Outlook is not installed.</summary>
    string FindOutlookExe();

    /// <summary>Asks every Outlook window to close, then kills what is still running.</summary>
    Task CloseOutlookAsync();

    /// <summary>Copies source to a new destination file, reporting percent; a partial copy is removed.</summary>
    Task CopyFileWithProgressAsync(string source, string destination, Action<string> log, Action<OutlookProgress> progress);

    /// <summary>Has Outlook open the data file and compact it; BytesAfter is the file size afterwards.</summary>
    Task<OutlookCompactResult> CompactDataFileAsync(string path, Action<string> log, Action<OutlookProgress> progress);

    /// <summary>Starts Outlook with /safe (no add-ins); false when Outlook is not found.</summary>
    Task<bool> LaunchSafeModeAsync();

    /// <summary>COM add-ins registered under the Outlook Addins keys of HKCU and HKLM.</summary>
    Task<IReadOnlyList<OutlookAddIn>> ScanAddInsAsync();

    /// <summary>Sets LoadBehavior (3 = load at start, 2 = off) of an add-in in the given hive.</summary>
    Task<bool> SetAddInEnabledAsync(string progId, bool enabled, string hive);
}

public sealed record OutlookProgress(double Percent, string Phase, bool IsIndeterminate);

public sealed record OutlookCompactResult(bool Success, string Message, long BytesAfter);

/// <summary>Hive is "HKCU", "HKLM" or "HKLM32" (the 32-bit registry view of 32-bit Office).</summary>
public sealed record OutlookAddIn(string ProgId, string Name, string Hive, int LoadBehavior);
