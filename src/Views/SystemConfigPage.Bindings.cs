/*
 * Supplies the binding layer for the system configuration page: named element fields, a bindings
 * object that receives connected elements and pushes view model values into them, a tracker that
 * listens to the view model, and the property setters. The constructor creates the bindings object
 * first and passes it to XamlLoader.Load. Initialize then pushes every value once and starts
 * listening. Any later PropertyChanged from the view model reruns the full Update_Vm pass, while
 * text, number and selection inputs write back through handlers that Connect attaches.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Documents;
using Microsoft.UI.Xaml.Markup;
using GalvoTor.App.Helpers;
using GalvoTor.App.ViewModels;
using GalvoTor.Core.Models;

namespace GalvoTor.App.Views;

/// <summary>
/// The half the XAML compiler would have generated beside SystemConfigPage.cs: named fields, the
/// bindings object's fields and Connect, the setters and the tracking object.
/// </summary>
public sealed partial class SystemConfigPage
{
    /// <summary>
    /// 1 &lt;&lt; 31 overflows into the sign bit and equals int.MinValue (-2147483648); Initialize
    /// passes it as the phase of the first full push.
    /// </summary>
    private const int NOT_PHASED = 1 << 31;
    /// <summary>
    /// This phase value is passed for updates triggered by a view model PropertyChanged event.
    /// </summary>
    private const int DATA_CHANGED = 1 << 30;

    // Elements the hand bindings (SystemConfigPage.xaml.cs) and the tab strip use.
    private TextBlock LogText, SideQueueTitleText, SidePaneTitleText, SideFreedLabelText;
    private TextBlock CleanProgressTextBlock, CleanCurrentPathText, CleanItemFreedTextBlock, CleanEtaHintText;
    private TextBlock CleanFreedTextBlock, CleanPhaseTitleText, CleanCurrentItemText;
    private TextBlock SecurityTamperText, SecurityFirewallText, SecurityDefenderText;
    private ItemsControl CleanActivityList, AppCacheGroupList;
    private ProgressBar CleanProgressBar, CleanTabProgressBar;
    private ScrollViewer TabContent0, TabContent1, TabContent3, TabContent4, TabContent5, TabContent6;
    /// <summary>
    /// Unlike its siblings this tab's field is a Grid; ViewWiring fails when a field's type cannot
    /// hold its element's type, so this field type must follow the XAML element.
    /// </summary>
    private Grid TabContent2;
    private Button ClearLogButton, OpenCpuLookupButton, OpenDriverSearchButton, OpenControlPanelButton;
    private Button ClearInstallHistoryButton, ClearAppDataSignOutButton;
    private Button SelectAllAppCacheButton, DeselectAllAppCacheButton, CleanAppCacheButton;
    private Button RefreshSecurityButton, FirewallOnButton, FirewallOffButton, UsbAllowButton, UsbBlockButton;
    private Button OpenWindowsSecurityButton, OpenDefenderExclusionsButton, EnableQuickAssistAdminButton;

    /// <summary>
    /// Assigned before XamlLoader.Load runs, because the page's Connect forwards to it and the load
    /// receives the same object.
    /// </summary>
    private readonly ISystemConfigPage_Bindings Bindings;

    /// <summary>
    /// Resolved in the field initializer, which runs before the constructor body, so the bindings
    /// object created there can capture it.
    /// </summary>
    public SystemConfigViewModel Vm { get; } = App.Services.GetRequiredService<SystemConfigViewModel>();

    public SystemConfigPage()
    {
        // Created before the load and passed into it, so the connected elements end up in this
        // object's obj fields.
        var bindings = new SystemConfigPage_obj1_Bindings(this);
        Bindings = bindings;
        XamlLoader.Load(this, "Views/SystemConfigPage.xaml", bindings);
        DataContext = Vm;
        // Runs after the load so the connected fields exist when every view model value is pushed
        // once and the listener is attached.
        Bindings.Initialize();
        InitializeVmBindings();
        // LoadToolsAsync is handed to PageLifecycle.RunOnLoaded because a constructor cannot await
        // it.
        PageLifecycle.RunOnLoaded(this, _ => Vm.LoadToolsAsync());
    }

    private void Tab_ItemClick(object sender, ItemClickEventArgs e)
    {
        // Clicks on anything other than a ConfigTab are ignored; a tab's Index becomes the view
        // model's selected tab.
        if (e.ClickedItem is ConfigTab tab)
            Vm.SelectedTabIndex = tab.Index;
    }

    /// <summary>
    /// Forwards every connection id to the bindings object; the cast throws InvalidCastException if
    /// that object does not implement IComponentConnector.
    /// </summary>
    public void Connect(int connectionId, object target) => ((IComponentConnector)Bindings).Connect(connectionId, target);

    /// <summary>
    /// Returns the same bindings object for every connection id and target, ignoring both
    /// arguments.
    /// </summary>
    public IComponentConnector GetBindingConnector(int connectionId, object target) => (IComponentConnector)Bindings;

    private interface ISystemConfigPage_Bindings
    {
        /// <summary>
        /// Only Initialize is reached through this interface; Connect goes through
        /// IComponentConnector.
        /// </summary>
        void Initialize();
    }

    private partial class SystemConfigPage_obj1_Bindings
    {
        // No UIElement field besides the obj<N> ones: the page is held weakly, for its converters.
        private readonly SystemConfigViewModel dataRoot_Vm;
        /// <summary>
        /// Held weakly so the bindings object does not keep the page alive; LookupConverter returns
        /// null once the page is gone.
        /// </summary>
        private readonly WeakReference<SystemConfigPage> converterLookupRoot;
        /// <summary>
        /// The tracker holds this object only weakly, while this strong field keeps the tracker
        /// alive as long as the bindings are.
        /// </summary>
        private readonly SystemConfigPage_obj1_BindingsTracking bindingsTracking;

        /// <summary>
        /// Connect finds each field by the exact name obj plus the connection id, so renaming one
        /// breaks its connection; ViewWiring checks that each such XAML name has a field here.
        /// </summary>
        private ContentControl obj55;
        private Button obj56, obj57, obj59, obj60, obj61, obj62, obj63, obj64, obj65, obj66, obj67, obj74, obj75;
        private Button obj76, obj77, obj78, obj79, obj80, obj81, obj82, obj83, obj89, obj90, obj94, obj95, obj96, obj97;
        private Button obj101, obj102, obj103, obj104, obj105, obj106, obj107, obj108, obj110, obj111, obj112, obj115, obj123;
        private Button obj152, obj164, obj165, obj167, obj168, obj169, obj176;
        private TextBox obj68, obj69, obj70, obj91, obj93, obj113;
        /// <summary>
        /// A NumberBox reports its value as a double; Connect truncates it to int for the view
        /// model.
        /// </summary>
        private NumberBox obj72, obj73;
        private TextBlock obj58, obj71, obj85, obj98, obj124, obj125, obj126, obj144, obj145, obj146, obj147, obj148, obj149, obj150, obj151, obj153;
        private TextBlock obj171, obj172, obj173, obj174, obj181, obj182, obj183;
        private StackPanel obj86, obj87, obj88, obj154, obj155;
        private ItemsControl obj99, obj100, obj109, obj127, obj133, obj156;
        /// <summary>
        /// Run is not a UIElement, so ViewWiring's check that every element field has a XAML
        /// element skips obj142 and obj143.
        /// </summary>
        private Run obj142, obj143;
        private ListView obj184;
        private ProgressRing obj195, obj224, obj271;

        public SystemConfigPage_obj1_Bindings(SystemConfigPage page)
        {
            // The view model is captured once here and used by Initialize and by Connect's
            // write-back handlers; tracker updates pass the event sender instead.
            dataRoot_Vm = page.Vm;
            converterLookupRoot = new WeakReference<SystemConfigPage>(page);
            bindingsTracking = new SystemConfigPage_obj1_BindingsTracking(this);
        }

        public void Initialize()
        {
            // Pushes all values with NOT_PHASED before hooking PropertyChanged; a repeated call
            // does not double-subscribe, because UpdatePropertyChangedListener unhooks the cached
            // view model first.
            Update_Vm(dataRoot_Vm, NOT_PHASED);
            bindingsTracking.UpdatePropertyChangedListener(dataRoot_Vm);
        }

        public void Connect(int connectionId, object target)
        {
            // Each obj<N> element goes to its typed field, as the generated switch would do.
            GetType().GetField("obj" + connectionId, BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(this, target);
            // Copied to a local so each handler below writes to the view model these bindings were
            // built for.
            var vm = dataRoot_Vm;
            // TwoWay: the inputs the commands read write back to the view model.
            switch (connectionId)
            {
                // Every keystroke copies the whole box text, so the view model also sees partial
                // input such as "192.168." while typing.
                case 68: obj68.TextChanged += (_, _) => vm.StaticIp = obj68.Text; break;
                case 69: obj69.TextChanged += (_, _) => vm.StaticPrefix = obj69.Text; break;
                case 70: obj70.TextChanged += (_, _) => vm.StaticGateway = obj70.Text; break;
                // An empty NumberBox reports NaN, which is skipped so the last number stays; a
                // value such as 2048.9 becomes 2048.
                case 72: obj72.ValueChanged += (s, _) => { if (!double.IsNaN(s.Value)) vm.VirtualRamInitialMb = (int)s.Value; }; break;
                case 73: obj73.ValueChanged += (s, _) => { if (!double.IsNaN(s.Value)) vm.VirtualRamMaxMb = (int)s.Value; }; break;
                case 91: obj91.TextChanged += (_, _) => vm.NewComputerName = obj91.Text; break;
                case 93: obj93.TextChanged += (_, _) => vm.ManualDateText = obj93.Text; break;
                case 113: obj113.TextChanged += (_, _) => vm.DriverDir = obj113.Text; break;
                // When nothing is selected, or the item is not an InstalledApp, SelectedApp is set
                // to null.
                case 184: obj184.SelectionChanged += (_, _) => vm.SelectedApp = obj184.SelectedItem as InstalledApp; break;
            }
        }

        /// <summary>
        /// Returns null for every id, so no nested connector is handed out from here.
        /// </summary>
        public IComponentConnector GetBindingConnector(int connectionId, object target) => null;

        private IValueConverter LookupConverter(string key) =>
            converterLookupRoot.TryGetTarget(out var page) ? page.LookupConverter(key) : null;

        /// <summary>Pushes every x:Bind property of the view model through its Update_Vm_X.</summary>
        public void Update_Vm(SystemConfigViewModel vm, int phase)
        {
            // A null view model leaves every element as it is.
            if (vm == null)
                return;
            // Each call reads the current property value in this order; a property left out of
            // this list is never refreshed on the page.
            Update_Vm_IsBusy(vm.IsBusy, phase);
            Update_Vm_DisableQuickAssistAdminCommand(vm.DisableQuickAssistAdminCommand, phase);
            Update_Vm_PromptAdminCredentialsCommand(vm.PromptAdminCredentialsCommand, phase);
            Update_Vm_QuickAssistStatusText(vm.QuickAssistStatusText, phase);
            Update_Vm_ScanNetworkCommand(vm.ScanNetworkCommand, phase);
            Update_Vm_ApplyStaticIpCommand(vm.ApplyStaticIpCommand, phase);
            Update_Vm_ApplyDhcpCommand(vm.ApplyDhcpCommand, phase);
            Update_Vm_RestoreNetworkCommand(vm.RestoreNetworkCommand, phase);
            Update_Vm_DnsGoogleCommand(vm.DnsGoogleCommand, phase);
            Update_Vm_DnsCloudflareCommand(vm.DnsCloudflareCommand, phase);
            Update_Vm_DnsAutoCommand(vm.DnsAutoCommand, phase);
            Update_Vm_FlushDnsCommand(vm.FlushDnsCommand, phase);
            Update_Vm_ResetTcpIpCommand(vm.ResetTcpIpCommand, phase);
            Update_Vm_StaticIp(vm.StaticIp, phase);
            Update_Vm_StaticPrefix(vm.StaticPrefix, phase);
            Update_Vm_StaticGateway(vm.StaticGateway, phase);
            Update_Vm_NetworkDetail(vm.NetworkDetail, phase);
            Update_Vm_VirtualRamInitialMb(vm.VirtualRamInitialMb, phase);
            Update_Vm_VirtualRamMaxMb(vm.VirtualRamMaxMb, phase);
            Update_Vm_SetVirtualRamCommand(vm.SetVirtualRamCommand, phase);
            Update_Vm_RestoreVirtualRamCommand(vm.RestoreVirtualRamCommand, phase);
            Update_Vm_QuickToolCommand(vm.QuickToolCommand, phase);
            Update_Vm_HostsPreviewLine(vm.HostsPreviewLine, phase);
            Update_Vm_IsWindows11(vm.IsWindows11, phase);
            Update_Vm_IsWindows10Only(vm.IsWindows10Only, phase);
            Update_Vm_TaskbarLeftCommand(vm.TaskbarLeftCommand, phase);
            Update_Vm_TaskbarCenterCommand(vm.TaskbarCenterCommand, phase);
            Update_Vm_NewComputerName(vm.NewComputerName, phase);
            Update_Vm_ManualDateText(vm.ManualDateText, phase);
            Update_Vm_SetVnTimezoneCommand(vm.SetVnTimezoneCommand, phase);
            Update_Vm_SyncInternetTimeCommand(vm.SyncInternetTimeCommand, phase);
            Update_Vm_FillCurrentDateTimeCommand(vm.FillCurrentDateTimeCommand, phase);
            Update_Vm_SetManualDateCommand(vm.SetManualDateCommand, phase);
            Update_Vm_SoftwareSpec(vm.SoftwareSpec, phase);
            Update_Vm_HardwareSpec(vm.HardwareSpec, phase);
            Update_Vm_CleanTempCommand(vm.CleanTempCommand, phase);
            Update_Vm_OpenDiskManagementCommand(vm.OpenDiskManagementCommand, phase);
            Update_Vm_InstallWingetCommand(vm.InstallWingetCommand, phase);
            Update_Vm_RefreshLibraryCommand(vm.RefreshLibraryCommand, phase);
            Update_Vm_SetHighPerformancePlanCommand(vm.SetHighPerformancePlanCommand, phase);
            Update_Vm_SetUltimatePerformancePlanCommand(vm.SetUltimatePerformancePlanCommand, phase);
            Update_Vm_DisableHibernateCommand(vm.DisableHibernateCommand, phase);
            Update_Vm_OpenPowerOptionsCommand(vm.OpenPowerOptionsCommand, phase);
            Update_Vm_Drivers(vm.Drivers, phase);
            Update_Vm_BackupDriversCommand(vm.BackupDriversCommand, phase);
            Update_Vm_RestoreDriversCommand(vm.RestoreDriversCommand, phase);
            Update_Vm_ListDriversCommand(vm.ListDriversCommand, phase);
            Update_Vm_DriverDir(vm.DriverDir, phase);
            Update_Vm_OpenDriverFolderCommand(vm.OpenDriverFolderCommand, phase);
            Update_Vm_DriverCountText(vm.DriverCountText, phase);
            Update_Vm_DriverHint(vm.DriverHint, phase);
            Update_Vm_WifiProfiles(vm.WifiProfiles, phase);
            Update_Vm_AvailableWifi(vm.AvailableWifi, phase);
            Update_Vm_WifiAdapterText(vm.WifiAdapterText, phase);
            Update_Vm_WifiAuthText(vm.WifiAuthText, phase);
            Update_Vm_WifiGatewayText(vm.WifiGatewayText, phase);
            Update_Vm_WifiDnsText(vm.WifiDnsText, phase);
            Update_Vm_WifiMacText(vm.WifiMacText, phase);
            Update_Vm_WifiIpText(vm.WifiIpText, phase);
            Update_Vm_WifiBandText(vm.WifiBandText, phase);
            Update_Vm_WifiSpeedText(vm.WifiSpeedText, phase);
            Update_Vm_WifiSignalText(vm.WifiSignalText, phase);
            Update_Vm_WifiCurrentSsid(vm.WifiCurrentSsid, phase);
            Update_Vm_RefreshWifiCommand(vm.RefreshWifiCommand, phase);
            Update_Vm_WifiSummary(vm.WifiSummary, phase);
            Update_Vm_HasLeftovers(vm.HasLeftovers, phase);
            Update_Vm_VisibleLeftovers(vm.VisibleLeftovers, phase);
            Update_Vm_SelectAllLeftoversCommand(vm.SelectAllLeftoversCommand, phase);
            Update_Vm_DeselectAllLeftoversCommand(vm.DeselectAllLeftoversCommand, phase);
            Update_Vm_SetLeftoverFilterCommand(vm.SetLeftoverFilterCommand, phase);
            Update_Vm_LeftoverStatsText(vm.LeftoverStatsText, phase);
            Update_Vm_SelectedApp(vm.SelectedApp, phase);
            Update_Vm_OpenInstallLocationCommand(vm.OpenInstallLocationCommand, phase);
        }
    }

    /// <summary>
    /// Listens to the view model. SystemConfigPage has no per-property tracking: any change reruns
    /// the whole update; setters that get the value they already hold change nothing.
    /// </summary>
    private sealed class SystemConfigPage_obj1_BindingsTracking
    {
        /// <summary>
        /// Weak so that the view model's event subscription, which holds this tracker, does not
        /// keep the bindings object and its page alive.
        /// </summary>
        private readonly WeakReference<SystemConfigPage_obj1_Bindings> _weakRefToBindingObj;
        /// <summary>
        /// The view model currently subscribed to, kept so the next call can unsubscribe it.
        /// </summary>
        private SystemConfigViewModel cache_Vm;

        public SystemConfigPage_obj1_BindingsTracking(SystemConfigPage_obj1_Bindings obj) =>
            _weakRefToBindingObj = new WeakReference<SystemConfigPage_obj1_Bindings>(obj);

        public SystemConfigPage_obj1_Bindings TryGetBindingObject() =>
            _weakRefToBindingObj.TryGetTarget(out var bindings) ? bindings : null;

        /// <summary>
        /// Passing the same view model twice leaves a single subscription, and passing null only
        /// unhooks.
        /// </summary>
        public void UpdatePropertyChangedListener(SystemConfigViewModel obj)
        {
            if (cache_Vm != null)
                cache_Vm.PropertyChanged -= PropertyChanged_Vm;
            cache_Vm = obj;
            if (obj != null)
                obj.PropertyChanged += PropertyChanged_Vm;
        }

        public void PropertyChanged_Vm(object sender, PropertyChangedEventArgs e)
        {
            // Does nothing after the bindings object has been collected or when the sender is not
            // a SystemConfigViewModel; otherwise the sender, not cache_Vm, is pushed with
            // DATA_CHANGED.
            if (TryGetBindingObject() is { } bindings && sender is SystemConfigViewModel vm)
                bindings.Update_Vm(vm, DATA_CHANGED);
        }

        // Nothing bound here reads the Wi-Fi lists' counts; ItemsSource follows their changes itself.
        public void UpdateChildListeners_Vm_WifiProfiles(ObservableCollection<WifiSavedProfile> obj) { }

        public void UpdateChildListeners_Vm_AvailableWifi(ObservableCollection<WifiAvailableNetwork> obj) { }
    }

    /// <summary>The property setters the generated Update_Vm_X methods call.</summary>
    private static class XamlBindingSetters
    {
        /// <summary>
        /// The value-type setters take no targetNullValue, since a bool, double or Visibility
        /// cannot be null.
        /// </summary>
        public static void Set_Microsoft_UI_Xaml_Controls_Control_IsEnabled(Control obj, bool value) => obj.IsEnabled = value;

        public static void Set_Microsoft_UI_Xaml_Controls_ProgressRing_IsActive(ProgressRing obj, bool value) => obj.IsActive = value;

        public static void Set_Microsoft_UI_Xaml_Controls_NumberBox_Value(NumberBox obj, double value) => obj.Value = value;

        public static void Set_Microsoft_UI_Xaml_UIElement_Visibility(UIElement obj, Visibility value) => obj.Visibility = value;

        // targetNullValue is null at every call of the object setters.
        public static void Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(ButtonBase obj, ICommand value, string targetNullValue) => obj.Command = value;

        /// <summary>
        /// The object setters assign null as it is; only the three text setters below use
        /// targetNullValue.
        /// </summary>
        public static void Set_Microsoft_UI_Xaml_Controls_ItemsControl_ItemsSource(ItemsControl obj, object value, string targetNullValue) => obj.ItemsSource = value;

        public static void Set_Microsoft_UI_Xaml_Controls_Primitives_Selector_SelectedItem(Selector obj, object value, string targetNullValue) => obj.SelectedItem = value;

        /// <summary>
        /// Null text falls back to targetNullValue and then to the empty string, so the element
        /// never receives null.
        /// </summary>
        public static void Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(TextBlock obj, string value, string targetNullValue) =>
            obj.Text = value ?? targetNullValue ?? string.Empty;

        public static void Set_Microsoft_UI_Xaml_Controls_TextBox_Text(TextBox obj, string value, string targetNullValue) =>
            obj.Text = value ?? targetNullValue ?? string.Empty;

        public static void Set_Microsoft_UI_Xaml_Documents_Run_Text(Run obj, string value, string targetNullValue) =>
            obj.Text = value ?? targetNullValue ?? string.Empty;
    }
}
