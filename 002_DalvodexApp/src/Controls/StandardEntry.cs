using Xamarin.Forms;

namespace Dalvodex.App.Controls;

/// <summary>
/// Subclass of Entry, referenced from XAML as a distinct control type. Padding is the space
/// between its border and its text (Entry has none).
/// </summary>
public class StandardEntry : Entry
{
    public static readonly BindableProperty PaddingProperty =
        BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(StandardEntry), default(Thickness));

    public Thickness Padding
    {
        get => (Thickness)GetValue(PaddingProperty);
        set => SetValue(PaddingProperty, value);
    }
}
