/*
 * Drives a tool that finds Outlook data files (.ost, .pst, .nst) under a source folder and moves
 * selected ones to a destination folder. A symbolic link is left at each file's old path; on a
 * machine with no data, the whole source folder becomes a link to the destination. It also
 * compacts data files, launches Outlook in safe mode, and lists and disables COM add-ins, with the
 * Outlook-specific work done by the injected service. The Files collection is shared by scan,
 * migrate, compact and manual file picking, and each row's IsSelected decides what migrate and
 * compact act on. IsBusy keeps most commands from overlapping. Log and progress updates are
 * marshalled to the dispatcher queue captured when the object is built.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GalvoTor.App.Helpers;
using GalvoTor.Core.Services;
using Microsoft.UI.Dispatching;

namespace GalvoTor.App.ViewModels;

public sealed partial class OutlookToolViewModel : ObservableObject
{
    private readonly IOutlookToolService _outlook;
    /// <summary>
    /// Captured from the constructing thread, so the view model must be built on the UI thread for
    /// AppendLog and SetProgress to marshal updates there.
    /// </summary>
    private readonly DispatcherQueue _ui = DispatcherQueue.GetForCurrentThread();

    /// <summary>
    /// Rows come from ScanFilesAsync or AddOrSelectDataFile, and only rows with IsSelected set are
    /// migrated or compacted.
    /// </summary>
    public ObservableCollection<OutlookFileItemVm> Files { get; } = new();
    /// <summary>
    /// Rebuilt from scratch on every add-in scan.
    /// </summary>
    public ObservableCollection<OutlookAddInItemVm> AddIns { get; } = new();

    /// <summary>
    /// Holds the Outlook data folder, seeded by the service's detected default in the constructor;
    /// the toolkit generates the public SourcePath property from this field.
    /// </summary>
    [ObservableProperty] private string sourcePath = "";
    [ObservableProperty] private string destinationPath = "";
    [ObservableProperty] private string systemStatus = "";
    /// <summary>
    /// Append-only text where each line carries a timestamp; only ClearLog empties it.
    /// </summary>
    [ObservableProperty] private string log = "";
    /// <summary>
    /// Checked at the start of each long command so a second one returns at once instead of running
    /// alongside.
    /// </summary>
    [ObservableProperty] private bool isBusy;
    [ObservableProperty] private bool showProgress;
    [ObservableProperty] private bool isProgressIndeterminate = true;
    [ObservableProperty] private double progressValue;
    [ObservableProperty] private string progressText = "";
    [ObservableProperty] private string outlookExeInfo = "";
    /// <summary>
    /// The add-in row that DisableSelectedAddInAsync acts on.
    /// </summary>
    [ObservableProperty] private OutlookAddInItemVm? selectedAddIn;

    public OutlookToolViewModel(IOutlookToolService outlook)
    {
        _outlook = outlook;
        SourcePath = _outlook.DetectDefaultOutlookFolder();
        var exe = _outlook.FindOutlookExe();
        OutlookExeInfo = exe != null ? $"Outlook: {exe}" : "Chưa tìm thấy Outlook.exe";
    }

    /// <summary>
    /// Sorts the trimmed source path into three states: missing, a reparse point (the folder itself
    /// is a link), or an ordinary folder. Any exception becomes an error status rather than
    /// propagating, so it is safe to call after each file-system command.
    /// </summary>
    public void RefreshSystemStatus()
    {
        try
        {
            var src = SourcePath.Trim();
            if (!Directory.Exists(src))
            {
                SystemStatus = "[MÁY MỚI] Chưa tồn tại thư mục Outlook.";
                return;
            }

            var attr = File.GetAttributes(src);
            SystemStatus = attr.HasFlag(FileAttributes.ReparsePoint)
                ? "[ĐÃ MAP] Dữ liệu Outlook đang chuyển hướng qua symbolic link."
                : "[BÌNH THƯỜNG] Thư mục Outlook đang nằm trên ổ hiện tại.";
        }
        catch (Exception ex)
        {
            SystemStatus = $"[LỖI] {ex.Message}";
        }
    }

    [RelayCommand]
    private async Task ScanFilesAsync()
    {
        if (IsBusy)
            return;

        Files.Clear();
        AppendLog("[*] Quét: " + SourcePath);

        if (!Directory.Exists(SourcePath))
        {
            AppendLog("[!] Đường dẫn nguồn chưa tồn tại.");
            RefreshSystemStatus();
            return;
        }

        IsBusy = true;
        try
        {
            // Enumeration runs off the UI thread. AttributesToSkip = 0 overrides the default of
            // skipping hidden and system files, so such data files are listed too.
            var list = await Task.Run(() =>
            {
                try
                {
                    // Unreadable subfolders are skipped; any other enumeration failure discards the
                    // whole result. The scan then reports that no files were found.
                    return Directory.EnumerateFiles(SourcePath, "*.*", new EnumerationOptions { RecurseSubdirectories = true, IgnoreInaccessible = true, AttributesToSkip = 0 })
                        .Where(IsDataFile)
                        .ToList();
                }
                catch
                {
                    return new List<string>();
                }
            });

            // A file that vanishes or becomes unreadable between enumeration and this loop is
            // dropped silently, but list.Count below still counts it.
            foreach (var f in list)
            {
                try
                {
                    var info = new FileInfo(f);
                    var attr = File.GetAttributes(f);
                    // Files that are already links start unselected and marked done, so a later
                    // migrate skips them. Size example: 1,572,864 bytes gives 1.5 MB.
                    Files.Add(new OutlookFileItemVm
                    {
                        IsSelected = !attr.HasFlag(FileAttributes.ReparsePoint),
                        Name = info.Name,
                        FullName = f,
                        SizeBytes = info.Length,
                        SizeMB = $"{Math.Round(info.Length / 1024.0 / 1024.0, 2)} MB",
                        Status = attr.HasFlag(FileAttributes.ReparsePoint) ? "✅ Đã Symlink" : "⚠️ Cần chuyển",
                    });
                }
                catch
                {
                    // ignored
                }
            }

            AppendLog(list.Count == 0
                ? "[!] Không thấy .ost/.pst/.nst"
                : $"[+] Tìm thấy {list.Count} file.");
        }
        catch (Exception ex)
        {
            AppendLog("[LỖI] Quét thất bại: " + ex.Message);
        }
        finally
        {
            // Running in finally means IsBusy is cleared and the status refreshed even after a
            // failed scan.
            Helpers.UiDispatch.Run(_ui, () =>
            {
                IsBusy = false;
                RefreshSystemStatus();
            });
        }
    }

    /// <summary>
    /// For each selected file it copies to the destination, renames the original to .bak, then
    /// creates a symbolic link at the original path pointing to the copy. The backup is deleted
    /// only once the link is in place; on any link failure the backup is renamed back. Outlook is
    /// closed through the service first, before any file is touched.
    /// </summary>
    [RelayCommand]
    private async Task MigrateSelectedAsync()
    {
        if (IsBusy)
            return;

        if (string.IsNullOrWhiteSpace(DestinationPath) || !Directory.Exists(DestinationPath))
        {
            AppendLog("[LỖI] Chọn thư mục đích hợp lệ.");
            return;
        }

        // The selection is snapshotted before any await, so later checkbox changes do not affect
        // this run.
        var selected = Files.Where(f => f.IsSelected).ToList();
        if (selected.Count == 0)
        {
            AppendLog("[!] Chưa chọn file.");
            return;
        }

        IsBusy = true;
        BeginProgress("Bắt đầu chuyển dữ liệu…");
        try
        {
            await _outlook.CloseOutlookAsync();

            var idx = 0;
            foreach (var item in selected)
            {
                idx++;
                AppendLog($"[{idx}/{selected.Count}] {item.Name}");
                // Only the file name is kept. Two selected files with the same name from different
                // subfolders map to one target, so the second is skipped by the check below.
                var target = Path.Combine(DestinationPath, item.Name);
                var backup = item.FullName + ".bak";

                if (!File.Exists(item.FullName))
                {
                    AppendLog("    Bỏ qua — không tồn tại.");
                    continue;
                }

                // An existing file at the target is never overwritten nor linked to: it may be
                // another file of the same name or a stale copy, so the item is skipped.
                if (File.Exists(target))
                {
                    AppendLog("    Bỏ qua — đích đã có file cùng tên: " + target);
                    continue;
                }

                // Progress at the start of each file: with 4 files, the third starts at
                // (3-1)*100/4 = 50%.
                SetProgress((idx - 1) * 100.0 / selected.Count, $"Copy {item.Name}…", false);
                // If the copy throws, the outer catch ends the whole run; the current original has
                // not been renamed yet.
                await _outlook.CopyFileWithProgressAsync(
                    item.FullName,
                    target,
                    AppendLog,
                    OnProgress);

                // Any stale backup from an earlier run is removed first, because File.Move throws
                // when the destination name already exists.
                if (File.Exists(backup))
                    File.Delete(backup);
                File.Move(item.FullName, backup);

                try
                {
                    // Arguments are (link path, target), so the original path becomes the link and
                    // the destination copy is what it points to.
                    File.CreateSymbolicLink(item.FullName, target);
                }
                catch (UnauthorizedAccessException)
                {
                    // The original name is restored, but the copy already written to the
                    // destination stays there.
                    File.Move(backup, item.FullName);
                    AppendLog("    [LỖI] Symlink cần quyền Admin hoặc bật Developer Mode (Settings → For developers).");
                    continue;
                }
                catch (Exception ex)
                {
                    if (File.Exists(backup))
                        File.Move(backup, item.FullName);
                    AppendLog("    [LỖI] Link thất bại: " + ex.Message);
                    continue;
                }

                // The backup is discarded only when something answers at the original path;
                // otherwise it is moved back.
                if (File.Exists(item.FullName))
                {
                    if (File.Exists(backup))
                        File.Delete(backup);
                    item.Status = "✅ Đã Symlink";
                    item.IsSelected = false;
                    AppendLog("    -> Link OK.");
                }
                else if (File.Exists(backup))
                {
                    File.Move(backup, item.FullName);
                    AppendLog("    [LỖI] Link thất bại — đã khôi phục.");
                }

                // Marks the end of this file: with 4 files, the third ends at 75%.
                SetProgress(idx * 100.0 / selected.Count, $"Hoàn tất {idx}/{selected.Count}", false);
            }

            SetProgress(100, "Hoàn tất chuyển dữ liệu", false);
            AppendLog("[OK] XONG.");
        }
        catch (Exception ex)
        {
            AppendLog("[LỖI] " + ex.Message);
        }
        finally
        {
            Helpers.UiDispatch.Run(_ui, () =>
            {
                IsBusy = false;
                RefreshSystemStatus();
            });
        }
    }

    /// <summary>
    /// Turns the source folder itself into a directory link to the destination, for a machine that
    /// has no Outlook data there yet.
    /// </summary>
    [RelayCommand]
    private async Task NewSetupLinkAsync()
    {
        if (IsBusy)
            return;

        var src = SourcePath.Trim();
        var dst = DestinationPath.Trim();
        if (string.IsNullOrWhiteSpace(dst) || !Directory.Exists(dst))
        {
            AppendLog("[LỖI] Chọn thư mục đích.");
            return;
        }

        IsBusy = true;
        BeginProgress("Thiết lập symlink máy mới…");
        try
        {
            if (Directory.Exists(src))
            {
                // .ost, .pst and .nst count as existing data here. With none found, the whole
                // folder is deleted because CreateSymbolicLink fails on a path that already
                // exists.
                var hasData = Directory.EnumerateFiles(src, "*.*", SearchOption.AllDirectories)
                    .Any(IsDataFile);
                if (hasData)
                {
                    AppendLog("[!] Đã có data — dùng chuyển file đã chọn.");
                    // Returning inside try still runs the finally, so IsBusy is cleared.
                    return;
                }

                Directory.Delete(src, true);
            }

            // The parent of the link must exist for the link to be created; a missing source
            // folder is fine and simply becomes the link.
            var parent = Path.GetDirectoryName(src);
            if (!string.IsNullOrWhiteSpace(parent) && !Directory.Exists(parent))
                Directory.CreateDirectory(parent);

            // Arguments are (link path, target): the source path becomes the link and the
            // destination folder is what it points to.
            Directory.CreateSymbolicLink(src, dst);
            SetProgress(100, "Hoàn tất", false);
            AppendLog("[OK] Đã map thư mục Outlook.");
        }
        catch (UnauthorizedAccessException)
        {
            AppendLog("[LỖI] Symlink cần quyền Admin hoặc bật Developer Mode.");
        }
        catch (Exception ex)
        {
            AppendLog("[LỖI] " + ex.Message);
        }
        finally
        {
            Helpers.UiDispatch.Run(_ui, () =>
            {
                IsBusy = false;
                RefreshSystemStatus();
            });
        }
    }

    /// <summary>
    /// With nothing selected, it rescans the source folder, which preselects every file that is not
    /// already a link. It then compacts the targets one after another. There is no catch here: an
    /// exception ends the command after the finally clears IsBusy.
    /// </summary>
    [RelayCommand]
    private async Task CompactSelectedAsync()
    {
        if (IsBusy)
            return;

        var targets = Files.Where(f => f.IsSelected).ToList();
        if (targets.Count == 0)
        {
            if (Directory.Exists(SourcePath))
            {
                // The scan runs with IsBusy still false, so its own busy check does not block it.
                await ScanFilesAsync();
                targets = Files.Where(f => f.IsSelected).ToList();
            }
        }

        if (targets.Count == 0)
        {
            AppendLog("[!] Chọn file .ost/.pst để compact (hoặc bấm Chọn file…).");
            return;
        }

        IsBusy = true;
        BeginProgress("Chuẩn bị compact…");
        try
        {
            foreach (var item in targets)
            {
                AppendLog("📦 Compact: " + item.Name);
                var result = await _outlook.CompactDataFileAsync(item.FullName, AppendLog, OnProgress);
                AppendLog(result.Success ? "✅ " + result.Message : "❌ " + result.Message);
                if (result.Success)
                {
                    // Only successful compacts update the row, using the size the service reports
                    // afterwards.
                    item.SizeBytes = result.BytesAfter;
                    item.SizeMB = $"{Math.Round(result.BytesAfter / 1024.0 / 1024.0, 2)} MB";
                    item.Status = "✅ Đã compact";
                }
            }

            SetProgress(100, "Hoàn tất compact", false);
        }
        finally
        {
            Helpers.UiDispatch.Run(_ui, () => { IsBusy = false; });
        }
    }

    [RelayCommand]
    private async Task LaunchSafeModeAsync()
    {
        if (IsBusy)
            return;

        IsBusy = true;
        try
        {
            // A false result is reported as Outlook not being found.
            var ok = await _outlook.LaunchSafeModeAsync();
            AppendLog(ok
                ? "✅ Đã mở Outlook Safe Mode (/safe — tắt add-in)."
                : "❌ Không tìm thấy Outlook.");
        }
        finally
        {
            Helpers.UiDispatch.Run(_ui, () => { IsBusy = false; });
        }
    }

    [RelayCommand]
    private async Task ScanAddInsAsync()
    {
        if (IsBusy)
            return;

        IsBusy = true;
        // The list is cleared before the await, so it stays empty while the scan runs.
        AddIns.Clear();
        try
        {
            var items = await _outlook.ScanAddInsAsync();
            foreach (var a in items)
                AddIns.Add(OutlookAddInItemVm.From(a));
            AppendLog($"[+] Tìm thấy {AddIns.Count} add-in COM.");
        }
        finally
        {
            Helpers.UiDispatch.Run(_ui, () => { IsBusy = false; });
        }
    }

    [RelayCommand]
    private async Task DisableSelectedAddInAsync()
    {
        if (SelectedAddIn == null)
        {
            AppendLog("[!] Chọn add-in.");
            return;
        }

        // The service is given the row's ProgId and Hive, and the row is changed locally only when
        // the service reports success.
        var ok = await _outlook.SetAddInEnabledAsync(SelectedAddIn.ProgId, false, SelectedAddIn.Hive);
        if (ok)
        {
            SelectedAddIn.IsEnabled = false;
            SelectedAddIn.LoadLabel = "Tắt";
            AppendLog("✅ Đã tắt: " + SelectedAddIn.Name);
        }
        else
            AppendLog("❌ Không tắt được: " + SelectedAddIn.ProgId);
    }

    [RelayCommand]
    private void ClearLog() => Log = "";

    /// <summary>
    /// Adds a data file chosen by path, or reselects it if it is already listed. The path match
    /// ignores case, so C:\A\x.pst and c:\a\X.PST are one row. Unlike the scan, a new row is always
    /// selected, even when the file is a link.
    /// </summary>
    public void AddOrSelectDataFile(string fullPath)
    {
        if (string.IsNullOrWhiteSpace(fullPath) || !File.Exists(fullPath))
        {
            AppendLog("[LỖI] File compact không tồn tại.");
            return;
        }

        if (!IsDataFile(fullPath))
        {
            AppendLog("[LỖI] Chỉ nhận file .ost / .pst / .nst.");
            return;
        }

        var existing = Files.FirstOrDefault(f => f.FullName.Equals(fullPath, StringComparison.OrdinalIgnoreCase));
        if (existing != null)
        {
            existing.IsSelected = true;
            AppendLog("[+] Đã chọn lại file: " + existing.Name);
            return;
        }

        var info = new FileInfo(fullPath);
        var attr = File.GetAttributes(fullPath);
        Files.Add(new OutlookFileItemVm
        {
            IsSelected = true,
            Name = info.Name,
            FullName = fullPath,
            SizeBytes = info.Length,
            SizeMB = $"{Math.Round(info.Length / 1024.0 / 1024.0, 2)} MB",
            Status = attr.HasFlag(FileAttributes.ReparsePoint) ? "✅ Đã Symlink" : "⚠️ Cần chuyển",
        });
        AppendLog("[+] Đã thêm file compact: " + info.Name);
    }

    /// <summary>Outlook data files: .ost, .pst and .nst.</summary>
    private static bool IsDataFile(string path)
    {
        // GetExtension includes the dot and returns only the last extension: "mail.OST" matches,
        // while "mail.ost.bak" yields ".bak" and does not.
        var ext = Path.GetExtension(path);
        return ext.Equals(".ost", StringComparison.OrdinalIgnoreCase)
               || ext.Equals(".pst", StringComparison.OrdinalIgnoreCase)
               || ext.Equals(".nst", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Called on the UI thread at the start of a command, so it sets the progress properties
    /// directly; the bar starts determinate at 0.
    /// </summary>
    private void BeginProgress(string text)
    {
        ShowProgress = true;
        IsProgressIndeterminate = false;
        ProgressValue = 0;
        ProgressText = text;
    }

    /// <summary>
    /// Safe to call from service callbacks on any thread: it applies the update at once on the UI
    /// thread, otherwise it queues it there.
    /// </summary>
    private void SetProgress(double pct, string text, bool indet)
    {
        void Apply()
        {
            ShowProgress = true;
            ProgressValue = pct;
            ProgressText = text;
            IsProgressIndeterminate = indet;
        }

        if (_ui.HasThreadAccess)
            Apply();
        else
            _ui.TryEnqueue(Apply);
    }

    /// <summary>
    /// Adapts the service's progress reports, passing their percent, phase text and indeterminate
    /// flag straight to SetProgress.
    /// </summary>
    private void OnProgress(OutlookProgress p)
        => SetProgress(p.Percent, p.Phase, p.IsIndeterminate);

    private void AppendLog(string message)
    {
        // The timestamp is taken when the message is logged, not when a queued append runs. Queued
        // lines are appended in queue order.
        var line = $"[{DateTime.Now:HH:mm:ss}] {message}";
        if (_ui.HasThreadAccess)
            Log = Log + line + "\n";
        else
            _ui.TryEnqueue(() => Log = Log + line + "\n");
    }
}
