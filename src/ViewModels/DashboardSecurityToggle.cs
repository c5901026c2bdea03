/*
 * Models one dashboard switch whose Kind maps its on/off state to a tone and status label; after
 * changing IsOn, call RefreshTone so Tone and StatusText update together.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace GalvoTor.App.ViewModels;

public sealed partial class DashboardSecurityToggle : ObservableObject
{
    public string Id { get; init; } = "";
    public string Label { get; init; } = "";
    public string Desc { get; init; } = "";
    public string Kind { get; init; } = "lock";
    public bool SystemOnly { get; init; }

    [ObservableProperty]
    private bool isOn;

    public bool IsLockKind => Kind == "lock";
    public bool IsSecureKind => Kind == "secure";

    [ObservableProperty]
    private string onContent = "Khóa";
    [ObservableProperty]
    private string offContent = "Cho phép";
    public string StatusText => IsOn ? OnContent : OffContent;

    [ObservableProperty]
    private string tone = "ok";

    public void RefreshTone()
    {
        // Any Kind other than "secure" follows the lock rule, so an unknown Kind that is on reads
        // "danger".
        Tone = Kind == "secure"
            ? (IsOn ? "ok" : "warn")
            : (IsOn ? "danger" : "ok");
        // StatusText is computed and raises no change of its own.
        OnPropertyChanged(nameof(StatusText));
    }
}
