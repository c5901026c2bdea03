/*
 * Shows the Windows repair view: it loads its XAML, then makes the view model from the app's
 * service container its data context.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml.Controls;
using GalvoTor.App.Helpers;
using GalvoTor.App.ViewModels;

namespace GalvoTor.App.Views;

public sealed partial class WindowsRepairPage : Page
{
    public WindowsRepairViewModel Vm { get; } = App.Services.GetRequiredService<WindowsRepairViewModel>();

    public WindowsRepairPage()
    {
        XamlLoader.Load(this, "Views/WindowsRepairPage.xaml");
        DataContext = Vm;
    }
}
