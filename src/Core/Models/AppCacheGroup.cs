using CommunityToolkit.Mvvm.ComponentModel;
using GalvoTor.Core.Helpers;

namespace GalvoTor.Core.Models;

/// <summary>
/// An installed app's cache folders (safe to delete) and its data folders (deleting them signs the
/// app out and resets it).
/// </summary>
public sealed partial class AppCacheGroup : ObservableObject
{
    public string Name { get; init; } = "";
    public IReadOnlyList<string> CachePaths { get; init; } = [];
    public IReadOnlyList<string> DataPaths { get; init; } = [];
    public IReadOnlyList<string> Processes { get; init; } = [];

    [ObservableProperty, NotifyPropertyChangedFor(nameof(SizeText))] private long sizeBytes = -1;
    [ObservableProperty] private bool isSelected = true;

    public string SizeText => SizeBytes < 0 ? "—" : ByteSize.Format(SizeBytes);
}
