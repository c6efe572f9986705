/*
 * Collects serial numbers paired with two IMEI codes for the current task line and stores them in
 * the shared GlobalSetting instance. The constructor copies GlobalSetting's TaskSerialNumbers into
 * the bound SerialNumberList and subscribes to two MessagingCenter messages: one adds the entry
 * typed into the three fields, the other removes a given entry. Each entry is a SerialNumber whose
 * DisplayName is a JSON-like text of the three codes, and the list is capped by the line's IolQty.
 * Accept writes the list back to GlobalSetting, sends two messages and navigates back; Cancel only
 * clears the list and navigates back.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Tasks
{
    public class SerialImeiNumbersViewModel : BaseViewModel
    {
        private String txtSerialNumnberCode;
        public String SerialNumnberCode
        {
            get { return txtSerialNumnberCode; }
            set
            {
                if (!String.Equals(txtSerialNumnberCode, value, StringComparison.Ordinal))
                {
                    txtSerialNumnberCode = value;
                    OnPropertyChanged(nameof(SerialNumnberCode));
                }
            }
        }

        private String txtIMEI1Code;
        public String Imei1Code
        {
            get { return txtIMEI1Code; }
            set
            {
                if (!String.Equals(txtIMEI1Code, value, StringComparison.Ordinal))
                {
                    txtIMEI1Code = value;
                    OnPropertyChanged(nameof(Imei1Code));
                }
            }
        }

        private String txtIMEI2Code;
        public String Imei2Code
        {
            get { return txtIMEI2Code; }
            set
            {
                if (!String.Equals(txtIMEI2Code, value, StringComparison.Ordinal))
                {
                    txtIMEI2Code = value;
                    OnPropertyChanged(nameof(Imei2Code));
                }
            }
        }

        private ObservableCollection<SerialNumber> _serialNumberList;

        private String txtDisplayText;
        public String DisplayText
        {
            get { return txtDisplayText; }
            set
            {
                if (!String.Equals(txtDisplayText, value, StringComparison.Ordinal))
                {
                    txtDisplayText = value;
                    OnPropertyChanged(nameof(DisplayText));
                }
            }
        }

        private ICommand cmdSerialNumbersCommand;
        public ICommand SerialNumbersCommand
        {
            get { return cmdSerialNumbersCommand; }
            set
            {
                if (!Equals(cmdSerialNumbersCommand, value))
                {
                    cmdSerialNumbersCommand = value;
                    OnPropertyChanged(nameof(SerialNumbersCommand));
                }
            }
        }

        private ICommand cmdAcceptCommand;
        public ICommand AcceptCommand
        {
            get { return cmdAcceptCommand; }
            set
            {
                if (!Equals(cmdAcceptCommand, value))
                {
                    cmdAcceptCommand = value;
                    OnPropertyChanged(nameof(AcceptCommand));
                }
            }
        }

        private ICommand cmdCancelCommand;
        public ICommand CancelCommand
        {
            get { return cmdCancelCommand; }
            set
            {
                if (!Equals(cmdCancelCommand, value))
                {
                    cmdCancelCommand = value;
                    OnPropertyChanged(nameof(CancelCommand));
                }
            }
        }

        public ObservableCollection<SerialNumber> SerialNumberList
        {
            get { return this._serialNumberList; }
            set
            {
                if (_serialNumberList != value)
                {
                    _serialNumberList = value;
                    OnPropertyChanged(nameof(SerialNumberList));
                }
            }
        }

        public SerialImeiNumbersViewModel()
        {
            SerialNumbersCommand = new Command(LoadSerialNumbers);
            AcceptCommand = new Command(Aceptar_Click);
            CancelCommand = new Command(Cancelar_Click);

            LoadSerialNumbers();
            InitMessaginCenter();
        }



        private void InitMessaginCenter()
        {
            // Subscriber and message are the same string literal, which is interned, so
            // unsubscribing first drops the handler of any earlier instance and each message
            // reaches a single handler bound to the newest view model.
            MessagingCenter.Unsubscribe<String>("TipoCompleteSerialImeiCode", "TipoCompleteSerialImeiCode");
            MessagingCenter.Subscribe<String>("TipoCompleteSerialImeiCode", "TipoCompleteSerialImeiCode", (sender) =>
            {
                // The work runs on the UI thread because it changes bound properties and the bound
                // collection. The three fields are cleared after the add attempt whether or not
                // the entry was accepted.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await AddSerialNumnberToLocalList();
                    SerialNumnberCode = string.Empty;
                    Imei1Code = string.Empty;
                    Imei2Code = string.Empty;
                });
            });

            MessagingCenter.Unsubscribe<String, SerialNumber>("DeleteTipoCompleteSerialImeiCode", "DeleteTipoCompleteSerialImeiCode");
            MessagingCenter.Subscribe<String, SerialNumber>("DeleteTipoCompleteSerialImeiCode", "DeleteTipoCompleteSerialImeiCode", (sender, arg) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    DeleteSerialNumnberFromList(arg);
                });
            });
        }

        /// <summary>
        /// Saving must come before Clear: the List copied by SaveSerialNumnbersInGlobalList is
        /// unaffected by the Clear, whereas clearing first would store an empty list. The two
        /// messages go out after the save, so the global list already holds the new entries.
        /// </summary>
        private async void Aceptar_Click()
        {
            this.SaveSerialNumnbersInGlobalList(this.SerialNumberList);
            this.SerialNumberList.Clear();
            MessagingCenter.Send("ListSerialsTask", "ListSerialsTask");
            MessagingCenter.Send("ListSerialsTaskFocus", "ListSerialsTaskFocus");
            await Shell.Current.GoToAsync("..");
        }

        /// <summary>
        /// GlobalSetting is left untouched, so the next load starts from what it held when this
        /// screen opened.
        /// </summary>
        private async void Cancelar_Click()
        {
            this.SerialNumberList.Clear();
            await Shell.Current.GoToAsync("..");
        }

        /// <summary>
        /// The new empty collection is assigned before the loop, so if reading the global list
        /// throws, for example on a null TaskSerialNumbers, the exception is swallowed and the
        /// screen shows an empty list; IsBusy is reset in finally on both paths.
        /// </summary>
        private async void LoadSerialNumbers()
        {
            IsBusy = true;

            try
            {
                this.SerialNumberList = new ObservableCollection<SerialNumber>();

                foreach (SerialNumber serialNumber in GlobalSetting.GetInstance().TaskSerialNumbers)
                {
                    this.SerialNumberList.Add(serialNumber);
                }
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// The stored List is separate from the bound collection, but the SerialNumber objects are
        /// shared by reference, not cloned.
        /// </summary>
        private void SaveSerialNumnbersInGlobalList(ObservableCollection<SerialNumber> lstSerialNumber)
        {
            List<SerialNumber> lstResult = new List<SerialNumber>();
            foreach (SerialNumber serialNumber in lstSerialNumber)
            {
                lstResult.Add(serialNumber);
            }
            GlobalSetting.GetInstance().TaskSerialNumbers = lstResult;
        }

        /// <summary>
        /// Blank fields are gathered into one alert before anything else is checked, e.g. a blank
        /// Serial and Imei 2 give the lines "- Serial" and "- Imei 2".
        /// </summary>
        private async Task AddSerialNumnberToLocalList()
        {
            string empty = string.Empty;
            if (string.IsNullOrWhiteSpace(SerialNumnberCode)) empty += "- Serial \n";
            if (string.IsNullOrWhiteSpace(Imei1Code)) empty += "- Imei 1 \n";
            if (string.IsNullOrWhiteSpace(Imei2Code)) empty += "- Imei 2 \n";
            if (!string.IsNullOrEmpty(empty))
            {
                await this.PageDialog.AlertAsync("Campos vacios: \n " + empty, "Completar", "Aceptar");
                return;
            }

            // The limit is compared as a decimal: with IolQty 3 a fourth entry is refused, and
            // with IolQty 2.5 three entries fit because the counts 0, 1 and 2 are below 2.5.
            decimal maxQt = GlobalSetting.GetInstance().InboundOrderlines.IolQty;
            if (this.SerialNumberList.Count >= maxQt)
            {
                await this.PageDialog.AlertAsync(string.Format("No se puede exceder el límite  de cantidad ({0})", maxQt), "Alerta", "Aceptar");
                return;
            }

            // Doubled braces are literal braces, so Serial A1, IMEI1 111 and IMEI2 222 give
            // {"Serial":"A1","IMEI1":"111","IMEI2":"222"}; the codes are inserted without
            // escaping. This text is both the shown name and the duplicate key.
            DisplayText = string.Format("{{\"Serial\":\"{0}\",\"IMEI1\":\"{1}\",\"IMEI2\":\"{2}\"}}", SerialNumnberCode, Imei1Code, Imei2Code);
            var serialNumnberTest = new SerialNumber { DisplayName = DisplayText };
            // With an empty list there is nothing to compare against, so the entry is added
            // directly.
            if (this.SerialNumberList.Count == 0)
            {
                this.SerialNumberList.Add(serialNumnberTest);
            }
            else
            {
                // Duplicates are exact, case-sensitive matches of the whole text, so the same
                // serial with different IMEIs counts as a new entry.
                var test = SerialNumberList.ToList().Find(s => s.DisplayName == DisplayText);
                if (test == null)
                {
                    if (!string.IsNullOrWhiteSpace(DisplayText))
                    {
                        this.SerialNumberList.Add(serialNumnberTest);
                    }
                    else
                    {
                        this.PageDialog.Toast("El serial está vacío");
                    }
                }
                else
                {
                    await this.PageDialog.AlertAsync("El serial ingresado ya existe", "Serial", "Aceptar");
                }
            }
        }

        private void DeleteSerialNumnberFromList(SerialNumber serialNumnber)
        {
            // The lookup compares DisplayName, but Remove uses the collection's default equality,
            // which for SerialNumber is reference identity, so the argument is expected to be the
            // very instance held in the list.
            var test = SerialNumberList.ToList().Find(s => s.DisplayName == serialNumnber.DisplayName);
            if (test != null)
            {
                this.SerialNumberList.Remove(serialNumnber);
                this.PageDialog.Toast("Se ha eliminado el serial");
            }
        }
    }
}
