/*
 * Code-behind for a box audit page that binds its entries to a BoxAuditViewModel and manages
 * keyboard focus. The constructor sets the binding context and subscribes to the
 * "FocusCodeBoxAudit" message, which moves focus to the code entry. On appearing, focus goes to
 * the task entry and quantity is prefilled. Completing the task entry reloads tasks, and
 * completing the code entry hands off to the view model before refocusing the code entry.
 */
using System;
using System.Threading.Tasks;
using Dalvodex.App.ViewModels.Functions.Certifications;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Functions.Certifications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BoxAuditPage : ContentPage
    {
        private BoxAuditViewModel _boxAuditViewModel;
        public BoxAuditViewModel boxAuditViewModel
        {
            get { return _boxAuditViewModel; }
            set
            {
                // Assigning the same instance returns early, so no change notification is raised.
                if (Equals(_boxAuditViewModel, value))
                    return;
                _boxAuditViewModel = value;
                OnPropertyChanged("boxAuditViewModel");
            }
        }
        public BoxAuditPage()
        {
            InitializeComponent();
            BindingContext = boxAuditViewModel = new BoxAuditViewModel();
            InitMessaginCenter();

        }

        private void InitMessaginCenter()
        {
            // Unsubscribing first keeps repeated page construction from stacking duplicate
            // handlers under the same subscriber key.
            MessagingCenter.Unsubscribe<string>("FocusCodeBoxAudit", "FocusCodeBoxAudit");
            MessagingCenter.Subscribe<string>("FocusCodeBoxAudit", "FocusCodeBoxAudit", (sender) => {
                // The message may arrive off the UI thread, so focusing is marshalled to the main
                // thread.
                Device.BeginInvokeOnMainThread(() => {
                    code.Focus();
                });
            });
        }

        private void task_Completed(object sender, EventArgs e)
        {
            boxAuditViewModel.GetTasks();
        }


        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // Waits 700 ms before the focus and quantity updates run.
            await Task.Delay(700);

            task.Focus();

            // A ResultCalculate of 0 yields "1"; a value of 12 yields "12".
            quantity.Text = (GlobalSetting.GetInstance().ResultCalculate != 0)
                            ? GlobalSetting.GetInstance().ResultCalculate.ToString()
                            : "1";
        }

        private async void code_Completed(object sender, EventArgs e)
        {
            await boxAuditViewModel.OnEnterCode();
            // Refocusing only after the await finishes readies the entry for the next code.
            code.Focus();
        }

        
    }
}
