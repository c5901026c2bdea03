using System.Collections.ObjectModel;
using System.ComponentModel;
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
    private const int DATA_CHANGED = 1 << 31;
    private const int NOT_PHASED = 1 << 30;

    // Elements the hand bindings (SystemConfigPage.xaml.cs) and the tab strip use.
    private TextBlock LogText, SideQueueTitleText, SidePaneTitleText, SideFreedLabelText;
    private TextBlock CleanProgressTextBlock, CleanCurrentPathText, CleanItemFreedTextBlock, CleanEtaHintText;
    private TextBlock CleanFreedTextBlock, CleanPhaseTitleText, CleanCurrentItemText;
    private TextBlock SecurityTamperText, SecurityFirewallText, SecurityDefenderText;
    private ItemsControl CleanActivityList, AppCacheGroupList;
    private ProgressBar CleanProgressBar, CleanTabProgressBar;
    private ScrollViewer TabContent0, TabContent1, TabContent3, TabContent4, TabContent5, TabContent6;
    private Grid TabContent2;
    private Button ClearLogButton, OpenCpuLookupButton, OpenDriverSearchButton, OpenControlPanelButton;
    private Button ClearInstallHistoryButton, ClearAppDataSignOutButton;
    private Button SelectAllAppCacheButton, DeselectAllAppCacheButton, CleanAppCacheButton;
    private Button RefreshSecurityButton, FirewallOnButton, FirewallOffButton, UsbAllowButton, UsbBlockButton;
    private Button OpenWindowsSecurityButton, OpenDefenderExclusionsButton, EnableQuickAssistAdminButton;

    private readonly ISystemConfigPage_Bindings Bindings;

    public SystemConfigViewModel Vm { get; } = App.Services.GetRequiredService<SystemConfigViewModel>();

    public SystemConfigPage()
    {
        var bindings = new SystemConfigPage_obj1_Bindings(this);
        Bindings = bindings;
        XamlLoader.Load(this, "Views/SystemConfigPage.xaml", bindings);
        DataContext = Vm;
        Bindings.Initialize();
        InitializeVmBindings();
    }

    private void Tab_ItemClick(object sender, ItemClickEventArgs e)
    {
        if (e.ClickedItem is ConfigTab tab)
            Vm.SelectedTabIndex = tab.Index;
    }

    public void Connect(int connectionId, object target) => ((IComponentConnector)Bindings).Connect(connectionId, target);

    public IComponentConnector GetBindingConnector(int connectionId, object target) => (IComponentConnector)Bindings;

    private interface ISystemConfigPage_Bindings
    {
        void Initialize();
    }

    private partial class SystemConfigPage_obj1_Bindings
    {
        // No UIElement field besides the obj<N> ones: the page is held weakly, for its converters.
        private readonly SystemConfigViewModel dataRoot_Vm;
        private readonly WeakReference<SystemConfigPage> converterLookupRoot;
        private readonly SystemConfigPage_obj1_BindingsTracking bindingsTracking;

        private ContentControl obj55;
        private Button obj56, obj57, obj59, obj60, obj61, obj62, obj63, obj64, obj65, obj66, obj67, obj74, obj75;
        private Button obj76, obj77, obj78, obj79, obj80, obj81, obj82, obj83, obj89, obj90, obj94, obj95, obj96, obj97;
        private Button obj101, obj102, obj103, obj104, obj105, obj106, obj107, obj108, obj110, obj111, obj112, obj115, obj123;
        private Button obj152, obj164, obj165, obj167, obj168, obj169, obj176;
        private TextBox obj68, obj69, obj70, obj91, obj93, obj113;
        private NumberBox obj72, obj73;
        private TextBlock obj58, obj71, obj85, obj98, obj124, obj125, obj126, obj144, obj145, obj146, obj147, obj148, obj149, obj150, obj151, obj153;
        private TextBlock obj171, obj172, obj173, obj174, obj181, obj182, obj183;
        private StackPanel obj86, obj87, obj88, obj154, obj155;
        private ItemsControl obj99, obj100, obj109, obj127, obj133, obj156;
        private Run obj142, obj143;
        private ListView obj184;
        private ProgressRing obj195, obj224, obj271;

        public SystemConfigPage_obj1_Bindings(SystemConfigPage page)
        {
            dataRoot_Vm = page.Vm;
            converterLookupRoot = new WeakReference<SystemConfigPage>(page);
            bindingsTracking = new SystemConfigPage_obj1_BindingsTracking(this);
        }

        public void Initialize()
        {
            // The first pass is NOT_PHASED, as the generator's Initialize; phase 0 (bit 0) as well,
            // since the command setters skip NOT_PHASED.
            Update_Vm(dataRoot_Vm, NOT_PHASED | (1 << 0));
            bindingsTracking.UpdatePropertyChangedListener(dataRoot_Vm);
        }

        public void Connect(int connectionId, object target)
        {
            var vm = dataRoot_Vm;
            switch (connectionId)
            {
                case 55: obj55 = (ContentControl)target; break;
                case 56: obj56 = (Button)target; break;
                case 57: obj57 = (Button)target; break;
                case 58: obj58 = (TextBlock)target; break;
                case 59: obj59 = (Button)target; break;
                case 60: obj60 = (Button)target; break;
                case 61: obj61 = (Button)target; break;
                case 62: obj62 = (Button)target; break;
                case 63: obj63 = (Button)target; break;
                case 64: obj64 = (Button)target; break;
                case 65: obj65 = (Button)target; break;
                case 66: obj66 = (Button)target; break;
                case 67: obj67 = (Button)target; break;
                // TwoWay: the inputs the commands read write back to the view model.
                case 68: obj68 = (TextBox)target; obj68.TextChanged += (_, _) => vm.StaticIp = obj68.Text; break;
                case 69: obj69 = (TextBox)target; obj69.TextChanged += (_, _) => vm.StaticPrefix = obj69.Text; break;
                case 70: obj70 = (TextBox)target; obj70.TextChanged += (_, _) => vm.StaticGateway = obj70.Text; break;
                case 71: obj71 = (TextBlock)target; break;
                case 72:
                    obj72 = (NumberBox)target;
                    obj72.ValueChanged += (s, _) => { if (!double.IsNaN(s.Value)) vm.VirtualRamInitialMb = (int)s.Value; };
                    break;
                case 73:
                    obj73 = (NumberBox)target;
                    obj73.ValueChanged += (s, _) => { if (!double.IsNaN(s.Value)) vm.VirtualRamMaxMb = (int)s.Value; };
                    break;
                case 74: obj74 = (Button)target; break;
                case 75: obj75 = (Button)target; break;
                case 76: obj76 = (Button)target; break;
                case 77: obj77 = (Button)target; break;
                case 78: obj78 = (Button)target; break;
                case 79: obj79 = (Button)target; break;
                case 80: obj80 = (Button)target; break;
                case 81: obj81 = (Button)target; break;
                case 82: obj82 = (Button)target; break;
                case 83: obj83 = (Button)target; break;
                case 85: obj85 = (TextBlock)target; break;
                case 86: obj86 = (StackPanel)target; break;
                case 87: obj87 = (StackPanel)target; break;
                case 88: obj88 = (StackPanel)target; break;
                case 89: obj89 = (Button)target; break;
                case 90: obj90 = (Button)target; break;
                case 91: obj91 = (TextBox)target; obj91.TextChanged += (_, _) => vm.NewComputerName = obj91.Text; break;
                case 93: obj93 = (TextBox)target; obj93.TextChanged += (_, _) => vm.ManualDateText = obj93.Text; break;
                case 94: obj94 = (Button)target; break;
                case 95: obj95 = (Button)target; break;
                case 96: obj96 = (Button)target; break;
                case 97: obj97 = (Button)target; break;
                case 98: obj98 = (TextBlock)target; break;
                case 99: obj99 = (ItemsControl)target; break;
                case 100: obj100 = (ItemsControl)target; break;
                case 101: obj101 = (Button)target; break;
                case 102: obj102 = (Button)target; break;
                case 103: obj103 = (Button)target; break;
                case 104: obj104 = (Button)target; break;
                case 105: obj105 = (Button)target; break;
                case 106: obj106 = (Button)target; break;
                case 107: obj107 = (Button)target; break;
                case 108: obj108 = (Button)target; break;
                case 109: obj109 = (ItemsControl)target; break;
                case 110: obj110 = (Button)target; break;
                case 111: obj111 = (Button)target; break;
                case 112: obj112 = (Button)target; break;
                case 113: obj113 = (TextBox)target; obj113.TextChanged += (_, _) => vm.DriverDir = obj113.Text; break;
                case 115: obj115 = (Button)target; break;
                case 123: obj123 = (Button)target; break;
                case 124: obj124 = (TextBlock)target; break;
                case 125: obj125 = (TextBlock)target; break;
                case 126: obj126 = (TextBlock)target; break;
                case 127: obj127 = (ItemsControl)target; break;
                case 133: obj133 = (ItemsControl)target; break;
                case 142: obj142 = (Run)target; break;
                case 143: obj143 = (Run)target; break;
                case 144: obj144 = (TextBlock)target; break;
                case 145: obj145 = (TextBlock)target; break;
                case 146: obj146 = (TextBlock)target; break;
                case 147: obj147 = (TextBlock)target; break;
                case 148: obj148 = (TextBlock)target; break;
                case 149: obj149 = (TextBlock)target; break;
                case 150: obj150 = (TextBlock)target; break;
                case 151: obj151 = (TextBlock)target; break;
                case 152: obj152 = (Button)target; break;
                case 153: obj153 = (TextBlock)target; break;
                case 154: obj154 = (StackPanel)target; break;
                case 155: obj155 = (StackPanel)target; break;
                case 156: obj156 = (ItemsControl)target; break;
                case 164: obj164 = (Button)target; break;
                case 165: obj165 = (Button)target; break;
                case 167: obj167 = (Button)target; break;
                case 168: obj168 = (Button)target; break;
                case 169: obj169 = (Button)target; break;
                case 171: obj171 = (TextBlock)target; break;
                case 172: obj172 = (TextBlock)target; break;
                case 173: obj173 = (TextBlock)target; break;
                case 174: obj174 = (TextBlock)target; break;
                case 176: obj176 = (Button)target; break;
                case 181: obj181 = (TextBlock)target; break;
                case 182: obj182 = (TextBlock)target; break;
                case 183: obj183 = (TextBlock)target; break;
                case 184:
                    obj184 = (ListView)target;
                    obj184.SelectionChanged += (_, _) => vm.SelectedApp = obj184.SelectedItem as InstalledApp;
                    break;
                case 195: obj195 = (ProgressRing)target; break;
                case 224: obj224 = (ProgressRing)target; break;
                case 271: obj271 = (ProgressRing)target; break;
            }
        }

        public IComponentConnector GetBindingConnector(int connectionId, object target) => null;

        private IValueConverter LookupConverter(string key) =>
            converterLookupRoot.TryGetTarget(out var page) ? page.LookupConverter(key) : null;

        /// <summary>Pushes every x:Bind property of the view model through its Update_Vm_X.</summary>
        public void Update_Vm(SystemConfigViewModel vm, int phase)
        {
            if (vm == null)
                return;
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
        private readonly WeakReference<SystemConfigPage_obj1_Bindings> _weakRefToBindingObj;
        private SystemConfigViewModel cache_Vm;

        public SystemConfigPage_obj1_BindingsTracking(SystemConfigPage_obj1_Bindings obj) =>
            _weakRefToBindingObj = new WeakReference<SystemConfigPage_obj1_Bindings>(obj);

        public SystemConfigPage_obj1_Bindings TryGetBindingObject() =>
            _weakRefToBindingObj.TryGetTarget(out var bindings) ? bindings : null;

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
        public static void Set_Microsoft_UI_Xaml_Controls_Control_IsEnabled(Control obj, bool value) => obj.IsEnabled = value;

        public static void Set_Microsoft_UI_Xaml_Controls_ProgressRing_IsActive(ProgressRing obj, bool value) => obj.IsActive = value;

        public static void Set_Microsoft_UI_Xaml_Controls_NumberBox_Value(NumberBox obj, double value) => obj.Value = value;

        public static void Set_Microsoft_UI_Xaml_UIElement_Visibility(UIElement obj, Visibility value) => obj.Visibility = value;

        // targetNullValue is null at every call of the object setters.
        public static void Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(ButtonBase obj, ICommand value, string targetNullValue) => obj.Command = value;

        public static void Set_Microsoft_UI_Xaml_Controls_ItemsControl_ItemsSource(ItemsControl obj, object value, string targetNullValue) => obj.ItemsSource = value;

        public static void Set_Microsoft_UI_Xaml_Controls_Primitives_Selector_SelectedItem(Selector obj, object value, string targetNullValue) => obj.SelectedItem = value;

        public static void Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(TextBlock obj, string value, string targetNullValue) =>
            obj.Text = value ?? targetNullValue ?? string.Empty;

        public static void Set_Microsoft_UI_Xaml_Controls_TextBox_Text(TextBox obj, string value, string targetNullValue) =>
            obj.Text = value ?? targetNullValue ?? string.Empty;

        public static void Set_Microsoft_UI_Xaml_Documents_Run_Text(Run obj, string value, string targetNullValue) =>
            obj.Text = value ?? targetNullValue ?? string.Empty;
    }
}
