/*
 * Page code that binds a fresh outbound-task view model, focuses ubicacion after appearing, and
 * broadcasts a message when ubicacion_Completed fires.
 */
using Dalvodex.App.ViewModels.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Tasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OutboundTaskPage : ContentPage
    {
        public OutboundTaskPage()
        {
            InitializeComponent();
            BindingContext = new OutboundTaskViewModel();
        }
        private void ubicacion_Completed(object sender, System.EventArgs e)
        {
            // The sender is a string, so subscribers must use type string and this exact message
            // name.
            MessagingCenter.Send("OutboundEnterKey", "OutboundEnterKey");
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // The 700 ms pause defers focusing until after the page appears.
            await System.Threading.Tasks.Task.Delay(700);
            ubicacion.Focus();
        }
    }
}
