/*
 * Reads BitLocker volumes through the system config service and mirrors them into bound
 * collections, refreshing on page load, from the check command and after enabling or disabling a
 * drive. Awaits use ConfigureAwait(false), so continuations may run off the UI thread; collection
 * and property changes are therefore posted through the dispatcher queue. Service progress lines
 * flow through AppendLog into Log.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GalvoTor.App.Helpers;
using Microsoft.UI.Dispatching;
using GalvoTor.Core.Models;
using GalvoTor.Core.Services;

namespace GalvoTor.App.ViewModels;

public sealed partial class BitLockerViewModel : ObservableObject
{
    private readonly ISystemConfigService _sys;
    /// <summary>
    /// Dispatcher of the thread that constructs this view model; UI-bound updates below are posted
    /// to it.
    /// </summary>
    private readonly DispatcherQueue _ui = DispatcherQueue.GetForCurrentThread();
    private bool _efsScanned;

    [ObservableProperty]
    private string bitLockerStatus = "Bấm «Làm mới» để đọc trạng thái ổ.";

    [ObservableProperty]
    private bool showEfsPanel;

    public ObservableCollection<BitLockerVolume> BitLockerVolumes { get; } = [];

    public ObservableCollection<string> EfsFiles { get; } = [];

    [ObservableProperty]
    private bool isBusy;

    [ObservableProperty]
    private string log = "";

    public BitLockerViewModel(ISystemConfigService sys) => _sys = sys;

    public async Task OnPageLoadedAsync() => await CheckBitLockerAsync();

    [RelayCommand]
    private async Task CheckBitLockerAsync()
    {
        UiDispatch.Run(_ui, () => IsBusy = true);
        try
        {
            List<BitLockerVolume> volumes;
            try
            {
                volumes = await _sys.GetBitLockerVolumesAsync().ConfigureAwait(false);
                UiDispatch.Run(_ui, () =>
                {
                    BitLockerVolumes.Clear();
                    foreach (var v in volumes)
                        BitLockerVolumes.Add(v);
                    // A volume counts as encrypted only at 100 percent or more, so volumes at 100,
                    // 100 and 40 percent report 3 drives with 2 encrypted.
                    BitLockerStatus =
                        $"{BitLockerVolumes.Count} ổ — {BitLockerVolumes.Count(v => v.EncryptionPercent >= 100)} đã mã hóa";
                });

                // The flag is set only after scan results are posted, so a scan that throws leaves
                // it false and the next refresh scans again.
                if (!_efsScanned)
                {
                    var files = await _sys.ScanEfsFilesAsync(AppendLog).ConfigureAwait(false);
                    UiDispatch.Run(_ui, () =>
                    {
                        EfsFiles.Clear();
                        foreach (var f in files)
                            EfsFiles.Add(f);
                        ShowEfsPanel = EfsFiles.Count > 0;
                        _efsScanned = true;
                    });
                }
            }
            catch (Exception ex)
            {
                // Failures of either the volume read or the EFS scan are written to Log rather
                // than rethrown.
                AppendLog("❌ BitLocker: " + ex.Message);
            }
        }
        finally
        {
            UiDispatch.Run(_ui, () => IsBusy = false);
        }
    }

    /// <summary>
    /// Service errors here are not caught and reach the caller; on success the volume list is
    /// re-read so the status reflects the change.
    /// </summary>
    public async Task EnableBitLockerAsync(string mount)
    {
        UiDispatch.Run(_ui, () => IsBusy = true);
        try
        {
            await _sys.EnableBitLockerAsync(mount, AppendLog).ConfigureAwait(false);
            await CheckBitLockerAsync().ConfigureAwait(false);
        }
        finally
        {
            UiDispatch.Run(_ui, () => IsBusy = false);
        }
    }

    public async Task DisableBitLockerAsync(string mount)
    {
        UiDispatch.Run(_ui, () => IsBusy = true);
        try
        {
            await _sys.DisableBitLockerAsync(mount, AppendLog).ConfigureAwait(false);
            await CheckBitLockerAsync().ConfigureAwait(false);
        }
        finally
        {
            UiDispatch.Run(_ui, () => IsBusy = false);
        }
    }

    [RelayCommand]
    private void ClearLog() => Log = "";

    /// <summary>
    /// Called from service progress callbacks on any thread; off the UI thread the append is queued
    /// to the dispatcher rather than run directly.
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

    public void AppendLogFromUi(string line) => AppendLog(line);
}
