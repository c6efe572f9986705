// Stand-in for Rg.Plugins.Popup's XAML namespace mapping (the package is not served by the
// registry here): xmlns "http://rotorgames.com" names the Rg.Plugins.Popup.Pages namespace.
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://rotorgames.com", "Rg.Plugins.Popup.Pages")]
