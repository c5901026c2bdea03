using CommunityToolkit.Mvvm.ComponentModel;
using GalvoTor.Core.Helpers;

namespace GalvoTor.Core.Models;

public enum CleanRisk { Safe, Moderate, Risky }

/// <summary>
/// One cleanup item: the contents of its paths are deleted (the folders themselves stay).
/// A path may end in a file pattern (…\Minidump\*.dmp). Group: scan, maintenance, app, dev, adv.
/// </summary>
public sealed partial class CleanTarget : ObservableObject
{
    /// <summary>Path marker for the recycle bin of every drive.</summary>
    public const string RecycleBin = "shell:RecycleBin";

    public string Id { get; init; } = "";
    public string Name { get; init; } = "";
    public string Description { get; init; } = "";
    public string Group { get; init; } = "scan";
    public CleanRisk Risk { get; init; }
    /// <summary>Shown in the confirmation when the item is not safe.</summary>
    public string Warning { get; init; } = "";
    public IReadOnlyList<string> Paths { get; init; } = [];
    /// <summary>Process names (no .exe) closed before cleaning, e.g. chrome.</summary>
    public IReadOnlyList<string> AppsToKill { get; init; } = [];

    public bool IsRisky => Risk == CleanRisk.Risky;
    public string RiskText => Risk switch { CleanRisk.Safe => "An toàn", CleanRisk.Moderate => "Cân nhắc", _ => "Rủi ro" };

    [ObservableProperty, NotifyPropertyChangedFor(nameof(SizeText))] private long sizeBytes = -1;
    [ObservableProperty] private bool isSelected;

    public string SizeText => SizeBytes < 0 ? "—" : ByteSize.Format(SizeBytes);
}
