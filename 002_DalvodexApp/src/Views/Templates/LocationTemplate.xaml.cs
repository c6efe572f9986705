/*
 * Code-behind for a content view whose XAML markup is compiled at build time.
 */
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationTemplate : ContentView
    {

        public LocationTemplate()
        {
            // Builds the elements declared in the paired XAML; without this call the view stays
            // empty.
            InitializeComponent();
        }
    }
}
