/*
 * Edits the serial numbers of a picking task on a local copy of
 * GlobalSetting.TaskSerialNumbersPicking. The constructor copies the global list into
 * SerialNumberList, CompleteSerial turns the typed SerialNumnberCode into a new entry, and
 * DeleteSerialNumnberFromList removes one. Accept writes the local list back to GlobalSetting,
 * sends "ListSerialsTaskPicking" and navigates back, while Cancel discards the edits and navigates
 * back. Because the local collection is a copy, nothing reaches the global list until Accept runs.
 */
using Dalvodex.Entity.Common.Models.Entities.Tasks;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Tasks.Picking
{
    public class SerialNumbersPickingViewModel : BaseViewModel
    {
        private ObservableCollection<SerialNumber> _serialNumberList;

        public SerialNumbersPickingViewModel()
        {
            SerialNumbersCommand = new Command(LoadSerialNumbers);

            AcceptCommand = new Command(Aceptar_Click);

            CancelCommand = new Command(Cancelar_Click);

            LoadSerialNumbers();
        }

        private string serialNumnberCode;
        public string SerialNumnberCode
        {
            get => serialNumnberCode;
            set
            {
                if (string.Equals(serialNumnberCode, value, StringComparison.Ordinal))
                {
                    return;
                }

                serialNumnberCode = value;
                OnPropertyChanged();
            }
        }

        private ICommand serialNumbersCommand;
        public ICommand SerialNumbersCommand
        {
            get => serialNumbersCommand;
            set
            {
                if (Equals(serialNumbersCommand, value))
                {
                    return;
                }

                serialNumbersCommand = value;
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

        public ObservableCollection<SerialNumber> SerialNumberList
        {
            get { return _serialNumberList; }
            set
            {
                if (_serialNumberList != value)
                {
                    _serialNumberList = value;
                    OnPropertyChanged("SerialNumberList");
                }

            }
        }
        /// <summary>
        /// Builds an entry from the typed text and hands it to the add routine, then clears the
        /// input box whether or not the entry was accepted.
        /// </summary>
        public async void CompleteSerial()
        {
            SerialNumber serialNumber = new SerialNumber() { DisplayName = SerialNumnberCode };

            AddSerialNumnberToLocalList(serialNumber);

            SerialNumnberCode = string.Empty;
        }

        private async void Aceptar_Click()
        {
            // Saving must come before Clear: the save copies the items into a new list, so
            // clearing the local collection afterwards leaves the saved list intact.
            SaveSerialNumnbersInGlobalList(SerialNumberList);
            SerialNumberList.Clear();
            MessagingCenter.Send<string>("ListSerialsTaskPicking", "ListSerialsTaskPicking");
            await Shell.Current.GoToAsync("..");
        }

        private async void Cancelar_Click()
        {
            // Only the local copy is cleared; GlobalSetting keeps the content it had from the last
            // save.
            SerialNumberList.Clear();
            await Shell.Current.GoToAsync("..");
        }

        private async void LoadSerialNumbers()
        {
            IsBusy = true;
            try
            {

                // A fresh collection replaces the old one so the binding sees a new list; if the
                // global list is null, foreach throws, the empty catch swallows it and the list
                // stays empty.
                SerialNumberList = new ObservableCollection<SerialNumber>();

                foreach (SerialNumber serialNumnber in (GlobalSetting.GetInstance().TaskSerialNumbersPicking))
                {
                    SerialNumberList.Add(serialNumnber);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void SaveSerialNumnbersInGlobalList(ObservableCollection<SerialNumber> lstSerialNumber)
        {
            // Copies into a new List so the global setting does not share the ObservableCollection
            // that Aceptar_Click clears right afterwards.
            var lstTemp = new List<SerialNumber>();

            foreach (var snItem in lstSerialNumber)
            {
                lstTemp.Add(snItem);
            }

            GlobalSetting.GetInstance().TaskSerialNumbersPicking = lstTemp;
        }

        private async void AddSerialNumnberToLocalList(SerialNumber serialNumnber)
        {
            if (string.IsNullOrWhiteSpace(serialNumnber.DisplayName))
            {
                PageDialog.Toast("El serial está vacío");
                return;
            }

            // Wraps the text in JSON-style form, e.g. ABC becomes {"Serial":"ABC"}.
            serialNumnber.DisplayName = "{\"Serial\":\"" + serialNumnber.DisplayName + "\"}";

            if (SerialNumberList.Count == 0)
            {
                SerialNumberList.Add(serialNumnber);
                return;
            }

            // Duplicates are found by comparing the wrapped text, so entering ABC twice produces
            // two equal {"Serial":"ABC"} strings and the second one triggers an alert instead of
            // being added.
            var snTemp = SerialNumberList.ToList().Find(s => s.DisplayName == serialNumnber.DisplayName);

            if (snTemp == null)
            {
                if (!string.IsNullOrWhiteSpace(serialNumnber.DisplayName))
                {
                    SerialNumberList.Add(serialNumnber);
                }
                else
                {
                    PageDialog.Toast("El serial está vacío");
                }
            }
            else
            {
                await PageDialog.AlertAsync("El serial ingresado ya existe", "Serial", "Aceptar");
            }
        }

        public void DeleteSerialNumnberFromList(SerialNumber serialNumnber)
        {

            // Removal happens only if some entry has the same DisplayName; Remove is then called
            // with the passed instance, and the toast follows it.
            var snTemp = SerialNumberList.ToList().Find(s => s.DisplayName == serialNumnber.DisplayName);

            if (snTemp != null)
            {
                SerialNumberList.Remove(serialNumnber);
                PageDialog.Toast("Se ha eliminado el serial");
            }
        }

    }

}
