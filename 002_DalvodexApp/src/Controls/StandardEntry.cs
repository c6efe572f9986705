using Xamarin.Forms;

namespace Dalvodex.App.Controls;

/// <summary>
/// Empty subclass of Entry, referenced from XAML as a distinct control type.
/// </summary>
public class StandardEntry : Entry
{

}
