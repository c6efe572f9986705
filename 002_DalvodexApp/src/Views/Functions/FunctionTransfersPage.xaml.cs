/*
 * Hosts a transfer screen whose view model is created by the page itself, and turns entry
 * completions and item button taps into MessagingCenter messages for whatever subscribes to them.
 * The two focus buttons and the appearing handler move the cursor between the origin and
 * destination entries.
 */
using System;
using System.Threading.Tasks;
using Dalvodex.App.Models.Querys;
using Dalvodex.App.ViewModels.Functions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Functions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FunctionTransfersPage : ContentPage
    {
        public FunctionTransfersPage()
        {
            InitializeComponent();
            // Each page instance gets its own new view model, so state is not shared between page
            // instances.
            this.BindingContext = new FunctionTransfersViewModel();
        }

        void origen_Completed(System.Object sender, System.EventArgs e)
        {
            // The sender argument is the same string as the message name.
            MessagingCenter.Send<string>("FunctionTransferEnterOrigen", "FunctionTransferEnterOrigen");
        }

        void destino_Completed(System.Object sender, System.EventArgs e)
        {
            MessagingCenter.Send<string>("FunctionTransferEnterDestino", "FunctionTransferEnterDestino");
        }

        void Button_Clicked(System.Object sender, System.EventArgs e)
        {
            // If the button's binding context is not a TinLpnVo3WithCheckModel, item is null and
            // the message is still sent with null.
            var item = ((Button)sender).BindingContext as TinLpnVo3WithCheckModel;
            MessagingCenter.Send<string, TinLpnVo3WithCheckModel>("FunctionTransferSelectedItem", "FunctionTransferSelectedItem", item);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Focus is set 700 ms after appearing, not immediately in OnAppearing.
            await Task.Delay(700);
            lpnCode.Focus();
        }

        private void focusOri_Clicked(object sender, EventArgs e)
        {
            lpnCode.Focus();
        }

        private void focusDst_Clicked(object sender, EventArgs e)
        {
            localization.Focus();
        }
    }
}
