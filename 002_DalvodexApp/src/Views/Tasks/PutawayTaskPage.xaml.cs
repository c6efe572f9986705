/*
 * Code-behind for a putaway page: it sets a new PutawayTaskViewModel as binding context, turns
 * entry-completed and tap events into MessagingCenter string messages, and moves focus to the
 * location entry when "LocationPutAwayFocus" arrives. On appearing, the LPN entry gets focus after
 * a delay.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;
using Dalvodex.App.ViewModels.Tasks;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.KeyboardHelper;

namespace Dalvodex.App.Views.Tasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PutawayTaskPage : ContentPage
    {
        public PutawayTaskPage()
        {
            InitializeComponent();
            BindingContext = new PutawayTaskViewModel();
            InitMessaginCenter();
        }

        #region Basic Functions
        private void InitMessaginCenter()
        {
            // The subscriber is the same interned string each time, so this drops an earlier page
            // instance's handler and only the newest page reacts.
            MessagingCenter.Unsubscribe<string>("LocationPutAwayFocus", "LocationPutAwayFocus");
            MessagingCenter.Subscribe<string>("LocationPutAwayFocus", "LocationPutAwayFocus", (sender) =>
            {
                // The message may come from any thread; Focus is marshalled to the UI thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    locationPutaway.Focus();
                });
            });
        }
        #endregion

        #region View Events
        private void Pallet_Completed(object sender, EventArgs e)
        {
            MessagingCenter.Send("LpnEnterPalletPut", "LpnEnterPalletPut");
        }
        private void SelectedItem_Tapped(object sender, EventArgs e)
        {
            // If the tap carries no VlyLpnsVo4, item is null and null is sent.
            var item = (e as TappedEventArgs)?.Parameter as VlyLpnsVo4;
            MessagingCenter.Send<string, VlyLpnsVo4>("SelectLpnPutAway", "SelectLpnPutAway", item);
        }

        private void Location_Completed(object sender, EventArgs e)
        {
            MessagingCenter.Send<string>("SelectLocationPutAway", "SelectLocationPutAway");
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Focus waits 700 ms after the base call instead of running at once.
            await Task.Delay(700);
            lpnCode.Focus();
        }
        #endregion
    }
}
