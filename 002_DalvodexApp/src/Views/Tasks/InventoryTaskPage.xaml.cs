/*
 * Xamarin.Forms page that builds its own view model in the constructor, uses it as the binding
 * context, and forwards checkbox changes to it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Dalvodex.App.ViewModels.Tasks;

namespace Dalvodex.App.Views.Tasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryTaskPage : ContentPage
    {
        private InventoryTaskViewModel inventoryTaskViewModel;
        public InventoryTaskViewModel InventoryTaskViewModel
        {
            get => inventoryTaskViewModel;
            set
            {

                // Equal values return early, so PropertyChanged is raised only on a real change.
                if (object.Equals(inventoryTaskViewModel, value))
                    return;

                inventoryTaskViewModel = value;
                OnPropertyChanged();
            }
        }

        public InventoryTaskPage()
        {
            InitializeComponent();
            // The setter runs first, then BindingContext receives that same instance.
            BindingContext = InventoryTaskViewModel = new InventoryTaskViewModel();
        }

        private void emptyUbication_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Runs on every toggle, both checking and unchecking, because e.Value is never read.
            InventoryTaskViewModel.ConfirmEmptyUbication();
        }
    }
}
