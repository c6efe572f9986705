/*
 * Code-behind for a page that creates its own view model, uses it as the binding context, and
 * passes two UI events to it: tapping an order starts editing it, and completing the entry runs a
 * search.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Queries;
using Dalvodex.App.ViewModels.Functions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Functions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FunctionInpRequestPage : ContentPage
    {
        private FunctionInpRequestViewModel _functionInpRequestViewModel;
        public FunctionInpRequestViewModel functionInpRequestViewModel 
        { 
            get=>_functionInpRequestViewModel;
            set
            {
                // Setting an equal value again changes nothing and raises no change notification.
                if (object.Equals(_functionInpRequestViewModel, value))
                    return;
                _functionInpRequestViewModel = value;
                OnPropertyChanged();
            }
        }        
        public FunctionInpRequestPage()
        {
            InitializeComponent();
            // The assignment goes through the property setter, so one instance serves as both the
            // binding context and the event target.
            BindingContext = functionInpRequestViewModel = new Dalvodex.App.ViewModels.Functions.FunctionInpRequestViewModel();
        }
        private void EditOrder_Tapped(object sender, EventArgs e)
        {
            // The order to edit is read from the tap gesture's Parameter.
            var order = (e as TappedEventArgs).Parameter as VinInboundOrder;
            functionInpRequestViewModel.EditOrder(order);
        }

        private void StandardEntry_Completed(object sender, EventArgs e)
        {
            functionInpRequestViewModel.OnSearchCommand();
        }
    }
}
