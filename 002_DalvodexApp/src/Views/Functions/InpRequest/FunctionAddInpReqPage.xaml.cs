/*
 * Entry page whose bindings use a new FunctionAddInpReqViewModel. It moves focus to a named
 * control when a "SetFocusOrderInbTsk" message arrives, asks the view model to load task
 * configuration when the code entry is completed, and sends "FunctionUpdateListDetail" whenever
 * the page disappears.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Dalvodex.App.ViewModels.Functions.InpRequest;

namespace Dalvodex.App.Views.Functions.InpRequest
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FunctionAddInpReqPage : ContentPage
    {
        FunctionOrderViewModel _functionOrderViewModel;
        FunctionAddInpReqViewModel _functionAddInpReqViewModel;

        /// <summary>
        /// The setter returns early when the value is equal, so change notification is raised only
        /// for a real change.
        /// </summary>
        public FunctionOrderViewModel functionOrderViewModel { get { return _functionOrderViewModel; } set { if (Equals(_functionOrderViewModel, value)) return; _functionOrderViewModel = value; OnPropertyChanged(nameof(functionOrderViewModel)); } }
        public FunctionAddInpReqViewModel functionAddInpReqView { get { return _functionAddInpReqViewModel; } set { if (Equals(_functionAddInpReqViewModel, value)) return; _functionAddInpReqViewModel = value; OnPropertyChanged(nameof(functionAddInpReqView)); } }

        public FunctionAddInpReqPage()
        {
            InitializeComponent();
            // The chained assignment goes through the property setter, so change notification
            // fires before the same instance becomes the BindingContext.
            BindingContext = functionAddInpReqView = new FunctionAddInpReqViewModel();
            InitMessaginCenter();
        }

        private void InitMessaginCenter()
        {
            // The subscriber is the same string literal on every construction, so unsubscribing
            // first drops a handler left by an earlier page instance. Only the newest page's
            // controls then receive focus requests.
            MessagingCenter.Unsubscribe<string, string>("SetFocusOrderInbTsk", "SetFocusOrderInbTsk");
            MessagingCenter.Subscribe<string, string>("SetFocusOrderInbTsk", "SetFocusOrderInbTsk", (sender, arg) =>
            {
                // Focus changes touch UI controls, so they are marshalled to the main thread
                // whatever thread sent the message.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // An argument matching no case is ignored.
                    switch (arg)
                    {
                        case "TxtLpn":
                            LPNCode.Focus();
                            break;
                        case "TxtCodigo":
                            codeInbound.Focus();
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
                        case "TxtCantidad":
                            TxtCantidad.Focus();
                            break;
                    }
                });
            });
        }

        private void codeInbound_Completed(object sender, EventArgs e)
        {
            functionAddInpReqView.LoadTaskConfiguration();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // This fires whenever the page is hidden, including when another page is pushed over
            // it, not only when it is closed.
            MessagingCenter.Send<string>("FunctionUpdateListDetail", "FunctionUpdateListDetail");
        }
    }
}
