/*
 * Lets the user set the preview target in three ways: pasting clipboard text, applying the path
 * box's text, or picking a folder. Each way hands its result to the view model's SetTargetFromUi.
 * The view model comes from the app's service container and becomes the data context right after
 * the XAML is loaded.
 */
using GalvoTor.App.Helpers;
using GalvoTor.App.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Windows.ApplicationModel.DataTransfer;
using Microsoft.Windows.Storage.Pickers;

namespace GalvoTor.App.Views;

public sealed partial class PreviewFilePage : Page
{
    /// <summary>
    /// This class never assigns it; it is filled from the XAML element of the same name during
    /// XamlLoader.Load, and Apply_Click reads it.
    /// </summary>
    private TextBox PathBox;
    public PreviewFileViewModel Vm { get; } = App.Services.GetRequiredService<PreviewFileViewModel>();

    public PreviewFilePage()
    {
        XamlLoader.Load(this, "Views/PreviewFilePage.xaml");
        DataContext = Vm;
    }

    private async void Paste_Click(object sender, RoutedEventArgs e)
    {
        var content = Clipboard.GetContent();
        // Clipboard content without text is ignored, so pasting an image changes nothing.
        if (content.Contains(StandardDataFormats.Text))
            Vm.SetTargetFromUi(await content.GetTextAsync());
    }

    private void Apply_Click(object sender, RoutedEventArgs e) => Vm.SetTargetFromUi(PathBox.Text);

    private async void Browse_Click(object sender, RoutedEventArgs e)
    {
        // Windows.Storage.Pickers throw when the app runs elevated; the App SDK pickers do not.
        var picker = new FolderPicker(App.CurrentWindow.AppWindow.Id);
        var folder = await picker.PickSingleFolderAsync();
        if (folder != null)
            Vm.SetTargetFromUi(folder.Path);
    }
}
