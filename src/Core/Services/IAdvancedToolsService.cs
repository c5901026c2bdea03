namespace GalvoTor.Core.Services;

/// <summary>Quick Windows tweaks used by the quick-setup window, the policy page and the config page.</summary>
public interface IAdvancedToolsService
{
    /// <summary>disable = remove the WMIC~~~~ capability through DISM; false when DISM fails.</summary>
    Task<bool> SetWmicAsync(bool disable, Action<string> log, CancellationToken ct);
    bool IsWmicLocked();
    Task SetVietnamLocaleAsync(Action<string> log);
    Task RunQuickToolAsync(string key, Action<string> log);
    Task EnableClassicContextMenuAsync(Action<string> log);
    Task RemoveShortcutArrowAsync(Action<string> log);
    Task RestoreShortcutArrowAsync(Action<string> log);
    Task CleanKeyboardLayoutsAsync(Action<string> log);
    /// <summary>center = Windows 11 default; false = left.</summary>
    Task SetTaskbarAlignmentAsync(bool center, Action<string> log);
    Task<bool> RenameComputerAsync(string newName, Action<string> log);
    Task RestartExplorerAsync(Action<string> log);
}
