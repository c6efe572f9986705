/*
 * Collects plain serial numbers for the current task line and stores them in the shared
 * GlobalSetting instance. The constructor loads TaskSerialNumbers into the bound SerialNumberList
 * and subscribes to an add message, which wraps the typed code into a new SerialNumber, and a
 * delete message carrying the entry to remove. Entries are capped at the line's IolQty and must be
 * unique by their JSON-like DisplayName. Accept writes the list back and navigates back; Cancel
 * only clears and navigates back.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Tasks
{
    public class SerialNumbersViewModel : BaseViewModel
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

        private ObservableCollection<SerialNumber> _serialNumberList;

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

        public SerialNumbersViewModel()
        {
            SerialNumbersCommand = new Command(LoadSerialNumbers);
            AcceptCommand = new Command(Aceptar_Click);
            CancelCommand = new Command(Cancelar_Click);

            LoadSerialNumbers();
            InitMessaginCenter();
        }

        private void InitMessaginCenter()
        {
            // The interned literal is both subscriber and message, so unsubscribing first keeps a
            // newly built view model from stacking a second handler.
            MessagingCenter.Unsubscribe<String>("TipoCompleteSerialCode", "TipoCompleteSerialCode");
            MessagingCenter.Subscribe<String>("TipoCompleteSerialCode", "TipoCompleteSerialCode", (sender) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The code is copied into the entry before the field is cleared.
                    // AddSerialNumnberToLocalList is async void and not awaited, so the clear runs
                    // once it reaches its first await or returns; the copied value is unaffected.
                    SerialNumber serial = new SerialNumber
                    {
                        DisplayName = SerialNumnberCode
                    };
                    AddSerialNumnberToLocalList(serial);
                    SerialNumnberCode = string.Empty;
                });
            });

            MessagingCenter.Unsubscribe<String, SerialNumber>("DeleteTipoCompleteSerialCode", "DeleteTipoCompleteSerialCode");
            MessagingCenter.Subscribe<String, SerialNumber>("DeleteTipoCompleteSerialCode", "DeleteTipoCompleteSerialCode", (sender, arg) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    DeleteSerialNumnberFromList(arg);
                });
            });
        }

        /// <summary>
        /// The list is copied into GlobalSetting before Clear empties the bound collection, then
        /// the two messages are sent and the page is popped.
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
        /// Entries added on this screen are lost, since GlobalSetting is not written.
        /// </summary>
        private async void Cancelar_Click()
        {
            this.SerialNumberList.Clear();
            await Shell.Current.GoToAsync("..");
        }

        /// <summary>
        /// If the loop throws, e.g. on a null TaskSerialNumbers, the freshly assigned list stays
        /// empty and IsBusy still resets.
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
        /// A separate List is stored so the following Clear of the bound collection does not empty
        /// it; items are shared by reference.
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

        private async void AddSerialNumnberToLocalList(SerialNumber serialNumnber)
        {
            // Blankness is checked on the raw code, before wrapping, because the wrapped text
            // always contains braces.
            if (string.IsNullOrWhiteSpace(serialNumnber.DisplayName))
            {
                this.PageDialog.Toast("El serial está vacío");
                return;
            }

            // With IolQty 2 the third entry is refused and the alert shows the quantity.
            decimal maxQt = GlobalSetting.GetInstance().InboundOrderlines.IolQty;
            if(this.SerialNumberList.Count >= maxQt)
            {
                await this.PageDialog.AlertAsync(string.Format("No se puede exceder el límite  de cantidad ({0})", maxQt), "Alerta", "Aceptar");
                return;
            }

            // The entry object itself is rewritten, so serial X becomes {"Serial":"X"}; the
            // duplicate check and the list both use this form.
            serialNumnber.DisplayName = string.Format("{{\"Serial\":\"{0}\"}}", serialNumnber.DisplayName);
            if(this.SerialNumberList.Count == 0)
            {
                this.SerialNumberList.Add(serialNumnber);
            }
            else
            {
                // Exact, case-sensitive match on the wrapped text, so "x" and "X" count as
                // different serials.
                var test = SerialNumberList.ToList().Find(s => s.DisplayName == serialNumnber.DisplayName);
                if(test == null)
                {
                    if (!string.IsNullOrWhiteSpace(serialNumnber.DisplayName))
                    {
                        this.SerialNumberList.Add(serialNumnber);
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
            // Matching is by DisplayName, while Remove takes out the given instance by reference,
            // so the argument is expected to be the list's own item.
            var test = SerialNumberList.ToList().Find(s => s.DisplayName == serialNumnber.DisplayName);
            if (test != null)
            {
                this.SerialNumberList.Remove(serialNumnber);
                this.PageDialog.Toast("Se ha eliminado el serial");
            }
        }
    }
}
