/*
 * Builds the ChangeLpnPicking screen from its compiled XAML and binds it to a new view model.
 */
using Dalvodex.App.ViewModels.Tasks.Picking;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Tasks.Picking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeLpnPickingPage : ContentPage
    {
        public ChangeLpnPickingPage()
        {
            InitializeComponent();

            // Each page creates its own view model, and the XAML bindings resolve against it once
            // it is set.
            BindingContext = new ChangeLpnPickingViewModel();
        }
    }
}
