using GalvoTor.Core.Models;

namespace GalvoTor.Core.Services;

/// <summary>Bytes freed from one path, and the files that could not be deleted (in use, denied).</summary>
public sealed record CleanResult(long FreedBytes, int Skipped);

/// <summary>Cleanup, Store apps, installed programs and their leftovers.</summary>
public partial interface ISystemConfigService
{
    /// <summary>The cleanup items of this machine (paths expanded; sizes not measured yet).</summary>
    IReadOnlyList<CleanTarget> GetCleanTargets();
    /// <summary>Cache groups of the apps whose folders exist.</summary>
    IReadOnlyList<AppCacheGroup> GetAppCacheGroups();
    /// <summary>Total size of the paths (missing ones count 0).</summary>
    Task<long> MeasurePathsAsync(IReadOnlyList<string> paths, CancellationToken ct);
    /// <summary>Deletes what a path holds (a folder's contents, a file pattern's matches, the recycle bin).</summary>
    Task<CleanResult> CleanPathAsync(string path, CancellationToken ct);
    /// <summary>Closes the running processes with these names so their files can be deleted.</summary>
    Task CloseAppsAsync(IReadOnlyList<string> processNames, Action<string> log);
    /// <summary>Windows Update history: stops wuauserv, deletes its DataStore and logs, starts it again.</summary>
    Task ClearInstallHistoryAsync(Action<string> log);

    Task<IReadOnlyList<BloatApp>> GetAppxPackagesAsync(Action<string> log, CancellationToken ct);
    /// <summary>Remove-AppxPackage for all users; provisioned = also Remove-AppxProvisionedPackage -Online.</summary>
    Task<bool> RemoveAppxAsync(BloatApp app, bool provisioned, Action<string> log);

    /// <summary>Programs from the Uninstall keys of HKLM, HKLM\WOW6432Node and HKCU.</summary>
    Task<IReadOnlyList<InstalledApp>> GetInstalledAppsAsync();
    /// <summary>Registry keys and folders named after the app or its publisher.</summary>
    Task<IReadOnlyList<LeftoverItem>> ScanLeftoversAsync(InstalledApp app, CancellationToken ct);
    /// <summary>Runs the app's uninstaller (quiet when the key allows it); returns its exit code, -1 when none ran.</summary>
    Task<int> UninstallAsync(InstalledApp app, Action<string> log);
    /// <summary>Deletes the keys and folders; returns the ones that went.</summary>
    Task<IReadOnlyList<LeftoverItem>> DeleteLeftoversAsync(IReadOnlyList<LeftoverItem> items, Action<string> log);
}
