using CommunityToolkit.Mvvm.ComponentModel;

namespace GalvoTor.Core.Services;

public interface IPolicyService
{
    /// <summary>Every policy with its state read from the machine; system = HKLM, else HKCU.</summary>
    IReadOnlyList<PolicyItem> GetPolicies(bool system);

    /// <summary>on = locked (the policy value is written), off = allowed (the value is removed).</summary>
    void Set(string id, bool on, bool system);
}

public sealed partial class PolicyItem : ObservableObject
{
    public string Id { get; init; } = "";
    public string Name { get; init; } = "";

    [ObservableProperty] private bool isOn;

    /// <summary>Shown beside the switch; computed, so RefreshVisual raises it.</summary>
    public string StatusText => IsOn ? "🔒 Đang khóa" : "🔓 Cho phép";

    /// <summary>Raises the texts computed from IsOn.</summary>
    public void RefreshVisual() => OnPropertyChanged(nameof(StatusText));
}
