/*
 * Maps a bool binding value to a Brush taken from application resources, treating null or any
 * non-bool value as false. The converter parameter selects either explicit resource keys or a
 * named mode.
 */
using Microsoft.UI;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Media;

namespace GalvoTor.App.Converters;

public sealed class BoolToResourceBrushConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        var selected = value is bool b && b;
        // With no string parameter the mode is "Border"; the fallback below only distinguishes
        // "Background" from everything else.
        var mode = parameter as string ?? "Border";
        if (mode.Contains('|', StringComparison.Ordinal))
        {
            // A "selectedKey|unselectedKey" parameter picks a key directly. For example,
            // "White|OceanPale" with false looks up OceanPale. The split limit of 2 leaves any
            // later bars inside the second key. If that key is missing or is not a Brush, control
            // falls through with mode still holding the whole piped string, so the non-Background
            // keys are used.
            var segments = mode.Split('|', 2, StringSplitOptions.TrimEntries);
            var segmentKey = selected ? segments[0] : segments[1];
            if (string.Equals(segmentKey, "White", StringComparison.OrdinalIgnoreCase))
                return new SolidColorBrush(Colors.White);
            if (Microsoft.UI.Xaml.Application.Current.Resources.TryGetValue(segmentKey, out var keyed) &&
                keyed is Brush keyedBrush)
                return keyedBrush;
        }

        var key = selected ? (mode == "Background" ? "OceanMistBrush" : "OceanBrush")
            : (mode == "Background" ? "CardSurfaceBrush" : "OceanPale");
        if (Microsoft.UI.Xaml.Application.Current.Resources.TryGetValue(key, out var brushValue) && brushValue is Brush brush)
            return brush;
        return new SolidColorBrush(selected ? Windows.UI.Color.FromArgb(255, 0, 150, 199) : Colors.White);
    }

    public object ConvertBack(object value, Type targetType, object parameter, string language) =>
        throw new NotSupportedException();
}
