/*
 * Code-behind for a relocation page that moves input focus between the origin code entry and the
 * destination location entry. Pressing Enter in either entry is forwarded as a MessagingCenter
 * message, and an incoming focus message puts focus on the location entry.
 */
using Dalvodex.App.ViewModels.Functions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Functions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FunctionRelocatePage : ContentPage
    {
        public FunctionRelocatePage()
        {
            InitializeComponent();

            BindingContext = new FunctionRelocateViewModel();

            InitMessaginCenter();
        }

        private void InitMessaginCenter()
        {
            // The subscriber key is a fixed string rather than this page, so unsubscribing first
            // removes a handler left by an earlier instance instead of stacking duplicates.
            MessagingCenter.Unsubscribe<string>("FunctionRelocateFocusLocation", "FunctionRelocateFocusLocation");
            MessagingCenter.Subscribe<string>("FunctionRelocateFocusLocation", "FunctionRelocateFocusLocation", (sender) =>
            {
                // Focus touches UI, so it is marshalled to the main thread in case the message
                // arrives from elsewhere.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    functionRelocateLocation.Focus();
                });
            });
        }

        private void code_Completed(object sender, EventArgs e)
        {
            MessagingCenter.Send("FunctionRelocalizarEnterCode", "FunctionRelocalizarEnterCode");
        }

        private void loc_Completed(object sender, EventArgs e)
        {
            MessagingCenter.Send("FunctionRelocalizarLocEnterCode", "FunctionRelocalizarLocEnterCode");
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Being async void, this delay does not hold up the page from appearing.
            await Task.Delay(700);

            lpnCode.Focus();
        }

        private void focusOri_Clicked(object sender, EventArgs e)
        {
            lpnCode.Focus();
        }

        private void focusDst_Clicked(object sender, EventArgs e)
        {
            functionRelocateLocation.Focus();
        }
    }
}
