/*
 * Builds the page from its compiled XAML, then binds it to a new DetailPutawayTaskViewModel.
 */
using Dalvodex.App.ViewModels.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Tasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailPutawayTaskPage : ContentPage
    {
        public DetailPutawayTaskPage()
        {
            InitializeComponent();
            // Each page gets its own view model instance.
            this.BindingContext = new DetailPutawayTaskViewModel();
        }
    }
}
