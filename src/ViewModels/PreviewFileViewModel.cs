/*
 * Lets the user pick a drive, a quick folder or a typed path, asks the preview service to scan it
 * for blocked files (Zone.Identifier), and lists the results. The user can then unblock the
 * selected files or all of them. Scan and unblock share one CancellationTokenSource and the IsBusy
 * flag, so only one runs at a time, and Cancel stops whichever is running. Service progress and
 * log messages are posted back through the dispatcher queue of the thread that built the object.
 * After any change to the items or the selection, RefreshCanUnblock recomputes HasResults and
 * CanUnblock.
 */
using System.Collections.ObjectModel;
using Microsoft.UI.Dispatching;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GalvoTor.App.Helpers;
using GalvoTor.Core.Services;

namespace GalvoTor.App.ViewModels;

public sealed partial class PreviewFileViewModel : ObservableObject
{
    private readonly IPreviewFileService _svc;
    /// <summary>
    /// Taken from the constructing thread at field initialisation. Progress callbacks, log
    /// callbacks and finally blocks post through this queue.
    /// </summary>
    private readonly DispatcherQueue _ui = DispatcherQueue.GetForCurrentThread();
    /// <summary>
    /// Each scan or unblock run cancels the previous source and replaces it, so Cancel reaches only
    /// the latest run.
    /// </summary>
    private CancellationTokenSource? _cts;

    public ObservableCollection<PreviewFileItem> Items { get; } = new();

    public ObservableCollection<string> DriveLabels { get; } = new();
    public ObservableCollection<string> QuickLabels { get; } = new();

    /// <summary>
    /// The entries share indexes with DriveLabels and QuickLabels, so a selected combo index maps
    /// straight back to its path.
    /// </summary>
    private readonly List<(string Path, string Label)> _drives = new();
    private readonly List<(string Path, string Name)> _quicks = new();

    [ObservableProperty] private string targetPath = "";
    [ObservableProperty] private bool recursive = true;
    [ObservableProperty] private bool isBusy;
    [ObservableProperty] private string statusText =
        "Chọn file hoặc ổ/thư mục → Quét xem trước các file đang bị block.";
    [ObservableProperty] private string progressText = "";
    [ObservableProperty] private string log = "";
    [ObservableProperty] private bool canUnblock;
    [ObservableProperty] private bool hasResults;
    [ObservableProperty] private string summaryText = "Chưa quét";

    [ObservableProperty] private int selectedDriveIndex = -1;

    [ObservableProperty] private int selectedQuickIndex = -1;

    /// <summary>
    /// Clearing the other index to -1 fires its handler, but the range guard returns at once, so
    /// the two handlers never loop.
    /// </summary>
    partial void OnSelectedDriveIndexChanged(int value)
    {
        if (value < 0 || value >= _drives.Count) return;
        TargetPath = _drives[value].Path;
        SelectedQuickIndex = -1;
    }

    partial void OnSelectedQuickIndexChanged(int value)
    {
        if (value < 0 || value >= _quicks.Count) return;
        TargetPath = _quicks[value].Path;
        SelectedDriveIndex = -1;
    }

    public PreviewFileViewModel(IPreviewFileService svc)
    {
        _svc = svc;

        foreach (var d in svc.GetFixedDrives())
        {
            _drives.Add(d);
            DriveLabels.Add(d.Label);
        }

        foreach (var q in svc.GetQuickTargets())
        {
            _quicks.Add(q);
            QuickLabels.Add(q.Name);
        }

        // Default target = Downloads if available
        var dl = _quicks.FirstOrDefault(q => q.Name == "Downloads");
        // When no entry is named Downloads, FirstOrDefault returns the default tuple, whose Path
        // is null, so no default target is set.
        if (!string.IsNullOrEmpty(dl.Path))
            TargetPath = dl.Path;
    }

