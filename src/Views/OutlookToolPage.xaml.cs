/*
 * Hosts the Outlook tool view: it loads the XAML, binds it to a view model taken from the app's
 * service container, and passes folder and data-file picks on to that view model. Each navigation
 * to the page asks the view model to refresh its system status. A cancelled picker returns null,
 * which leaves the view model untouched.
 */
using GalvoTor.App.Helpers;
using GalvoTor.App.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.Windows.Storage.Pickers;

namespace GalvoTor.App.Views;

public sealed partial class OutlookToolPage : Page
{
    public OutlookToolViewModel Vm { get; } = App.Services.GetRequiredService<OutlookToolViewModel>();

    public OutlookToolPage()
    {
        // The XAML is loaded before DataContext is set, so the view model is assigned to a page
        // whose elements already exist.
        XamlLoader.Load(this, "Views/OutlookToolPage.xaml");
        DataContext = Vm;
    }

    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);
        Vm.RefreshSystemStatus();
    }

    private async void BrowseDestination_Click(object sender, RoutedEventArgs e)
    {
        // The App SDK picker is given the current window's id to own its dialog.
        var picker = new FolderPicker(App.CurrentWindow.AppWindow.Id);
        var folder = await picker.PickSingleFolderAsync();
        if (folder != null)
            Vm.DestinationPath = folder.Path;
    }

    private async void PickDataFile_Click(object sender, RoutedEventArgs e)
    {
        var picker = new FileOpenPicker(App.CurrentWindow.AppWindow.Id);
        // Only .ost, .pst and .nst files are offered, and the chosen path goes to
        // AddOrSelectDataFile.
        foreach (var ext in new[] { ".ost", ".pst", ".nst" })
            picker.FileTypeFilter.Add(ext);
        var file = await picker.PickSingleFileAsync();
        if (file != null)
            Vm.AddOrSelectDataFile(file.Path);
    }
}
