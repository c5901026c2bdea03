/*
 * Makes an element visible only when a count is a positive int, so a count of 0 or -3 gives
 * Collapsed; the parameter "invert" reverses the result.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;

namespace GalvoTor.App.Converters;

public sealed class CountToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        // A non-numeric value counts as zero.
        var visible = value is int n && n > 0;
        if (parameter as string == "invert")
            visible = !visible;
        return visible ? Visibility.Visible : Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, string language) =>
        throw new NotSupportedException();
}
