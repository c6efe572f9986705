/*
 * Shows the LPN query screen: it binds a new view model, focuses the ubicacion entry after
 * appearing and broadcasts a message when that entry completes.
 */
using System;
using System.Threading.Tasks;
using Dalvodex.App.ViewModels.Queries;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Queries
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QueryLpnPage : ContentPage
    {
        public QueryLpnPage()
        {
            InitializeComponent();
            BindingContext = new QueryLpnViewModel();
        }

        private void ubicacion_Completed(object sender, EventArgs e)
        {
            // Subscribers must register for sender type string with message "QueryEnterKeyLpn".
            MessagingCenter.Send<string>("QueryEnterKeyLpn", "QueryEnterKeyLpn");
        }


        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Focus is applied 700 ms after the page appears, not immediately.
            await Task.Delay(700);
            ubicacion.Focus();
        }
    }
}
