/*
 * Builds the shell window in code: a NavigationView whose content is a Frame, one menu item per
 * page with the page's Type as its Tag, and a quick-setup item tagged with a string that opens a
 * separate window instead of navigating. The dashboard is selected and shown during construction.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using GalvoTor.App.Controls;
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
        _nav.PaneFooter = new NavMonitorFooter();
        AddPage("Tổng quan", "\uE80F", typeof(DashboardPage));
        AddPage("Cấu hình hệ thống", "\uE713", typeof(SystemConfigPage));
        AddPage("Chính sách", "\uE8D7", typeof(PolicyPage));
        AddPage("BitLocker", "\uE72E", typeof(BitLockerPage));
        AddPage("Dữ liệu Outlook", "\uE715", typeof(OutlookToolPage));
        AddPage("Bỏ chặn file tải về", "\uE785", typeof(PreviewFilePage));
        AddPage("Sửa lỗi Windows", "\uE90F", typeof(WindowsRepairPage));
        // SelectsOnInvoked is false, so opening quick setup leaves the current page's item
        // highlighted.
        _nav.MenuItems.Add(new NavigationViewItem { Content = "Thiết lập nhanh", Icon = new FontIcon { Glyph = "\uE945" }, Tag = "quicksetup", SelectsOnInvoked = false });
        Content = _nav;
        // ItemInvoked is the only navigation hook, so the start page has to be both selected and
        // navigated by hand here.
        _nav.SelectedItem = _nav.MenuItems[0];
        _frame.Navigate(typeof(DashboardPage));
        WindowIconHelper.Apply(this);
    }

    private void AddPage(string caption, string glyph, Type page) =>
        _nav.MenuItems.Add(new NavigationViewItem { Content = caption, Icon = new FontIcon { Glyph = glyph }, Tag = page });

    private void OnItemInvoked(NavigationView sender, NavigationViewItemInvokedEventArgs args)
    {
        // Each quick-setup click opens a new window. A page item navigates only when the frame is
        // not already on that page, so clicking it again does nothing.
        if (args.InvokedItemContainer?.Tag is "quicksetup")
            new QuickSetupWindow().Activate();
        else if (args.InvokedItemContainer?.Tag is Type page && _frame.CurrentSourcePageType != page)
            _frame.Navigate(page);
    }
}
