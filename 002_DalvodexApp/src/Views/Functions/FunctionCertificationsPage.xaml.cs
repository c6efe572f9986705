/*
 * Xamarin.Forms page that builds its compiled XAML layout, then binds it to a new certifications
 * view model.
 */
using Dalvodex.App.ViewModels.Functions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Functions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FunctionCertificationsPage : ContentPage
    {
        public FunctionCertificationsPage()
        {
            InitializeComponent();
            // Each page instance creates its own view model.
            BindingContext = new FunctionCertificationsViewModel();
        }
    }
}
