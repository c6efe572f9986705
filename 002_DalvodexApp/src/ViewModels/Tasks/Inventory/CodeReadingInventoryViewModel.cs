/*
 * Counts scans of one expected code during an inventory task. Shell sets the expected value
 * through the code query parameter, and the scanned text is held in Code. A CodeReadingInventory
 * message triggers the check, which raises the CapturedCodes tally only when the scan equals the
 * expected code, then clears Code for the next read. Accept publishes the tally as a
 * ParamCodeReadingInventory message and navigates back; Cancel navigates back without publishing.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Tasks.Inventory
{
    [QueryProperty(nameof(SelectedCode), "code")]
    public class CodeReadingInventoryViewModel : BaseViewModel
    {
        private string _selectedCode;
        private string _code;
        private string _capturedCodes = "0";
        private ICommand _acceptCommand;
        private ICommand _cancelCommand;

        public CodeReadingInventoryViewModel()
        {
            AcceptCommand = new Command(Aceptar_Click);
            CancelCommand = new Command(Cancelar_Click);
            InitMessaginCenter();
        }

        private void InitMessaginCenter()
        {
            // The previous handler registered with the same literal subscriber string is removed
            // first, so a newly created view model replaces an older handler instead of adding a
            // second one that counts the same scan.
            MessagingCenter.Unsubscribe<string>("CodeReadingInventory", "CodeReadingInventory");
            MessagingCenter.Subscribe<string>("CodeReadingInventory", "CodeReadingInventory",
                (sender) =>
                {
                    // Runs on the main thread because the handler changes bound properties and may
                    // show a dialog.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        AddSerialNumnberToLocalList();
                        Code = string.Empty;
                    });
                });
        }

        private void AddSerialNumnberToLocalList()
        {
            if (string.IsNullOrEmpty(Code)) return;
            if (Code != SelectedCode)
            {
                // The alert is not awaited, so the method returns at once and the caller clears
                // Code while the dialog is still open.
                PageDialog.AlertAsync("Codigo no valido!", "Error", "Aceptar");
                return;
            }

            // The tally is kept as a string: from the initial "0" the first match yields "1" and
            // the second "2".
            CapturedCodes = (int.Parse(CapturedCodes) + 1).ToString();
        }

        public string SelectedCode
        {
            get => _selectedCode;
            set
            {
                if (string.Equals(_selectedCode, value, StringComparison.Ordinal)) return;

                // Query values arrive URL-encoded; for example, "A%20B" is stored as "A B".
                _selectedCode = Uri.UnescapeDataString(value);
                OnPropertyChanged();
            }
        }

        public string Code
        {
            get => _code;
            set
            {
                if (string.Equals(_code, value, StringComparison.Ordinal)) return;

                _code = value;
                OnPropertyChanged();
            }
        }

        public string CapturedCodes
        {
            get => _capturedCodes;
            set
            {
                if (string.Equals(_capturedCodes, value, StringComparison.Ordinal)) return;

                _capturedCodes = value;
                OnPropertyChanged();
            }
        }

        public ICommand AcceptCommand
        {
            get => _acceptCommand;
            set
            {
                if (Equals(_acceptCommand, value)) return;
                _acceptCommand = value;
                OnPropertyChanged();
            }
        }

        public ICommand CancelCommand
        {
            get => _cancelCommand;
            set
            {
                if (Equals(_cancelCommand, value)) return;
                _cancelCommand = value;
                OnPropertyChanged();
            }
        }

        private async void Aceptar_Click()
        {
            MessagingCenter.Send("ParamCodeReadingInventory", "ParamCodeReadingInventory", CapturedCodes);
            await Shell.Current.GoToAsync("..");
        }

        private async void Cancelar_Click() => await Shell.Current.GoToAsync("..");
    }
}
