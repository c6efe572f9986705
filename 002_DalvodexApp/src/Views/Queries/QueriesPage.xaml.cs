/*
 * Queries screen whose bindings all go to a QueriesViewModel created along with the page.
 */
using Dalvodex.App.ViewModels.Queries;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Queries
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QueriesPage : ContentPage
    {
        public QueriesPage()
        {
            InitializeComponent();
            BindingContext = new QueriesViewModel();
        }
    }
}
