/*
 * Xamarin.Forms page that builds its compiled XAML layout and binds it to a new functions view
 * model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Functions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FunctionsPage : ContentPage
    {
        public FunctionsPage()
        {
            InitializeComponent();
            // Each page instance creates its own view model, which the XAML bindings resolve
            // against.
            BindingContext = new Dalvodex.App.ViewModels.Functions.FunctionsViewModel();
        }
    }
}
