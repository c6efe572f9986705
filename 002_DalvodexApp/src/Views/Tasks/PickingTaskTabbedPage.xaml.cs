/*
 * Tabbed picking-task page whose compiled XAML binds to a freshly created view model.
 */
using Dalvodex.App.ViewModels.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Tasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickingTaskTabbedPage : TabbedPage
    {
        public PickingTaskTabbedPage()
        {
            InitializeComponent();
            // Each page instance creates its own view model, so pages share no binding state.
            BindingContext = new CurrentLinePickingTaskViewModel();
        }
    }
}
