/*
 * Code-behind for a view whose accept button publishes the inventory line bound to that button
 * through MessagingCenter.
 */
using Dalvodex.App.Models.Tasks;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryTemplate : ContentView
    {
        public InventoryTemplate()
        {
            InitializeComponent();
        }
        private void Aceptar_Clicked(object sender, EventArgs e)
        {
            // If the button's BindingContext is not an InventoryModel, the `as` cast yields null,
            // and null is sent.
            InventoryModel inventoryLine = (sender as Button).BindingContext as InventoryModel;
            // Subscribers receive this only if they subscribe with types string and InventoryModel
            // and the same "InventoryAceptClicked" message name.
            MessagingCenter.Send<string, InventoryModel>("InventoryAceptClicked", "InventoryAceptClicked", inventoryLine);
        }
    }
}
