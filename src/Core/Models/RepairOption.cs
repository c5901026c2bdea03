using CommunityToolkit.Mvvm.ComponentModel;

namespace GalvoTor.Core.Models;

public enum RepairCategory
{
    Internet,
    Hardware,
}

/// <summary>One repair the user can tick; Id tells the service which commands to run.</summary>
public sealed partial class RepairOption : ObservableObject
{
    public string Id { get; init; } = "";
    public string Name { get; init; } = "";
    public string Description { get; init; } = "";
    public RepairCategory Category { get; init; }

    [ObservableProperty]
    public partial bool IsSelected { get; set; }
}
