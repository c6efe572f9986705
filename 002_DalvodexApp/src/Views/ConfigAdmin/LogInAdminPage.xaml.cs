/*
 * Builds the compiled XAML layout for an admin log-in page and binds it to a new view model.
 */
using Dalvodex.App.ViewModels.ConfigAdmin;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Dalvodex.App.Views.ConfigAdmin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogInAdminPage : ContentPage
    {
        public LogInAdminPage()
        {
            InitializeComponent();
            // Each page instance gets its own view model, which its XAML bindings then resolve
            // against.
            BindingContext = new LogInAdminViewModel();
        }
    }
}
