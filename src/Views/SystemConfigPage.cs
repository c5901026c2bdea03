using System.CodeDom.Compiler;
using WinRT;
using WinRT.Interop;
using Windows.Storage.Pickers;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation.Peers;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Markup;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using System;
using System.Collections.ObjectModel;
using GalvoTor.App;
using GalvoTor.App.Views;
using GalvoTor.Core;
using GalvoTor.Core.Models;
using GalvoTor.Core.Services;
using Windows.Foundation;
using Windows.Foundation.Collections;
namespace GalvoTor.App.Views
{
    public sealed partial class SystemConfigPage : global::Microsoft.UI.Xaml.Controls.Page, global::Microsoft.UI.Xaml.Markup.IComponentConnector
    {
        private partial class SystemConfigPage_obj1_Bindings : global::Microsoft.UI.Xaml.Markup.IComponentConnector, ISystemConfigPage_Bindings
        {
            /// <summary>
            /// Mirrors IsBusy onto three buttons and three progress rings. It runs when phase has
            /// bit 0, 30 or 31 set, so busy changes reach these controls on any of those passes.
            /// </summary>
            private void Update_Vm_IsBusy(global::System.Boolean obj, int phase)
            {
                // The buttons get the InvertBool result, so they are disabled exactly while the
                // rings spin. The rings take the raw flag. Changing one side without the other
                // leaves a control enabled during work, or a ring idle.
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Control_IsEnabled(obj55, (global::System.Boolean)LookupConverter("InvertBool").Convert(obj, typeof(global::System.Boolean), null, null));
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Control_IsEnabled(obj56, (global::System.Boolean)LookupConverter("InvertBool").Convert(obj, typeof(global::System.Boolean), null, null));
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Control_IsEnabled(obj57, (global::System.Boolean)LookupConverter("InvertBool").Convert(obj, typeof(global::System.Boolean), null, null));
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_ProgressRing_IsActive(obj195, obj);
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_ProgressRing_IsActive(obj224, obj);
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_ProgressRing_IsActive(obj271, obj);
                }
            }
            /// <summary>
            /// Command setters test only bits 0 and 31. A pass that carries only bit 30 leaves the
            /// button's command unchanged, unlike the text and bool setters below.
            /// </summary>
            private void Update_Vm_DisableQuickAssistAdminCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj56, obj, null);
                }
            }
            private void Update_Vm_PromptAdminCredentialsCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj57, obj, null);
                }
            }
            private void Update_Vm_QuickAssistStatusText(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj58, obj, null);
                }
            }
            private void Update_Vm_ScanNetworkCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj59, obj, null);
                }
            }
            private void Update_Vm_ApplyStaticIpCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj60, obj, null);
                }
            }
            private void Update_Vm_ApplyDhcpCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj61, obj, null);
                }
            }
            private void Update_Vm_RestoreNetworkCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj62, obj, null);
                }
            }
            private void Update_Vm_DnsGoogleCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj63, obj, null);
                }
            }
            private void Update_Vm_DnsCloudflareCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj64, obj, null);
                }
            }
            private void Update_Vm_DnsAutoCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj65, obj, null);
                }
            }
            private void Update_Vm_FlushDnsCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj66, obj, null);
                }
            }
            private void Update_Vm_ResetTcpIpCommand(global::CommunityToolkit.Mvvm.Input.IRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj67, obj, null);
                }
            }
            /// <summary>
            /// Text setters also accept bit 30, so a pass carrying only that bit still refreshes
            /// the field.
            /// </summary>
            private void Update_Vm_StaticIp(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBox_Text(obj68, obj, null);
                }
            }
            private void Update_Vm_StaticPrefix(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBox_Text(obj69, obj, null);
                }
            }
            private void Update_Vm_StaticGateway(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBox_Text(obj70, obj, null);
                }
            }
            private void Update_Vm_NetworkDetail(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj71, obj, null);
                }
            }
            /// <summary>
            /// The Int32 is widened to the double that NumberBox.Value holds. Any int fits exactly,
            /// so nothing is lost.
            /// </summary>
            private void Update_Vm_VirtualRamInitialMb(global::System.Int32 obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_NumberBox_Value(obj72, obj);
                }
            }
            private void Update_Vm_VirtualRamMaxMb(global::System.Int32 obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_NumberBox_Value(obj73, obj);
                }
            }
            private void Update_Vm_SetVirtualRamCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj74, obj, null);
                }
            }
            private void Update_Vm_RestoreVirtualRamCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj75, obj, null);
                }
            }
            /// <summary>
            /// One command instance is shared by eight buttons. Replacing it rebinds all eight at
            /// once.
            /// </summary>
            private void Update_Vm_QuickToolCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand<global::System.String> obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj76, obj, null);
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj77, obj, null);
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj78, obj, null);
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj79, obj, null);
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj80, obj, null);
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj81, obj, null);
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj82, obj, null);
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj83, obj, null);
                }
            }
            private void Update_Vm_HostsPreviewLine(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj85, obj, null);
                }
            }
            /// <summary>
            /// Unlike IsWindows10Only's neighbours that carry bit 30, this and IsWindows10Only run
            /// only on bits 0 and 31. A bit-30-only pass does not change these panels' visibility.
            /// </summary>
            private void Update_Vm_IsWindows11(global::System.Boolean obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj86, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("BoolToVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), null, null));
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj87, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("BoolToVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), null, null));
                }
            }
            private void Update_Vm_IsWindows10Only(global::System.Boolean obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj88, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("BoolToVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), null, null));
                }
            }
            private void Update_Vm_TaskbarLeftCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj89, obj, null);
                }
            }
            private void Update_Vm_TaskbarCenterCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj90, obj, null);
                }
            }
            private void Update_Vm_NewComputerName(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    // One value feeds both an editable TextBox and a read-only TextBlock, so the
                    // label always shows the same name as the field.
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBox_Text(obj91, obj, null);
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj98, obj, null);
                }
            }
            private void Update_Vm_ManualDateText(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBox_Text(obj93, obj, null);
                }
            }
            private void Update_Vm_SetVnTimezoneCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj94, obj, null);
                }
            }
            private void Update_Vm_SyncInternetTimeCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj95, obj, null);
                }
            }
            private void Update_Vm_FillCurrentDateTimeCommand(global::CommunityToolkit.Mvvm.Input.IRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj96, obj, null);
                }
            }
            private void Update_Vm_SetManualDateCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj97, obj, null);
                }
            }
            private void Update_Vm_SoftwareSpec(global::System.Collections.ObjectModel.ObservableCollection<global::GalvoTor.Core.Services.SpecItem> obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_ItemsControl_ItemsSource(obj99, obj, null);
                }
            }
            private void Update_Vm_HardwareSpec(global::System.Collections.ObjectModel.ObservableCollection<global::GalvoTor.Core.Services.SpecItem> obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_ItemsControl_ItemsSource(obj100, obj, null);
                }
            }
            private void Update_Vm_CleanTempCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj101, obj, null);
                }
            }
            private void Update_Vm_OpenDiskManagementCommand(global::CommunityToolkit.Mvvm.Input.IRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj102, obj, null);
                }
            }
            private void Update_Vm_InstallWingetCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj103, obj, null);
                }
            }
            private void Update_Vm_RefreshLibraryCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj104, obj, null);
                }
            }
            private void Update_Vm_SetHighPerformancePlanCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj105, obj, null);
                }
            }
            private void Update_Vm_SetUltimatePerformancePlanCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj106, obj, null);
                }
            }
            private void Update_Vm_DisableHibernateCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj107, obj, null);
                }
            }
            private void Update_Vm_OpenPowerOptionsCommand(global::CommunityToolkit.Mvvm.Input.IRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj108, obj, null);
                }
            }
            private void Update_Vm_Drivers(global::System.Collections.ObjectModel.ObservableCollection<global::GalvoTor.Core.Models.DriverEntry> obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_ItemsControl_ItemsSource(obj109, obj, null);
                }
            }
            private void Update_Vm_BackupDriversCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj110, obj, null);
                }
            }
            private void Update_Vm_RestoreDriversCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj111, obj, null);
                }
            }
            /// <summary>
            /// Two buttons share the list command and are updated together.
            /// </summary>
            private void Update_Vm_ListDriversCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj112, obj, null);
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj123, obj, null);
                }
            }
            private void Update_Vm_DriverDir(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBox_Text(obj113, obj, null);
                }
            }
            private void Update_Vm_OpenDriverFolderCommand(global::CommunityToolkit.Mvvm.Input.IRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj115, obj, null);
                }
            }
            private void Update_Vm_DriverCountText(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    // The same count text goes to two TextBlocks.
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj124, obj, null);
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj125, obj, null);
                }
            }
            private void Update_Vm_DriverHint(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj126, obj, null);
                }
            }
            /// <summary>
            /// Child listeners are moved to the new collection before the phase test. Tracking
            /// therefore follows the current collection on every call, even when ItemsSource is not
            /// reset.
            /// </summary>
            private void Update_Vm_WifiProfiles(global::System.Collections.ObjectModel.ObservableCollection<global::GalvoTor.Core.Models.WifiSavedProfile> obj, int phase)
            {
                bindingsTracking.UpdateChildListeners_Vm_WifiProfiles(obj);
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_ItemsControl_ItemsSource(obj127, obj, null);
                }
            }
            /// <summary>
            /// As with WifiProfiles, listener tracking is updated unconditionally, before the mask
            /// check.
            /// </summary>
            private void Update_Vm_AvailableWifi(global::System.Collections.ObjectModel.ObservableCollection<global::GalvoTor.Core.Models.WifiAvailableNetwork> obj, int phase)
            {
                bindingsTracking.UpdateChildListeners_Vm_AvailableWifi(obj);
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_ItemsControl_ItemsSource(obj133, obj, null);
                }
            }
            private void Update_Vm_WifiAdapterText(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Documents_Run_Text(obj142, obj, null);
                }
            }
            private void Update_Vm_WifiAuthText(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Documents_Run_Text(obj143, obj, null);
                }
            }
            private void Update_Vm_WifiGatewayText(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj144, obj, null);
                }
            }
            private void Update_Vm_WifiDnsText(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj145, obj, null);
                }
            }
            private void Update_Vm_WifiMacText(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj146, obj, null);
                }
            }
            private void Update_Vm_WifiIpText(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj147, obj, null);
                }
            }
            private void Update_Vm_WifiBandText(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj148, obj, null);
                }
            }
            private void Update_Vm_WifiSpeedText(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj149, obj, null);
                }
            }
            private void Update_Vm_WifiSignalText(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj150, obj, null);
                }
            }
            private void Update_Vm_WifiCurrentSsid(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj151, obj, null);
                }
            }
            private void Update_Vm_RefreshWifiCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj152, obj, null);
                }
            }
            private void Update_Vm_WifiSummary(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj153, obj, null);
                }
            }
            /// <summary>
            /// Both panels use BoolToVis. The second passes "invert" as the converter parameter, so
            /// the converter can show that panel in the opposite state: one for when leftovers
            /// exist, one for when none do.
            /// </summary>
            private void Update_Vm_HasLeftovers(global::System.Boolean obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj154, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("BoolToVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), null, null));
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj155, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("BoolToVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), "invert", null));
                }
            }
            private void Update_Vm_VisibleLeftovers(global::System.Collections.ObjectModel.ObservableCollection<global::GalvoTor.Core.Models.LeftoverItem> obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_ItemsControl_ItemsSource(obj156, obj, null);
                }
            }
            private void Update_Vm_SelectAllLeftoversCommand(global::CommunityToolkit.Mvvm.Input.IRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj164, obj, null);
                }
            }
            private void Update_Vm_DeselectAllLeftoversCommand(global::CommunityToolkit.Mvvm.Input.IRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj165, obj, null);
                }
            }
            /// <summary>
            /// One filter command drives three buttons. The string argument each passes is not set
            /// here.
            /// </summary>
            private void Update_Vm_SetLeftoverFilterCommand(global::CommunityToolkit.Mvvm.Input.IRelayCommand<global::System.String> obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj167, obj, null);
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj168, obj, null);
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj169, obj, null);
                }
            }
            private void Update_Vm_LeftoverStatsText(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj171, obj, null);
                }
            }
            /// <summary>
            /// A null app skips the six detail setters entirely. The name, publisher and other
            /// TextBlocks then keep whatever they last showed, while the selector's SelectedItem is
            /// still set to null below.
            /// </summary>
            private void Update_Vm_SelectedApp(global::GalvoTor.Core.Models.InstalledApp obj, int phase)
            {
                if (obj is not null && (phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    {
                        // Each child setter repeats the same phase test, so passing phase through
                        // keeps their refresh rules identical to this method's.
                        Update_Vm_SelectedApp_Name(obj.Name, phase);
                        Update_Vm_SelectedApp_Publisher(obj.Publisher, phase);
                        Update_Vm_SelectedApp_InstallLocation(obj.InstallLocation, phase);
                        Update_Vm_SelectedApp_InstallDate(obj.InstallDate, phase);
                        Update_Vm_SelectedApp_SizeText(obj.SizeText, phase);
                        Update_Vm_SelectedApp_Version(obj.Version, phase);
                    }
                }
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    // SelectedItem is pushed after the details, and also when obj is null, so the
                    // list selection clears even though the text fields are left alone.
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_Selector_SelectedItem(obj184, obj, null);
                }
            }
            private void Update_Vm_SelectedApp_Name(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    // The last argument is the fallback shown when Name is null. Here it is the
                    // "no app selected" prompt rather than an empty string.
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj172, obj, "Chưa chọn ứng dụng");
                }
            }
            private void Update_Vm_SelectedApp_Publisher(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    // Publisher and install location fall back to an empty string, so a null value
                    // blanks the line.
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj173, obj, "");
                }
            }
            private void Update_Vm_SelectedApp_InstallLocation(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj174, obj, "");
                }
            }
            private void Update_Vm_OpenInstallLocationCommand(global::CommunityToolkit.Mvvm.Input.IRelayCommand obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj176, obj, null);
                }
            }
            private void Update_Vm_SelectedApp_InstallDate(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    // Date, size and version fall back to a dash, so a null value shows a visible
                    // placeholder instead of an empty cell.
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj181, obj, "—");
                }
            }
            private void Update_Vm_SelectedApp_SizeText(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj182, obj, "—");
                }
            }
            private void Update_Vm_SelectedApp_Version(global::System.String obj, int phase)
            {
                if ((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
                {
                    SystemConfigPage.XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj183, obj, "—");
                }
            }
        }
    }
}
