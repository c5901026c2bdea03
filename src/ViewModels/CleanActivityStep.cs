/*
 * Holds one cleaning step's name and estimated size plus bindable progress state: glyph, label,
 * active and done flags, and result text.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace GalvoTor.App.ViewModels;

public sealed partial class CleanActivityStep : ObservableObject
{
    public string Id { get; init; } = "";

    public string Name { get; init; } = "";

    public long EstimatedBytes { get; init; }

    /// <summary>
    /// Empty for zero or negative sizes; from 1 GiB up it shows GB with two decimals, otherwise MB
    /// with one, e.g. 1,610,612,736 bytes gives 1.50 GB.
    /// </summary>
    public string EstimatedText
    {
        get
        {
            if (EstimatedBytes <= 0)
                return "";
            return EstimatedBytes >= 1024L * 1024 * 1024
                ? $"{EstimatedBytes / (1024.0 * 1024 * 1024):0.00} GB"
                : $"{EstimatedBytes / (1024.0 * 1024):0.0} MB";
        }
    }

    [ObservableProperty]
    private string stateGlyph = "○";
    [ObservableProperty]
    private string stateLabel = "Chờ";
    [ObservableProperty]
    private bool isActive;
    [ObservableProperty]
    private bool isDone;
    [ObservableProperty]
    private string resultText = "";
}
