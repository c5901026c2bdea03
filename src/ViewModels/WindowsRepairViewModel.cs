/*
 * Sorts the repair options from the repair service into an Internet list and a Hardware list, then
 * runs either the ticked options or the fixed quick-fix packs, showing progress in StatusText and
 * Log. IsBusy is the shared guard: every run command returns at once while it is set, so runs
 * never overlap. Services are awaited with ConfigureAwait(false), so every change to a bound
 * property after an await is routed back through the dispatcher captured in the constructor.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI.Dispatching;
using GalvoTor.App.Helpers;
using GalvoTor.Core.Models;
using GalvoTor.Core.Services;

namespace GalvoTor.App.ViewModels;

public sealed partial class WindowsRepairViewModel : ObservableObject
{
    private readonly IWindowsRepairService _repair;
    private readonly IQuickFixService _quickFix;
    /// <summary>
    /// Captured from the constructing thread, so the view model must be built on a UI thread;
    /// elsewhere GetForCurrentThread returns null and later use would throw.
    /// </summary>
    private readonly DispatcherQueue _ui;

    public ObservableCollection<RepairOption> InternetOptions { get; } = [];

    public ObservableCollection<RepairOption> HardwareOptions { get; } = [];

    [ObservableProperty]
    public partial string Log { get; set; } = "";

    [ObservableProperty]
    public partial bool IsBusy { get; set; }

    [ObservableProperty]
    public partial string StatusText { get; set; } = "Sẵn sàng";

    public WindowsRepairViewModel(IWindowsRepairService repair, IQuickFixService quickFix)
    {
        _repair = repair;
        _quickFix = quickFix;
        _ui = DispatcherQueue.GetForCurrentThread()!;
        foreach (var o in repair.GetRepairOptions())
        {
            // Options in any other category are dropped and never shown or run.
            switch (o.Category)
            {
                case RepairCategory.Internet:
                    InternetOptions.Add(o);
                    break;
                case RepairCategory.Hardware:
                    HardwareOptions.Add(o);
                    break;
            }
        }
    }

    [RelayCommand]
    private void SelectAllInternetOn()
    {
        foreach (var o in InternetOptions)
            o.IsSelected = true;
    }

    [RelayCommand]
    private void SelectAllInternetOff()
    {
        foreach (var o in InternetOptions)
            o.IsSelected = false;
    }

    [RelayCommand]
    private async Task RunPrinterPackAsync() =>
        await RunPresetAsync("Printer Rescue Pack", ct => _quickFix.RunPrinterRescuePackAsync(AppendLog, ct))
            .ConfigureAwait(true);

    [RelayCommand]
    private async Task RunNetworkPackAsync() =>
        await RunPresetAsync("Network Recovery", ct => _quickFix.RunNetworkRecoveryAsync(AppendLog, ct))
            .ConfigureAwait(true);

    [RelayCommand]
    private async Task RunWindowsPackAsync() =>
        await RunPresetAsync("Windows Safe Repair", ct => _quickFix.RunWindowsSafeRepairAsync(AppendLog, ct))
            .ConfigureAwait(true);

    [RelayCommand]
    private async Task RunAllPresetsAsync()
    {
        // Each pack is awaited in turn, and the checks between them stop the chain if IsBusy is
        // still set when a pack returns, for example because another command started meanwhile.
        if (IsBusy)
            return;
        await RunPrinterPackAsync();
        if (IsBusy)
            return;
        await RunNetworkPackAsync();
        if (IsBusy)
            return;
        await RunWindowsPackAsync();
    }

    [RelayCommand]
    private async Task RunRepairsAsync()
    {
        // Like the packs, a call made while another run holds IsBusy is ignored.
        if (IsBusy)
            return;

        // Internet options come before Hardware options, in service order, so that is the order
        // passed to RunRepairsAsync.
        var all = InternetOptions.Concat(HardwareOptions).Where(o => o.IsSelected).ToList();
        if (all.Count == 0)
        {
            AppendLog("⚠️ Chưa chọn mục nào.");
            return;
        }

        // IsBusy is set through the dispatcher before the first await, so the UI can disable
        // controls while the repairs run.
        UiDispatch.Run(_ui, () =>
        {
            IsBusy = true;
            StatusText = $"⏳ Đang sửa {all.Count} mục…";
        });

        try
        {
            AppendLog($"🛠️ Bắt đầu sửa {all.Count} mục…");
            // AppendLog is handed to the service as its progress callback and may be called from a
            // worker thread.
            var ok = await _repair.RunRepairsAsync(all, AppendLog).ConfigureAwait(false);
            UiDispatch.Run(_ui, () => StatusText = ok ? "✅ Hoàn tất." : "⚠️ Một số mục thất bại — xem nhật ký.");
        }
        catch (Exception ex)
        {
            UiDispatch.Run(_ui, () => StatusText = "❌ Lỗi khi sửa");
            AppendLog(ex.Message);
        }
        finally
        {
            // Runs on success and on failure, so a thrown repair never leaves the view stuck in
            // the busy state.
            UiDispatch.Run(_ui, () => IsBusy = false);
        }
    }

    [RelayCommand]
    private void ClearLog() => Log = "";

    private async Task RunPresetAsync(string name, Func<CancellationToken, Task<bool>> action)
    {
        if (IsBusy)
            return;

        UiDispatch.Run(_ui, () =>
        {
            IsBusy = true;
            StatusText = $"⏳ Đang chạy: {name}";
        });
        try
        {
            // No cancellation is offered, so a started pack always runs to its end.
            var ok = await action(CancellationToken.None).ConfigureAwait(false);
            UiDispatch.Run(_ui, () => StatusText = ok ? $"✅ Hoàn tất: {name}" : $"⚠️ {name} có cảnh báo");
        }
        catch (Exception ex)
        {
            UiDispatch.Run(_ui, () => StatusText = $"❌ {name} lỗi");
            AppendLog(ex.Message);
        }
        finally
        {
            UiDispatch.Run(_ui, () => IsBusy = false);
        }
    }

    /// <summary>
    /// Writes directly when already on the UI thread; otherwise queues the append so that Log
    /// changes only on the UI thread.
    /// </summary>
    private void AppendLog(string line)
    {
        if (_ui.HasThreadAccess)
        {
            Log += line + "\n";
            return;
        }
        _ui.TryEnqueue(() => Log += line + "\n");
    }
}
