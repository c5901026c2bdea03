/*
 * Hand-written x:Bind plumbing for the dashboard page. The constructor sets Vm, loads the XAML
 * with a connector for connection 1, attaches the overview panel and then calls Initialize, which
 * pushes every view-model value once with the NOT_PHASED bit. The bindings object caches each
 * bound element by connection id in Connect and wires four check boxes back to the view model. Its
 * tracking object subscribes to the view model's PropertyChanged and to two collections'
 * CollectionChanged, holds the bindings only weakly, and forwards collection counts with the
 * DATA_CHANGED bit. XamlBindingSetters holds one-line setters for the target properties.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Input;
using GalvoTor.App.Helpers;
using GalvoTor.App.ViewModels;
using GalvoTor.Core.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Markup;

namespace GalvoTor.App.Views;

// The half of the page the XAML compiler would have generated beside DashboardPage.cs and
// DashboardPage.BindingUpdates.cs: named fields, Connect, the bindings object and its tracking.
public sealed partial class DashboardPage
{
    private InfoBar AlertBar;
    private Border PawnIoBanner, BatteryCard, OverviewHost;
    private StackPanel SpecLoadingPanel, SpecContentPanel, SpecHardwareLoadingPanel, SpecHardwareContentPanel,
        WindowsLicensePanel, OfficeLicensePanel, BiosPanel, RamHardwarePanel, RamHardwareDetailPanel, RamStickPanel,
        RamStickSummaryPanel, GpuPanel, GpuVramPanel, GpuVramSharedPanel, DisksPanel, RamInstallAdviceDetailPanel,
        RamChannelPanel, RamChannelDetailPanel, RamMatchPanel;
    private ProgressRing SpecLoadingRing, HardwareLoadingRing;
    private ItemsControl SpecSoftwareList, RamChannelAList, RamChannelBList, RamChannelADetailList, RamChannelBDetailList;
    private ItemsRepeater DisksRepeater;
    private TextBlock WindowsLicenseTextBlock, WindowsLicenseSummaryTextBlock, OfficeLicenseTextBlock, ScannerTextBlock,
        PrinterHintTextBlock, PrinterCountTextBlock, PrinterDriverTextBlock, AppCountTextBlock, BiosTextBlock, GpuTextBlock,
        GpuVramTextBlock, GpuVramSharedTextBlock, GpuDetailTextBlock, RamSticksTitleTextBlock, RamSticksDetailTitleTextBlock,
        RamInstallAdviceTextBlock, RamInstallAdviceDetailTextBlock, RamRunningTextBlock, RamRunningDetailTextBlock,
        RamMismatchTextBlock, RamMismatchDetailTextBlock, RamHwSummaryTextBlock, RamHwSummaryDetailTextBlock;

    /// <summary>
    /// Set by GetBindingConnector while the constructor's arguments to Load are evaluated; the
    /// constructor later calls Initialize on it.
    /// </summary>
    private IDashboardPage_Bindings Bindings;

    /// <summary>The same instance as DataContext (read through ViewModel).</summary>
    public DashboardViewModel Vm { get; }

    public DashboardPage()
    {
        // Vm must be assigned first: GetBindingConnector, called below, passes the page to
        // SetDataRoot, which reads Vm.
        Vm = App.Services.GetRequiredService<DashboardViewModel>();
        DataContext = Vm;
        // GetBindingConnector(1, this) runs as an argument before Load starts, so Bindings already
        // exists when the loader receives the connector.
        XamlLoader.Load(this, "Views/DashboardPage.xaml", GetBindingConnector(1, this));
        // OverviewHost stays null until Load has filled the named fields, so the overview panel
        // can only be attached afterwards.
        OverviewHost.Child = BuildOverviewPanel();
        // Initialize runs after Load so the first push reaches the elements handed to the
        // bindings' Connect.
        Bindings.Initialize();
    }

    // The live timer runs only while the page is shown (LoadAllAsync starts it again).
    protected override void OnNavigatedFrom(Microsoft.UI.Xaml.Navigation.NavigationEventArgs e)
    {
        base.OnNavigatedFrom(e);
        Vm.StopMonitor();
    }

    // Named elements reach their fields through XamlLoader; only obj<N> go through the bindings.
    public void Connect(int connectionId, object target) { }

    /// <summary>
    /// Only connection 1 gets a bindings object; any other id gets null. Each call builds a new
    /// object and replaces Bindings.
    /// </summary>
    public IComponentConnector GetBindingConnector(int connectionId, object target)
    {
        if (connectionId != 1)
            return null;
        var bindings = new DashboardPage_obj1_Bindings();
        // The view model and a weak page reference are stored before the bindings go back to the
        // loader.
        bindings.SetDataRoot(this);
        Bindings = bindings;
        return bindings;
    }

    /// <summary>
    /// Lets the page call Initialize without depending on the concrete bindings type.
    /// </summary>
    private interface IDashboardPage_Bindings
    {
        void Initialize();
    }

    private partial class DashboardPage_obj1_Bindings
    {
        // As the generated masks read: commands and item sources (OneTime) on bits 0 and 31,
        // values (OneWay) also on bit 30, which every PropertyChanged update carries.
        private const int NOT_PHASED = 1 << 31;
        /// <summary>
        /// As ints, NOT_PHASED is 1 &lt;&lt; 31 = -2147483648, the sign bit, and DATA_CHANGED is 1
        /// &lt;&lt; 30 = 1073741824; Initialize passes NOT_PHASED and the collection handlers pass
        /// DATA_CHANGED.
        /// </summary>
        private const int DATA_CHANGED = 1 << 30;

        /// <summary>
        /// The view model, not the page: SetDataRoot stores page.Vm.
        /// </summary>
        private DashboardViewModel dataRoot;
        /// <summary>
        /// Weak so the bindings do not keep the page alive; LookupConverter falls back to
        /// application resources once the page is gone.
        /// </summary>
        private WeakReference<DashboardPage> converterLookupRoot;
        /// <summary>
        /// False until the first full push ends; CheckBoxTwoWay uses it to ignore the IsChecked
        /// changes that push itself causes.
        /// </summary>
        private bool initialized;
        private readonly DashboardPage_obj1_BindingsTracking bindingsTracking;

        /// <summary>
        /// Target elements cached by Connect; each field's number is the connection id of its case
        /// label, and ids with no case are never stored.
        /// </summary>
        private TextBlock obj75, obj77, obj79, obj82, obj83, obj93, obj94, obj95, obj98, obj125, obj131, obj159, obj161, obj162, obj163, obj164, obj165, obj166, obj167, obj168, obj169, obj172, obj223, obj228, obj229, obj230, obj231, obj232, obj233, obj235, obj237, obj240, obj242, obj258, obj259, obj261;
        private FrameworkElement obj76, obj80, obj85, obj96, obj97, obj113, obj129, obj130, obj133, obj178, obj225, obj226, obj227, obj256, obj257;
        private Button obj81, obj126, obj127, obj128, obj150, obj151, obj158, obj170, obj171, obj222, obj243;
        private ItemsControl obj86, obj181;
        private ItemsRepeater obj99, obj114, obj132, obj152;
        private ProgressBar obj124, obj160, obj224;
        private ProgressRing obj179;
        private ToggleSwitch obj241;
        private CheckBox obj244, obj245, obj246, obj247;

        /// <summary>
        /// The tracking object is created with a back reference that it keeps only weakly.
        /// </summary>
        public DashboardPage_obj1_Bindings() => bindingsTracking = new DashboardPage_obj1_BindingsTracking(this);

        public void SetDataRoot(DashboardPage page)
        {
            dataRoot = page.Vm;
            converterLookupRoot = new WeakReference<DashboardPage>(page);
        }

        public void Initialize()
        {
            // Pushes every value once; initialized is set only afterwards, so check-box callbacks
            // fired during this push do not write back.
            Update_Vm(dataRoot, NOT_PHASED);
            initialized = true;
        }

        public void Connect(int connectionId, object target)
        {
            // Each cast throws InvalidCastException if the XAML puts a different element type
            // under an id; ids without a case are ignored.
            switch (connectionId)
            {
                case 75: obj75 = (TextBlock)target; break;
                case 76: obj76 = (FrameworkElement)target; break;
                case 77: obj77 = (TextBlock)target; break;
                case 79: obj79 = (TextBlock)target; break;
                case 80: obj80 = (FrameworkElement)target; break;
                case 81: obj81 = (Button)target; break;
                case 82: obj82 = (TextBlock)target; break;
                case 83: obj83 = (TextBlock)target; break;
                case 85: obj85 = (FrameworkElement)target; break;
                case 86: obj86 = (ItemsControl)target; break;
                case 93: obj93 = (TextBlock)target; break;
                case 94: obj94 = (TextBlock)target; break;
                case 95: obj95 = (TextBlock)target; break;
                case 96: obj96 = (FrameworkElement)target; break;
                case 97: obj97 = (FrameworkElement)target; break;
                case 98: obj98 = (TextBlock)target; break;
                case 99: obj99 = (ItemsRepeater)target; break;
                case 113: obj113 = (FrameworkElement)target; break;
                case 114: obj114 = (ItemsRepeater)target; break;
                case 124: obj124 = (ProgressBar)target; break;
                case 125: obj125 = (TextBlock)target; break;
                case 126: obj126 = (Button)target; break;
                case 127: obj127 = (Button)target; break;
                case 128: obj128 = (Button)target; break;
                case 129: obj129 = (FrameworkElement)target; break;
                case 130: obj130 = (FrameworkElement)target; break;
                case 131: obj131 = (TextBlock)target; break;
                case 132: obj132 = (ItemsRepeater)target; break;
                case 133: obj133 = (FrameworkElement)target; break;
                case 150: obj150 = (Button)target; break;
                case 151: obj151 = (Button)target; break;
                case 152: obj152 = (ItemsRepeater)target; break;
                case 158: obj158 = (Button)target; break;
                case 159: obj159 = (TextBlock)target; break;
                case 160: obj160 = (ProgressBar)target; break;
                case 161: obj161 = (TextBlock)target; break;
                case 162: obj162 = (TextBlock)target; break;
                case 163: obj163 = (TextBlock)target; break;
                case 164: obj164 = (TextBlock)target; break;
                case 165: obj165 = (TextBlock)target; break;
                case 166: obj166 = (TextBlock)target; break;
                case 167: obj167 = (TextBlock)target; break;
                case 168: obj168 = (TextBlock)target; break;
                case 169: obj169 = (TextBlock)target; break;
                case 170: obj170 = (Button)target; break;
                case 171: obj171 = (Button)target; break;
                case 172: obj172 = (TextBlock)target; break;
                case 178: obj178 = (FrameworkElement)target; break;
                case 179: obj179 = (ProgressRing)target; break;
                case 181: obj181 = (ItemsControl)target; break;
                case 222: obj222 = (Button)target; break;
                case 223: obj223 = (TextBlock)target; break;
                case 224: obj224 = (ProgressBar)target; break;
                case 225: obj225 = (FrameworkElement)target; break;
                case 226: obj226 = (FrameworkElement)target; break;
                case 227: obj227 = (FrameworkElement)target; break;
                case 228: obj228 = (TextBlock)target; break;
                case 229: obj229 = (TextBlock)target; break;
                case 230: obj230 = (TextBlock)target; break;
                case 231: obj231 = (TextBlock)target; break;
                case 232: obj232 = (TextBlock)target; break;
                case 233: obj233 = (TextBlock)target; break;
                case 235: obj235 = (TextBlock)target; break;
                case 237: obj237 = (TextBlock)target; break;
                case 240: obj240 = (TextBlock)target; break;
                case 241: obj241 = (ToggleSwitch)target; break;
                case 242: obj242 = (TextBlock)target; break;
                case 243: obj243 = (Button)target; break;
                // The four RAM option check boxes are the only two-way targets: besides being
                // cached, each gets a callback that writes its state to the matching view-model
                // property.
                case 244: obj244 = (CheckBox)target; CheckBoxTwoWay(obj244, v => dataRoot.RamOptProcessWs = v); break;
                case 245: obj245 = (CheckBox)target; CheckBoxTwoWay(obj245, v => dataRoot.RamOptSystemWs = v); break;
                case 246: obj246 = (CheckBox)target; CheckBoxTwoWay(obj246, v => dataRoot.RamOptFlushModified = v); break;
                case 247: obj247 = (CheckBox)target; CheckBoxTwoWay(obj247, v => dataRoot.RamOptPurgeStandby = v); break;
                case 256: obj256 = (FrameworkElement)target; break;
                case 257: obj257 = (FrameworkElement)target; break;
                case 258: obj258 = (TextBlock)target; break;
                case 259: obj259 = (TextBlock)target; break;
                case 261: obj261 = (TextBlock)target; break;
            }
        }

        /// <summary>
        /// Null: no element inside this scope starts a nested bindings object.
        /// </summary>
        public IComponentConnector GetBindingConnector(int connectionId, object target) => null;

        // TwoWay: what the user ticks goes back to the view model once the first update is done.
        private void CheckBoxTwoWay(CheckBox box, Action<bool> set) =>
            box.RegisterPropertyChangedCallback(ToggleButton.IsCheckedProperty, (_, _) => { if (initialized) set(box.IsChecked == true); });

        /// <summary>
        /// Prefers the page's own converter lookup while the page is alive, otherwise application
        /// resources; an entry that is not an IValueConverter comes back as null.
        /// </summary>
        private IValueConverter LookupConverter(string key) =>
            converterLookupRoot.TryGetTarget(out var page)
                ? page.LookupConverter(key)
                : Application.Current.Resources[key] as IValueConverter;

        private void Update_Vm(DashboardViewModel obj, int phase)
        {
            // Listeners are updated before the null check so a null root still unsubscribes from
            // the previous view model; a non-null root then has each property pushed with the
            // caller's phase, in name order.
            bindingsTracking.UpdateChildListeners_Vm(obj);
            if (obj == null)
                return;
            Update_Vm_BatteryHealthPercent(obj.BatteryHealthPercent, phase);
            Update_Vm_BatteryHealthText(obj.BatteryHealthText, phase);
            Update_Vm_BatteryText(obj.BatteryText, phase);
            Update_Vm_BiosSerialText(obj.BiosSerialText, phase);
            Update_Vm_CanElevateForSensors(obj.CanElevateForSensors, phase);
            Update_Vm_CanInstallPawnIo(obj.CanInstallPawnIo, phase);
            Update_Vm_CanReadRamSpd(obj.CanReadRamSpd, phase);
            Update_Vm_CheckBatteryHealthCommand(obj.CheckBatteryHealthCommand, phase);
            Update_Vm_ConfigureAllMissingDevEnvCommand(obj.ConfigureAllMissingDevEnvCommand, phase);
            Update_Vm_CpuClockShort(obj.CpuClockShort, phase);
            Update_Vm_CpuTempText(obj.CpuTempText, phase);
            Update_Vm_DevEnvActionText(obj.DevEnvActionText, phase);
            Update_Vm_DevEnvCount(obj.DevEnvCount, phase);
            Update_Vm_DevEnvVars(obj.DevEnvVars, phase);
            Update_Vm_DiskGroups(obj.DiskGroups, phase);
            Update_Vm_DiskHealthActionText(obj.DiskHealthActionText, phase);
            Update_Vm_DiskHealthCards(obj.DiskHealthCards, phase);
            Update_Vm_ElevateForSensorsCommand(obj.ElevateForSensorsCommand, phase);
            Update_Vm_FindMotherboardDriversCommand(obj.FindMotherboardDriversCommand, phase);
            Update_Vm_GpuClockText(obj.GpuClockText, phase);
            Update_Vm_GpuLoadPercent(obj.GpuLoadPercent, phase);
            Update_Vm_GpuLoadText(obj.GpuLoadText, phase);
            Update_Vm_GpuNameText(obj.GpuNameText, phase);
            Update_Vm_GpuPowerText(obj.GpuPowerText, phase);
            Update_Vm_GpuTempText(obj.GpuTempText, phase);
            Update_Vm_GpuVramText(obj.GpuVramText, phase);
            Update_Vm_GpuVramTotalText(obj.GpuVramTotalText, phase);
            Update_Vm_HasRamOtherSticks(obj.HasRamOtherSticks, phase);
            Update_Vm_HasSmartCtl(obj.HasSmartCtl, phase);
            Update_Vm_HwFanDetailText(obj.HwFanDetailText, phase);
            Update_Vm_HwFanText(obj.HwFanText, phase);
            Update_Vm_HwGpuText(obj.HwGpuText, phase);
            Update_Vm_HwNetworkText(obj.HwNetworkText, phase);
            Update_Vm_HwPowerText(obj.HwPowerText, phase);
            Update_Vm_HwRealtimeHint(obj.HwRealtimeHint, phase);
            Update_Vm_InstallPawnIoCommand(obj.InstallPawnIoCommand, phase);
            Update_Vm_InstallSmartCtlCommand(obj.InstallSmartCtlCommand, phase);
            Update_Vm_IsBusy(obj.IsBusy, phase);
            Update_Vm_IsDiskHealthLoading(obj.IsDiskHealthLoading, phase);
            Update_Vm_IsReadingRamSpd(obj.IsReadingRamSpd, phase);
            Update_Vm_IsSmartCtlBusy(obj.IsSmartCtlBusy, phase);
            Update_Vm_IsSmartCtlInstallIndeterminate(obj.IsSmartCtlInstallIndeterminate, phase);
            Update_Vm_MainboardSerialText(obj.MainboardSerialText, phase);
            Update_Vm_MainboardText(obj.MainboardText, phase);
            Update_Vm_MemoryCompressionOn(obj.MemoryCompressionOn, phase);
            Update_Vm_MemoryCompressionText(obj.MemoryCompressionText, phase);
            Update_Vm_OpenEnvironmentVariablesCommand(obj.OpenEnvironmentVariablesCommand, phase);
            Update_Vm_OptimizeRamCommand(obj.OptimizeRamCommand, phase);
            Update_Vm_PawnIoInstallButtonText(obj.PawnIoInstallButtonText, phase);
            Update_Vm_PawnIoStatusText(obj.PawnIoStatusText, phase);
            Update_Vm_PolicyToggles(obj.PolicyToggles, phase);
            Update_Vm_RamChannelDisplay(obj.RamChannelDisplay, phase);
            Update_Vm_RamOptFlushModified(obj.RamOptFlushModified, phase);
            Update_Vm_RamOptProcessWs(obj.RamOptProcessWs, phase);
            Update_Vm_RamOptPurgeStandby(obj.RamOptPurgeStandby, phase);
            Update_Vm_RamOptSystemWs(obj.RamOptSystemWs, phase);
            Update_Vm_RamOptimizeText(obj.RamOptimizeText, phase);
            Update_Vm_RamOtherSticks(obj.RamOtherSticks, phase);
            Update_Vm_RamRatedDisplay(obj.RamRatedDisplay, phase);
            Update_Vm_ReadRamSpdCommand(obj.ReadRamSpdCommand, phase);
            Update_Vm_RefreshDiskHealthCardsCommand(obj.RefreshDiskHealthCardsCommand, phase);
            Update_Vm_RefreshDisksCommand(obj.RefreshDisksCommand, phase);
            Update_Vm_ShowHwRealtimeHint(obj.ShowHwRealtimeHint, phase);
            Update_Vm_ShowSmartCtlInstallProgress(obj.ShowSmartCtlInstallProgress, phase);
            Update_Vm_SmartCtlInstallProgress(obj.SmartCtlInstallProgress, phase);
            Update_Vm_SmartCtlInstallProgressText(obj.SmartCtlInstallProgressText, phase);
            Update_Vm_SmartCtlStatusText(obj.SmartCtlStatusText, phase);
            Update_Vm_SpecCpuText(obj.SpecCpuText, phase);
            Update_Vm_TopProcesses(obj.TopProcesses, phase);
            Update_Vm_TopProcessesSummary(obj.TopProcessesSummary, phase);
            Update_Vm_TopProcessesTotalGbText(obj.TopProcessesTotalGbText, phase);
        }

        private partial class DashboardPage_obj1_BindingsTracking
        {
            /// <summary>
            /// The bindings are held weakly, so the subscriptions on the view model and its
            /// collections do not keep them alive; once they are collected the handlers do nothing.
            /// </summary>
            private readonly WeakReference<DashboardPage_obj1_Bindings> weakRefToBindingObj;
            /// <summary>
            /// The instances currently subscribed to, kept so the old one can be unsubscribed
            /// before switching.
            /// </summary>
            private DashboardViewModel cache_Vm;
            private ObservableCollection<ProcessInfo> cache_Vm_TopProcesses;
            private ObservableCollection<DiskHealthCard> cache_Vm_DiskHealthCards;

            public DashboardPage_obj1_BindingsTracking(DashboardPage_obj1_Bindings obj) =>
                weakRefToBindingObj = new WeakReference<DashboardPage_obj1_Bindings>(obj);

            public DashboardPage_obj1_Bindings TryGetBindingObject() =>
                weakRefToBindingObj.TryGetTarget(out var bindings) ? bindings : null;

            public void UpdateChildListeners_Vm(DashboardViewModel obj)
            {
                // The same instance returns early, so a repeated update never subscribes twice.
                if (obj == cache_Vm)
                    return;
                // The old instance is unsubscribed before the cache changes, so at most one view
                // model is wired to PropertyChanged_Vm at a time.
                if (cache_Vm != null)
                    cache_Vm.PropertyChanged -= PropertyChanged_Vm;
                cache_Vm = obj;
                if (obj != null)
                    obj.PropertyChanged += PropertyChanged_Vm;
            }

            /// <summary>
            /// Same swap pattern for the process list, on CollectionChanged.
            /// </summary>
            public void UpdateChildListeners_Vm_TopProcesses(ObservableCollection<ProcessInfo> obj)
            {
                if (obj == cache_Vm_TopProcesses)
                    return;
                if (cache_Vm_TopProcesses != null)
                    cache_Vm_TopProcesses.CollectionChanged -= CollectionChanged_Vm_TopProcesses;
                cache_Vm_TopProcesses = obj;
                if (obj != null)
                    obj.CollectionChanged += CollectionChanged_Vm_TopProcesses;
            }

            /// <summary>
            /// Same swap pattern for the disk health cards.
            /// </summary>
            public void UpdateChildListeners_Vm_DiskHealthCards(ObservableCollection<DiskHealthCard> obj)
            {
                if (obj == cache_Vm_DiskHealthCards)
                    return;
                if (cache_Vm_DiskHealthCards != null)
                    cache_Vm_DiskHealthCards.CollectionChanged -= CollectionChanged_Vm_DiskHealthCards;
                cache_Vm_DiskHealthCards = obj;
                if (obj != null)
                    obj.CollectionChanged += CollectionChanged_Vm_DiskHealthCards;
            }

            /// <summary>
            /// Any change, e.g. adding a fifth process, forwards only the new Count (5) with
            /// DATA_CHANGED, not the change details; sender is the subscribed ObservableCollection,
            /// which implements ICollection, so the cast holds.
            /// </summary>
            private void CollectionChanged_Vm_TopProcesses(object sender, NotifyCollectionChangedEventArgs e) =>
                TryGetBindingObject()?.Update_Vm_TopProcesses_Count(((ICollection)sender).Count, DATA_CHANGED);

            /// <summary>
            /// Same count forwarding for the disk health cards.
            /// </summary>
            private void CollectionChanged_Vm_DiskHealthCards(object sender, NotifyCollectionChangedEventArgs e) =>
                TryGetBindingObject()?.Update_Vm_DiskHealthCards_Count(((ICollection)sender).Count, DATA_CHANGED);
        }
    }

    /// <summary>
    /// Plain assignments for the bound target properties; only Text and Content use
    /// targetNullValue, and the other setters ignore it or have none.
    /// </summary>
    private static class XamlBindingSetters
    {
        /// <summary>
        /// Falls back to targetNullValue and then to an empty string, so Text is never given null.
        /// </summary>
        public static void Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(TextBlock obj, string value, string targetNullValue) => obj.Text = value ?? targetNullValue ?? "";
        public static void Set_Microsoft_UI_Xaml_UIElement_Visibility(UIElement obj, Visibility value) => obj.Visibility = value;
        public static void Set_Microsoft_UI_Xaml_Controls_Control_IsEnabled(Control obj, bool value) => obj.IsEnabled = value;
        /// <summary>
        /// Content can still end up null when both the value and targetNullValue are null.
        /// </summary>
        public static void Set_Microsoft_UI_Xaml_Controls_ContentControl_Content(ContentControl obj, object value, string targetNullValue) => obj.Content = value ?? targetNullValue;
        public static void Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(ButtonBase obj, ICommand value, string targetNullValue) => obj.Command = value;
        public static void Set_Microsoft_UI_Xaml_Controls_ItemsControl_ItemsSource(ItemsControl obj, object value, string targetNullValue) => obj.ItemsSource = value;
        public static void Set_Microsoft_UI_Xaml_Controls_ItemsRepeater_ItemsSource(ItemsRepeater obj, object value, string targetNullValue) => obj.ItemsSource = value;
        public static void Set_Microsoft_UI_Xaml_Controls_Primitives_RangeBase_Value(RangeBase obj, double value) => obj.Value = value;
        public static void Set_Microsoft_UI_Xaml_Controls_ProgressBar_IsIndeterminate(ProgressBar obj, bool value) => obj.IsIndeterminate = value;
        public static void Set_Microsoft_UI_Xaml_Controls_ProgressRing_IsActive(ProgressRing obj, bool value) => obj.IsActive = value;
        /// <summary>
        /// Null is passed through, which puts the box in its indeterminate state.
        /// </summary>
        public static void Set_Microsoft_UI_Xaml_Controls_Primitives_ToggleButton_IsChecked(ToggleButton obj, bool? value, string targetNullValue) => obj.IsChecked = value;
        public static void Set_Microsoft_UI_Xaml_Controls_ToggleSwitch_IsOn(ToggleSwitch obj, bool value) => obj.IsOn = value;
    }
}
