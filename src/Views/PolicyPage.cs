using System.Collections.Specialized;
using System.ComponentModel;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using GalvoTor.App.Helpers;
using GalvoTor.App.ViewModels;
using GalvoTor.Core.Services;

namespace GalvoTor.App.Views;

public sealed partial class PolicyPage : Page
{
    private bool _replaying;

    public PolicyViewModel Vm { get; } = App.Services.GetRequiredService<PolicyViewModel>();

    public PolicyPage()
    {
        XamlLoader.Load(this, "Views/PolicyPage.xaml");
        DataContext = Vm;
        // Each row's switch writes IsOn (TwoWay); the change is applied here, as the template's own
        // handlers are not hooked by the loader. Reloads bring new items, hooked as they arrive.
        foreach (var item in Vm.Policies) item.PropertyChanged += Policy_PropertyChanged;
        Vm.Policies.CollectionChanged += Policies_CollectionChanged;
    }

    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);
        Vm.EnsurePoliciesVisible();
    }

    private void Policies_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        foreach (PolicyItem item in e.NewItems ?? Array.Empty<PolicyItem>())
            item.PropertyChanged += Policy_PropertyChanged;
    }

    private void Policy_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (_replaying || e.PropertyName != nameof(PolicyItem.IsOn) || sender is not PolicyItem item) return;
        // Apply runs at once so it still sees the view model's own reload / sync changes and
        // ignores them.
        var wanted = item.IsOn;
        Vm.Apply(item);
        if (item.IsOn == wanted) return;

        // The switch is still writing its value, and a binding ignores the source's change during
        // that write: replay the machine's state once it is over so the switch shows it.
        DispatcherQueue.TryEnqueue(() =>
        {
            _replaying = true;
            item.IsOn = !item.IsOn;
            item.IsOn = !item.IsOn;
            _replaying = false;
        });
    }
}
