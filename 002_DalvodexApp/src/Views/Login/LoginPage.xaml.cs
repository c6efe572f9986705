/*
 * Login screen that binds a LoginViewModel and asks it to load nodes on every appearance, not only
 * once when the page is built.
 */
using Dalvodex.App.ViewModels.Login;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        private LoginViewModel loginViewModel;
        public LoginPage()
        {
            InitializeComponent();
            BindingContext = loginViewModel = new LoginViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs each time the page comes back into view.
            loginViewModel.LoadNodes();
        }
    }
}
