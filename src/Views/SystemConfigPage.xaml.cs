/*
 * Wires the page's named controls to properties and commands of the page's Vm object in code
 * rather than in markup. InitializeVmBindings calls BindVm once per control property. BindVm
 * builds a Binding whose source is the page itself and whose path is prefixed with "Vm.". Any
 * converter key passes through LookupConverter, which checks the page's own resources before the
 * application's.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;

namespace GalvoTor.App.Views;

public sealed partial class SystemConfigPage : Page
{
    /// <summary>
    /// Each call below binds one control property. If a control is bound more than once, each call
    /// targets a different dependency property.
    /// </summary>
    private void InitializeVmBindings()
    {
        BindVm(LogText, TextBlock.TextProperty, "Log");
        BindVm(SideQueueTitleText, TextBlock.TextProperty, "SideQueueTitle");
        // OneTime reads the collection when the binding is applied, so replacing the
        // CleanActivitySteps property later does not reach the list.
        BindVm(CleanActivityList, ItemsControl.ItemsSourceProperty, "CleanActivitySteps", BindingMode.OneTime);

        // Both progress bars read the same source value, so they always show the same progress.
        BindVm(CleanProgressBar, RangeBase.ValueProperty, "CleanProgressValue");
        BindVm(CleanTabProgressBar, RangeBase.ValueProperty, "CleanProgressValue");
        BindVm(CleanProgressTextBlock, TextBlock.TextProperty, "CleanProgressText");
        BindVm(CleanCurrentPathText, TextBlock.TextProperty, "CleanCurrentPath");
        // Text and Visibility of this one element both come from CleanCurrentPath; the visibility
        // goes through the "StringVis" converter.
        BindVm(CleanCurrentPathText, UIElement.VisibilityProperty, "CleanCurrentPath", converter: "StringVis");
        BindVm(CleanItemFreedTextBlock, TextBlock.TextProperty, "CleanItemFreedText");
        BindVm(CleanEtaHintText, TextBlock.TextProperty, "CleanEtaHint");
        BindVm(SideFreedLabelText, TextBlock.TextProperty, "SideFreedLabel");
        BindVm(CleanFreedTextBlock, TextBlock.TextProperty, "CleanFreedText");
        BindVm(CleanPhaseTitleText, TextBlock.TextProperty, "CleanPhaseTitle");
        BindVm(CleanCurrentItemText, TextBlock.TextProperty, "CleanCurrentItem");
        // Commands use OneTime, so swapping a command object on the Vm afterwards leaves the
        // button holding the one it had when the binding was applied.
        BindVm(ClearLogButton, ButtonBase.CommandProperty, "ClearLogCommand", BindingMode.OneTime);
        BindVm(SidePaneTitleText, TextBlock.TextProperty, "SidePaneTitle");

        // All seven tab panels read the same SelectedTabIndex through "IndexVis". They differ only
        // in the parameter string, "0" through "6", that the converter receives.
        BindVm(TabContent0, UIElement.VisibilityProperty, "SelectedTabIndex", converter: "IndexVis", parameter: "0");
        BindVm(TabContent1, UIElement.VisibilityProperty, "SelectedTabIndex", converter: "IndexVis", parameter: "1");
        BindVm(TabContent2, UIElement.VisibilityProperty, "SelectedTabIndex", converter: "IndexVis", parameter: "2");
        BindVm(TabContent3, UIElement.VisibilityProperty, "SelectedTabIndex", converter: "IndexVis", parameter: "3");
        BindVm(TabContent4, UIElement.VisibilityProperty, "SelectedTabIndex", converter: "IndexVis", parameter: "4");
        BindVm(TabContent5, UIElement.VisibilityProperty, "SelectedTabIndex", converter: "IndexVis", parameter: "5");
        BindVm(TabContent6, UIElement.VisibilityProperty, "SelectedTabIndex", converter: "IndexVis", parameter: "6");

        BindVm(OpenCpuLookupButton, ButtonBase.CommandProperty, "OpenCpuLookupCommand", BindingMode.OneTime);
        BindVm(OpenDriverSearchButton, ButtonBase.CommandProperty, "OpenDriverSearchCommand", BindingMode.OneTime);
        BindVm(OpenControlPanelButton, ButtonBase.CommandProperty, "OpenControlPanelCommand", BindingMode.OneTime);
        BindVm(ClearInstallHistoryButton, ButtonBase.CommandProperty, "ClearInstallHistoryCommand", BindingMode.OneTime);
        BindVm(ClearAppDataSignOutButton, ButtonBase.CommandProperty, "ClearAppDataSignOutCommand", BindingMode.OneTime);

        BindVm(AppCacheGroupList, ItemsControl.ItemsSourceProperty, "AppCacheGroups");
        BindVm(SelectAllAppCacheButton, ButtonBase.CommandProperty, "SelectAllAppCacheCommand", BindingMode.OneTime);
        BindVm(DeselectAllAppCacheButton, ButtonBase.CommandProperty, "DeselectAllAppCacheCommand", BindingMode.OneTime);
        BindVm(CleanAppCacheButton, ButtonBase.CommandProperty, "CleanAppCacheCommand", BindingMode.OneTime);

        BindVm(RefreshSecurityButton, ButtonBase.CommandProperty, "RefreshSecurityCommand", BindingMode.OneTime);
        BindVm(FirewallOnButton, ButtonBase.CommandProperty, "FirewallOnCommand", BindingMode.OneTime);
        BindVm(FirewallOffButton, ButtonBase.CommandProperty, "FirewallOffCommand", BindingMode.OneTime);
        BindVm(UsbAllowButton, ButtonBase.CommandProperty, "UsbAllowCommand", BindingMode.OneTime);
        BindVm(UsbBlockButton, ButtonBase.CommandProperty, "UsbBlockCommand", BindingMode.OneTime);
        BindVm(OpenWindowsSecurityButton, ButtonBase.CommandProperty, "OpenWindowsSecurityCommand", BindingMode.OneTime);
        BindVm(OpenDefenderExclusionsButton, ButtonBase.CommandProperty, "OpenDefenderExclusionsCommand", BindingMode.OneTime);
        BindVm(SecurityTamperText, TextBlock.TextProperty, "SecurityTamper");
        BindVm(SecurityFirewallText, TextBlock.TextProperty, "SecurityFirewall");
        BindVm(SecurityDefenderText, TextBlock.TextProperty, "SecurityDefender");
        BindVm(EnableQuickAssistAdminButton, ButtonBase.CommandProperty, "EnableQuickAssistAdminCommand", BindingMode.OneTime);
    }

    /// <summary>
    /// The mode defaults to OneWay. Converter and parameter stay unset unless a converter key is
    /// given.
    /// </summary>
    private void BindVm(FrameworkElement target, DependencyProperty property, string path, BindingMode mode = BindingMode.OneWay, string converter = null, string parameter = null)
    {
        // With Source set to the page, the binding ignores DataContext and resolves Vm on the
        // page, then the named member on that object.
        var binding = new Binding
        {
            Source = this,
            Path = new PropertyPath("Vm." + path),
            Mode = mode,
        };
        // The parameter is attached only when a converter exists, so a parameter passed without a
        // converter is dropped.
        if (converter != null)
        {
            binding.Converter = LookupConverter(converter);
            binding.ConverterParameter = parameter;
        }
        target.SetBinding(property, binding);
    }

    /// <summary>
    /// A key found in the page's resources shadows an application-wide resource with the same key.
    /// </summary>
    private IValueConverter LookupConverter(string key)
    {
        if (Resources.TryGetValue(key, out var local))
        {
            return (IValueConverter)local;
        }
        // The casts here and above assume the resource under the key implements IValueConverter;
        // any other object makes the cast throw.
        return (IValueConverter)Application.Current.Resources[key];
    }
}
