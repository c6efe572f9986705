/*
 * Xamarin.Forms page that loads its compiled XAML layout and binds it to a new
 * ChangeMaterialViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Dalvodex.App.ViewModels.Tasks;

namespace Dalvodex.App.Views.Tasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeMaterialPage : ContentPage
    {
        public ChangeMaterialPage()
        {
            InitializeComponent ();
            // Each page instance creates its own view model instance.
            BindingContext = new ChangeMaterialViewModel();
        }
    }
}
