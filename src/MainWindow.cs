using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using GalvoTor.App.Helpers;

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
        WindowIconHelper.Apply(this);
        AddPage("Bỏ chặn file tải về", "\uE785", typeof(Views.PreviewFilePage));
        AddPage("Dữ liệu Outlook", "\uE715", typeof(Views.OutlookToolPage));
    }

    private void AddPage(string caption, string glyph, Type page) =>
        _nav.MenuItems.Add(new NavigationViewItem { Content = caption, Icon = new FontIcon { Glyph = glyph }, Tag = page });

    private void OnItemInvoked(NavigationView sender, NavigationViewItemInvokedEventArgs args)
    {
        if (args.InvokedItemContainer?.Tag is Type page && _frame.CurrentSourcePageType != page)
            _frame.Navigate(page);
    }
}
