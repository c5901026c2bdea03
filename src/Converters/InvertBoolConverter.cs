/*
 * Flips a bool both ways; a null or non-bool value is read as false, so it gives true.
 */
using Microsoft.UI.Xaml.Data;

namespace GalvoTor.App.Converters;

public sealed class InvertBoolConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language) =>
        !(value is bool b && b);

    public object ConvertBack(object value, Type targetType, object parameter, string language) =>
        !(value is bool b && b);
}
