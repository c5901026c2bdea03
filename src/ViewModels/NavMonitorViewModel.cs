/*
 * Turns one system-monitor snapshot into bindable CPU, RAM, temperature, GPU and fan values. Each
 * Refresh reads a single snapshot and overwrites the properties from it. Optional readings that
 * are missing get empty text and Collapsed visibility, so their elements drop out of layout. If
 * anything throws, properties already assigned keep their new values and the rest keep their old
 * ones.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.UI.Xaml;
using GalvoTor.Core.Services;

namespace GalvoTor.App.ViewModels;

public sealed partial class NavMonitorViewModel : ObservableObject
{
    private readonly ISystemMonitorService _mon;

    /// <summary>
    /// The raw percentages are kept next to the formatted text for bindings that need a number
    /// rather than a string.
    /// </summary>
    [ObservableProperty] private double cpuPercent;
    [ObservableProperty] private double ramPercent;

    [ObservableProperty] private string cpuText = "CPU —";
    [ObservableProperty] private string ramText = "RAM —";
    [ObservableProperty] private string tempText = "";
    [ObservableProperty] private string gpuText = "";
    [ObservableProperty] private string fanText = "";

    [ObservableProperty] private bool hasTemperature;

    [ObservableProperty] private Visibility tempVisibility = Visibility.Collapsed;
    [ObservableProperty] private Visibility gpuVisibility = Visibility.Collapsed;
    [ObservableProperty] private Visibility fanVisibility = Visibility.Collapsed;

    public NavMonitorViewModel(ISystemMonitorService mon) => _mon = mon;

    public void Refresh()
    {
        try
        {
            var s = _mon.GetSnapshot();
            var hw = s.Hw;

            CpuPercent = s.CpuPercent;
            RamPercent = s.RamPercent;

            // The 0 format rounds to a whole number, so 37.6 shows as 38%.
            CpuText = $"{s.CpuPercent:0}%";
            RamText = $"{s.RamPercent:0}%";

            // This matches only when the nullable temperature has a value, and binds that value to
            // c.
            if (s.CpuTemperatureC is { } c)
            {
                HasTemperature = true;
                TempText = $"🌡 {c:0}°C";
                TempVisibility = Visibility.Visible;
            }
            else
            {
                HasTemperature = false;
                TempText = "";
                TempVisibility = Visibility.Collapsed;
            }

            // Whitespace-only text counts as absent, so the element collapses rather than showing
            // a blank line.
            if (!string.IsNullOrWhiteSpace(hw.GpuShortLine))
            {
                GpuText = hw.GpuShortLine;
                GpuVisibility = Visibility.Visible;
            }
            else
            {
                GpuText = "";
                GpuVisibility = Visibility.Collapsed;
            }

            if (!string.IsNullOrWhiteSpace(hw.FanMainText))
            {
                FanText = "🌀 " + hw.FanMainText;
                FanVisibility = Visibility.Visible;
            }
            else
            {
                FanText = "";
                FanVisibility = Visibility.Collapsed;
            }
        }
        catch
        {
            // keep last values
        }
    }
}