    public void SetTargetFromUi(string path)
    {
        if (string.IsNullOrWhiteSpace(path)) return;
        // Whitespace is trimmed first and quotes second, so ` "C:\Data" ` becomes C:\Data.
        TargetPath = path.Trim().Trim('"');
        SelectedDriveIndex = -1;
        SelectedQuickIndex = -1;
    }

    [RelayCommand]
    private void SelectAll()
    {
        foreach (var i in Items) i.IsSelected = true;
        RefreshCanUnblock();
    }

    [RelayCommand]
    private void SelectNone()
    {
        foreach (var i in Items) i.IsSelected = false;
        RefreshCanUnblock();
    }

    [RelayCommand]
    private void ClearLog() => Log = "";

    [RelayCommand]
    private void Cancel()
    {
        // Any exception from Cancel is swallowed. The log line is written even when nothing is
        // running.
        try { _cts?.Cancel(); } catch { }
        AppendLog("⏹ Đã gửi lệnh hủy…");
    }

    [RelayCommand]
    private async Task ScanAsync()
    {
        if (IsBusy) return;
        var path = TargetPath?.Trim().Trim('"') ?? "";
        if (string.IsNullOrWhiteSpace(path))
        {
            StatusText = "⚠️ Chưa chọn đường dẫn.";
            AppendLog(StatusText);
            return;
        }

        // Stops any earlier run's token before a new one is issued for this scan.
        _cts?.Cancel();
        _cts = new CancellationTokenSource();
        var ct = _cts.Token;

        IsBusy = true;
        CanUnblock = false;
        HasResults = false;
        Items.Clear();
        ProgressText = "Đang quét…";
        StatusText = "⏳ Đang quét file bị block (Zone.Identifier)…";
        AppendLog($"🔍 Quét: {path}  ·  Recurse={Recursive}");

        try
        {
            // Each report is queued onto the UI thread before it touches bound properties. Only
            // the file name is shown, so C:\a\b.docx appears as b.docx.
            var progress = new Progress<(int scanned, int blocked, string current)>(p =>
            {
                _ui.TryEnqueue(() =>
                {
                    var fn = string.IsNullOrEmpty(p.current) ? "" : System.IO.Path.GetFileName(p.current);
                    ProgressText = $"Đã duyệt {p.scanned:N0} · blocked {p.blocked:N0}"
                                   + (string.IsNullOrEmpty(fn) ? "" : " · " + fn);
                });
            });

            // Resuming on the captured context keeps the Items and property updates below on the
            // UI thread.
            var r = await _svc.ScanAsync(path, Recursive, progress, ct).ConfigureAwait(true);

            foreach (var b in r.Blocked)
            {
                var item = new PreviewFileItem(b);
                // Ticking a row by hand must update CanUnblock as Select all / none do.
                item.PropertyChanged += (_, _) => RefreshCanUnblock();
                Items.Add(item);
            }

            // Elapsed is printed with one optional decimal, so 1.26 s shows as 1.3s and 3.0 s as
            // 3s.
            SummaryText = r.Blocked.Count == 0
                ? $"Không có file bị block · đã duyệt {r.ScannedFiles:N0} file · {r.Elapsed.TotalSeconds:0.#}s"
                : $"{r.Blocked.Count:N0} file bị block / {r.ScannedFiles:N0} đã duyệt · {r.Elapsed.TotalSeconds:0.#}s";

            StatusText = r.Blocked.Count == 0
                ? "✅ Không thấy file bị block — preview sẽ hoạt động bình thường (nếu vẫn lỗi xem thêm Policy Mark of the Web)."
                : $"⚠️ Có {r.Blocked.Count:N0} file cần Unblock — xem danh sách xem trước bên dưới.";

            if (!string.IsNullOrWhiteSpace(r.Warning))
                AppendLog("ℹ️ " + r.Warning);

            AppendLog("📋 Kết quả: " + SummaryText);
            RefreshCanUnblock();
        }
        catch (OperationCanceledException)
        {
            StatusText = "⏹ Đã hủy quét.";
            AppendLog(StatusText);
            SummaryText = "Đã hủy";
        }
        catch (Exception ex)
        {
            StatusText = "❌ Quét thất bại: " + ex.Message;
            AppendLog(StatusText);
            SummaryText = "Lỗi";
        }
        finally
        {
            // Runs on success, cancel and failure alike, so the busy flag never stays set.
            UiDispatch.Run(_ui, () =>
            {
                IsBusy = false;
                ProgressText = "";
            });
        }
    }

