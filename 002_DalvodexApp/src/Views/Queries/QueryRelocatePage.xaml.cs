/*
 * Builds its own view model, binds the page to it and keeps the location entry focused: after a
 * 700 ms delay on appearing, and whenever a "QueryRelocateFocus" message arrives. Completing the
 * entry runs the view model's location search.
 */
using Dalvodex.App.ViewModels.Queries;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Queries
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QueryRelocatePage : ContentPage
    {
        QueryRelocateViewModel _queryRelocateViewModel;

        public QueryRelocateViewModel queryRelocateViewModel
        {
            get
            {
                return _queryRelocateViewModel;
            }

            set
            {
                // Skips the property-changed notification when the same instance is assigned
                // again.
                if (object.Equals(_queryRelocateViewModel, value))
                {
                    return;
                }

                _queryRelocateViewModel = value;
                OnPropertyChanged("queryRelocateViewModel");
            }
        }

        public QueryRelocatePage()
        {
            InitializeComponent();

            // The same instance serves as binding context and property value.
            this.BindingContext = queryRelocateViewModel = new QueryRelocateViewModel();

            InitMessaginCenter();
        }

        private void InitMessaginCenter()
        {
            // Subscriber and message share one string key, so this removes any earlier
            // subscription and leaves exactly one handler.
            MessagingCenter.Unsubscribe<string>("QueryRelocateFocus", "QueryRelocateFocus");

            MessagingCenter.Subscribe<string>("QueryRelocateFocus", "QueryRelocateFocus", (sender) =>
            {
                // Focus changes UI state, so it is dispatched to the main thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    queryRelocateLocation.Focus();
                });
            });
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            await Task.Delay(700);

            queryRelocateLocation.Focus();
        }

        private void queryRelocateLocation_Completed(object sender, EventArgs e)
        {
            queryRelocateViewModel.SearchLocation();
        }

    }
}
