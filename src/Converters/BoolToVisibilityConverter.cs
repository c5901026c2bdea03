/*
 * Turns a bool into Visible or Collapsed, treating null or non-bool input as false.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;

namespace GalvoTor.App.Converters;

public sealed class BoolToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        var visible = value is bool b && b;
        // Only the exact parameter "invert" flips the result. ConvertBack ignores the parameter
        // and reports only whether the value is Visible.
        if (parameter as string == "invert")
            visible = !visible;
        return visible ? Visibility.Visible : Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, string language) =>
        value is Visibility visibility && visibility == Visibility.Visible;
}
