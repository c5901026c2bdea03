/*
 * A bindable model of one configuration-page tab. Only IsActive raises change notifications;
 * Index, Label and Glyph are set once at creation.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace GalvoTor.App.ViewModels;

/// <summary>One tab of the system-configuration page.</summary>
public sealed partial class ConfigTab : ObservableObject
{
    public int Index { get; init; }
    public string Label { get; init; } = "";
    public string Glyph { get; init; } = "";

    [ObservableProperty] private bool isActive;
}
