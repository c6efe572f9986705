/*
 * Compiled XAML page that builds its controls and binds them to a new picking-tasks view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Tasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListPickingTasksPage : ContentPage
    {
        public ListPickingTasksPage()
        {
            InitializeComponent();
            // Each page instance creates its own view model.
            BindingContext = new ViewModels.Tasks.ListPickingTasksViewModel();
        }
    }
}
