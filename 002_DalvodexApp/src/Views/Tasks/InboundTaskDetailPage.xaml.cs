/*
 * Code-behind for an inbound task detail page: it sets a new InboudTaskDetailViewModel as binding
 * context and lets other code move keyboard focus by name through MessagingCenter. A
 * "SetFocusInbTsk" message with a string sender carries a control key, and the handler focuses the
 * matching entry on the main thread. The page also sends MessagingCenter messages when the code or
 * location entries are completed, and focuses the LPN entry at construction and again after
 * appearing.
 */
using System;
using Dalvodex.App.Controls;
using Dalvodex.App.ViewModels.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Tasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class InboundTaskDetailPage : ContentPage
    {

        public InboundTaskDetailPage()
        {
            InitializeComponent();
            BindingContext = new InboudTaskDetailViewModel();
            InitMessaginCenter();
            LPNCode.Focus();
        }
        private void InitMessaginCenter()
        {
            // The subscriber is a fixed string, so this drops the handler left by an earlier page
            // instance and the new subscription replaces it instead of adding a second one.
            MessagingCenter.Unsubscribe<string, string>("SetFocusInbTsk", "SetFocusInbTsk");
            MessagingCenter.Subscribe<string, string>("SetFocusInbTsk", "SetFocusInbTsk", (sender, arg) =>
            {
                // Focus changes are posted to the UI thread because the message can be sent from
                // any thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                switch (arg)
                    {
                        case "TxtLpn":
                            LPNCode.Focus();
                            break;
                        case "TxtCodigo":
                            codeInbound.Focus();
                            break;
                        case "txtInboundQty":
                            txtInboundQty.Focus();
                            break;
                        case "txtAltQty":
                            txtAltQty.Focus();
                            break;
                        case "CmbQualityStates":
                            CmbQualityStates.Focus();
                            break;
                        case "TxtLote":
                            TxtLote.Focus();
                            break;
                        case "TxtFechaFabricacion":
                            TxtFechaFabricacion.Focus();
                            break;
                        case "TxtFechaVencimiento":
                            TxtFechaVencimiento.Focus();
                            break;
                        case "TxtPeso":
                            TxtPeso.Focus();
                            break;
                        case "LocationInbound":
                            locationInbound.Focus();
                            break;
                        // Unknown keys are ignored and focus stays where it is.
                        default:
                            break;
                    }

                });

            });
        }

        private void EnterCode(object sender, EventArgs e)
        {
            // The page is the sender and the entered code is the argument, so subscribers must
            // register for this page type.
            MessagingCenter.Send(this, "EnterCodeInbound", codeInbound.Text);
        }


        private void ubicacion_Completed(object sender, EventArgs e)
        {
            // Both the sender and the message name are the same string, and no argument is passed.
            MessagingCenter.Send("LpnEnterKeyLocationInb", "LpnEnterKeyLocationInb");
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Waits 700 ms after appearing, then focuses the LPN entry again, after the page is on
            // screen.
            await System.Threading.Tasks.Task.Delay(700);
            LPNCode.Focus();
        }

    }
}
