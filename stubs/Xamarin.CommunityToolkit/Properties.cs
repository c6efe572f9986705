// Stand-in for Xamarin.CommunityToolkit's XAML namespace mapping (the package is not served by
// the registry here): xmlns "http://xamarin.com/schemas/2020/toolkit" names the namespaces of
// Expander and ImageResourceExtension.
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.UI.Views")]
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Extensions")]
