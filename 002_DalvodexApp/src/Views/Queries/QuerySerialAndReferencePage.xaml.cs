/*
 * Code-behind for a query page: it creates its view model and binds to it, focuses the ubicacion
 * entry shortly after appearing, broadcasts a message when the code entry completes, and toggles
 * tapped items before passing them to the view model.
 */
using Dalvodex.App.Models.Querys;
using Dalvodex.App.ViewModels.Queries;
using Dalvodex.App.Views.Templates;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Queries
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuerySerialAndReferencePage : ContentPage
    {
        #region Attributes

        QuerySerialAndReferenceViewModel _querySerialAndReferenceViewModel = null;
        #endregion
        #region Properties

        public QuerySerialAndReferenceViewModel querySerialAndReferenceViewModel
        {
            get => _querySerialAndReferenceViewModel;
            set
            {
                // Equal values return early, so PropertyChanged fires only on a real change.
                if (Equals(_querySerialAndReferenceViewModel, value)) return;
                _querySerialAndReferenceViewModel = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Methods

        public QuerySerialAndReferencePage()
        {
            InitializeComponent();
            // This one instance is both the binding context and the target of SelectedItem calls
            // in the tap handler.
            BindingContext = querySerialAndReferenceViewModel = new QuerySerialAndReferenceViewModel();
        }
        void code_Completed(object sender, System.EventArgs e)
        {
            // The same string serves as sender and message name, so subscribers registered for
            // string senders under that name react.
            MessagingCenter.Send<string>("QueryEnterKeySerialAndReferencia", "QueryEnterKeySerialAndReferencia");
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Focus is requested only after a 700 ms wait following base.OnAppearing.
            await Task.Delay(700);
            ubicacion.Focus();
        }
        private void selectItem_Tapped(object sender, System.EventArgs e)
        {
            var item = ((TappedEventArgs)e).Parameter as TinLpnVo6Model;
            // The flag is flipped before SelectedItem runs, so the view model sees the new
            // selection state.
            item.IsSelected = !item.IsSelected;
            querySerialAndReferenceViewModel.SelectedItem(item);

            return;
        }


        #endregion
    }
}
