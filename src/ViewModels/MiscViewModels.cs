/*
 * Drives a policy tab: PolicyViewModel loads switch rows from IPolicyService for the current user
 * or the whole system, writes each toggle back through the service, re-reads that row's live
 * state, and keeps locked and allowed counts plus a status line. The WMIC row takes its own async
 * path through IAdvancedToolsService and DISM, streaming progress into a trimmed activity log.
 * Shared flags coordinate the paths: a reload gate and a suppress flag make Apply ignore IsOn
 * changes the code makes itself, and a busy counter refuses overlapping WMIC runs and keeps the
 * summary from overwriting log lines. PreviewFileItem is a selectable display row for a blocked
 * file, with extension and size text.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GalvoTor.App.Helpers;
using GalvoTor.Core.Services;

namespace GalvoTor.App.ViewModels;

public sealed partial class PolicyViewModel : ObservableObject
{
    private readonly IPolicyService _policy;
    private readonly IProcessRunner _proc;
    private readonly IAdvancedToolsService _advanced;
    /// <summary>
    /// Holds 1 while a WMIC change runs and 0 otherwise. It is taken with CompareExchange so a
    /// second request is refused, and RefreshStatusSummary reads it to leave Status to the log.
    /// </summary>
    private int _wmicBusy;
    /// <summary>
    /// Set around every assignment of IsOn made by this class, so Apply returns instead of writing
    /// that change back to the machine.
    /// </summary>
    private bool _suppressToggle;
    /// <summary>
    /// Holds 1 while Reload runs. A nested Reload returns false, and Apply ignores toggles until
    /// the list is rebuilt.
    /// </summary>
    private int _reloadGate;

    public ObservableCollection<PolicyItem> Policies { get; } = new();
    /// <summary>
    /// Index 0 is the current user and index 1 is the whole system; UseSystem checks for 1.
    /// </summary>
    public IReadOnlyList<string> Scopes { get; } = new[] { "Người dùng hiện tại", "Toàn hệ thống (mọi user)" };
    [ObservableProperty] private int scopeIndex;
    [ObservableProperty] private bool isBusy;
    [ObservableProperty] private string status = "";
    /// <summary>Giải thích cơ chế công tắc policy (hiển thị trên tab).</summary>
    [ObservableProperty] private string howItWorks =
        "BẬT = khóa · TẮT = cho phép. Trạng thái đọc trực tiếp từ máy (registry / wmic.exe).";
    [ObservableProperty] private int lockedCount;
    [ObservableProperty] private int allowedCount;
    [ObservableProperty] private string scopeHint = "";
    [ObservableProperty] private string progressText = "";
    [ObservableProperty] private string activityLog = "Nhật ký DISM / Policy sẽ hiện ở đây khi chạy…\n";

    /// <summary>
    /// Blank messages are dropped. Past 12,000 characters the log keeps only its last 9,000, so
    /// 12,050 characters lose the first 3,050. The latest line also becomes Status and
    /// ProgressText.
    /// </summary>
    public void AppendLog(string msg)
    {
        if (string.IsNullOrWhiteSpace(msg)) return;
        var line = msg.TrimEnd();
        ActivityLog += $"[{DateTime.Now:HH:mm:ss}] {line}\n";
        if (ActivityLog.Length > 12_000)
            ActivityLog = ActivityLog[^9_000..];
        Status = line;
        ProgressText = line;
    }

    public PolicyViewModel(IPolicyService policy, IProcessRunner proc, IAdvancedToolsService advanced)
    {
        _policy = policy;
        _proc = proc;
        _advanced = advanced;
        Reload();
    }

    private bool UseSystem => ScopeIndex == 1;

    /// <summary>
    /// Switching scope rebuilds the whole list from the other registry hive.
    /// </summary>
    partial void OnScopeIndexChanged(int value) => Reload();

    /// <summary>Gọi khi mở tab Chính sách.</summary>
    public void EnsurePoliciesVisible()
    {
        // An empty list gets a full load; otherwise only the counts and status are recomputed.
        if (Policies.Count == 0)
        {
            Reload();
            return;
        }

        RefreshStatusSummary(true);
    }

    private bool Reload()
    {
        // Exchange returns the previous value, so a 1 means another load is in progress and
        // nothing is touched. The method returns true only when the first load attempt succeeds.
        if (Interlocked.Exchange(ref _reloadGate, 1) == 1) return false;

        // Adding the items must not count as user toggles, so Apply is muted until the finally
        // block.
        _suppressToggle = true;
        try
        {
            var list = _policy.GetPolicies(UseSystem);
            Policies.Clear();
            foreach (var item in list)
            {
                item.RefreshVisual();
                Policies.Add(item);
            }
            RefreshStatusSummary(true);
            return true;
        }
        catch (Exception ex)
        {
            // The error text is set first; the same load is then tried once more so the tab is not
            // left blank, and a second failure is swallowed.
            Status = "❌ Không tải được danh sách policy: " + ex.Message;
            // Vẫn thử tạo lại danh sách trống-trạng thái để không trắng tab
            try
            {
                var list = _policy.GetPolicies(UseSystem);
                Policies.Clear();
                foreach (var item in list)
                {
                    item.RefreshVisual();
                    Policies.Add(item);
                }
                RefreshStatusSummary(true);
            }
            catch { }
            return false;
        }
        finally
        {
            _suppressToggle = false;
            Interlocked.Exchange(ref _reloadGate, 0);
        }
    }

    /// <summary>Cập nhật một dòng từ registry/WMIC mà không Reload toàn bộ.</summary>
    private void SyncItemFromLive(PolicyItem item)
    {
        // Re-reads the full list and matches by Id; when the Id is no longer listed, the row keeps
        // its current state.
        var fresh = _policy.GetPolicies(UseSystem).FirstOrDefault(x => x.Id == item.Id);
        if (fresh is null) return;
        _suppressToggle = true;
        try
        {
            item.IsOn = fresh.IsOn;
            item.RefreshVisual();
        }
        finally { _suppressToggle = false; }
    }

    private void RefreshStatusSummary(bool updateStatusText = true)
    {
        // For example, 7 rows with 3 switched on give 3 locked and 4 allowed.
        LockedCount = Policies.Count(p => p.IsOn);
        AllowedCount = Policies.Count - LockedCount;
        ScopeHint = UseSystem ? "Toàn hệ thống (HKLM)" : "User hiện tại (HKCU)";

        if (_wmicBusy > 0) return; // banner log đang chiếm Status
        if (!updateStatusText) return;

        if (Policies.Count == 0)
            Status = "Danh sách trống — bấm «Làm mới».";
        else if (LockedCount == 0)
            Status = "Không khóa mục nào · " + ScopeHint;
        else
            Status = $"Đang khóa {LockedCount}/{Policies.Count} · {ScopeHint}";
    }

    /// <summary>
    /// Async void, so the exceptions it catches end here. For the WMIC row, wmicWantDisable
    /// overrides the switch's IsOn when it is given.
    /// </summary>
    public async void Apply(PolicyItem item, bool? wmicWantDisable = null)
    {
        if (item is null || _suppressToggle || _reloadGate != 0) return;

        if (item.Id == "wmic")
        {
            await ApplyWmicAsync(item, wmicWantDisable);
            return;
        }

        try
        {
            // The requested state is captured before SyncItemFromLive replaces IsOn with what the
            // machine reports. A mismatch swaps the confirmation for a warning.
            var want = item.IsOn;
            _policy.Set(item.Id, want, UseSystem);
            SyncItemFromLive(item);
            RefreshStatusSummary();
            Status = item.IsOn
                ? "🔒 Đã khóa «" + item.Name + "» (đã xác nhận trên máy)."
                : "🔓 Đã cho phép «" + item.Name + "» (đã xác nhận trên máy).";
            if (item.IsOn != want)
                Status = $"⚠️ «{item.Name}» không đổi được — đang {(item.IsOn ? "khóa" : "cho phép")} trên máy (cần Admin?).";
        }
        catch (Exception ex)
        {
            SyncItemFromLive(item);
            Status = "❌ " + ex.Message;
        }
    }

    /// <summary>Bật/tắt WMIC qua DISM.</summary>
    private async Task ApplyWmicAsync(PolicyItem item, bool? wantDisableOverride = null)
    {
        if (Interlocked.CompareExchange(ref _wmicBusy, 1, 0) != 0)
        {
            AppendLog("⏳ WMIC đang xử lý DISM — đợi xong rồi thử lại.");
            return;
        }

        // IsOn true means locked, which here means WMIC removed. The switch shows the target state
        // while DISM runs.
        var wantDisable = wantDisableOverride ?? item.IsOn;
        _suppressToggle = true;
        item.IsOn = wantDisable;
        _suppressToggle = false;
        IsBusy = true;

        try
        {
            // Without admin rights the switch is flipped back. The finally block still clears the
            // busy flag.
            if (!AdminHelper.IsRunningAsAdmin())
            {
                AppendLog("❌ WMIC cần quyền Admin. Công tắc đã hoàn nguyên.");
                _suppressToggle = true;
                item.IsOn = !wantDisable;
                _suppressToggle = false;
                return;
            }

            // Captured on the calling thread so progress callbacks from other threads are queued
            // back to it. A null queue, or a callback already on that thread, logs directly.
            var dq = Microsoft.UI.Dispatching.DispatcherQueue.GetForCurrentThread();

            AppendLog(wantDisable
                ? "▶ DISM /Online /Remove-Capability /CapabilityName:WMIC~~~~  (tắt WMIC)"
                : "▶ DISM /Online /Add-Capability /CapabilityName:WMIC~~~~  (bật WMIC)");

            var ok = await _advanced.SetWmicAsync(
                wantDisable,
                msg =>
                {
                    if (dq is null || dq.HasThreadAccess)
                        AppendLog(msg);
                    else
                        dq.TryEnqueue(() => AppendLog(msg));
                },
                default);

            SyncItemFromLive(item);
            // Counts are refreshed without status text because the log lines own Status during
            // this run.
            RefreshStatusSummary(updateStatusText: false);

            if (!ok)
            {
                _suppressToggle = true;
                // After a failed change, the switch follows IsWmicLocked rather than the requested
                // state.
                item.IsOn = _advanced.IsWmicLocked();
                _suppressToggle = false;
                RefreshStatusSummary(updateStatusText: false);
                AppendLog("⚠️ WMIC không đổi được — xem nhật ký DISM bên phải.");
            }
            else
            {
                AppendLog(item.IsOn
                    ? "✅ WMIC~~~~ = Not Present (đã tắt / Remove-Capability)."
                    : "✅ WMIC~~~~ = Installed (đã bật / Add-Capability).");
            }
        }
        catch (Exception ex)
        {
            SyncItemFromLive(item);
            AppendLog("❌ WMIC: " + ex.Message);
        }
        finally
        {
            // Clears the busy flag before the final recount, so later summaries may write Status
            // again.
            Interlocked.Exchange(ref _wmicBusy, 0);
            IsBusy = false;
            if (Policies.Count == 0)
                Reload();
            else
                RefreshStatusSummary(updateStatusText: false);
        }
    }

    [RelayCommand]
    private void Refresh()
    {
        // Set after a Reload that loaded the list, so it replaces the summary text with the refresh
        // confirmation; a failed or skipped Reload keeps its own status.
        if (Reload())
            Status = $"↻ Đã đọc lại trạng thái hiện hữu · khóa {LockedCount}/{Policies.Count}";
    }

    [RelayCommand]
    private async Task EnableAllAsync()
    {
        // Every non-WMIC policy is locked directly. WMIC is set to true first so ApplyWmicAsync
        // reads it as the requested state, and DISM runs only when IsWmicLocked reports WMIC as
        // not yet locked.
        foreach (var item in Policies.Where(x => x.Id != "wmic").ToList())
            _policy.Set(item.Id, true, UseSystem);

        // WMIC goes through DISM only when its state actually needs to change; either way a full
        // Reload then re-reads every row.
        var wmic = Policies.FirstOrDefault(x => x.Id == "wmic");
        if (wmic is not null && !_advanced.IsWmicLocked())
        {
            _suppressToggle = true;
            wmic.IsOn = true;
            _suppressToggle = false;
            await ApplyWmicAsync(wmic);
        }

        Reload();
    }

    [RelayCommand]
    private async Task DisableAllAsync()
    {
        // Mirror of EnableAllAsync: every non-WMIC policy is allowed, and DISM runs only when
        // IsWmicLocked reports WMIC as locked.
        foreach (var item in Policies.Where(x => x.Id != "wmic").ToList())
            _policy.Set(item.Id, false, UseSystem);

        var wmic = Policies.FirstOrDefault(x => x.Id == "wmic");
        if (wmic is not null && _advanced.IsWmicLocked())
        {
            _suppressToggle = true;
            wmic.IsOn = false;
            _suppressToggle = false;
            await ApplyWmicAsync(wmic);
        }

        Reload();
    }

    /// <summary>
    /// This command and the two after it start Windows management tools through IProcessRunner with
    /// empty arguments and no cancellation.
    /// </summary>
    [RelayCommand]
    private Task OpenLocalUsersAsync() => _proc.RunAsync("lusrmgr.msc", "", default, null);

    [RelayCommand]
    private Task OpenUserAccountsAsync() => _proc.RunAsync("netplwiz.exe", "", default, null);

    [RelayCommand]
    private Task OpenComputerManagementAsync() => _proc.RunAsync("compmgmt.msc", "", default, null);
}

public sealed partial class PreviewFileItem : ObservableObject
{
    public string FullPath { get; }
    public string Name { get; }
    public string Directory { get; }
    public string SizeText { get; }
    /// <summary>Loại file rút gọn để hiển thị (.EXE, .JS…).</summary>
    public string Ext { get; }

    /// <summary>
    /// New rows start selected.
    /// </summary>
    [ObservableProperty] private bool isSelected = true;

    public PreviewFileItem(BlockedFileInfo info)
    {
        FullPath = info.FullPath;
        Name = info.Name;
        Directory = info.Directory;
        // The extension loses its dot and is uppercased, so "setup.exe" gives "EXE". A name with
        // no extension shows "FILE".
        Ext = System.IO.Path.GetExtension(info.Name).Trim('.').ToUpperInvariant();
        if (string.IsNullOrEmpty(Ext)) Ext = "FILE";
        SizeText = FormatSize(info.SizeBytes);
    }

    /// <summary>
    /// Uses 1024-based units: 1023 gives "1023 B", 1536 gives "1.5 KB", and sizes of 1024 MB and
    /// above show up to two decimals in GB.
    /// </summary>
    private static string FormatSize(long bytes)
    {
        if (bytes < 1024) return $"{bytes} B";
        var kb = bytes / 1024.0;
        if (kb < 1024) return $"{kb:0.#} KB";
        var mb = kb / 1024.0;
        if (mb < 1024) return $"{mb:0.#} MB";
        return $"{mb / 1024.0:0.##} GB";
    }
}
