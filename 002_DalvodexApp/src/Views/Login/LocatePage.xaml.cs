/*
 * Code-behind for a login page that builds its XAML layout and binds it to a LocateViewModel,
 * which it also keeps in a private field.
 */
using Dalvodex.App.ViewModels.Login;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocatePage : ContentPage
    {
        private LocateViewModel locateViewModel;
        public LocatePage()
        {
            InitializeComponent();
            // One instance serves as both the binding source and the stored field.
            BindingContext = locateViewModel = new LocateViewModel();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            var model = new LocateViewModel();
        }
    }
}
