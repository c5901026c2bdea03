/*
 * Shows the view model's CPU, RAM and sensor readings and keeps them current while the control is
 * on screen. The timer is created once, on the first Loaded. Every Loaded refreshes right away and
 * restarts the timer, and Unloaded stops it, so readings are taken only while the control is
 * shown.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml.Controls;
using GalvoTor.App.Helpers;
using GalvoTor.App.ViewModels;

namespace GalvoTor.App.Controls;

/// <summary>CPU / RAM / sensor lines in the navigation pane footer, refreshed every two seconds while shown.</summary>
public sealed partial class NavMonitorFooter : UserControl
{
    private DispatcherQueueTimer _timer;
    public NavMonitorViewModel Vm { get; } = App.Services.GetRequiredService<NavMonitorViewModel>();

    public NavMonitorFooter()
    {
        XamlLoader.Load(this, "Controls/NavMonitorFooter.xaml");
        DataContext = Vm;
        Loaded += (_, _) =>
        {
            if (_timer == null)
            {
                _timer = DispatcherQueue.CreateTimer();
                _timer.Interval = TimeSpan.FromSeconds(2);
                _timer.Tick += (_, _) => Vm.Refresh();
            }

            Vm.Refresh();
            _timer.Start();
        };
        Unloaded += (_, _) => _timer?.Stop();
    }
}
