/*
 * Counts matching reads of one expected code, starting from the quantity passed in by Shell. Each
 * "CodeReadingInbound" message checks the text in Codes against SelectedCode, adds one to
 * CapturedCodes on a match or shows an alert otherwise, and then clears Codes. Accept publishes
 * the count as "ParamCodeReadingInbound" and goes back; Cancel goes back without publishing.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Tasks
{
    /// <summary>
    /// Counts the reads of the code chosen on the inbound screen. Shell sets SelectedCode from the
    /// "code" query parameter and CapturedCodes from "countValue" (the quantity already typed).
    /// </summary>
    [QueryProperty(nameof(SelectedCode), "code")]
    [QueryProperty(nameof(CountValue), "countValue")]
    public class CodeReadingInboundViewModel : BaseViewModel
    {
        private string _selectedCode;
        private string _codes;
        private string _capturedCodes = "0";
        private ICommand _acceptCommand;
        private ICommand _cancelCommand;

        public CodeReadingInboundViewModel()
        {
            AcceptCommand = new Command(Aceptar_Click);
            CancelCommand = new Command(Cancelar_Click);
            InitMessaginCenter();
        }

        private void InitMessaginCenter()
        {
            // The subscriber is always the same "CodeReadingInbound" string, so unsubscribing
            // first lets each new view model replace the previous handler rather than add to it.
            MessagingCenter.Unsubscribe<string>("CodeReadingInbound", "CodeReadingInbound");
            MessagingCenter.Subscribe<string>("CodeReadingInbound", "CodeReadingInbound",
                (sender) =>
                {
                    // The message may come from any thread, and these property changes update
                    // bound controls, so the work is posted to the main thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        AddSerialNumnberToLocalList();
                        // Codes is cleared after every message, whether the read was counted,
                        // rejected or empty.
                        Codes = string.Empty;
                    });
                });
        }

        private void AddSerialNumnberToLocalList()
        {
            // An empty read is ignored silently: no alert and no count.
            if (string.IsNullOrEmpty(Codes)) return;
            // The comparison is exact and case-sensitive, against the unescaped SelectedCode.
            if (Codes != SelectedCode)
            {
                // The alert is not awaited, and the count stays unchanged.
                PageDialog.AlertAsync("Codigo no valido!", "Error", "Aceptar");
                return;
            }

            // With "4" this gives "5". The text stays numeric because it starts as "0" and
            // CountValue only stores parsed numbers.
            CapturedCodes = (int.Parse(CapturedCodes) + 1).ToString();
        }

        public string SelectedCode
        {
            get => _selectedCode;
            set
            {
                if (string.Equals(_selectedCode, value, StringComparison.Ordinal)) return;

                // The query value arrives percent-encoded, so "A%20B" is stored as "A B".
                _selectedCode = Uri.UnescapeDataString(value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The quantity typed before opening the page; counting goes on from it (empty is 0).
        /// </summary>
        public string CountValue
        {
            // Reading CountValue gives the live count, not the value that was passed in.
            get => CapturedCodes;
            // "12" gives "12", "%31%30" gives "10", and null, "" or "abc" give "0".
            set => CapturedCodes = int.TryParse(Uri.UnescapeDataString(value ?? ""), out int count) ? count.ToString() : "0";
        }

        public string Codes
        {
            get => _codes;
            set
            {
                if (string.Equals(_codes, value, StringComparison.Ordinal)) return;

                _codes = value;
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
            // The count is sent before navigating, so the previous page has it before it
            // reappears.
            MessagingCenter.Send("ParamCodeReadingInbound", "ParamCodeReadingInbound", CapturedCodes);
            await Shell.Current.GoToAsync("..");
        }

        private async void Cancelar_Click() => await Shell.Current.GoToAsync("..");
    }
}
