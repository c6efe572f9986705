/*
 * Xamarin.Forms page that creates its own TasksViewModel and binds to it; OnAppearing adds nothing
 * beyond the base call.
 */
using Dalvodex.App.ViewModels.Tasks;
using Xamarin.Forms;

namespace Dalvodex.App.Views.Tasks
{
    public partial class TasksPage : ContentPage
    {
        private TasksViewModel taskViewModel;

        public TasksPage()
        {
            InitializeComponent();
            // The chained assignment keeps one instance in both the field and BindingContext, so
            // code and XAML bindings share it.
            BindingContext = taskViewModel = new TasksViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
