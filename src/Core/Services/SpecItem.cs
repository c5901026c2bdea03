namespace GalvoTor.Core.Services;

/// <summary>One line of a specification list: a label and its value.</summary>
public sealed class SpecItem
{
    public string Label { get; init; } = "";
    public string Value { get; init; } = "";
}
