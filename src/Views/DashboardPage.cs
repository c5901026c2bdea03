/*
 * Keeps the dashboard page's bindings in step with its DashboardViewModel by reacting to the view
 * model's property-change notifications. A tracking class nested in the bindings class receives
 * each PropertyChanged event and finds the bindings object it serves. It then reads the changed
 * property from the sender again and passes the fresh value to the matching Update_Vm_ method,
 * along with the DATA_CHANGED flag. A null or empty property name refreshes every tracked property
 * in one pass, a known name refreshes only that property, and any other name is ignored. Nothing
 * is pushed when no bindings object is found or when the sender is not a DashboardViewModel.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using WinRT;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using GalvoTor.App.ViewModels;


#pragma warning disable CS1591, CS0169, CS0219, CS8305, CS8981, IDE0008, IDE0040, IDE0049, IDE1006
namespace GalvoTor.App.Views
{
    /// <summary>
    /// UI logic for DashboardPage.xaml.
    /// </summary>
    [global::WinRT.WinRTRuntimeClassName("Microsoft.UI.Xaml.IUIElementOverrides")]
    public sealed partial class DashboardPage : global::Microsoft.UI.Xaml.Controls.Page, global::Microsoft.UI.Xaml.Markup.IComponentConnector
    {
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2606")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::WinRT.WinRTRuntimeClassName("Microsoft.UI.Xaml.Markup.IComponentConnector")]
        private partial class DashboardPage_obj1_Bindings :
            global::Microsoft.UI.Xaml.Markup.IComponentConnector,
            IDashboardPage_Bindings
        {
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2606")]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private partial class DashboardPage_obj1_BindingsTracking
            {
               /// <summary>
               /// Handles PropertyChanged from the page's view model. It has the
               /// PropertyChangedEventHandler shape, so sender arrives as object and its real type
               /// is checked below. The work is all in how the property name is routed. A null or
               /// empty name fans out to every tracked property. A known name runs one update. Any
               /// other name falls through the switch and does nothing. As a worked case, a
               /// notification for "GpuTempText" reaches exactly one case and makes one call,
               /// Update_Vm_GpuTempText, while an empty name makes one call for each of the 56
               /// tracked properties.
               /// </summary>
               public void PropertyChanged_Vm(global::System.Object sender, global::System.ComponentModel.PropertyChangedEventArgs e)
                {
                    // The lookup comes first so that nothing is read from the view model unless
                    // there is a bindings object to receive the values. The result is cast
                    // directly rather than with "as". A null result passes through the cast and is
                    // caught by the check below, but an object of any other type would throw
                    // InvalidCastException here.
                    global::GalvoTor.App.Views.DashboardPage.DashboardPage_obj1_Bindings obj1Bindings = (global::GalvoTor.App.Views.DashboardPage.DashboardPage_obj1_Bindings)this.TryGetBindingObject();
                    // When no bindings object is found the event is dropped completely. The sender
                    // is not inspected, and no Update_Vm_ method runs.
                    if (obj1Bindings != null)
                    {
                        // The name is read once and used for both the empty test and the switch.
                        // Both branches therefore see the same value.
                        string propName = e.PropertyName;
                        // The "as" cast gives null for a null sender or for any sender that is not
                        // a DashboardViewModel. In that case every branch below skips its update,
                        // so notifications from other objects wired to this handler have no
                        // effect.
                        global::GalvoTor.App.ViewModels.DashboardViewModel sender_obj1 = sender as global::GalvoTor.App.ViewModels.DashboardViewModel;
                        // A null or empty PropertyName is the INotifyPropertyChanged way of saying
                        // that all properties may have changed. That is why this branch refreshes
                        // the full set instead of matching a name.
                        if (String.IsNullOrEmpty(propName))
                        {
                            // The sender check is done once here for the whole bulk refresh,
                            // rather than once per property as in the switch below.
                            if (sender_obj1 != null)
                            {
                                // Each value is read from the sender when the call is made, not
                                // taken from the event arguments. Every update therefore sees the
                                // property's current value, even if it changed more than once
                                // before this handler ran. This list matches the switch cases
                                // below one for one and in the same order. A new tracked property
                                // has to be added both here and as a case, or one of the two
                                // notification styles will miss it.
                                obj1Bindings.Update_Vm_RamChannelDisplay(sender_obj1.RamChannelDisplay, DATA_CHANGED);
                                obj1Bindings.Update_Vm_BiosSerialText(sender_obj1.BiosSerialText, DATA_CHANGED);
                                obj1Bindings.Update_Vm_MainboardText(sender_obj1.MainboardText, DATA_CHANGED);
                                obj1Bindings.Update_Vm_MainboardSerialText(sender_obj1.MainboardSerialText, DATA_CHANGED);
                                obj1Bindings.Update_Vm_SpecCpuText(sender_obj1.SpecCpuText, DATA_CHANGED);
                                // The collection object itself is handed over. This handler reacts
                                // only to the view model reporting that the TopProcesses property
                                // changed, so items added to or removed from the same collection
                                // instance do not pass through here.
                                obj1Bindings.Update_Vm_TopProcesses(sender_obj1.TopProcesses, DATA_CHANGED);
                                obj1Bindings.Update_Vm_TopProcessesTotalGbText(sender_obj1.TopProcessesTotalGbText, DATA_CHANGED);
                                obj1Bindings.Update_Vm_TopProcessesSummary(sender_obj1.TopProcessesSummary, DATA_CHANGED);
                                // The smartctl-related values are refreshed one after another:
                                // status text, progress visibility, loading state, action text,
                                // cards, progress value and mode, progress text, busy flag and
                                // availability. Each property is read separately, so if the view
                                // model changes one of them during this pass, later reads see the
                                // newer state.
                                obj1Bindings.Update_Vm_SmartCtlStatusText(sender_obj1.SmartCtlStatusText, DATA_CHANGED);
                                obj1Bindings.Update_Vm_ShowSmartCtlInstallProgress(sender_obj1.ShowSmartCtlInstallProgress, DATA_CHANGED);
                                obj1Bindings.Update_Vm_IsDiskHealthLoading(sender_obj1.IsDiskHealthLoading, DATA_CHANGED);
                                obj1Bindings.Update_Vm_DiskHealthActionText(sender_obj1.DiskHealthActionText, DATA_CHANGED);
                                // DiskHealthCards is passed as the object the property currently
                                // returns. As with TopProcesses, changes inside that object are
                                // not noticed by this handler.
                                obj1Bindings.Update_Vm_DiskHealthCards(sender_obj1.DiskHealthCards, DATA_CHANGED);
                                // Whatever type SmartCtlInstallProgress has is passed through
                                // unchanged. No conversion or range check happens at this level.
                                obj1Bindings.Update_Vm_SmartCtlInstallProgress(sender_obj1.SmartCtlInstallProgress, DATA_CHANGED);
                                obj1Bindings.Update_Vm_IsSmartCtlInstallIndeterminate(sender_obj1.IsSmartCtlInstallIndeterminate, DATA_CHANGED);
                                obj1Bindings.Update_Vm_SmartCtlInstallProgressText(sender_obj1.SmartCtlInstallProgressText, DATA_CHANGED);
                                obj1Bindings.Update_Vm_IsSmartCtlBusy(sender_obj1.IsSmartCtlBusy, DATA_CHANGED);
                                obj1Bindings.Update_Vm_HasSmartCtl(sender_obj1.HasSmartCtl, DATA_CHANGED);
                                obj1Bindings.Update_Vm_DevEnvActionText(sender_obj1.DevEnvActionText, DATA_CHANGED);
                                // DevEnvCount is forwarded as its own type, and any formatting for
                                // display is left to the Update_Vm_ method it reaches.
                                obj1Bindings.Update_Vm_DevEnvCount(sender_obj1.DevEnvCount, DATA_CHANGED);
                                obj1Bindings.Update_Vm_BatteryHealthText(sender_obj1.BatteryHealthText, DATA_CHANGED);
                                // The battery values are forwarded as they are, including
                                // BatteryHealthPercent. No clamping or rounding is applied here,
                                // so any limits depend on the view model.
                                obj1Bindings.Update_Vm_BatteryHealthPercent(sender_obj1.BatteryHealthPercent, DATA_CHANGED);
                                obj1Bindings.Update_Vm_BatteryText(sender_obj1.BatteryText, DATA_CHANGED);
                                obj1Bindings.Update_Vm_HwNetworkText(sender_obj1.HwNetworkText, DATA_CHANGED);
                                obj1Bindings.Update_Vm_HwPowerText(sender_obj1.HwPowerText, DATA_CHANGED);
                                obj1Bindings.Update_Vm_HwFanText(sender_obj1.HwFanText, DATA_CHANGED);
                                obj1Bindings.Update_Vm_HwFanDetailText(sender_obj1.HwFanDetailText, DATA_CHANGED);
                                obj1Bindings.Update_Vm_HwGpuText(sender_obj1.HwGpuText, DATA_CHANGED);
                                // The CPU readings are refreshed next to the realtime hint text
                                // and its visibility flag. Each one is still a separate property
                                // read and a separate update call.
                                obj1Bindings.Update_Vm_CpuTempText(sender_obj1.CpuTempText, DATA_CHANGED);
                                obj1Bindings.Update_Vm_CpuClockShort(sender_obj1.CpuClockShort, DATA_CHANGED);
                                obj1Bindings.Update_Vm_HwRealtimeHint(sender_obj1.HwRealtimeHint, DATA_CHANGED);
                                obj1Bindings.Update_Vm_ShowHwRealtimeHint(sender_obj1.ShowHwRealtimeHint, DATA_CHANGED);
                                // The PawnIo and sensor-elevation values come in as four
                                // independent reads. Their consistency with each other depends
                                // only on what the view model holds at the time of this pass.
                                obj1Bindings.Update_Vm_PawnIoInstallButtonText(sender_obj1.PawnIoInstallButtonText, DATA_CHANGED);
                                obj1Bindings.Update_Vm_CanInstallPawnIo(sender_obj1.CanInstallPawnIo, DATA_CHANGED);
                                obj1Bindings.Update_Vm_CanElevateForSensors(sender_obj1.CanElevateForSensors, DATA_CHANGED);
                                obj1Bindings.Update_Vm_PawnIoStatusText(sender_obj1.PawnIoStatusText, DATA_CHANGED);
                                // The RAM SPD flags follow, read in this order: reading in
                                // progress, other sticks present, and read allowed.
                                obj1Bindings.Update_Vm_IsReadingRamSpd(sender_obj1.IsReadingRamSpd, DATA_CHANGED);
                                obj1Bindings.Update_Vm_HasRamOtherSticks(sender_obj1.HasRamOtherSticks, DATA_CHANGED);
                                obj1Bindings.Update_Vm_CanReadRamSpd(sender_obj1.CanReadRamSpd, DATA_CHANGED);
                                obj1Bindings.Update_Vm_GpuLoadText(sender_obj1.GpuLoadText, DATA_CHANGED);
                                // GpuLoadPercent, like the other numeric-looking values, is handed
                                // over in whatever type the view model exposes it. No conversion
                                // happens in this handler.
                                obj1Bindings.Update_Vm_GpuLoadPercent(sender_obj1.GpuLoadPercent, DATA_CHANGED);
                                obj1Bindings.Update_Vm_GpuClockText(sender_obj1.GpuClockText, DATA_CHANGED);
                                obj1Bindings.Update_Vm_GpuVramText(sender_obj1.GpuVramText, DATA_CHANGED);
                                obj1Bindings.Update_Vm_GpuPowerText(sender_obj1.GpuPowerText, DATA_CHANGED);
                                obj1Bindings.Update_Vm_GpuTempText(sender_obj1.GpuTempText, DATA_CHANGED);
                                obj1Bindings.Update_Vm_GpuNameText(sender_obj1.GpuNameText, DATA_CHANGED);
                                obj1Bindings.Update_Vm_GpuVramTotalText(sender_obj1.GpuVramTotalText, DATA_CHANGED);
                                // The memory-optimisation group covers the summary text, rated
                                // display, compression flag and text, the busy flag, and the four
                                // option values. All of them are refreshed together whenever a
                                // bulk notification arrives.
                                obj1Bindings.Update_Vm_RamOptimizeText(sender_obj1.RamOptimizeText, DATA_CHANGED);
                                obj1Bindings.Update_Vm_RamRatedDisplay(sender_obj1.RamRatedDisplay, DATA_CHANGED);
                                obj1Bindings.Update_Vm_MemoryCompressionOn(sender_obj1.MemoryCompressionOn, DATA_CHANGED);
                                // IsBusy is refreshed in the same pass as the memory values around
                                // it, but like every other entry it is handled on its own and does
                                // not depend on the lines next to it.
                                obj1Bindings.Update_Vm_IsBusy(sender_obj1.IsBusy, DATA_CHANGED);
                                obj1Bindings.Update_Vm_MemoryCompressionText(sender_obj1.MemoryCompressionText, DATA_CHANGED);
                                obj1Bindings.Update_Vm_RamOptProcessWs(sender_obj1.RamOptProcessWs, DATA_CHANGED);
                                obj1Bindings.Update_Vm_RamOptSystemWs(sender_obj1.RamOptSystemWs, DATA_CHANGED);
                                obj1Bindings.Update_Vm_RamOptFlushModified(sender_obj1.RamOptFlushModified, DATA_CHANGED);
                                // This is the last entry of the bulk refresh. Nothing follows it,
                                // so a bulk notification ends once every listed property has been
                                // pushed.
                                obj1Bindings.Update_Vm_RamOptPurgeStandby(sender_obj1.RamOptPurgeStandby, DATA_CHANGED);

                            }
                        }
                        else
                        {
                            // The string switch compares names exactly, with case and spelling
                            // both counting. "gpuTempText" would not match "GpuTempText". Renaming
                            // a view model property without changing its case label makes per-name
                            // notifications for it stop reaching the page, although bulk refreshes
                            // still cover it. There is no default case, so an unrecognised name
                            // does nothing and raises no error.
                            switch(propName)
                            {
                                // Every case has the same form: check the sender, read the one
                                // named property, call its single update, then break. No case
                                // falls through to another, so one notification never updates more
                                // than the property it names.
                                case "RamChannelDisplay":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_RamChannelDisplay(sender_obj1.RamChannelDisplay, DATA_CHANGED);
                                    }
                                    break;
                                // The BIOS and mainboard text cases each update only their own
                                // target. A notification for MainboardText leaves
                                // MainboardSerialText untouched even though the two are related in
                                // name.
                                case "BiosSerialText":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_BiosSerialText(sender_obj1.BiosSerialText, DATA_CHANGED);
                                    }
                                    break;
                                case "MainboardText":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_MainboardText(sender_obj1.MainboardText, DATA_CHANGED);
                                    }
                                    break;
                                case "MainboardSerialText":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_MainboardSerialText(sender_obj1.MainboardSerialText, DATA_CHANGED);
                                    }
                                    break;
                                case "SpecCpuText":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_SpecCpuText(sender_obj1.SpecCpuText, DATA_CHANGED);
                                    }
                                    break;
                                // This case fires only when the view model reports that the
                                // TopProcesses property itself changed. Changes to the contents of
                                // the collection are not routed through this switch.
                                case "TopProcesses":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_TopProcesses(sender_obj1.TopProcesses, DATA_CHANGED);
                                    }
                                    break;
                                // The total and summary texts for the top processes have their own
                                // cases. When only the collection changes they are not refreshed
                                // unless the view model also raises notifications for them.
                                case "TopProcessesTotalGbText":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_TopProcessesTotalGbText(sender_obj1.TopProcessesTotalGbText, DATA_CHANGED);
                                    }
                                    break;
                                case "TopProcessesSummary":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_TopProcessesSummary(sender_obj1.TopProcessesSummary, DATA_CHANGED);
                                    }
                                    break;
                                // The smartctl cases each refresh one value. The progress value,
                                // its indeterminate flag and its text are kept in step only if the
                                // view model raises a notification for each one that changes, or
                                // raises one bulk notification.
                                case "SmartCtlStatusText":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_SmartCtlStatusText(sender_obj1.SmartCtlStatusText, DATA_CHANGED);
                                    }
                                    break;
                                case "ShowSmartCtlInstallProgress":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_ShowSmartCtlInstallProgress(sender_obj1.ShowSmartCtlInstallProgress, DATA_CHANGED);
                                    }
                                    break;
                                case "IsDiskHealthLoading":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_IsDiskHealthLoading(sender_obj1.IsDiskHealthLoading, DATA_CHANGED);
                                    }
                                    break;
                                case "DiskHealthActionText":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_DiskHealthActionText(sender_obj1.DiskHealthActionText, DATA_CHANGED);
                                    }
                                    break;
                                // DiskHealthCards is re-read from the sender, so if the view model
                                // has swapped in a new object, the new object is the one
                                // forwarded.
                                case "DiskHealthCards":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_DiskHealthCards(sender_obj1.DiskHealthCards, DATA_CHANGED);
                                    }
                                    break;
                                case "SmartCtlInstallProgress":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_SmartCtlInstallProgress(sender_obj1.SmartCtlInstallProgress, DATA_CHANGED);
                                    }
                                    break;
                                case "IsSmartCtlInstallIndeterminate":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_IsSmartCtlInstallIndeterminate(sender_obj1.IsSmartCtlInstallIndeterminate, DATA_CHANGED);
                                    }
                                    break;
                                case "SmartCtlInstallProgressText":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_SmartCtlInstallProgressText(sender_obj1.SmartCtlInstallProgressText, DATA_CHANGED);
                                    }
                                    break;
                                // IsSmartCtlBusy and HasSmartCtl are separate cases. Changing one
                                // does not refresh the other.
                                case "IsSmartCtlBusy":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_IsSmartCtlBusy(sender_obj1.IsSmartCtlBusy, DATA_CHANGED);
                                    }
                                    break;
                                case "HasSmartCtl":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_HasSmartCtl(sender_obj1.HasSmartCtl, DATA_CHANGED);
                                    }
                                    break;
                                case "DevEnvActionText":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_DevEnvActionText(sender_obj1.DevEnvActionText, DATA_CHANGED);
                                    }
                                    break;
                                // DevEnvCount is forwarded in its own type, with no conversion in
                                // this handler.
                                case "DevEnvCount":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_DevEnvCount(sender_obj1.DevEnvCount, DATA_CHANGED);
                                    }
                                    break;
                                case "BatteryHealthText":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_BatteryHealthText(sender_obj1.BatteryHealthText, DATA_CHANGED);
                                    }
                                    break;
                                // The percent and text forms of battery health are independent
                                // cases. A notification for one does not refresh the other.
                                case "BatteryHealthPercent":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_BatteryHealthPercent(sender_obj1.BatteryHealthPercent, DATA_CHANGED);
                                    }
                                    break;
                                case "BatteryText":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_BatteryText(sender_obj1.BatteryText, DATA_CHANGED);
                                    }
                                    break;
                                case "HwNetworkText":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_HwNetworkText(sender_obj1.HwNetworkText, DATA_CHANGED);
                                    }
                                    break;
                                case "HwPowerText":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_HwPowerText(sender_obj1.HwPowerText, DATA_CHANGED);
                                    }
                                    break;
                                // The fan summary and fan detail texts have separate cases, so
                                // each needs its own notification or a bulk refresh.
                                case "HwFanText":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_HwFanText(sender_obj1.HwFanText, DATA_CHANGED);
                                    }
                                    break;
                                case "HwFanDetailText":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_HwFanDetailText(sender_obj1.HwFanDetailText, DATA_CHANGED);
                                    }
                                    break;
                                case "HwGpuText":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_HwGpuText(sender_obj1.HwGpuText, DATA_CHANGED);
                                    }
                                    break;
                                case "CpuTempText":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_CpuTempText(sender_obj1.CpuTempText, DATA_CHANGED);
                                    }
                                    break;
                                case "CpuClockShort":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_CpuClockShort(sender_obj1.CpuClockShort, DATA_CHANGED);
                                    }
                                    break;
                                case "HwRealtimeHint":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_HwRealtimeHint(sender_obj1.HwRealtimeHint, DATA_CHANGED);
                                    }
                                    break;
                                // The realtime hint text and its visibility flag are separate
                                // cases. The hint can be shown with stale text if only the flag is
                                // reported as changed.
                                case "ShowHwRealtimeHint":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_ShowHwRealtimeHint(sender_obj1.ShowHwRealtimeHint, DATA_CHANGED);
                                    }
                                    break;
                                // The PawnIo button text, install permission, elevation permission
                                // and status text are each handled on their own, in the same order
                                // as in the bulk refresh.
                                case "PawnIoInstallButtonText":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_PawnIoInstallButtonText(sender_obj1.PawnIoInstallButtonText, DATA_CHANGED);
                                    }
                                    break;
                                case "CanInstallPawnIo":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_CanInstallPawnIo(sender_obj1.CanInstallPawnIo, DATA_CHANGED);
                                    }
                                    break;
                                case "CanElevateForSensors":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_CanElevateForSensors(sender_obj1.CanElevateForSensors, DATA_CHANGED);
                                    }
                                    break;
                                case "PawnIoStatusText":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_PawnIoStatusText(sender_obj1.PawnIoStatusText, DATA_CHANGED);
                                    }
                                    break;
                                // The RAM SPD read flag and its permission flag are separate
                                // cases. A finished read needs notifications for both, or a bulk
                                // refresh, before the page sees the full new state.
                                case "IsReadingRamSpd":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_IsReadingRamSpd(sender_obj1.IsReadingRamSpd, DATA_CHANGED);
                                    }
                                    break;
                                case "HasRamOtherSticks":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_HasRamOtherSticks(sender_obj1.HasRamOtherSticks, DATA_CHANGED);
                                    }
                                    break;
                                case "CanReadRamSpd":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_CanReadRamSpd(sender_obj1.CanReadRamSpd, DATA_CHANGED);
                                    }
                                    break;
                                // The GPU load text and load percent are independent cases. Each
                                // one reads only its own property from the sender.
                                case "GpuLoadText":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_GpuLoadText(sender_obj1.GpuLoadText, DATA_CHANGED);
                                    }
                                    break;
                                case "GpuLoadPercent":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_GpuLoadPercent(sender_obj1.GpuLoadPercent, DATA_CHANGED);
                                    }
                                    break;
                                case "GpuClockText":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_GpuClockText(sender_obj1.GpuClockText, DATA_CHANGED);
                                    }
                                    break;
                                case "GpuVramText":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_GpuVramText(sender_obj1.GpuVramText, DATA_CHANGED);
                                    }
                                    break;
                                case "GpuPowerText":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_GpuPowerText(sender_obj1.GpuPowerText, DATA_CHANGED);
                                    }
                                    break;
                                // A "GpuTempText" notification lands here. The sender is non-null,
                                // so the handler reads GpuTempText once, calls
                                // Update_Vm_GpuTempText, and breaks, leaving every other property
                                // as it was.
                                case "GpuTempText":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_GpuTempText(sender_obj1.GpuTempText, DATA_CHANGED);
                                    }
                                    break;
                                case "GpuNameText":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_GpuNameText(sender_obj1.GpuNameText, DATA_CHANGED);
                                    }
                                    break;
                                case "GpuVramTotalText":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_GpuVramTotalText(sender_obj1.GpuVramTotalText, DATA_CHANGED);
                                    }
                                    break;
                                // The memory-optimisation cases cover the summary text, rated
                                // display, compression flag and text, and the four option values.
                                // A change to any one of them reaches the page only through its
                                // own case or a bulk refresh.
                                case "RamOptimizeText":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_RamOptimizeText(sender_obj1.RamOptimizeText, DATA_CHANGED);
                                    }
                                    break;
                                case "RamRatedDisplay":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_RamRatedDisplay(sender_obj1.RamRatedDisplay, DATA_CHANGED);
                                    }
                                    break;
                                case "MemoryCompressionOn":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_MemoryCompressionOn(sender_obj1.MemoryCompressionOn, DATA_CHANGED);
                                    }
                                    break;
                                // IsBusy has its own case, independent of the memory values listed
                                // around it. A notification for it refreshes only the busy state.
                                case "IsBusy":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_IsBusy(sender_obj1.IsBusy, DATA_CHANGED);
                                    }
                                    break;
                                case "MemoryCompressionText":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_MemoryCompressionText(sender_obj1.MemoryCompressionText, DATA_CHANGED);
                                    }
                                    break;
                                // The four RamOpt cases each refresh one option value. Setting
                                // several options means one notification per option, each with its
                                // own single update call.
                                case "RamOptProcessWs":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_RamOptProcessWs(sender_obj1.RamOptProcessWs, DATA_CHANGED);
                                    }
                                    break;
                                case "RamOptSystemWs":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_RamOptSystemWs(sender_obj1.RamOptSystemWs, DATA_CHANGED);
                                    }
                                    break;
                                case "RamOptFlushModified":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_RamOptFlushModified(sender_obj1.RamOptFlushModified, DATA_CHANGED);
                                    }
                                    break;
                                // This is the final case. A name that matches none of the labels
                                // above reaches the end of the switch without any update, and the
                                // handler returns.
                                case "RamOptPurgeStandby":
                                    if (sender_obj1 != null)
                                    {
                                        obj1Bindings.Update_Vm_RamOptPurgeStandby(sender_obj1.RamOptPurgeStandby, DATA_CHANGED);
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
        }
    }
}
