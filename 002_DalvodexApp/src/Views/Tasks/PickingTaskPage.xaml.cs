/*
 * Code-behind for the picking task screen: it creates and binds its own view model, then hands
 * entry completions and row button clicks to it. The search entry is the exception, since it only
 * broadcasts a MessagingCenter message for whatever subscribed to it.
 */
using Acr.UserDialogs;
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;
using Dalvodex.App.ViewModels.Tasks;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Tasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickingTaskPage : ContentPage
    {
        PickingTaskViewModel _pickingTaskViewModel;
        public PickingTaskViewModel pickingTaskViewModel
        {
            get => _pickingTaskViewModel;
            set
            {
                // Same instance: return without raising a change notification.
                if (Equals(_pickingTaskViewModel, value)) { return; }

                _pickingTaskViewModel = value;

                OnPropertyChanged(nameof(pickingTaskViewModel));
            }

        }

        public PickingTaskPage()
        {
            InitializeComponent();
            BindingContext = pickingTaskViewModel = new PickingTaskViewModel();
        }

        private void search_Completed(object sender, EventArgs e)
        {
            // Subscribers must match this exact string as both the sender and the message name.
            MessagingCenter.Send("TaskEnterKeyPicking", "TaskEnterKeyPicking");
        }

        private void locationInbound_Completed(object sender, EventArgs e)
        {
            pickingTaskViewModel.BtnCloseContainer_Click();
        }

        private void selectedItem_Clicked(object sender, EventArgs e)
        {
            // Each row button inherits the row's LPN as its BindingContext; any other context
            // makes this null.
            var lpns = (sender as Button).BindingContext as VobPikingtaskLpn;

            pickingTaskViewModel.GetLpnItem(lpns);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Focus on the location entry is requested only after a 700 ms wait following
            // appearance.
            await Task.Delay(700);
            ubicacion.Focus();
        }
    }
}
