/*
 * Starts the app from its own Main: it loads the Windows App SDK runtime, allows only one running
 * copy, refuses to start without admin rights, then runs the XAML application on a thread whose
 * awaits come back through the dispatcher queue. When Start returns the app has ended, so the
 * guard is released and the runtime shut down. OnLaunched adds WinUI styles and the converters the
 * XAML looks up by key, then shows MainWindow. App is also the XAML type provider: it passes
 * lookups to the WinUI controls provider, except for page types of this assembly, which it
 * describes itself so Frame.Navigate can create them.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Markup;
using Microsoft.Windows.ApplicationModel.DynamicDependency;
using GalvoTor.App.Converters;
using GalvoTor.App.Helpers;
using GalvoTor.App.Services.Implementations;
using GalvoTor.App.ViewModels;
using GalvoTor.Core.Services;

namespace GalvoTor.App;

/// <summary>
/// Code-only application: no App.xaml, so Main, the resources and the XAML type lookup live here.
/// </summary>
public sealed partial class App : Application, IXamlMetadataProvider
{
    /// <summary>
    /// Held for the whole run; RestartAsAdmin swaps it for a new one when an elevated restart is
    /// refused.
    /// </summary>
    private static SingleInstanceGuard _guard;
    private readonly Microsoft.UI.Xaml.XamlTypeInfo.XamlControlsXamlMetaDataProvider _winUi = new();
    /// <summary>
    /// One container for the app: types registered as singletons are shared by everyone, and each
    /// request for a view model creates a new one.
    /// </summary>
    public static IServiceProvider Services { get; } = ConfigureServices();

    public static Window CurrentWindow { get; private set; }

    [STAThread]
    public static void Main(string[] args)
    {
        // Must succeed before any Windows App SDK type is used; on failure the process exits with
        // the returned HRESULT as its code.
        if (!Bootstrap.TryInitialize(Microsoft.WindowsAppSDK.Release.MajorMinor, Microsoft.WindowsAppSDK.Release.VersionTag,
                new PackageVersion(Microsoft.WindowsAppSDK.Runtime.Version.UInt64), Bootstrap.InitializeOptions.OnNoMatch_ShowUI, out var hr))
            Environment.Exit(hr);

        // Taken before the admin check, so a second copy is stopped even when it would also fail
        // that check.
        _guard = new SingleInstanceGuard();
        if (!_guard.IsFirstInstance)
        {
            NativeMessage.Warning("GalvoTor", "Ứng dụng đang chạy — chỉ mở được một cửa sổ.");
            return;
        }

        if (!AdminHelper.CanOpenApp())
        {
            NativeMessage.Warning("GalvoTor", "Chỉ tài khoản quản trị (Administrators) mới mở được ứng dụng.");
            return;
        }

        // A custom Main has to set up the COM wrappers itself, before the first XAML call.
        WinRT.ComWrappersSupport.InitializeComWrappers();
        Start(p =>
        {
            // Lets code after an await on the UI thread resume on that thread.
            SynchronizationContext.SetSynchronizationContext(
                new DispatcherQueueSynchronizationContext(DispatcherQueue.GetForCurrentThread()));
            _ = new App();
        });
        _guard.Dispose();
        Bootstrap.Shutdown();
    }

    /// <summary>
    /// The elevated copy starts while this one is still closing: the single-instance mutex is let
    /// go first (and taken back when the restart is refused).
    /// </summary>
    public static bool RestartAsAdmin()
    {
        // Released first because the elevated copy starts while this one is still running and
        // would otherwise see another instance and quit.
        _guard.Dispose();
        if (AdminHelper.TryRestartAsAdmin())
        {
            Current.Exit();
            return true;
        }

        // The restart did not happen, so this process takes the single-instance mutex back and
        // keeps running.
        _guard = new SingleInstanceGuard();
        return false;
    }

    private static IServiceProvider ConfigureServices()
    {
        var services = new ServiceCollection();
        services.AddSingleton<IProcessRunner, ProcessRunner>();
        services.AddSingleton<ISystemConfigService, SystemConfigService>();
        services.AddSingleton<ISystemMonitorService, SystemMonitorService>();
        services.AddSingleton<IWindowsRepairService, WindowsRepairService>();
        services.AddSingleton<IQuickFixService, QuickFixService>();
        services.AddTransient<BitLockerViewModel>();
        services.AddTransient<WindowsRepairViewModel>();
        services.AddTransient<NavMonitorViewModel>();
        services.AddSingleton<IPolicyService, PolicyService>();
        services.AddSingleton<IAdvancedToolsService, AdvancedToolsService>();
        services.AddTransient<PolicyViewModel>();
        services.AddSingleton<IPreviewFileService, PreviewFileService>();
        services.AddSingleton<IOutlookToolService, OutlookToolService>();
        services.AddTransient<PreviewFileViewModel>();
        services.AddTransient<OutlookToolViewModel>();
        services.AddTransient<SystemConfigViewModel>();
        services.AddSingleton<IRamBatteryService, RamBatteryService>();
        services.AddSingleton<ISystemInfoService, SystemInfoService>();
        services.AddSingleton<ILicenseService, LicenseService>();
        services.AddSingleton<IPowerPlanService, PowerPlanService>();
        services.AddSingleton<ISystemReportService, SystemReportService>();
        services.AddSingleton<ISystemDashboardService, SystemDashboardService>();
        services.AddSingleton<IPawnIoService, PawnIoService>();
        services.AddSingleton<IHardwareMonitorService, HardwareMonitorService>();
        services.AddTransient<DashboardViewModel>();
        return services.BuildServiceProvider();
    }

    protected override void OnLaunched(LaunchActivatedEventArgs args)
    {
        // WinUI controls have no default styles until XamlControlsResources is merged.
        Resources.MergedDictionaries.Add(new XamlControlsResources());
        // These keys are what the XAML names in StaticResource lookups; renaming one here breaks
        // those bindings.
        Resources["BoolToVis"] = new BoolToVisibilityConverter();
        Resources["StringVis"] = new StringToVisibilityConverter();
        Resources["CountVis"] = new CountToVisibilityConverter();
        Resources["InvertBool"] = new InvertBoolConverter();
        Resources["IndexVis"] = new IndexToVisibilityConverter();

        // Kept in a static property so other code can reach the main window.
        CurrentWindow = new MainWindow();
        CurrentWindow.Activate();
    }

    // Frame.Navigate asks this provider for the page types: no XAML compiler described them.
    public IXamlType GetXamlType(Type type) =>
        typeof(Page).IsAssignableFrom(type) && type.Assembly == typeof(App).Assembly
            ? new PageXamlType(type, _winUi.GetXamlType(typeof(Page)))
            : _winUi.GetXamlType(type);

    /// <summary>
    /// A name found in this assembly goes through the Type overload, so pages get their own
    /// description; anything else is looked up in WinUI.
    /// </summary>
    public IXamlType GetXamlType(string fullName)
    {
        var type = typeof(App).Assembly.GetType(fullName);
        return type != null ? GetXamlType(type) : _winUi.GetXamlType(fullName);
    }

    public XmlnsDefinition[] GetXmlnsDefinitions() => _winUi.GetXmlnsDefinitions();

    /// <summary>
    /// Activates one of the app's pages. The WinUI controls' provider only describes its own controls
    /// (no Page), so the base type is null and WinUI's import reads ContentProperty from it.
    /// </summary>
    private sealed partial class PageXamlType(Type type, IXamlType baseType) : IXamlType
    {
        public IXamlType BaseType => baseType;
        public IXamlType BoxedType => null;
        /// <summary>
        /// Taken from the Page description, so a page's content property works as it does for Page.
        /// </summary>
        public IXamlMember ContentProperty => baseType?.ContentProperty;
        public string FullName => type.FullName;
        public bool IsArray => false;
        public bool IsBindable => false;
        public bool IsCollection => false;
        public bool IsConstructible => true;
        public bool IsDictionary => false;
        public bool IsMarkupExtension => false;
        public IXamlType ItemType => null;
        public IXamlType KeyType => null;
        public Type UnderlyingType => type;
        /// <summary>
        /// Needs a public parameterless constructor on the page.
        /// </summary>
        public object ActivateInstance() => Activator.CreateInstance(type);
        /// <summary>
        /// A page is neither a map nor a list and is never created from a string, so these three
        /// members throw.
        /// </summary>
        public void AddToMap(object instance, object key, object item) => throw new NotSupportedException();
        public void AddToVector(object instance, object item) => throw new NotSupportedException();
        public object CreateFromString(string value) => throw new NotSupportedException();
        /// <summary>
        /// Only members known to the base type are found; properties declared on the page itself
        /// are not described here.
        /// </summary>
        public IXamlMember GetMember(string name) => baseType?.GetMember(name);
        public void RunInitializer() { }
    }
}
