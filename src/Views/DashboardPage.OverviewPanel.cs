/*
 * Builds a status-and-actions panel entirely in code, binding each control by property path to the
 * page's Vm object instead of through markup. BuildOverviewPanel stacks controls made by small
 * factory helpers, and all of them go through Bind, which attaches a Binding whose Source is Vm.
 * Check boxes bind two-way, text and progress bars one-way, and buttons bind their commands once.
 * Because Vm is read when each binding is created, it must already be set before this panel is
 * built.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Data;

namespace GalvoTor.App.Views;

public sealed partial class DashboardPage : Page
{
    // Khối tối ưu RAM, CPU, thao tác nhanh, thông tin hệ thống và mạng — gắn dữ liệu tới Vm.
    private StackPanel BuildOverviewPanel()
    {
        var panel = new StackPanel { Spacing = 8 };

        // Tùy chọn tối ưu RAM (hai chiều)
        panel.Children.Add(CreateOptionCheckBox("RamOptProcessWs", "Dọn working set tiến trình"));
        panel.Children.Add(CreateOptionCheckBox("RamOptSystemWs", "Dọn working set hệ thống"));
        panel.Children.Add(CreateOptionCheckBox("RamOptFlushModified", "Ghi modified list"));
        panel.Children.Add(CreateOptionCheckBox("RamOptPurgeStandby", "Xóa standby list"));
        panel.Children.Add(CreateOptionCheckBox("RamOptPurgeLowStandby", "Xóa standby ưu tiên thấp"));

        // RAM
        panel.Children.Add(CreateText("RamText"));
        var ramBar = new ProgressBar();
        Bind(ramBar, ProgressBar.ValueProperty, "RamPercent", BindingMode.OneWay);
        panel.Children.Add(ramBar);

        // CPU
        panel.Children.Add(CreateText("CpuText"));
        var cpuBar = new ProgressBar();
        Bind(cpuBar, ProgressBar.ValueProperty, "CpuPercent", BindingMode.OneWay);
        panel.Children.Add(cpuBar);

        var cpuClockBorder = new Border { Child = CreateText("CpuClockText") };
        // The text is wrapped in a Border so its visibility can be bound separately, from the same
        // CpuClockText value, through the converter found under the StringVis key.
        Bind(cpuClockBorder, UIElement.VisibilityProperty, "CpuClockText", BindingMode.OneWay, LookupConverter("StringVis"));
        panel.Children.Add(cpuClockBorder);
        panel.Children.Add(CreateText("CpuNameText"));

        // Thao tác nhanh
        panel.Children.Add(CreateCommandButton("OpenTaskManagerCommand", "📊 Task Manager"));
        panel.Children.Add(CreateCommandButton("OpenDiskCleanupCommand", "🧹 Dọn dẹp ổ đĩa"));
        panel.Children.Add(CreateCommandButton("RestartExplorerCommand", "🔄 Khởi động lại Explorer"));
        panel.Children.Add(CreateCommandButton("OpenWindowsUpdateCommand", "⬆️ Windows Update"));
        // No caption is passed, so the button starts with null content until the bound text block
        // replaces it, which lets Vm change the label at run time.
        var exportButton = CreateCommandButton("ExportReportCommand");
        exportButton.Content = CreateText("ExportReportText");
        panel.Children.Add(exportButton);

        // Hệ thống
        panel.Children.Add(CreateText("UptimeText"));
        panel.Children.Add(CreateText("InstalledAppLine"));
        panel.Children.Add(CreateText("PowerPlanText"));
        panel.Children.Add(CreateText("AcText"));

        // Mạng
        panel.Children.Add(CreateText("NetworkText"));
        panel.Children.Add(CreateText("WifiLine"));
        panel.Children.Add(CreateText("WifiDetail"));
        panel.Children.Add(CreateText("NetworkAdapter"));

        // Cảnh báo và làm mới
        panel.Children.Add(CreateText("AlertText"));
        panel.Children.Add(CreateCommandButton("RefreshAllCommand", "🔄 Làm mới tất cả"));
        panel.Children.Add(CreateText("LastRefreshText"));

        return panel;
    }

    private CheckBox CreateOptionCheckBox(string path, string caption)
    {
        var checkBox = new CheckBox { Content = caption };
        // Two-way binding writes each toggle back to the matching Vm option property, so the check
        // boxes also set those options, not just show them.
        Bind(checkBox, CheckBox.IsCheckedProperty, path, BindingMode.TwoWay);
        return checkBox;
    }

    private TextBlock CreateText(string path)
    {
        var textBlock = new TextBlock();
        Bind(textBlock, TextBlock.TextProperty, path, BindingMode.OneWay);
        return textBlock;
    }

    private Button CreateCommandButton(string path, string caption = null)
    {
        var button = new Button { Content = caption };
        // A one-time binding reads the command only once, so if Vm later swaps the command object,
        // the button keeps the old one.
        Bind(button, Button.CommandProperty, path, BindingMode.OneTime);
        return button;
    }

    private void Bind(FrameworkElement target, DependencyProperty property, string path, BindingMode mode, IValueConverter converter = null)
    {
        // Source holds whatever object Vm refers to at this moment, so replacing Vm later leaves
        // existing bindings on the old instance.
        target.SetBinding(property, new Binding
        {
            Source = Vm,
            Path = new PropertyPath(path),
            Mode = mode,
            Converter = converter
        });
    }

    private IValueConverter LookupConverter(string key)
    {
        // Page resources shadow application resources: a local entry under the key wins even if it
        // isn't a converter, and then null is returned and the binding runs without conversion.
        if (Resources.TryGetValue(key, out var local))
            return local as IValueConverter;
        return Application.Current.Resources[key] as IValueConverter;
    }
}
