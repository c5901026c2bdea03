/*
 * Shows one panel per tab index. The value must be an int and the parameter a string holding an
 * integer. For parameter "abc", a null parameter or a non-int value the parse or type check fails
 * and the element stays Collapsed.
 */
using System.Globalization;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;

namespace GalvoTor.App.Converters;

public sealed class IndexToVisibilityConverter : IValueConverter
{
    /// <summary>
    /// Visible when the value equals the parameter, e.g. SelectedTabIndex 2 with parameter "2".
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        var visible = value is int index &&
                      int.TryParse(parameter as string, NumberStyles.Integer, CultureInfo.InvariantCulture, out var wanted) &&
                      index == wanted;
        return visible ? Visibility.Visible : Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, string language) =>
        throw new NotSupportedException();
}
