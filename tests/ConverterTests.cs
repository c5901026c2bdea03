using GalvoTor.App.Converters;
using Microsoft.UI.Xaml;

namespace GalvoTor.Tests;

public class ConverterTests
{
    [Theory]
    [InlineData("abc", null, true)]
    [InlineData("  ", null, false)]
    [InlineData(null, null, false)]
    [InlineData("abc", "invert", false)]
    [InlineData("", "invert", true)]
    public void StringVis_shows_non_empty_text(string value, string parameter, bool visible) =>
        Assert.Equal(visible ? Visibility.Visible : Visibility.Collapsed,
            new StringToVisibilityConverter().Convert(value, typeof(Visibility), parameter, ""));

    [Theory]
    [InlineData(3, null, true)]
    [InlineData(0, null, false)]
    [InlineData(0, "invert", true)]
    [InlineData(2, "invert", false)]
    public void CountVis_shows_positive_counts(int value, string parameter, bool visible) =>
        Assert.Equal(visible ? Visibility.Visible : Visibility.Collapsed,
            new CountToVisibilityConverter().Convert(value, typeof(Visibility), parameter, ""));

    [Fact]
    public void InvertBool_flips_both_ways()
    {
        var converter = new InvertBoolConverter();
        Assert.Equal(false, converter.Convert(true, typeof(bool), null, ""));
        Assert.Equal(true, converter.Convert(null, typeof(bool), null, ""));
        Assert.Equal(true, converter.ConvertBack(false, typeof(bool), null, ""));
    }

    [Theory]
    [InlineData(2, "2", true)]
    [InlineData(3, "2", false)]
    [InlineData(0, null, false)]
    public void IndexVis_shows_the_matching_tab(int value, string parameter, bool visible) =>
        Assert.Equal(visible ? Visibility.Visible : Visibility.Collapsed,
            new IndexToVisibilityConverter().Convert(value, typeof(Visibility), parameter, ""));
}
