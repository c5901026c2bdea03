/*
 * Backs the apps tab. Store packages, installed programs and leftovers each live in a full
 * collection plus a Visible copy that the Refresh methods rebuild from the filter and search text.
 * Load commands replace the full lists and refresh the visible copies in finally, even on failure.
 * Bloat items are observed through OnBloatItemChanged so the selection preview follows checkbox
 * changes, and handlers are detached before items are dropped. Removal, uninstall and leftover
 * deletion call the service per item and report through the shared clean-activity properties and
 * AppendLog.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GalvoTor.Core.Helpers;
using GalvoTor.Core.Models;

namespace GalvoTor.App.ViewModels;

/// <summary>Store bloatware, and installed programs with uninstall and leftovers.</summary>
public sealed partial class SystemConfigViewModel
{
    public ObservableCollection<BloatApp> Bloatware { get; } = [];
    public ObservableCollection<BloatApp> VisibleBloatware { get; } = [];
    public ObservableCollection<InstalledApp> InstalledApps { get; } = [];
    public ObservableCollection<InstalledApp> VisibleInstalledApps { get; } = [];
    public ObservableCollection<LeftoverItem> Leftovers { get; } = [];
    public ObservableCollection<LeftoverItem> VisibleLeftovers { get; } = [];

    // ---- Bloatware ----

    /// <summary>BloatFilter: "recommended" (commonly removed), "removable", "selected" or "all"; plus the search text.</summary>
    public void RefreshVisibleBloatware()
    {
        VisibleBloatware.Clear();
        // A null search counts as empty; the name match ignores case, and any filter value other
        // than the three named ones, "all" included, keeps every package.
        var search = (BloatSearch ?? "").Trim();
        foreach (var app in Bloatware)
        {
            var keep = BloatFilter switch
            {
                "recommended" => app.IsRecommended && !app.NonRemovable,
                "removable" => !app.NonRemovable,
                "selected" => app.IsSelected,
                _ => true,
            };
            if (keep && (search.Length == 0 || app.Name.Contains(search, StringComparison.OrdinalIgnoreCase)))
                VisibleBloatware.Add(app);
        }
        // E.g. 40 packages, 12 of them recommended, 10 shown after filtering; the recommended
        // count includes non-removable packages.
        BloatStats = Bloatware.Count == 0
            ? "Chưa tải danh sách ứng dụng Store"
            : $"{Bloatware.Count} gói · {Bloatware.Count(a => a.IsRecommended)} nên gỡ · đang hiện {VisibleBloatware.Count}";
        UpdateBloatSelectionPreview();
    }

    private void UpdateBloatSelectionPreview()
    {
        var sel = Bloatware.Where(a => a.IsSelected).Select(a => a.Name).ToList();
        // Lists at most five names from the whole list, not only the visible ones: seven selected
        // show five names and an ellipsis.
        BloatSelectionPreview = sel.Count == 0
            ? "Chưa chọn ứng dụng nào"
            : $"Đã chọn {sel.Count}: {string.Join(", ", sel.Take(5))}{(sel.Count > 5 ? ", …" : "")}";
    }

    private void OnBloatItemChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(BloatApp.IsSelected)) UpdateBloatSelectionPreview();
    }

    [RelayCommand]
    private void SetBloatFilter(string filter) => BloatFilter = filter;

    [RelayCommand]
    private async Task LoadBloatwareAsync()
    {
        IsBusy = true;
        AppendLog("🔍 Đọc danh sách ứng dụng Store (Get-AppxPackage)…");
        try
        {
            var apps = await _sys.GetAppxPackagesAsync(LogSink(), CancellationToken.None);
            // Old items are unsubscribed before the clear so they stop updating the preview.
            foreach (var a in Bloatware) a.PropertyChanged -= OnBloatItemChanged;
            Bloatware.Clear();
            // Recommended packages come first, then alphabetical by name.
            foreach (var a in apps.OrderByDescending(a => a.IsRecommended).ThenBy(a => a.Name))
            {
                a.PropertyChanged += OnBloatItemChanged;
                Bloatware.Add(a);
            }
            AppendLog($"✅ {apps.Count} gói ứng dụng Store");
        }
        catch (Exception ex)
        {
            AppendLog($"❌ {ex.Message}");
        }
        finally
        {
            IsBusy = false;
            // In finally so the visible list and stats follow the new list even after a failure.
            RefreshVisibleBloatware();
        }
    }

    [RelayCommand]
    private void SelectAllBloat() { foreach (var a in VisibleBloatware.Where(a => !a.NonRemovable)) a.IsSelected = true; }

    [RelayCommand]
    private void DeselectAllBloat() { foreach (var a in Bloatware) a.IsSelected = false; }

    [RelayCommand]
    private async Task RemoveSelectedBloatAsync()
    {
        // Selection comes from the whole list, so packages hidden by the filter are removed too;
        // non-removable ones are skipped even if checked.
        var sel = Bloatware.Where(a => a.IsSelected && !a.NonRemovable).ToList();
        // A second call while a removal runs just returns.
        if (sel.Count == 0 || IsRemovingBloat)
        {
            if (sel.Count == 0) AppendLog("⚠️ Chưa chọn ứng dụng nào để gỡ.");
            return;
        }
        IsRemovingBloat = true;
        CleanActivitySteps.Clear();
        // Steps are built in the same order as sel, so CleanActivitySteps[i] is the step for
        // sel[i] in the loop.
        foreach (var a in sel)
            CleanActivitySteps.Add(new CleanActivityStep { Id = a.PackageFullName, Name = a.Name });
        CleanPhaseTitle = BloatPermanentRemoval ? "Đang gỡ vĩnh viễn ứng dụng Store" : "Đang gỡ ứng dụng Store";
        CleanFreedText = "0 gói";
        AppendLog($"▶ {CleanPhaseTitle}: {sel.Count} gói");
        var removed = 0;
        try
        {
            for (var i = 0; i < sel.Count; i++)
            {
                var step = CleanActivitySteps[i];
                step.IsActive = true;
                step.StateGlyph = "◐";
                step.StateLabel = "Đang gỡ";
                CleanCurrentItem = sel[i].Name;
                CleanProgressText = $"{i + 1}/{sel.Count} gói";
                var ok = await _sys.RemoveAppxAsync(sel[i], BloatPermanentRemoval, LogSink());
                step.IsActive = false;
                step.IsDone = true;
                step.StateGlyph = ok ? "✓" : "✕";
                step.StateLabel = ok ? "Đã gỡ" : "Lỗi";
                // Only successful removals leave Bloatware and lose their handler; failed ones
                // stay listed and selected.
                if (ok)
                {
                    removed++;
                    sel[i].PropertyChanged -= OnBloatItemChanged;
                    Bloatware.Remove(sel[i]);
                }
                CleanFreedText = $"{removed} gói";
                // Progress counts packages processed, success or not: after 2 of 3 it is about
                // 66.7.
                CleanProgressValue = (i + 1) * 100.0 / sel.Count;
            }
            AppendLog($"✅ Đã gỡ {removed}/{sel.Count} gói");
        }
        catch (Exception ex)
        {
            // An exception ends the loop; later steps keep their initial state.
            AppendLog($"❌ {ex.Message}");
        }
        finally
        {
            IsRemovingBloat = false;
            RefreshVisibleBloatware();
        }
    }

    // ---- Installed programs ----

    public void RefreshVisibleInstalledApps()
    {
        VisibleInstalledApps.Clear();
        var search = (AppSearch ?? "").Trim();
        foreach (var app in InstalledApps)
        {
            // The search matches the name or the publisher, ignoring case.
            if (search.Length == 0
                || app.Name.Contains(search, StringComparison.OrdinalIgnoreCase)
                || app.Publisher.Contains(search, StringComparison.OrdinalIgnoreCase))
                VisibleInstalledApps.Add(app);
        }
        // With a search the count reads visible over total, e.g. 5/120 ứng dụng.
        InstalledCountText = search.Length == 0
            ? $"{InstalledApps.Count} ứng dụng"
            : $"{VisibleInstalledApps.Count}/{InstalledApps.Count} ứng dụng";
    }

    [RelayCommand]
    private async Task LoadInstalledAppsAsync()
    {
        IsBusy = true;
        try
        {
            var apps = await _sys.GetInstalledAppsAsync();
            InstalledApps.Clear();
            foreach (var a in apps) InstalledApps.Add(a);
            AppendLog($"✅ {apps.Count} ứng dụng đã cài");
        }
        catch (Exception ex)
        {
            AppendLog($"❌ {ex.Message}");
        }
        finally
        {
            IsBusy = false;
            RefreshVisibleInstalledApps();
        }
    }

    [RelayCommand]
    private void OpenInstallLocation()
    {
        var dir = SelectedApp?.InstallLocation;
        // Nothing is launched when the selected app has no folder or the folder no longer exists.
        if (string.IsNullOrWhiteSpace(dir) || !Directory.Exists(dir))
        {
            AppendLog("⚠️ Ứng dụng không có thư mục cài đặt.");
            return;
        }
        // Explorer is started without awaiting it; the path is quoted so spaces survive, and its
        // output is ignored.
        _ = _proc.RunAsync("explorer.exe", $"\"{dir}\"", CancellationToken.None, _ => { });
    }

    // ---- Leftovers ----

    /// <summary>LeftoverFilter: "all", "reg" or "file"; then the counts and the stats line.</summary>
    public void RefreshVisibleLeftovers()
    {
        VisibleLeftovers.Clear();
        foreach (var item in Leftovers)
        {
            if (LeftoverFilter == "reg" && !item.IsRegistry) continue;
            if (LeftoverFilter == "file" && item.IsRegistry) continue;
            VisibleLeftovers.Add(item);
        }
        // Counts come from the full list, not the filtered one, so they stay the same when the
        // filter changes.
        LeftoverRegCount = Leftovers.Count(i => i.IsRegistry);
        LeftoverFileCount = Leftovers.Count - LeftoverRegCount;
        HasLeftovers = Leftovers.Count > 0;
        // The stats line is written only when leftovers exist; callers set their own empty-list
        // message afterwards.
        if (HasLeftovers)
            LeftoverStatsText = $"{LeftoverRegCount} khóa Registry · {LeftoverFileCount} thư mục ({ByteSize.Format(Leftovers.Sum(i => i.SizeBytes))})";
    }

    [RelayCommand]
    private void SetLeftoverFilter(string filter) => LeftoverFilter = filter;

    [RelayCommand]
    private void SelectAllLeftovers() { foreach (var i in VisibleLeftovers) i.IsSelected = true; RefreshVisibleLeftovers(); }

    [RelayCommand]
    private void DeselectAllLeftovers() { foreach (var i in VisibleLeftovers) i.IsSelected = false; RefreshVisibleLeftovers(); }

    [RelayCommand]
    private async Task ScanLeftoversAsync()
    {
        var app = SelectedApp;
        if (app is null)
        {
            AppendLog("⚠️ Chọn một ứng dụng trước.");
            return;
        }
        IsBusy = true;
        AppendLog($"🔍 Quét tàn dư: {app.Name}");
        try
        {
            // If another app was selected during the scan the results are discarded, and finally
            // still clears IsBusy.
            var items = await _sys.ScanLeftoversAsync(app, CancellationToken.None);
            if (SelectedApp != app) return; // another app was picked meanwhile
            Leftovers.Clear();
            foreach (var i in items) Leftovers.Add(i);
            RefreshVisibleLeftovers();
            if (items.Count == 0) LeftoverStatsText = $"Không tìm thấy tàn dư của {app.Name}";
            AppendLog($"✅ {items.Count} mục tàn dư");
        }
        catch (Exception ex)
        {
            AppendLog($"❌ {ex.Message}");
        }
        finally
        {
            IsBusy = false;
        }
    }

    [RelayCommand]
    private async Task DeleteSelectedLeftoversAsync()
    {
        // Only selected items that the current filter shows are deleted.
        var sel = VisibleLeftovers.Where(i => i.IsSelected).ToList();
        if (sel.Count == 0)
        {
            AppendLog("⚠️ Chưa chọn tàn dư nào.");
            return;
        }
        IsWiping = true;
        CleanCurrentItem = SelectedApp?.Name ?? "Tàn dư";
        CleanProgressText = $"Xóa {sel.Count} mục tàn dư";
        try
        {
            var gone = await _sys.DeleteLeftoversAsync(sel, LogSink());
            // Only items the service reports as deleted leave the list; the log shows ✅ only when
            // every selected item went.
            foreach (var i in gone) Leftovers.Remove(i);
            RefreshVisibleLeftovers();
            if (Leftovers.Count == 0) LeftoverStatsText = "Đã xóa hết tàn dư";
            CleanFreedText = $"{gone.Count} mục";
            AppendLog($"{(gone.Count == sel.Count ? "✅" : "⚠️")} Đã xóa {gone.Count}/{sel.Count} mục tàn dư");
        }
        catch (Exception ex)
        {
            AppendLog($"❌ {ex.Message}");
        }
        finally
        {
            IsWiping = false;
        }
    }

    /// <summary>Runs the uninstaller, then scans the leftovers so they can be reviewed and deleted.</summary>
    [RelayCommand]
    private async Task UninstallAndWipeAsync()
    {
        var app = SelectedApp;
        if (app is null)
        {
            AppendLog("⚠️ Chọn một ứng dụng trước.");
            return;
        }
        IsWiping = true;
        CleanCurrentItem = app.Name;
        CleanProgressText = "Đang chạy trình gỡ cài đặt…";
        CleanProgressValue = 0;
        AppendLog($"▶ Gỡ cài đặt: {app.Name}");
        try
        {
            // A non-zero exit code is logged as a warning, but the leftover scan still runs.
            var code = await _sys.UninstallAsync(app, LogSink());
            AppendLog(code == 0 ? "✅ Trình gỡ cài đặt đã xong" : $"⚠️ Trình gỡ cài đặt trả về mã {code}");
            CleanProgressValue = 50;
            CleanProgressText = "Quét tàn dư Registry & Files…";
            var items = await _sys.ScanLeftoversAsync(app, CancellationToken.None);
            // Leftovers are replaced only if the same app is still selected; the progress line
            // below is updated either way.
            if (SelectedApp == app)
            {
                Leftovers.Clear();
                foreach (var i in items) Leftovers.Add(i);
                RefreshVisibleLeftovers();
                if (items.Count == 0) LeftoverStatsText = $"Không còn tàn dư của {app.Name}";
            }
            CleanProgressValue = 100;
            CleanProgressText = items.Count == 0 ? "Đã gỡ sạch" : $"{items.Count} mục tàn dư — chọn rồi bấm Xóa";
        }
        catch (Exception ex)
        {
            AppendLog($"❌ {ex.Message}");
        }
        finally
        {
            IsWiping = false;
        }
    }
}
