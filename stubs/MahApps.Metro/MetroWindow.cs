// Stand-in for the MahApps.Metro window library (not served here): only the members the add-in uses.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls;

/// <summary>
/// A plain window in place of the styled one.
/// </summary>
public class MetroWindow : Window
{
}

/// <summary>
/// Holds the Watermark attached property that text and password boxes bind; it is not drawn.
/// </summary>
public static class TextBoxHelper
{
    public static readonly DependencyProperty WatermarkProperty =
        DependencyProperty.RegisterAttached("Watermark", typeof(string), typeof(TextBoxHelper));

    public static string GetWatermark(DependencyObject element) => (string)element.GetValue(WatermarkProperty);

    public static void SetWatermark(DependencyObject element, string value) => element.SetValue(WatermarkProperty, value);
}
