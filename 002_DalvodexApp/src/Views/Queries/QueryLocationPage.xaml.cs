/*
 * Code-behind for a location query page: it binds a new view model, moves keyboard focus to the
 * location entry whenever a "QueryLocationFocus" message arrives and 700 ms after the page
 * appears, and broadcasts "QueryEnterKeyLocation" when that entry is completed.
 */
using System;
using System.Threading.Tasks;
using Dalvodex.App.ViewModels.Queries;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Queries
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QueryLocationPage : ContentPage
    {
        public QueryLocationPage()
        {
            InitializeComponent();
            BindingContext = new QueryLocationViewModel(true);
            InitMessaginCenter();
        }
        private void InitMessaginCenter()
        {
            // The subscriber is the same string literal on every construction, so removing it
            // first leaves only one registered handler.
            MessagingCenter.Unsubscribe<string>("QueryLocationFocus", "QueryLocationFocus");
            MessagingCenter.Subscribe<string>("QueryLocationFocus", "QueryLocationFocus",
            delegate (string sender)
            {
                // The message may be sent from any thread, so focusing is marshalled to the UI
                // thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    ubicacion.Focus();

                });
            });
        }
        void ubicacion_Completed(object sender, System.EventArgs e)
        {
            // This page does not handle the message itself; other subscribers react to it.
            MessagingCenter.Send<string>("QueryEnterKeyLocation", "QueryEnterKeyLocation");
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Focus is requested after a 700 ms pause rather than as soon as the page appears.
            await Task.Delay(700);
            ubicacion.Focus();

        }
    }
}
