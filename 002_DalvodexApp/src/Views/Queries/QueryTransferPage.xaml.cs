/*
 * Code-behind for the transfer page. It creates a fresh view model and uses it as the binding
 * context. It starts the destination lookup when the dest entry is completed, and it focuses that
 * entry shortly after the page appears.
 */
using Dalvodex.App.ViewModels;
using Dalvodex.App.ViewModels.Queries;
using System;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Queries
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QueryTransferPage
    {
        QueryTransferViewModel viewModel;
        public QueryTransferViewModel queryTransferViewModel
        {
            set
            {
                // Assigning the same instance raises no property change.
                if (object.Equals(viewModel, value))
                    return;

                viewModel = value;
                OnPropertyChanged(nameof(queryTransferViewModel));
            }
            get
            {
                return viewModel;
            }
        }

        public QueryTransferPage()
        {
            InitializeComponent();
            BindingContext = queryTransferViewModel = new QueryTransferViewModel();
        }

        private void dest_Completed(object sender, EventArgs e)
        {
            // SearchDestino is async void, so it runs without being awaited, and its errors stay
            // inside it.
            queryTransferViewModel.SearchDestino();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Focus is deferred until after the page has started appearing instead of being set
            // immediately.
            await System.Threading.Tasks.Task.Delay(700);
            dest.Focus();
        }
    }
}
