using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GalvoTor.Core.Services;

namespace GalvoTor.App.ViewModels;

/// <summary>
/// Shared plumbing of the system-configuration screen: services, tabs, side pane, log.
/// Commands run on the UI thread and resume there after each await; work off the UI thread
/// reports through <see cref="LogSink"/>, which posts back to the thread that created it.
/// </summary>
public sealed partial class SystemConfigViewModel
{
    private readonly ISystemConfigService _sys;
    private readonly IAdvancedToolsService _advanced;
    private readonly IProcessRunner _proc;

    public ObservableCollection<ConfigTab> ConfigTabs { get; } =
    [
        new() { Index = 0, Label = "Dọn dẹp", Glyph = "\uE74D" },
        new() { Index = 1, Label = "Ứng dụng rác", Glyph = "\uE7B8" },
        new() { Index = 2, Label = "Gỡ ứng dụng", Glyph = "\uE71D" },
        new() { Index = 3, Label = "Driver & Wi-Fi", Glyph = "\uE701" },
        new() { Index = 4, Label = "Mạng & hệ thống", Glyph = "\uE968" },
        new() { Index = 5, Label = "Công cụ", Glyph = "\uE90F" },
        new() { Index = 6, Label = "Bảo mật", Glyph = "\uE72E" },
    ];

    [ObservableProperty] public partial int SelectedTabIndex { get; set; }
    [ObservableProperty] public partial string HostsContent { get; set; } = "";
    [ObservableProperty] public partial string HostsPreviewLine { get; set; } = "Chưa đọc file hosts";

    public SystemConfigViewModel(ISystemConfigService sys, IAdvancedToolsService advanced, IProcessRunner proc)
    {
        _sys = sys;
        _advanced = advanced;
        _proc = proc;
        ConfigTabs[0].IsActive = true;
        UpdateSidePaneChrome(0);
        InitCleanup();
    }

    private void UpdateSidePaneChrome(int tab)
    {
        (SidePaneTitle, SideQueueTitle, SideFreedLabel) = tab switch
        {
            0 => ("Dọn dẹp hệ thống", "Các bước dọn dẹp", "Đã giải phóng:"),
            1 => ("Gỡ ứng dụng rác", "Tiến trình gỡ", "Đã gỡ:"),
            2 => ("Gỡ sạch ứng dụng", "Tiến trình gỡ sạch", "Tàn dư đã xóa:"),
            3 => ("Driver & Wi-Fi", "Tiến trình đang xử lý", "Đã giải phóng:"),
            4 => ("Mạng & hệ thống", "Tiến trình đang xử lý", "Đã giải phóng:"),
            5 => ("Công cụ hệ thống", "Tiến trình đang xử lý", "Đã giải phóng:"),
            6 => ("Bảo mật", "Tiến trình đang xử lý", "Đã giải phóng:"),
            _ => ("Thiết lập hệ thống", "Tiến trình đang xử lý", "Đã giải phóng:"),
        };
    }

    private void AppendLog(string line) =>
        Log = (string.IsNullOrEmpty(Log) ? "" : Log + Environment.NewLine) + $"[{DateTime.Now:HH:mm:ss}] {line}";

    /// <summary>
    /// A log callback for services: lines from any thread are posted to the context that was
    /// current when this was called (the UI thread in the app; none in a test: written directly).
    /// </summary>
    private Action<string> LogSink()
    {
        var ctx = SynchronizationContext.Current;
        return line =>
        {
            if (ctx is null) { lock (ConfigTabs) AppendLog(line); }
            else ctx.Post(_ => AppendLog(line), null);
        };
    }

    [RelayCommand]
    private void ClearLog() => Log = "Ready.";

    private void UpdateHostsPreview() => HostsPreviewLine = HostsPreview(HostsContent);

    /// <summary>"3 dòng chặn · 12 dòng": active entries (not blank, not comments) of all lines.</summary>
    public static string HostsPreview(string hosts)
    {
        var lines = (hosts ?? "").Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
        if (lines.Length > 0 && lines[^1].Length == 0) lines = lines[..^1];
        var active = lines.Count(l => l.Trim().Length > 0 && !l.TrimStart().StartsWith('#'));
        return $"{active} dòng chặn · {lines.Length} dòng";
    }
}
