/*
 * Handles a page where a code and two IMEI values are entered: finishing each entry moves focus
 * from code to imei1 to imei2 and back to code, and the view model is told of a completed entry or
 * a row deletion through MessagingCenter messages.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Tasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SerialImeiNumbersPage : ContentPage
    {
        public SerialImeiNumbersPage()
        {
            InitializeComponent();
            BindingContext = new ViewModels.Tasks.SerialImeiNumbersViewModel();
            SetFocus();
        }

        private  void Entry_Completed(object sender, EventArgs e)
        {
            imei1.Focus();
        }

        private void BtnBorrar_Clicked(object sender, EventArgs e)
        {
            // The tapped button's BindingContext is its row; a non-SerialNumber context becomes
            // null and is still sent.
            var requestSerialNumber = ((ImageButton)sender).BindingContext as ViewModels.Tasks.SerialNumber;
            MessagingCenter.Send<string, ViewModels.Tasks.SerialNumber>("DeleteTipoCompleteSerialImeiCode", "DeleteTipoCompleteSerialImeiCode",requestSerialNumber);
        }

        /// <summary>
        /// Runs unawaited from the constructor, so focus lands half a second after construction.
        /// </summary>
        private async void SetFocus()
        {
            await Task.Delay(500);
            code.Focus();
        }

        private void imei1_Completed(object sender, EventArgs e)
        {
            imei2.Focus();
        }

        private void imei2_Completed(object sender, EventArgs e)
        {
            code.Focus();
            // Sent after focus is already back on code, ready for the next entry.
            MessagingCenter.Send<string>("TipoCompleteSerialImeiCode","TipoCompleteSerialImeiCode");
        }
    }
}
