/*
 * Gives a tab its background from a bool. True uses the OceanDarkBrush resource, or a fixed blue
 * when that key is missing or isn't a Brush. False, null or any non-bool value gives a new white
 * brush.
 */
using Microsoft.UI;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Media;

namespace GalvoTor.App.Converters;

public sealed class BoolToTabBrushConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        var selected = value is bool b && b;
        if (selected)
        {
            if (Microsoft.UI.Xaml.Application.Current.Resources.TryGetValue("OceanDarkBrush", out var res) && res is Brush brush)
                return brush;
            return new SolidColorBrush(Windows.UI.Color.FromArgb(255, 0, 119, 182));
        }

        return new SolidColorBrush(Colors.White);
    }

    public object ConvertBack(object value, Type targetType, object parameter, string language) =>
        throw new NotSupportedException();
}
