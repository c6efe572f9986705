/*
 * Checks scanned codes against one expected code and counts the matches for a picking step. Shell
 * fills SelectedCode from the "code" navigation query parameter, and the page sets Code and then
 * calls AddSerialNumnberToLocalList, which raises CapturedCodes by one for each matching scan.
 * Accept publishes that count through MessagingCenter and returns to the previous page, while
 * Cancel returns without publishing.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using Dalvodex.App.Models.Tasks;
using Dalvodex.Entity.Common.Models.Entities.Tasks;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Tasks.Picking
{
    [QueryProperty("SelectedCode", "code")]
    public class CodeReadingPickingViewModel : BaseViewModel
    {
        private string _selectedCode;
        /// <summary>
        /// Match count held as numeric text starting at "0"; AddSerialNumnberToLocalList parses it
        /// with Int32.Parse, so it must stay a plain integer string.
        /// </summary>
        private string capturedCodes = "0";

        public CodeReadingPickingViewModel()
        {
            AcceptCommand = new Command(Aceptar_Click);

            CancelCommand = new Command(Cancelar_Click);
        }

        public string SelectedCode
        {
            get => _selectedCode;
            set
            {
                if (string.Equals(_selectedCode, value, StringComparison.Ordinal))
                {
                    return;
                }

                // Stores the percent-decoded value, so a query value of A%20B becomes "A B" before
                // it is compared with Code.
                _selectedCode = Uri.UnescapeDataString(value);
                OnPropertyChanged();
            }
        }

        private string code;
        public string Code
        {
            get => code;
            set
            {
                if (string.Equals(code, value, StringComparison.Ordinal))
                {
                    return;
                }

               
                code = value;
                OnPropertyChanged();


            }
        }

        public string CapturedCodes
        {
            get => capturedCodes;
            set
            {
                if (string.Equals(capturedCodes, value, StringComparison.Ordinal))
                {
                    return;
                }

                capturedCodes = value;
                OnPropertyChanged();
            }
        }

        private ICommand acceptCommand;
        public ICommand AcceptCommand
        {
            get => acceptCommand;
            set
            {
                if (Equals(acceptCommand, value))
                {
                    return;
                }

                acceptCommand = value;
                OnPropertyChanged();
            }
        }

        private ICommand cancelCommand;
        public ICommand CancelCommand
        {
            get => cancelCommand;
            set
            {
                if (Equals(cancelCommand, value))
                {
                    return;
                }

                cancelCommand = value;
                OnPropertyChanged();
            }
        }

        public void AddSerialNumnberToLocalList() {

            if (string.IsNullOrEmpty(Code))
            {
                return;
            }

            // Exact, case-sensitive comparison with the expected code; a mismatch only shows an
            // alert and leaves the count unchanged.
            if (Code != SelectedCode)
            {
                PageDialog.AlertAsync("Codigo no valido!", "Error", "Aceptar");
                return;
            }

            // Example: CapturedCodes "2" parses to 2, becomes 3 and is written back as "3", which
            // raises PropertyChanged for the view.
            var sum = Int32.Parse(CapturedCodes) + 1 ;

            CapturedCodes = sum.ToString();

        }



        private async void Aceptar_Click()
        {
            // Sender and message are both "ParamCodeReadingPicking" and the count travels as a
            // string, so a subscriber must use the string sender type, the same message and a
            // string argument to receive it.
            MessagingCenter.Send<string, string>("ParamCodeReadingPicking", "ParamCodeReadingPicking", CapturedCodes);
            await Shell.Current.GoToAsync("..");
        }

        private async void Cancelar_Click()
        {
            await Shell.Current.GoToAsync("..");
        }
    }
}
