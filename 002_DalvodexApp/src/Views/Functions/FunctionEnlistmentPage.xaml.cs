/*
 * A Xamarin.Forms page built from compiled XAML that binds its controls to a new
 * FunctionEnlistmentViewModel.
 */
namespace Dalvodex.App.Views.Functions
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using ViewModels.Functions;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FunctionEnlistmentPage : ContentPage
    {
        public FunctionEnlistmentPage()
        {
            InitializeComponent();
            // Each page instance creates its own view model, so state is not shared between pages.
            this.BindingContext = new FunctionEnlistmentViewModel();
        }
    }
}
