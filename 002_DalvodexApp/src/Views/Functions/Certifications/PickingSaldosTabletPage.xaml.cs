/*
 * Tablet page that makes its own view model its binding context and steers keyboard focus among
 * the task, ubication and code entries. Completing an entry calls into the view model, and focus
 * also moves on MessagingCenter messages sent under three fixed keys or on the two reset buttons.
 */
using Xamarin.Forms;
using Dalvodex.App.ViewModels.Functions.Certifications;
using System.Threading.Tasks;
using System;
using Xamarin.KeyboardHelper;

namespace Dalvodex.App.Views.Functions.Certifications
{
    public partial class PickingSaldosTabletPage : ContentPage
    {
        PickingSaldosTabletViewModel pickingSaldosTabletViewModel;

        public PickingSaldosTabletViewModel PickingSaldosTabletViewModel
        {
            get => pickingSaldosTabletViewModel;
            set
            {
                if (Equals(pickingSaldosTabletViewModel, value))
                    return;

                pickingSaldosTabletViewModel = value;
                OnPropertyChanged();
            }
        }

        public PickingSaldosTabletPage()
        {
            InitializeComponent();
            // The same instance serves as BindingContext and as the target of every Completed
            // handler; the setter raises OnPropertyChanged only when the instance changes.
            BindingContext = PickingSaldosTabletViewModel = new PickingSaldosTabletViewModel();

            InitMessaginCenter();

        }

        private void InitMessaginCenter()
        {
            // Unsubscribing under the same string subscriber and key before subscribing drops any
            // handler a previously built page registered, so a message focuses only the newest
            // page's entry.
            MessagingCenter.Unsubscribe<string>("FocusTaskNumberPickingSaldos", "FocusTaskNumberPickingSaldos");
            MessagingCenter.Subscribe<string>("FocusTaskNumberPickingSaldos", "FocusTaskNumberPickingSaldos", (sender) =>
            {
                // Focus is marshalled to the main thread because the message may arrive from
                // another thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    task.Focus();
                });
            });


            MessagingCenter.Unsubscribe<string>("FocusUbicationPickingSaldos", "FocusUbicationPickingSaldos");
            MessagingCenter.Subscribe<string>("FocusUbicationPickingSaldos", "FocusUbicationPickingSaldos", (sender) =>
            {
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
            PickingSaldosTabletViewModel.GetTasks();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Focus on the task entry is set 700 ms after appearing rather than immediately.
            await Task.Delay(700);
            task.Focus();
        }

        private async void code_Completed(object sender, EventArgs e)
        {
            await PickingSaldosTabletViewModel.OnEnterCode();
            // Once OnEnterCode finishes, an empty task entry gets focus first; otherwise focus
            // stays on code for the next entry.
            if (string.IsNullOrEmpty(task.Text))
            {
                task.Focus();
            }
            else
            {
                code.Focus();
            }

        }

        private void ubication_Completed(object sender, EventArgs e)
        {
            PickingSaldosTabletViewModel.OnFilterByUbication();
        }

        private void reNumber_Clicked(object sender, EventArgs e)
        {
            // Clearing and refocusing lets a new task number be entered; Completed then reloads
            // tasks.
            task.Text = "";
            task.Focus();
        }

        private void reFilter_Clicked(object sender, EventArgs e)
        {
            ubication.Text = "";
            ubication.Focus();
        }
    }
}
