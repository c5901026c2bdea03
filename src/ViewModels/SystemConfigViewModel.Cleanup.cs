/*
 * Keeps the cleanup targets and app-cache groups loaded from the system service and shows the
 * subset that matches the chosen group and risk filter. Cleaning is normally a two-step flow:
 * AskCleanConfirm builds a summary with BuildCleanConfirm and parks the targets in _pendingClean,
 * and ConfirmCleanAsync later hands them to RunCleanAsync. The Temp command skips the
 * confirmation. RunCleanAsync closes the named apps, deletes each target's paths in order, and
 * updates one activity step per target. A SizeBytes below zero means the target was not measured,
 * and every total clamps it to zero.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GalvoTor.Core.Helpers;
using GalvoTor.Core.Models;

namespace GalvoTor.App.ViewModels;

/// <summary>Cleanup targets in groups, risk filter, confirmation, run with activity steps; app caches.</summary>
public sealed partial class SystemConfigViewModel
{
    /// <summary>
    /// A new source is created by each RunCleanAsync call. It is null until the first run, which
    /// the null-conditional call in CancelClean allows for.
    /// </summary>
    private CancellationTokenSource _cleanCts;
    /// <summary>
    /// Set by AskCleanConfirm and read by ConfirmCleanAsync. It is a materialised list, so
    /// selection changes made after the dialog opens do not alter what gets cleaned.
    /// </summary>
    private List<CleanTarget> _pendingClean = [];
    private string _pendingCleanTitle = "";

    public ObservableCollection<CleanTarget> CleanTargets { get; } = [];
    /// <summary>
    /// Rebuilt from CleanTargets by RefreshVisibleCleanTargets. It holds the same target objects,
    /// so selection and size changes show in both collections.
    /// </summary>
    public ObservableCollection<CleanTarget> VisibleCleanTargets { get; } = [];
    /// <summary>
    /// Holds one step per target of the current run, at the same index as its target. RunCleanAsync
    /// relies on this when it updates steps by index.
    /// </summary>
    public ObservableCollection<CleanActivityStep> CleanActivitySteps { get; } = [];
    public ObservableCollection<AppCacheGroup> AppCacheGroups { get; } = [];

    /// <summary>scan, maintenance, app, dev or adv.</summary>
    [ObservableProperty] public partial string CleanGroup { get; set; } = "scan";
    [ObservableProperty] public partial bool ShowCleanConfirm { get; set; }
    [ObservableProperty] public partial string CleanConfirmText { get; set; } = "";
    [ObservableProperty] public partial string CleanConfirmWarnings { get; set; } = "";

    /// <summary>
    /// These two properties back a pair of radio buttons. Only a true assignment changes
    /// ShowRiskyCleanItems, so unchecking one button does nothing and the other button's setter
    /// decides.
    /// </summary>
    public bool IsCleanRiskFilterSafe { get => !ShowRiskyCleanItems; set { if (value) ShowRiskyCleanItems = false; } }
    public bool IsCleanRiskFilterAll { get => ShowRiskyCleanItems; set { if (value) ShowRiskyCleanItems = true; } }
    public string CleanProgressLine => $"{CleanProgressText} · {CleanFreedText}";

    /// <summary>
    /// Fills the collections once from the service, then builds the visible list and the group
    /// counts. The constructor calls it last.
    /// </summary>
    private void InitCleanup()
    {
        foreach (var t in _sys.GetCleanTargets())
            CleanTargets.Add(t);
        foreach (var g in _sys.GetAppCacheGroups())
            AppCacheGroups.Add(g);
        RefreshVisibleCleanTargets();
    }

    /// <summary>Targets of the current group, risky ones only when they are shown; then the counts.</summary>
    public void RefreshVisibleCleanTargets()
    {
        VisibleCleanTargets.Clear();
        // Materialised once, so the visible filter and the hidden-risky count read the same group
        // members.
        var inGroup = CleanTargets.Where(t => t.Group == CleanGroup).ToList();
        foreach (var t in inGroup.Where(t => ShowRiskyCleanItems || !t.IsRisky))
            VisibleCleanTargets.Add(t);
        // Counted only while risky items are hidden. For a group of five with two risky items, the
        // safe filter shows three and reports two hidden. The all filter shows five and reports
        // zero.
        HiddenRiskyInGroup = ShowRiskyCleanItems ? 0 : inGroup.Count(t => t.IsRisky);
        CleanRiskHint = ShowRiskyCleanItems
            ? "⚠️ Đang hiện cả mục rủi ro — đọc kỹ cảnh báo trước khi dọn"
            : HiddenRiskyInGroup > 0 ? $"Đã ẩn {HiddenRiskyInGroup} mục rủi ro trong nhóm này" : "Chỉ hiện mục an toàn";
        RefreshCleanGroupStats();
    }

    /// <summary>Per group: "5 mục · 1.2 GB" over the items the risk filter shows (size once measured).</summary>
    private void RefreshCleanGroupStats()
    {
        // Counts every item the filter lets through but sums only measured sizes. Items of -1, 100
        // and 200 bytes give three items and 300 bytes. When none are measured, only the count is
        // shown.
        string Stat(string group)
        {
            var items = CleanTargets.Where(t => t.Group == group && (ShowRiskyCleanItems || !t.IsRisky)).ToList();
            var measured = items.Where(t => t.SizeBytes >= 0).ToList();
            return measured.Count == 0 ? $"{items.Count} mục" : $"{items.Count} mục · {ByteSize.Format(measured.Sum(t => t.SizeBytes))}";
        }
        CleanGroupScanStat = Stat("scan");
        CleanGroupMaintenanceStat = Stat("maintenance");
        CleanGroupAppStat = Stat("app");
        CleanGroupDevStat = Stat("dev");
        CleanGroupAdvStat = Stat("adv");
    }

    [RelayCommand]
    private void SetCleanGroup(string group) => CleanGroup = group;

    /// <summary>Measures every target and app-cache group.</summary>
    [RelayCommand]
    private async Task ScanCleanTargetsAsync()
    {
        if (IsCleaning) return;
        IsBusy = true;
        CleanPhaseTitle = "Đang quét dung lượng…";
        AppendLog("🔍 Quét dung lượng các mục dọn dẹp…");
        try
        {
            // Measures one target at a time with no cancellation. A throw stops the loop, and
            // later targets keep their old sizes.
            foreach (var t in CleanTargets)
            {
                CleanCurrentItem = t.Name;
                t.SizeBytes = await _sys.MeasurePathsAsync(t.Paths, CancellationToken.None);
            }
            foreach (var g in AppCacheGroups)
                g.SizeBytes = await _sys.MeasurePathsAsync(g.CachePaths, CancellationToken.None);
            // The total sums non-risky targets whatever the filter shows, and clamps unmeasured
            // sizes to zero.
            var total = CleanTargets.Where(t => !t.IsRisky).Sum(t => Math.Max(0, t.SizeBytes));
            AppendLog($"✅ Quét xong: {ByteSize.Format(total)} có thể dọn (mục an toàn và cân nhắc)");
        }
        catch (Exception ex)
        {
            AppendLog($"❌ Lỗi khi quét: {ex.Message}");
        }
        finally
        {
            IsBusy = false;
            CleanPhaseTitle = "Sẵn sàng dọn dẹp";
            CleanCurrentItem = "Chưa chạy";
            RefreshCleanGroupStats();
        }
    }

    /// <summary>
    /// Honours the risk filter, so a risky target left selected while risky items are hidden is not
    /// cleaned.
    /// </summary>
    private List<CleanTarget> SelectedCleanTargets() =>
        CleanTargets.Where(t => t.IsSelected && (ShowRiskyCleanItems || !t.IsRisky)).ToList();

    /// <summary>Totals, risky / moderate counts, their warnings and the apps that will be closed.</summary>
    public static CleanConfirmInfo BuildCleanConfirm(IReadOnlyList<CleanTarget> targets) => new(
        targets.Count,
        targets.Sum(t => Math.Max(0, t.SizeBytes)),
        targets.Count(t => t.Risk == CleanRisk.Risky),
        targets.Count(t => t.Risk == CleanRisk.Moderate),
        targets.Where(t => t.Risk != CleanRisk.Safe && t.Warning.Length > 0).Select(t => $"{t.Name}: {t.Warning}").ToList(),
        targets.SelectMany(t => t.AppsToKill).Distinct(StringComparer.OrdinalIgnoreCase).ToList());

    /// <summary>Step 1 of "Dọn dẹp": show what will be deleted.</summary>
    [RelayCommand]
    private void PrepareClean() => AskCleanConfirm(SelectedCleanTargets(), "Đang dọn dẹp hệ thống");

    /// <summary>
    /// An empty list only logs and opens no dialog. Warnings come only from risky or moderate
    /// targets with a non-empty Warning. Apps appear on a second line of the text, and only when at
    /// least one target names one.
    /// </summary>
    private void AskCleanConfirm(List<CleanTarget> targets, string title)
    {
        if (targets.Count == 0)
        {
            AppendLog("⚠️ Chưa chọn mục nào để dọn.");
            return;
        }
        var info = BuildCleanConfirm(targets);
        CleanConfirmText = $"Dọn {info.ItemCount} mục · khoảng {ByteSize.Format(info.TotalBytes)}"
            + (info.RiskyCount + info.ModerateCount > 0 ? $" · {info.RiskyCount} rủi ro, {info.ModerateCount} cần cân nhắc" : "")
            + (info.AppsToKill.Count > 0 ? $"\nSẽ đóng: {string.Join(", ", info.AppsToKill)}" : "");
        CleanConfirmWarnings = string.Join("\n", info.RiskWarnings.Select(w => "⚠️ " + w));
        // Stored before the dialog opens, so ConfirmCleanAsync runs exactly this list and title.
        _pendingClean = targets;
        _pendingCleanTitle = title;
        ShowCleanConfirm = true;
    }

    [RelayCommand]
    private void CancelCleanConfirm() => ShowCleanConfirm = false;

    [RelayCommand]
    private async Task ConfirmCleanAsync()
    {
        ShowCleanConfirm = false;
        await RunCleanAsync(_pendingClean, _pendingCleanTitle);
    }

    /// <summary>
    /// Only signals the token. The run stops at the next check between targets, or inside
    /// CleanPathAsync, which receives the same token.
    /// </summary>
    [RelayCommand]
    private void CancelClean() => _cleanCts?.Cancel();

    /// <summary>Temp folders of the user and of Windows, no confirmation (always safe).</summary>
    [RelayCommand]
    private async Task CleanTempAsync() =>
        await RunCleanAsync(CleanTargets.Where(t => t.Id is "user-temp" or "win-temp").ToList(), "Đang dọn thư mục Temp");

    [RelayCommand]
    private async Task ClearInstallHistoryAsync()
    {
        IsBusy = true;
        AppendLog("▶ Xóa lịch sử Windows Update…");
        try { await _sys.ClearInstallHistoryAsync(LogSink()); }
        catch (Exception ex) { AppendLog($"❌ {ex.Message}"); }
        finally { IsBusy = false; }
    }

    [RelayCommand]
    private void SelectAllAppCache() { foreach (var g in AppCacheGroups) g.IsSelected = true; }

    [RelayCommand]
    private void DeselectAllAppCache() { foreach (var g in AppCacheGroups) g.IsSelected = false; }

    /// <summary>Closes the selected apps, so it goes through the confirmation that names them.</summary>
    [RelayCommand]
    private void CleanAppCache() => AskCleanConfirm(AppCacheTargets(signOut: false), "Đang dọn cache ứng dụng");

    /// <summary>Deletes the selected apps' data folders too (they sign out and start fresh), after confirmation.</summary>
    [RelayCommand]
    private void ClearAppDataSignOut() =>
        AskCleanConfirm(AppCacheTargets(signOut: true), "Đang xóa dữ liệu & đăng xuất ứng dụng");

    /// <summary>
    /// Builds throwaway targets from the selected groups; they are not added to CleanTargets, so
    /// group stats ignore them. The sign-out variant adds the data paths and is Moderate, so its
    /// warning appears in the confirmation. It also has size -1, so it counts as zero bytes. Each
    /// group's processes become the apps closed before cleaning.
    /// </summary>
    private List<CleanTarget> AppCacheTargets(bool signOut) =>
        AppCacheGroups.Where(g => g.IsSelected).Select(g => new CleanTarget
        {
            Id = "appcache-" + g.Name,
            Name = signOut ? g.Name + " (dữ liệu & đăng nhập)" : g.Name + " (cache)",
            Group = "app",
            Risk = signOut ? CleanRisk.Moderate : CleanRisk.Safe,
            Warning = signOut ? "Ứng dụng sẽ bị đăng xuất, phiên và dữ liệu cục bộ bị xóa" : "",
            Paths = signOut ? [.. g.CachePaths, .. g.DataPaths] : g.CachePaths,
            AppsToKill = g.Processes,
            SizeBytes = signOut ? -1 : g.SizeBytes,
        }).ToList();

    /// <summary>
    /// Cleans the targets one by one: an activity step each, progress, freed bytes and an estimate
    /// of the time left; the apps they name are closed first.
    /// </summary>
    public async Task RunCleanAsync(IReadOnlyList<CleanTarget> targets, string phaseTitle)
    {
        // A second run while one is active is ignored, and an empty list only logs, so no steps or
        // progress are reset.
        if (IsCleaning) return;
        if (targets.Count == 0)
        {
            AppendLog("⚠️ Chưa chọn mục nào để dọn.");
            return;
        }
        IsCleaning = true;
        ShowCleanProgress = true;
        _cleanCts = new CancellationTokenSource();
        var ct = _cleanCts.Token;
        CleanActivitySteps.Clear();
        foreach (var t in targets)
            CleanActivitySteps.Add(new CleanActivityStep { Id = t.Id, Name = t.Name, EstimatedBytes = Math.Max(0, t.SizeBytes) });
        CleanPhaseTitle = phaseTitle;
        CleanProgressValue = 0;
        CleanFreedText = "0 B";
        CleanItemFreedText = "";
        CleanEtaHint = "";
        CleanProgressText = $"0/{targets.Count} mục";
        AppendLog($"▶ {phaseTitle}: {targets.Count} mục");
        long freed = 0;
        var sw = Stopwatch.StartNew();
        var done = 0;
        try
        {
            // Apps are closed once, before any path is deleted, with names merged
            // case-insensitively across all targets.
            var kill = targets.SelectMany(t => t.AppsToKill).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            if (kill.Count > 0)
            {
                CleanCurrentItem = "Đóng ứng dụng đang chạy";
                await _sys.CloseAppsAsync(kill, LogSink());
            }
            for (var i = 0; i < targets.Count; i++)
            {
                // Checked before each target, so a cancel between targets stops before the next
                // one starts.
                ct.ThrowIfCancellationRequested();
                var t = targets[i];
                var step = CleanActivitySteps[i];
                step.IsActive = true;
                step.StateGlyph = "◐";
                step.StateLabel = "Đang dọn";
                CleanCurrentItem = t.Name;
                CleanProgressText = $"{i + 1}/{targets.Count} mục";
                long itemFreed = 0;
                var skipped = 0;
                foreach (var path in t.Paths)
                {
                    CleanCurrentPath = path;
                    var r = await _sys.CleanPathAsync(path, ct);
                    itemFreed += r.FreedBytes;
                    skipped += r.Skipped;
                }
                freed += itemFreed;
                // A measured size is lowered by what was freed, never below zero; an unmeasured
                // size stays -1.
                if (t.SizeBytes >= 0) t.SizeBytes = Math.Max(0, t.SizeBytes - itemFreed);
                step.IsActive = false;
                step.IsDone = true;
                step.StateGlyph = "✓";
                step.StateLabel = "Xong";
                step.ResultText = ByteSize.Format(itemFreed) + (skipped > 0 ? $" · bỏ qua {skipped} file đang dùng" : "");
                CleanItemFreedText = $"{t.Name}: {ByteSize.Format(itemFreed)}";
                CleanFreedText = ByteSize.Format(freed);
                done = i + 1;
                // Progress is the percentage of targets done: three of ten gives 30.
                CleanProgressValue = done * 100.0 / targets.Count;
                // The time left is estimated from the average time per finished target. Six
                // seconds for three of ten gives two seconds each, times seven remaining, so about
                // fourteen seconds.
                CleanEtaHint = done < targets.Count
                    ? $"Còn khoảng {Math.Ceiling(sw.Elapsed.TotalSeconds / done * (targets.Count - done)):0} giây"
                    : "";
                AppendLog($"✅ {t.Name}: {step.ResultText}");
            }
            CleanPhaseTitle = "Hoàn tất dọn dẹp";
            AppendLog($"✅ Xong: đã giải phóng {ByteSize.Format(freed)}");
        }
        catch (OperationCanceledException)
        {
            // done counts finished targets, so Skip(done) marks the interrupted target and every
            // later one as cancelled. Finished steps keep their results.
            foreach (var s in CleanActivitySteps.Skip(done))
            {
                s.IsActive = false;
                s.StateGlyph = "✕";
                s.StateLabel = "Đã hủy";
            }
            CleanPhaseTitle = "Đã hủy dọn dẹp";
            AppendLog($"⏹ Đã hủy · đã giải phóng {ByteSize.Format(freed)}");
        }
        catch (Exception ex)
        {
            // done also indexes the target that failed. A throw while closing apps marks the first
            // step.
            var step = CleanActivitySteps[done];
            step.IsActive = false;
            step.StateGlyph = "✕";
            step.StateLabel = "Lỗi";
            step.ResultText = ex.Message;
            CleanPhaseTitle = "Dọn dẹp bị lỗi";
            AppendLog($"❌ Lỗi khi dọn: {ex.Message}");
        }
        finally
        {
            // Clears the running flag whatever happened. ShowCleanProgress stays true, so the step
            // list remains visible.
            IsCleaning = false;
            CleanCurrentPath = "";
            CleanEtaHint = "";
            RefreshCleanGroupStats();
        }
    }
}