    [RelayCommand]
    private async Task UnblockSelectedAsync()
    {
        // A snapshot is taken, so later selection changes do not alter the batch.
        var paths = Items.Where(i => i.IsSelected).Select(i => i.FullPath).ToList();
        await UnblockCoreAsync(paths).ConfigureAwait(true);
    }

    [RelayCommand]
    private async Task UnblockAllAsync()
    {
        var paths = Items.Select(i => i.FullPath).ToList();
        await UnblockCoreAsync(paths).ConfigureAwait(true);
    }

    private async Task UnblockCoreAsync(List<string> paths)
    {
        // The busy check sits here, so both unblock commands are covered after they collect their
        // paths.
        if (IsBusy) return;
        if (paths.Count == 0)
        {
            StatusText = "⚠️ Không có file nào để Unblock.";
            AppendLog(StatusText);
            return;
        }

        _cts?.Cancel();
        _cts = new CancellationTokenSource();
        var ct = _cts.Token;

        IsBusy = true;
        StatusText = $"⏳ Đang Unblock {paths.Count:N0} file…";
        AppendLog($"🔓 Unblock-File · {paths.Count:N0} file");

        try
        {
            // Per-file messages from the service are appended to the log on the UI thread as they
            // arrive.
            var res = await _svc.UnblockAsync(paths, msg =>
                    _ui.TryEnqueue(() => AppendLog(msg)), ct)
                .ConfigureAwait(true);

            StatusText = res.Failed == 0
                ? $"✅ Đã Unblock {res.Success:N0} file — mở lại Explorer / Office để preview."
                : $"⚠️ Unblock xong: OK {res.Success:N0} · lỗi {res.Failed:N0}";
            AppendLog(StatusText);

            // Remove successfully unblocked entries from the list.
            for (var i = Items.Count - 1; i >= 0; i--)
            {
                // The loop walks backwards so RemoveAt does not shift rows not yet visited. Each
                // path is re-checked on disk instead of trusting the counts, so a row leaves only
                // if its path no longer reads as blocked, whether or not it was in this batch.
                if (!_svc.IsPathBlocked(Items[i].FullPath))
                    Items.RemoveAt(i);
            }

            SummaryText = Items.Count == 0
                ? "Đã Unblock hết trong danh sách hiện tại"
                : $"Còn {Items.Count:N0} file vẫn bị block";
            RefreshCanUnblock();
        }
        catch (OperationCanceledException)
        {
            StatusText = "⏹ Đã hủy Unblock.";
            AppendLog(StatusText);
        }
        catch (Exception ex)
        {
            StatusText = "❌ Unblock thất bại: " + ex.Message;
            AppendLog(StatusText);
        }
        finally
        {
            UiDispatch.Run(_ui, () => IsBusy = false);
        }
    }

    private void RefreshCanUnblock()
    {
        HasResults = Items.Count > 0;
        // CanUnblock needs at least one ticked row. For example, three rows with none ticked give
        // HasResults true and CanUnblock false.
        CanUnblock = HasResults && Items.Any(i => i.IsSelected);
    }

    private void AppendLog(string line)
    {
        var ts = DateTime.Now.ToString("HH:mm:ss");
        // Lines are joined with \n and each is stamped [HH:mm:ss] in local time. The first line
        // gets no leading newline.
        Log = string.IsNullOrEmpty(Log) ? $"[{ts}] {line}" : Log + "\n[" + ts + "] " + line;
    }
}
