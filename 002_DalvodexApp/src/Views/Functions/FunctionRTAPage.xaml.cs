/*
 * Page whose binding context is a new FunctionRTAViewModel; entry Completed events are forwarded
 * as MessagingCenter messages, and focus is moved between fields.
 */
using Dalvodex.App.ViewModels.Functions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Functions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FunctionRTAPage : ContentPage
    {
        public FunctionRTAPage()
        {
            InitializeComponent();
            BindingContext = new FunctionRTAViewModel();
        }

        void code_Completed(object sender, System.EventArgs e)
        {
            // Sender and message are the same string, so subscribers must subscribe with a string
            // sender type.
            MessagingCenter.Send("FunctionRTAEnterKey", "FunctionRTAEnterKey");
        }

        void confirmLocation_Completed(object sender, System.EventArgs e)
        {
            MessagingCenter.Send("FunctionRTAEnterUbication", "FunctionRTAEnterUbication");
            // Subscribers run before focus moves to locationPutaway.
            locationPutaway.Focus();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Focus is set only after waiting 700 ms.
            await System.Threading.Tasks.Task.Delay(700);
            ubicacion.Focus();
        }

    }
}
