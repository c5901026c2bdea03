/*
 * Gives tab text its foreground from a bool. True yields white. False, null or a non-bool value
 * uses the TextPrimaryBrush resource, or a fixed dark colour when that resource is absent or isn't
 * a Brush.
 */
using Microsoft.UI;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Media;

namespace GalvoTor.App.Converters;

public sealed class BoolToTabForegroundConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        var selected = value is bool b && b;
        if (selected)
            return new SolidColorBrush(Colors.White);

        if (Microsoft.UI.Xaml.Application.Current.Resources.TryGetValue("TextPrimaryBrush", out var res) && res is Brush brush)
            return brush;
        return new SolidColorBrush(Windows.UI.Color.FromArgb(255, 26, 26, 46));
    }

    public object ConvertBack(object value, Type targetType, object parameter, string language) =>
        throw new NotSupportedException();
}
