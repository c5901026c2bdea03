using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using GalvoTor.App.Helpers;
using GalvoTor.App.Views;

namespace GalvoTor.App;

/// <summary>
/// Shell: a NavigationView whose items navigate the frame, or open the quick-setup window.
/// </summary>
public sealed class MainWindow : Window
{
    private readonly Frame _frame = new();
    private readonly NavigationView _nav = new() { IsSettingsVisible = false, IsBackButtonVisible = NavigationViewBackButtonVisible.Collapsed };

    public MainWindow()
    {
        Title = "GalvoTor — Bảo trì Windows";
        _nav.Content = _frame;
        _nav.ItemInvoked += OnItemInvoked;
        Content = _nav;
        AddPage("Tổng quan", "\uE80F", typeof(DashboardPage));
        _nav.SelectedItem = _nav.MenuItems[0];
        _frame.Navigate(typeof(DashboardPage));
        WindowIconHelper.Apply(this);
    }

    private void AddPage(string caption, string glyph, Type page) =>
        _nav.MenuItems.Add(new NavigationViewItem { Content = caption, Icon = new FontIcon { Glyph = glyph }, Tag = page });

    private void OnItemInvoked(NavigationView sender, NavigationViewItemInvokedEventArgs args)
    {
        if (args.InvokedItemContainer?.Tag is Type page && _frame.CurrentSourcePageType != page)
            _frame.Navigate(page);
    }
}
