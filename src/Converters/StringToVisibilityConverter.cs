/*
 * Makes an element visible when a bound string has text and collapsed when it does not. A value
 * that is not a string counts as no text, and the parameter "invert" reverses the result.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;

namespace GalvoTor.App.Converters;

public sealed class StringToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        // Null, empty and whitespace-only strings count as no text.
        var visible = !string.IsNullOrWhiteSpace(value as string);
        if (parameter as string == "invert")
            visible = !visible;
        return visible ? Visibility.Visible : Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, string language) =>
        throw new NotSupportedException();
}
