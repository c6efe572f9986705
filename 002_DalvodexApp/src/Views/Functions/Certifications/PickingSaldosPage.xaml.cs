/*
 * Handles a certification page with task, code and location entry fields, all backed by one view
 * model that the constructor creates and binds. Completing an entry hands work to the view model;
 * completing code also puts focus back on the code field. Other code can move focus to the
 * location or code field by sending string messages through MessagingCenter.
 */
using System;
using Dalvodex.App.ViewModels.Functions.Certifications;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Functions.Certifications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickingSaldosPage : ContentPage
    {

        private PickingSaldosViewModel pickingSaldosViewModel;

        public PickingSaldosViewModel PickingSaldosViewModel
        {
            get => pickingSaldosViewModel;
            set
            {
                // Skips raising PropertyChanged when the same instance is assigned again.
                if (object.Equals(pickingSaldosViewModel, value))
                    return;
                pickingSaldosViewModel = value;
                OnPropertyChanged();
            }
        }

        public PickingSaldosPage()
        {
            InitializeComponent();
            BindingContext = PickingSaldosViewModel = new PickingSaldosViewModel();
            InitMessaginCenter();
        }

        private void InitMessaginCenter()
        {
            // The subscriber key is a string literal, not the page, so removing the old
            // subscription first stops each new page instance from stacking another handler.
            MessagingCenter.Unsubscribe<string>("FocusUbicationPickingSaldos", "FocusUbicationPickingSaldos");
            MessagingCenter.Subscribe<string>("FocusUbicationPickingSaldos", "FocusUbicationPickingSaldos", (sender) =>
            {
                // The message may arrive off the UI thread, so focus changes are marshalled to the
                // main thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    ubication.Focus();
                });
            });

            MessagingCenter.Unsubscribe<string>("FocusCodePickingSaldos", "FocusCodePickingSaldos");
            MessagingCenter.Subscribe<string>("FocusCodePickingSaldos", "FocusCodePickingSaldos", (sender) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    code.Focus();
                });
            });
        }

        private void task_Completed(object sender, EventArgs e)
        {
            PickingSaldosViewModel.GetTasks();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            await System.Threading.Tasks.Task.Delay(700);
            task.Focus();
        }

        private async void code_Completed(object sender, EventArgs e)
        {
            // Focus returns to code only after the view model finishes with the entered value.
            await PickingSaldosViewModel.OnEnterCode();
            code.Focus();
        }

        private void ubication_Completed(object sender, EventArgs e)
        {
            PickingSaldosViewModel.OnFilterByUbication();
        }
    }
}
