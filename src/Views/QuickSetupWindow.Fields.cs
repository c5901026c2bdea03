/*
 * Declares the named controls of the quick setup window, which XamlLoader fills by name, and the
 * InitializeComponent that runs that load. Each field name must match an x:Name in
 * QuickSetupWindow.xaml.
 */
using Microsoft.UI.Xaml.Controls;
using GalvoTor.App.Helpers;

namespace GalvoTor.App.Views;

#pragma warning disable CS0649 // set by XamlLoader through reflection

/// <summary>What the XAML compiler would have generated for QuickSetupWindow.xaml.</summary>
public sealed partial class QuickSetupWindow
{
    private CheckBox ChkRestartExplorer;
    private TextBlock StatusText;
    private CheckBox ChkVn;
    private CheckBox ChkPhoto;
    private CheckBox ChkContext;
    private CheckBox ChkArrow;
    private CheckBox ChkRestoreArrow;
    private CheckBox ChkKb;
    private CheckBox ChkTaskbar;
    private CheckBox ChkRename;
    private TextBox PcNameBox;

    /// <summary>
    /// Until this runs, every field above is null.
    /// </summary>
    private void InitializeComponent() => XamlLoader.Load(this, "Views/QuickSetupWindow.xaml");
}
