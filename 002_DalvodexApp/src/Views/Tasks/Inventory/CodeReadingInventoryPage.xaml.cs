/*
 * Gives the code-reading inventory page a fresh view model, and each time the code entry is
 * completed it broadcasts a message and puts focus back on the entry.
 */
using Dalvodex.App.ViewModels.Tasks.Inventory;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Tasks.Inventory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CodeReadingInventoryPage : ContentPage
    {
        public CodeReadingInventoryPage()
        {
            InitializeComponent();

            this.BindingContext = new CodeReadingInventoryViewModel();
        }

        private void code_Completed(object sender, EventArgs e)
        {
            // Subscribers must register for sender type string and message "CodeReadingInventory"
            // to receive this.
            MessagingCenter.Send("CodeReadingInventory", "CodeReadingInventory");

            // Returning focus lets the next code be entered without tapping the field again.
            code.Focus();
        }
    }
}
