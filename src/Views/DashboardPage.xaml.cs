/*
 * Wires the dashboard page's named controls to its view model in code and starts loading data each
 * time the page is navigated to. On navigation it binds each control's visibility, text, item
 * source or progress-ring activity to a view-model property, resets two pieces of view-model
 * state, then awaits the full load. Every binding goes through CreateBinding. CreateBinding makes
 * a one-way binding whose Source is the view model taken from DataContext. It adds a converter
 * when one is named, looking the key up first in the page's resources and then in the
 * application's. Many view-model properties drive two controls, usually a summary element and a
 * detail element.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Dispatching;
using GalvoTor.App.Services.Implementations;
using GalvoTor.App.ViewModels;
using GalvoTor.Core;
using GalvoTor.Core.Services;

namespace GalvoTor.App.Views;

public sealed partial class DashboardPage : Page
{
    /// <summary>
    /// Casts DataContext on each read, so DataContext must already hold a DashboardViewModel when
    /// navigation starts; any other object makes the cast throw.
    /// </summary>
    private DashboardViewModel ViewModel => (DashboardViewModel)DataContext;

    /// <summary>
    /// The order matters. Bindings are created first because CreateBinding captures the current
    /// view model as an explicit Source. The resets then run, and the load is awaited last, so
    /// values it raises reach controls that are already bound.
    /// </summary>
    protected override async void OnNavigatedTo(Microsoft.UI.Xaml.Navigation.NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);
        // Runs on every navigation; SetBinding on the same property replaces the earlier binding
        // rather than adding a second one.
        ApplyDashboardBindings();
        ViewModel.ResetRamOptPurgeModes();
        ViewModel.ResetMemoryCompressionStatus();
        await ViewModel.LoadAllAsync();
    }

    private void ApplyDashboardBindings()
    {
        // Alerts and banners
        BindVisibility(AlertBar, nameof(DashboardViewModel.HasAlert), "BoolToVis");
        // Visibility bindings take a converter key. "BoolToVis" is used with bool properties such
        // as HasAlert, and "StringVis" with text properties such as WindowsLicenseText, so a
        // panel's visibility follows its own text.
        BindVisibility(PawnIoBanner, nameof(DashboardViewModel.ShowPawnIoBanner), "BoolToVis");
        BindVisibility(BatteryCard, nameof(DashboardViewModel.HasBattery), "BoolToVis");

        // Spec loading state
        BindVisibility(SpecLoadingPanel, nameof(DashboardViewModel.IsSpecLoading), "BoolToVis");
        // The loading and content panels share IsSpecLoading; the content side differs only by
        // passing "invert" as the converter parameter.
        BindVisibility(SpecContentPanel, nameof(DashboardViewModel.IsSpecLoading), "BoolToVis", "invert");
        // The ring's IsActive is bound to the flag directly, with no converter, because IsActive
        // is itself a bool.
        BindActive(SpecLoadingRing, nameof(DashboardViewModel.IsSpecLoading));
        BindVisibility(SpecLoadingRing, nameof(DashboardViewModel.IsSpecLoading), "BoolToVis");
        BindVisibility(SpecHardwareLoadingPanel, nameof(DashboardViewModel.IsSpecLoading), "BoolToVis");
        BindVisibility(SpecHardwareContentPanel, nameof(DashboardViewModel.IsSpecLoading), "BoolToVis", "invert");
        BindActive(HardwareLoadingRing, nameof(DashboardViewModel.IsSpecLoading));
        BindVisibility(HardwareLoadingRing, nameof(DashboardViewModel.IsSpecLoading), "BoolToVis");

        // Software and licences
        BindItems(SpecSoftwareList, nameof(DashboardViewModel.SpecSoftware));
        // A panel and the text block inside it bind to the same string, so the converter's result
        // for that string decides whether the text is shown at all.
        BindVisibility(WindowsLicensePanel, nameof(DashboardViewModel.WindowsLicenseText), "StringVis");
        BindText(WindowsLicenseTextBlock, nameof(DashboardViewModel.WindowsLicenseText));
        BindText(WindowsLicenseSummaryTextBlock, nameof(DashboardViewModel.WindowsLicenseText));
        BindVisibility(OfficeLicensePanel, nameof(DashboardViewModel.OfficeLicenseText), "StringVis");
        BindText(OfficeLicenseTextBlock, nameof(DashboardViewModel.OfficeLicenseText));

        // Peripherals and applications
        BindText(ScannerTextBlock, nameof(DashboardViewModel.SpecScannerText));
        BindText(PrinterHintTextBlock, nameof(DashboardViewModel.SpecPrinterHintText));
        // Here the text block's own visibility is bound to the string it displays, without a
        // wrapping panel.
        BindVisibility(PrinterHintTextBlock, nameof(DashboardViewModel.SpecPrinterHintText), "StringVis");
        BindText(PrinterCountTextBlock, nameof(DashboardViewModel.SpecPrinterCountText));
        BindText(PrinterDriverTextBlock, nameof(DashboardViewModel.SpecPrinterDriverText));
        BindText(AppCountTextBlock, nameof(DashboardViewModel.SpecAppCountText));

        // BIOS
        BindVisibility(BiosPanel, nameof(DashboardViewModel.BiosText), "StringVis");
        BindText(BiosTextBlock, nameof(DashboardViewModel.BiosText));

        // RAM hardware
        BindVisibility(RamHardwarePanel, nameof(DashboardViewModel.HasRamHardware), "BoolToVis");
        BindVisibility(RamHardwareDetailPanel, nameof(DashboardViewModel.HasRamHardware), "BoolToVis");
        BindVisibility(RamStickPanel, nameof(DashboardViewModel.HasRamHardware), "BoolToVis");
        BindVisibility(RamStickSummaryPanel, nameof(DashboardViewModel.HasRamHardware), "BoolToVis");

        // GPU
        BindVisibility(GpuPanel, nameof(DashboardViewModel.SpecGpuText), "StringVis");
        BindText(GpuTextBlock, nameof(DashboardViewModel.SpecGpuText));
        BindVisibility(GpuVramPanel, nameof(DashboardViewModel.SpecGpuVramText), "StringVis");
        BindText(GpuVramTextBlock, nameof(DashboardViewModel.SpecGpuVramText));
        BindVisibility(GpuVramSharedPanel, nameof(DashboardViewModel.SpecGpuVramSharedText), "StringVis");
        BindText(GpuVramSharedTextBlock, nameof(DashboardViewModel.SpecGpuVramSharedText));
        BindText(GpuDetailTextBlock, nameof(DashboardViewModel.SpecGpuDetailText));
        BindVisibility(GpuDetailTextBlock, nameof(DashboardViewModel.SpecGpuDetailText), "StringVis");

        // Disks
        BindVisibility(DisksPanel, nameof(DashboardViewModel.HasSpecDisks), "BoolToVis");
        // Disks use an ItemsRepeater, which has its own ItemsSourceProperty, so it needs
        // BindRepeaterItems instead of BindItems.
        BindRepeaterItems(DisksRepeater, nameof(DashboardViewModel.SpecDisks));

        // RAM sticks and channels
        BindText(RamSticksTitleTextBlock, nameof(DashboardViewModel.RamSticksSectionTitle));
        BindText(RamSticksDetailTitleTextBlock, nameof(DashboardViewModel.RamSticksSectionTitle));
        BindText(RamInstallAdviceTextBlock, nameof(DashboardViewModel.RamInstallAdvice));
        BindText(RamInstallAdviceDetailTextBlock, nameof(DashboardViewModel.RamInstallAdvice));
        BindVisibility(RamInstallAdviceTextBlock, nameof(DashboardViewModel.ShowRamInstallAdvice), "BoolToVis");
        BindVisibility(RamInstallAdviceDetailPanel, nameof(DashboardViewModel.ShowRamInstallAdvice), "BoolToVis");
        BindVisibility(RamChannelPanel, nameof(DashboardViewModel.HasRamChannelLayout), "BoolToVis");
        BindVisibility(RamChannelDetailPanel, nameof(DashboardViewModel.HasRamChannelLayout), "BoolToVis");
        BindItems(RamChannelBList, nameof(DashboardViewModel.RamChannelBSticks));
        BindItems(RamChannelBDetailList, nameof(DashboardViewModel.RamChannelBSticks));
        BindItems(RamChannelAList, nameof(DashboardViewModel.RamChannelASticks));
        BindItems(RamChannelADetailList, nameof(DashboardViewModel.RamChannelASticks));
        BindText(RamRunningTextBlock, nameof(DashboardViewModel.RamRunningDisplay));
        BindText(RamRunningDetailTextBlock, nameof(DashboardViewModel.RamRunningDisplay));
        BindText(RamMismatchTextBlock, nameof(DashboardViewModel.RamMismatchHint));
        BindText(RamMismatchDetailTextBlock, nameof(DashboardViewModel.RamMismatchHint));
        BindVisibility(RamMismatchTextBlock, nameof(DashboardViewModel.RamSpeedMismatch), "BoolToVis");
        // RamMatchPanel is the counterpart of the mismatch text: same flag, with "invert" passed.
        BindVisibility(RamMatchPanel, nameof(DashboardViewModel.RamSpeedMismatch), "BoolToVis", "invert");
        BindVisibility(RamMismatchDetailTextBlock, nameof(DashboardViewModel.RamSpeedMismatch), "BoolToVis");
        BindText(RamHwSummaryTextBlock, nameof(DashboardViewModel.RamHwSummary));
        BindText(RamHwSummaryDetailTextBlock, nameof(DashboardViewModel.RamHwSummary));
    }

    /// <summary>
    /// Text, item and ring bindings pass no converter key, so they bind the raw property value.
    /// When converterKey is null the parameter is ignored as well.
    /// </summary>
    private Binding CreateBinding(string path, string converterKey = null, string parameter = null)
    {
        // Source is set explicitly, so these bindings stay on this view-model instance even if
        // DataContext is later changed.
        var binding = new Binding
        {
            Source = ViewModel,
            Path = new PropertyPath(path),
            Mode = BindingMode.OneWay
        };
        if (converterKey != null)
        {
            binding.Converter = FindConverter(converterKey);
            binding.ConverterParameter = parameter;
        }
        return binding;
    }

    /// <summary>
    /// Page resources take priority over application resources with the same key. If the page holds
    /// the key but its value is not an IValueConverter, `as` yields null and the application
    /// dictionary is not consulted.
    /// </summary>
    private IValueConverter FindConverter(string key)
    {
        if (Resources.TryGetValue(key, out var converter))
            return converter as IValueConverter;
        return Application.Current.Resources[key] as IValueConverter;
    }

    /// <summary>
    /// Takes a FrameworkElement so the same helper serves panels and text blocks alike.
    /// </summary>
    private void BindVisibility(FrameworkElement target, string path, string converterKey, string parameter = null)
        => target.SetBinding(UIElement.VisibilityProperty, CreateBinding(path, converterKey, parameter));

    private void BindText(TextBlock target, string path)
        => target.SetBinding(TextBlock.TextProperty, CreateBinding(path));

    private void BindItems(ItemsControl target, string path)
        => target.SetBinding(ItemsControl.ItemsSourceProperty, CreateBinding(path));

    private void BindRepeaterItems(ItemsRepeater target, string path)
        => target.SetBinding(ItemsRepeater.ItemsSourceProperty, CreateBinding(path));

    private void BindActive(ProgressRing target, string path)
        => target.SetBinding(ProgressRing.IsActiveProperty, CreateBinding(path));
}
