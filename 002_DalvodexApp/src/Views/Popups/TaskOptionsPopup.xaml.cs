/*
 * Shows a popup whose bindings come from a view model built from four flags and a task id.
 */
using Rg.Plugins.Popup.Pages;
using Dalvodex.App.ViewModels.Popups;
using Xamarin.Forms;

namespace Dalvodex.App.Views.Popups
{
    public partial class TaskOptionsPopup : PopupPage
    {
        public TaskOptionsPopup(bool iniciar, bool reanudar, bool pausar, bool finalizar, long idTask)
        {
            InitializeComponent();
            // Passes the arguments positionally in the constructor's order.
            BindingContext = new TaskOptionsViewModel(iniciar, reanudar, pausar, finalizar, idTask);
        }
    }
}
