using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Tasks.Inventory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CountUbicationInventoryPage : ContentPage
    {
        #region Constructor
        public CountUbicationInventoryPage()
        {
            InitializeComponent();

            // The page builds its own view model, so the delete subscriber must be registered
            // there.
            BindingContext = new ViewModels.Tasks.Inventory.CountUbicationInventoryViewModel();
        }
        #endregion

        #region Eventos
        /// <summary>
        /// Each row's Button inherits that row's TinInventoryCount as BindingContext; if the cast
        /// fails, null is sent as the payload, so subscribers must handle a null item.
        /// </summary>
        private void Eliminar_Clicked(object sender, System.EventArgs e)
        {
            // Obtén el objeto de datos asociado al botón que se ha presionado
            var itemToDelete = (sender as Button)?.BindingContext as TinInventoryCount;

            // Envía un mensaje para eliminar el elemento del conteo
            MessagingCenter.Send<string, TinInventoryCount>("DeleteInventoryItem", "DeleteInventoryItem", itemToDelete);

        }
        #endregion
    }
}
