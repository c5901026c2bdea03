/*
 * Lets the user apply a chosen set of Windows setup steps through the injected advanced tools
 * service. The constructor resolves the service, then sizes and centers the window. It also
 * prefills the PC name with the current machine name and hides the Windows 11 only options on
 * other versions. Apply_Click runs each checked step in a fixed order, writes every progress line
 * into the status text, and uses a running flag to ignore repeat clicks. An Explorer restart, if
 * requested, runs last in the finally block and is dropped when a shortcut arrow step ran.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using GalvoTor.App.Helpers;
using GalvoTor.Core.Helpers;
using GalvoTor.Core.Services;
using WinRT.Interop;

namespace GalvoTor.App.Views;

public sealed partial class QuickSetupWindow : Window
{
    private readonly IAdvancedToolsService _tools;
    /// <summary>
    /// Set while Apply_Click is working so a second click returns at once; cleared only at the end
    /// of its finally block.
    /// </summary>
    private bool _running;

    public QuickSetupWindow()
    {
        // Resolved from the app-wide provider before the UI is built; GetRequiredService throws if
        // no implementation is registered.
        _tools = App.Services.GetRequiredService<IAdvancedToolsService>();
        InitializeComponent();
        ConfigureWindow();
        WindowIconHelper.Apply(this);
        PcNameBox.Text = Environment.MachineName;
        ApplyOsVisibility();
    }

    private void ApplyOsVisibility()
    {
        // The context menu and taskbar options are shown only on Windows 11, and elsewhere they
        // are also unchecked so Apply_Click cannot run them while hidden.
        var win11 = OsVersionHelper.IsWindows11;
        ChkContext.Visibility = win11 ? Visibility.Visible : Visibility.Collapsed;
        ChkTaskbar.Visibility = win11 ? Visibility.Visible : Visibility.Collapsed;
        if (!win11)
        {
            ChkContext.IsChecked = false;
            ChkTaskbar.IsChecked = false;
        }
    }

    private void ConfigureWindow()
    {
        var hwnd = WindowNative.GetWindowHandle(this);
        var id = Microsoft.UI.Win32Interop.GetWindowIdFromWindow(hwnd);
        var appWindow = Microsoft.UI.Windowing.AppWindow.GetFromWindowId(id);
        var display = Microsoft.UI.Windowing.DisplayArea.GetFromWindowId(id, Microsoft.UI.Windowing.DisplayAreaFallback.Primary);

        if (appWindow.Presenter is Microsoft.UI.Windowing.OverlappedPresenter presenter)
        {
            presenter.IsResizable = true;
            presenter.IsMaximizable = false;
        }

        // Width is fixed at 520 and height is 520 capped at the work area height minus 48, so a
        // 500-pixel work area gives 452.
        appWindow.Resize(new Windows.Graphics.SizeInt32(
            520,
            Math.Min(520, display.WorkArea.Height - 48)));

        // Read back after Resize so centering uses the size the window actually got.
        var size = appWindow.Size;
        // Centers on the work area, offset by its origin; Math.Max keeps the corner inside the work
        // area when the window is larger.
        var left = display.WorkArea.X + Math.Max(0, (display.WorkArea.Width - size.Width) / 2);
        var top = display.WorkArea.Y + Math.Max(0, (display.WorkArea.Height - size.Height) / 2);
        appWindow.Move(new Windows.Graphics.PointInt32(left, top));
        appWindow.Title = "Thiết lập nhanh Windows — TỰ LÀM IT";
    }

    private void Close_Click(object sender, RoutedEventArgs e) => Close();

    private void ShortcutArrowOption_Changed(object sender, RoutedEventArgs e)
    {
        // Keeps the remove and restore arrow boxes mutually exclusive: checking one unchecks the
        // other, while unchecking changes nothing.
        if (sender is not CheckBox changed || changed.IsChecked != true) return;

        if (changed == ChkArrow)
            ChkRestoreArrow.IsChecked = false;
        else if (changed == ChkRestoreArrow)
            ChkArrow.IsChecked = false;
    }

    private async void Apply_Click(object sender, RoutedEventArgs e)
    {
        if (_running) return;
        // The Explorer restart box alone does not count as a selected step.
        if (ChkVn.IsChecked != true && ChkPhoto.IsChecked != true && ChkContext.IsChecked != true &&
            ChkArrow.IsChecked != true && ChkRestoreArrow.IsChecked != true && ChkKb.IsChecked != true &&
            ChkTaskbar.IsChecked != true && ChkRename.IsChecked != true)
        {
            StatusText.Text = "⚠️ Chọn ít nhất một mục.";
            return;
        }

        _running = true;
        StatusText.Text = "⏳ Đang thực hiện…";
        var restartExplorer = ChkRestartExplorer.IsChecked == true;
        try
        {
            // Every step reports through this, so the status shows only the latest line.
            void Log(string line) => StatusText.Text = line;

            if (ChkVn.IsChecked == true) await _tools.SetVietnamLocaleAsync(Log);
            if (ChkPhoto.IsChecked == true) await _tools.RunQuickToolAsync("photoviewer", Log);
            if (ChkContext.IsChecked == true) await _tools.EnableClassicContextMenuAsync(Log);
            // At most one arrow step runs, with remove taking precedence, and either one cancels
            // the Explorer restart.
            if (ChkArrow.IsChecked == true)
            {
                await _tools.RemoveShortcutArrowAsync(Log);
                restartExplorer = false;
            }
            else if (ChkRestoreArrow.IsChecked == true)
            {
                await _tools.RestoreShortcutArrowAsync(Log);
                restartExplorer = false;
            }
            if (ChkKb.IsChecked == true) await _tools.CleanKeyboardLayoutsAsync(Log);
            if (ChkTaskbar.IsChecked == true) await _tools.SetTaskbarAlignmentAsync(false, Log);
            if (ChkRename.IsChecked == true)
            {
                var name = PcNameBox.Text.Trim();
                if (!string.IsNullOrEmpty(name))
                {
                    var renamed = await _tools.RenameComputerAsync(name, Log);
                    // The reboot hint appears only when the rename succeeds and the new name
                    // differs, ignoring case, from the current name.
                    if (renamed && !name.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                        Log($"💡 Khởi động lại máy để tên «{name}» có hiệu lực hoàn toàn.");
                }
                else
                    Log("⚠️ Bỏ qua đổi tên — chưa nhập tên PC.");
            }

            // When Explorer will restart, the final message comes from the restart's own log
            // instead.
            if (!restartExplorer)
                Log("✅ Hoàn tất các bước đã chọn.");
        }
        catch (Exception ex)
        {
            StatusText.Text = "❌ " + ex.Message;
        }
        finally
        {
            // Runs even after a failed step, since it sits in finally; a restart error only
            // replaces the status text.
            if (restartExplorer)
            {
                try
                {
                    await Task.Delay(300);
                    await _tools.RestartExplorerAsync(line => StatusText.Text = line);
                }
                catch (Exception ex)
                {
                    StatusText.Text = "❌ Explorer: " + ex.Message;
                }
            }

            _running = false;
        }
    }
}
