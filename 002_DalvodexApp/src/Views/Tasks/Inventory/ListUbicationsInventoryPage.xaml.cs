/*
 * Code-behind for a Xamarin.Forms page that builds its compiled XAML and binds it to a new view
 * model.
 */
using Dalvodex.App.ViewModels.Tasks.Inventory;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Tasks.Inventory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListUbicationsInventoryPage : ContentPage
    {
        public ListUbicationsInventoryPage()
        {
            InitializeComponent();
            // Each page instance gets its own view model, set after InitializeComponent has
            // created the XAML-defined controls.
            BindingContext = new ListUbicationsInventoryViewModel();
        }
    }
}
