/*
 * Loads the BitLocker page's XAML, binds it to a view model from the service provider and starts
 * that view model's load when the page is loaded. Enable and disable clicks become view-model
 * calls for the selected volume's mount point.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using GalvoTor.App.Helpers;
using GalvoTor.App.ViewModels;
using GalvoTor.Core.Models;

namespace GalvoTor.App.Views;

public sealed partial class BitLockerPage : Page
{
    private ListView VolumeList;
    public BitLockerViewModel Vm { get; } = App.Services.GetRequiredService<BitLockerViewModel>();

    public BitLockerPage()
    {
        XamlLoader.Load(this, "Views/BitLockerPage.xaml");
        DataContext = Vm;
        PageLifecycle.RunOnLoaded(this, _ => Vm.OnPageLoadedAsync());
    }

    /// <summary>
    /// Event handlers must be async void, so exceptions are caught and logged here instead of
    /// escaping to the UI thread.
    /// </summary>
    private async void Enable_Click(object sender, RoutedEventArgs e)
    {
        if (SelectedVolume() is not { } volume)
            return;
        try
        {
            await Vm.EnableBitLockerAsync(volume.MountPoint);
        }
        catch (Exception ex)
        {
            Vm.AppendLogFromUi("❌ Bật BitLocker: " + ex.Message);
        }
    }

    private async void Disable_Click(object sender, RoutedEventArgs e)
    {
        if (SelectedVolume() is not { } volume)
            return;
        try
        {
            await Vm.DisableBitLockerAsync(volume.MountPoint);
        }
        catch (Exception ex)
        {
            Vm.AppendLogFromUi("❌ Tắt BitLocker: " + ex.Message);
        }
    }

    /// <summary>
    /// Logs a warning and returns null when nothing, or something other than a volume, is selected,
    /// so both handlers then do nothing.
    /// </summary>
    private BitLockerVolume SelectedVolume()
    {
        if (VolumeList.SelectedItem is BitLockerVolume volume)
            return volume;
        Vm.AppendLogFromUi("⚠️ Chưa chọn ổ đĩa.");
        return null;
    }
}
