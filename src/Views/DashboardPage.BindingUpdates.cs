/*
 * Copies view-model values onto the page's controls: each Update_Vm_ method receives the current
 * value of one Vm property and a phase bit mask, then writes that value into one or more element
 * fields through XamlBindingSetters. Some values first pass through a converter fetched by key
 * with LookupConverter. Most methods act when the mask has bit 0, bit 30 or bit 31 set, while
 * those that assign a Command or an ItemsSource test only bits 0 and 31. Several elements receive
 * properties from more than one method, so each of those properties holds whatever its own method
 * last wrote. For the two collections whose count is also shown, the collection method hands the
 * collection to bindingsTracking and then forwards its Count to a separate count method.
 */
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.ObjectModel;
using GalvoTor.App.ViewModels;
using GalvoTor.Core;
using GalvoTor.Core.Services;

namespace GalvoTor.App.Views;

public sealed partial class DashboardPage : Page
{
    private partial class DashboardPage_obj1_Bindings :
        global::Microsoft.UI.Xaml.Markup.IComponentConnector, 
        IDashboardPage_Bindings
    {
        /// <summary>
        /// Sends one string to two separate TextBlocks, obj75 and obj237, so both always show the
        /// same RamChannelDisplay text.
        /// </summary>
        private void Update_Vm_RamChannelDisplay(string obj, int phase)
        {
            // The mask accepts bit 0, bit 30 or bit 31. For example, phase = 1 << 30 gives (1 <<
            // 30) & mask = 1 << 30, which is non-zero, so the text is written. Phase = 1 << 1
            // gives 0, so nothing is written and both TextBlocks keep their previous text.
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj75, obj, null);
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj237, obj, null);
            }
        }
        /// <summary>
        /// One string drives two elements: obj76 only shows or hides, and obj77 shows the text
        /// itself.
        /// </summary>
        private void Update_Vm_BiosSerialText(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                // The "StringVis" converter turns the string into a Visibility. The explicit cast
                // needs the converter to return a boxed Visibility, and any other result, null
                // included, throws before obj77's text is set.
                XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj76, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("StringVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), null, null));
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj77, obj, null);
            }
        }
        private void Update_Vm_MainboardText(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj79, obj, null);
            }
        }
        /// <summary>
        /// Follows the same pattern as BiosSerialText: obj80's Visibility comes from "StringVis"
        /// and obj82 shows the text. Any third element sitting between them, such as obj81, is
        /// driven by its own methods.
        /// </summary>
        private void Update_Vm_MainboardSerialText(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj80, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("StringVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), null, null));
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj82, obj, null);
            }
        }
        /// <summary>
        /// Gives obj81 the command bound to FindMotherboardDriversCommand. The button's enabled
        /// state then follows the command's CanExecute, since no IsEnabled write for obj81 appears
        /// here.
        /// </summary>
        private void Update_Vm_FindMotherboardDriversCommand(global::CommunityToolkit.Mvvm.Input.IRelayCommand obj, int phase)
        {
            // Command writes leave bit 30 out of the mask. With phase = 1 << 30 alone, (1 << 30) &
            // ((1 << 0) | (1 << 31)) is 0, so the button keeps the command object it already
            // holds.
            if((phase & ((1 << 0) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj81, obj, null);
            }
        }
        private void Update_Vm_SpecCpuText(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj83, obj, null);
            }
        }
        /// <summary>
        /// Feeds obj86 both its items and, through the count method, its Visibility, and also
        /// drives obj85's Visibility from the same count.
        /// </summary>
        private void Update_Vm_TopProcesses(global::System.Collections.ObjectModel.ObservableCollection<global::GalvoTor.Core.Services.ProcessInfo> obj, int phase)
        {
            // The collection goes to bindingsTracking before the mask test and even when it is
            // null, so this call happens on every update, whatever phase is passed.
            bindingsTracking.UpdateChildListeners_Vm_TopProcesses(obj);
            // The null check guards the obj.Count read. With a null collection the count method is
            // skipped, and obj85 and obj86 keep whatever Visibility they had before.
            if(obj != null && (phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                Update_Vm_TopProcesses_Count(obj.Count, phase);
            }
            // ItemsSource is assigned even when obj is null, under the narrower bit 0 or bit 31
            // mask.
            if((phase & ((1 << 0) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_ItemsControl_ItemsSource(obj86, obj, null);
            }
        }
        /// <summary>
        /// Turns the TopProcesses count into Visibility for two elements. The same converter runs
        /// twice, once with the parameter "invert" and once without.
        /// </summary>
        private void Update_Vm_TopProcesses_Count(int obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                // obj85 receives the "CountVis" result for the parameter "invert", while obj86,
                // the list itself, receives the result with no parameter. The two calls differ
                // only in that parameter, so any difference between the elements' visibilities
                // comes from how the converter treats it.
                XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj85, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("CountVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), "invert", null));
                XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj86, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("CountVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), null, null));
            }
        }
        private void Update_Vm_TopProcessesTotalGbText(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj93, obj, null);
            }
        }
        private void Update_Vm_TopProcessesSummary(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj94, obj, null);
            }
        }
        /// <summary>
        /// Text and Visibility go to the same TextBlock, obj95.
        /// </summary>
        private void Update_Vm_SmartCtlStatusText(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                // The text is written before the "StringVis" Visibility. The two calls set
                // independent properties, so swapping them would give the same end state.
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj95, obj, null);
                XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj95, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("StringVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), null, null));
            }
        }
        /// <summary>
        /// Turns a boolean into obj96's Visibility through the "BoolToVis" converter. The cast
        /// requires the converter to return a boxed Visibility.
        /// </summary>
        private void Update_Vm_ShowSmartCtlInstallProgress(bool obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj96, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("BoolToVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), null, null));
            }
        }
        private void Update_Vm_IsDiskHealthLoading(bool obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj97, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("BoolToVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), null, null));
            }
        }
        /// <summary>
        /// Like SmartCtlStatusText, this writes one element, obj98, twice: once with the raw text
        /// and once with the "StringVis" Visibility of that text.
        /// </summary>
        private void Update_Vm_DiskHealthActionText(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj98, obj, null);
                XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj98, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("StringVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), null, null));
            }
        }
        /// <summary>
        /// Only the items source of obj99 is bound here. No count or visibility write for this
        /// collection appears, and nothing is passed to bindingsTracking.
        /// </summary>
        private void Update_Vm_DiskGroups(global::System.Collections.ObjectModel.ObservableCollection<global::GalvoTor.Core.Services.DiskVolumeGroup> obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_ItemsRepeater_ItemsSource(obj99, obj, null);
            }
        }
        /// <summary>
        /// Mirrors TopProcesses. The collection is handed to bindingsTracking first, then its Count
        /// drives obj113's Visibility, and the collection itself becomes obj114's ItemsSource.
        /// </summary>
        private void Update_Vm_DiskHealthCards(global::System.Collections.ObjectModel.ObservableCollection<global::GalvoTor.Core.Services.DiskHealthCard> obj, int phase)
        {
            bindingsTracking.UpdateChildListeners_Vm_DiskHealthCards(obj);
            // A null DiskHealthCards collection skips the count step, so obj113 keeps its last
            // Visibility. obj114 still receives the null ItemsSource below, provided bit 0 or bit
            // 31 is set.
            if(obj != null && (phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                Update_Vm_DiskHealthCards_Count(obj.Count, phase);
            }
            if((phase & ((1 << 0) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_ItemsRepeater_ItemsSource(obj114, obj, null);
            }
        }
        /// <summary>
        /// Only obj113 depends on the count. The list element obj114 gets no Visibility from it.
        /// </summary>
        private void Update_Vm_DiskHealthCards_Count(int obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj113, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("CountVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), null, null));
            }
        }
        /// <summary>
        /// Writes the progress value into obj124's RangeBase.Value. Any range limits are those of
        /// the control, since no clamping happens here.
        /// </summary>
        private void Update_Vm_SmartCtlInstallProgress(double obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_RangeBase_Value(obj124, obj);
            }
        }
        /// <summary>
        /// Sets IsIndeterminate on the same ProgressBar, obj124, that receives
        /// SmartCtlInstallProgress. The two properties arrive through separate methods, so either
        /// can change without the other being rewritten.
        /// </summary>
        private void Update_Vm_IsSmartCtlInstallIndeterminate(bool obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_ProgressBar_IsIndeterminate(obj124, obj);
            }
        }
        private void Update_Vm_SmartCtlInstallProgressText(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj125, obj, null);
            }
        }
        private void Update_Vm_RefreshDisksCommand(global::CommunityToolkit.Mvvm.Input.IRelayCommand obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj126, obj, null);
            }
        }
        private void Update_Vm_RefreshDiskHealthCardsCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj127, obj, null);
            }
        }
        /// <summary>
        /// obj128 receives its Command here, its IsEnabled from IsSmartCtlBusy and its Visibility
        /// from HasSmartCtl, so three view-model properties jointly decide how this button looks
        /// and behaves.
        /// </summary>
        private void Update_Vm_InstallSmartCtlCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj128, obj, null);
            }
        }
        /// <summary>
        /// One busy flag drives three elements at once: obj128's IsEnabled, obj129's Visibility and
        /// obj130's Visibility.
        /// </summary>
        private void Update_Vm_IsSmartCtlBusy(bool obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                // "InvertBool" must return a boxed bool for the (bool) cast to succeed. Its result
                // becomes obj128's IsEnabled, which is separate from the CanExecute of the command
                // bound to the same button.
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Control_IsEnabled(obj128, (bool)LookupConverter("InvertBool").Convert(obj, typeof(bool), null, null));
                // obj129 and obj130 get "BoolToVis" results for the same flag, with the parameter
                // "invert" for obj129 and no parameter for obj130.
                XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj129, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("BoolToVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), "invert", null));
                XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj130, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("BoolToVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), null, null));
            }
        }
        private void Update_Vm_HasSmartCtl(bool obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                // Writes obj128's Visibility from HasSmartCtl with the parameter "invert". This is
                // independent of the IsEnabled value the busy flag writes to the same button.
                XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj128, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("BoolToVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), "invert", null));
            }
        }
        /// <summary>
        /// Sends the text and its "StringVis" Visibility to the same TextBlock, obj131.
        /// </summary>
        private void Update_Vm_DevEnvActionText(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj131, obj, null);
                XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj131, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("StringVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), null, null));
            }
        }
        /// <summary>
        /// Binds the items of obj132. The Visibility of obj132 comes from DevEnvCount instead, a
        /// separate integer property, not from this collection's Count.
        /// </summary>
        private void Update_Vm_DevEnvVars(global::System.Collections.ObjectModel.ObservableCollection<global::GalvoTor.Core.Services.DevEnvVar> obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_ItemsRepeater_ItemsSource(obj132, obj, null);
            }
        }
        /// <summary>
        /// The count arrives as its own property, so it stays in step with DevEnvVars only if the
        /// view model raises both. obj132 gets the plain "CountVis" result and obj133 the result
        /// for the parameter "invert".
        /// </summary>
        private void Update_Vm_DevEnvCount(int obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj132, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("CountVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), null, null));
                XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj133, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("CountVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), "invert", null));
            }
        }
        private void Update_Vm_ConfigureAllMissingDevEnvCommand(global::CommunityToolkit.Mvvm.Input.IRelayCommand obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj150, obj, null);
            }
        }
        private void Update_Vm_OpenEnvironmentVariablesCommand(global::CommunityToolkit.Mvvm.Input.IRelayCommand obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj151, obj, null);
            }
        }
        /// <summary>
        /// Assigns PolicyToggles to obj152 as its items source. Like the other ItemsSource writes,
        /// this reacts only to bits 0 and 31.
        /// </summary>
        private void Update_Vm_PolicyToggles(global::System.Collections.ObjectModel.ObservableCollection<global::GalvoTor.App.ViewModels.DashboardSecurityToggle> obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_ItemsRepeater_ItemsSource(obj152, obj, null);
            }
        }
        private void Update_Vm_CheckBatteryHealthCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj158, obj, null);
            }
        }
        private void Update_Vm_BatteryHealthText(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj159, obj, null);
            }
        }
        /// <summary>
        /// Writes the battery health number straight into obj160's RangeBase.Value, with no
        /// conversion.
        /// </summary>
        private void Update_Vm_BatteryHealthPercent(double obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_RangeBase_Value(obj160, obj);
            }
        }
        private void Update_Vm_BatteryText(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj161, obj, null);
            }
        }
        private void Update_Vm_HwNetworkText(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj162, obj, null);
            }
        }
        /// <summary>
        /// One HwPowerText value feeds three places: obj163's text, obj257's "StringVis" Visibility
        /// and obj258's text.
        /// </summary>
        private void Update_Vm_HwPowerText(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj163, obj, null);
                XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj257, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("StringVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), null, null));
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj258, obj, null);
            }
        }
        /// <summary>
        /// Same three-way split as HwPowerText: obj164 text, obj256 Visibility, obj259 text.
        /// </summary>
        private void Update_Vm_HwFanText(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj164, obj, null);
                XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj256, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("StringVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), null, null));
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj259, obj, null);
            }
        }
        /// <summary>
        /// The detail text and its "StringVis" Visibility both land on obj165.
        /// </summary>
        private void Update_Vm_HwFanDetailText(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj165, obj, null);
                XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj165, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("StringVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), null, null));
            }
        }
        private void Update_Vm_HwGpuText(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj166, obj, null);
            }
        }
        /// <summary>
        /// The CPU temperature text is written to two TextBlocks, obj167 and obj261.
        /// </summary>
        private void Update_Vm_CpuTempText(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj167, obj, null);
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj261, obj, null);
            }
        }
        private void Update_Vm_CpuClockShort(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj168, obj, null);
            }
        }
        /// <summary>
        /// obj169's text comes from here, while its Visibility comes from ShowHwRealtimeHint, a
        /// separate boolean.
        /// </summary>
        private void Update_Vm_HwRealtimeHint(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj169, obj, null);
            }
        }
        /// <summary>
        /// Because this Visibility does not depend on the hint string, obj169 can be visible while
        /// its text is empty, and hidden while its text is set.
        /// </summary>
        private void Update_Vm_ShowHwRealtimeHint(bool obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj169, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("BoolToVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), null, null));
            }
        }
        /// <summary>
        /// The string becomes the button's Content, not a TextBlock's Text. obj170 also gets its
        /// Command, IsEnabled and Visibility from the two methods that follow.
        /// </summary>
        private void Update_Vm_PawnIoInstallButtonText(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_ContentControl_Content(obj170, obj, null);
            }
        }
        private void Update_Vm_InstallPawnIoCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj170, obj, null);
            }
        }
        /// <summary>
        /// A single flag sets obj170's IsEnabled directly and its Visibility through "BoolToVis".
        /// The button is both disabled and given the converted Visibility from one value.
        /// </summary>
        private void Update_Vm_CanInstallPawnIo(bool obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                // IsEnabled takes the raw bool, with no converter involved.
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Control_IsEnabled(obj170, obj);
                XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj170, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("BoolToVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), null, null));
            }
        }
        private void Update_Vm_ElevateForSensorsCommand(global::CommunityToolkit.Mvvm.Input.IRelayCommand obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj171, obj, null);
            }
        }
        /// <summary>
        /// Only Visibility depends on CanElevateForSensors. obj171's Command comes from
        /// ElevateForSensorsCommand, and no IsEnabled write for obj171 appears here.
        /// </summary>
        private void Update_Vm_CanElevateForSensors(bool obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj171, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("BoolToVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), null, null));
            }
        }
        private void Update_Vm_PawnIoStatusText(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj172, obj, null);
            }
        }
        /// <summary>
        /// One flag drives obj178's Visibility through "BoolToVis" and obj179's
        /// ProgressRing.IsActive directly.
        /// </summary>
        private void Update_Vm_IsReadingRamSpd(bool obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj178, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("BoolToVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), null, null));
                // IsActive takes the unconverted bool, so the ring spins exactly when
                // IsReadingRamSpd is true.
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_ProgressRing_IsActive(obj179, obj);
            }
        }
        /// <summary>
        /// obj181 gets its items from RamOtherSticks and its Visibility from HasRamOtherSticks, a
        /// separate boolean, not from the collection's count.
        /// </summary>
        private void Update_Vm_RamOtherSticks(global::System.Collections.ObjectModel.ObservableCollection<global::GalvoTor.Core.Services.RamStickInfo> obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_ItemsControl_ItemsSource(obj181, obj, null);
            }
        }
        private void Update_Vm_HasRamOtherSticks(bool obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj181, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("BoolToVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), null, null));
            }
        }
        /// <summary>
        /// obj222 gets its Command here and its IsEnabled from CanReadRamSpd.
        /// </summary>
        private void Update_Vm_ReadRamSpdCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj222, obj, null);
            }
        }
        private void Update_Vm_CanReadRamSpd(bool obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                // Writes CanReadRamSpd straight into IsEnabled, alongside whatever CanExecute the
                // bound command reports.
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Control_IsEnabled(obj222, obj);
            }
        }
        private void Update_Vm_GpuLoadText(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj223, obj, null);
            }
        }
        /// <summary>
        /// The GPU load number goes unconverted into obj224's RangeBase.Value.
        /// </summary>
        private void Update_Vm_GpuLoadPercent(double obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_RangeBase_Value(obj224, obj);
            }
        }
        /// <summary>
        /// Visibility goes to obj225 while the text goes to a different element, obj230.
        /// GpuVramText and GpuPowerText follow the same split onto their own element pairs.
        /// </summary>
        private void Update_Vm_GpuClockText(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj225, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("StringVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), null, null));
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj230, obj, null);
            }
        }
        private void Update_Vm_GpuVramText(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj226, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("StringVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), null, null));
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj229, obj, null);
            }
        }
        private void Update_Vm_GpuPowerText(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj227, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("StringVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), null, null));
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj228, obj, null);
            }
        }
        private void Update_Vm_GpuTempText(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj231, obj, null);
            }
        }
        private void Update_Vm_GpuNameText(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj232, obj, null);
            }
        }
        /// <summary>
        /// Text and "StringVis" Visibility both target obj233.
        /// </summary>
        private void Update_Vm_GpuVramTotalText(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj233, obj, null);
                XamlBindingSetters.Set_Microsoft_UI_Xaml_UIElement_Visibility(obj233, (global::Microsoft.UI.Xaml.Visibility)LookupConverter("StringVis").Convert(obj, typeof(global::Microsoft.UI.Xaml.Visibility), null, null));
            }
        }
        private void Update_Vm_RamOptimizeText(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj235, obj, null);
            }
        }
        private void Update_Vm_RamRatedDisplay(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj240, obj, null);
            }
        }
        /// <summary>
        /// Writes the flag into the ToggleSwitch's IsOn. Nothing here reads IsOn back into the view
        /// model.
        /// </summary>
        private void Update_Vm_MemoryCompressionOn(bool obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_ToggleSwitch_IsOn(obj241, obj);
            }
        }
        /// <summary>
        /// One busy flag, inverted through "InvertBool", sets IsEnabled on both obj241, the
        /// memory-compression toggle, and obj243, the button that runs OptimizeRamCommand.
        /// </summary>
        private void Update_Vm_IsBusy(bool obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                // Each (bool) cast needs "InvertBool" to return a boxed bool, and the converter
                // runs once for each of the two elements.
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Control_IsEnabled(obj241, (bool)LookupConverter("InvertBool").Convert(obj, typeof(bool), null, null));
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Control_IsEnabled(obj243, (bool)LookupConverter("InvertBool").Convert(obj, typeof(bool), null, null));
            }
        }
        private void Update_Vm_MemoryCompressionText(string obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_TextBlock_Text(obj242, obj, null);
            }
        }
        private void Update_Vm_OptimizeRamCommand(global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ButtonBase_Command(obj243, obj, null);
            }
        }
        /// <summary>
        /// IsChecked accepts a nullable bool, so the plain bool passed here is always true or
        /// false, never null. RamOptSystemWs, RamOptFlushModified and RamOptPurgeStandby write
        /// obj245, obj246 and obj247 the same way.
        /// </summary>
        private void Update_Vm_RamOptProcessWs(bool obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ToggleButton_IsChecked(obj244, obj, null);
            }
        }
        private void Update_Vm_RamOptSystemWs(bool obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ToggleButton_IsChecked(obj245, obj, null);
            }
        }
        private void Update_Vm_RamOptFlushModified(bool obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ToggleButton_IsChecked(obj246, obj, null);
            }
        }
        private void Update_Vm_RamOptPurgeStandby(bool obj, int phase)
        {
            if((phase & ((1 << 0) | (1 << 30) | (1 << 31))) != 0)
            {
                XamlBindingSetters.Set_Microsoft_UI_Xaml_Controls_Primitives_ToggleButton_IsChecked(obj247, obj, null);
            }
        }
    }
}
