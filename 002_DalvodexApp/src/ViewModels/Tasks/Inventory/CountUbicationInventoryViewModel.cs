/*
 * Shows the inventory counts recorded for one location of the current task and lets the user
 * delete them. The location arrives as the locationId query parameter, while the login and task
 * come from the shared GlobalSetting instance. The constructor starts InitData, which fills the
 * labels after a one-second delay and calls QueryTaskCounts to load the list from the API. A
 * DeleteInventoryItem message selects a row and runs DeleteInventory, which removes it on the
 * server and reloads the list. HasChanges starts false and becomes true after a successful delete.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Tasks.Inventory
{
    [QueryProperty(nameof(LocationId), "locationId")]
    public class CountUbicationInventoryViewModel : BaseViewModel
    {
        #region DECLARATIONS

        private Label _lblCurrentUser = new Label();
        private Label _lblTitle = new Label();
        private Entry _txtFindCriteria = new Entry();
        private Templates.TaskTemplateViewModel _task = new Templates.TaskTemplateViewModel();
        private ObservableCollection<TinInventoryCount> _taskLinesList;
        private TinInventoryCount _taskLine;
        private bool _hasChanges;
        private string _locationId;

        #endregion

        #region PROPERTIES

        public Label LblCurrentUser
        {
            get => _lblCurrentUser;
            set
            {
                if (Equals(_lblCurrentUser, value)) return;
                _lblCurrentUser = value;
                OnPropertyChanged();
            }
        }

        public Label LblTitle
        {
            get => _lblTitle;
            set
            {
                if (Equals(_lblTitle, value)) return;
                _lblTitle = value;
                OnPropertyChanged();
            }
        }

        public Entry TxtFindCriteria
        {
            get => _txtFindCriteria;
            set
            {
                if (Equals(_txtFindCriteria, value)) return;
                _txtFindCriteria = value;
                OnPropertyChanged();
            }
        }

        public Templates.TaskTemplateViewModel Task
        {
            get => _task;
            set
            {
                if (Equals(_task, value)) return;
                _task = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<TinInventoryCount> TaskLinesList
        {
            get => _taskLinesList;
            set
            {
                if (Equals(_taskLinesList, value)) return;
                _taskLinesList = value;
                OnPropertyChanged();
            }
        }

        public TinInventoryCount TaskLine
        {
            get => _taskLine;
            set
            {
                if (Equals(_taskLine, value)) return;
                _taskLine = value;
                OnPropertyChanged();
            }
        }

        public bool HasChanges
        {
            get => _hasChanges;
            set
            {
                if (_hasChanges == value) return;
                _hasChanges = value;
                OnPropertyChanged();
            }
        }

        public string LocationId
        {
            get => _locationId;
            set
            {
                if (string.Equals(_locationId, value, System.StringComparison.Ordinal)) return;

                // The value is unescaped before it is stored. QueryTaskCounts later passes it
                // through int.Parse, so a non-numeric value makes that call throw into its catch
                // block.
                _locationId = System.Uri.UnescapeDataString(value);
                OnPropertyChanged();
            }
        }

        #endregion

        public CountUbicationInventoryViewModel()
        {
            // The list is created before InitData starts, so a binding reads an empty collection
            // until the first load replaces it.
            TaskLinesList = new ObservableCollection<TinInventoryCount>();
            InitData();
            InitMessaginCenter();
        }

        private void InitMessaginCenter()
        {
            // The handler registered with the same literal subscriber string is removed first, so
            // each new instance replaces the earlier handler instead of adding a second delete
            // prompt.
            MessagingCenter.Unsubscribe<string, TinInventoryCount>("DeleteInventoryItem",
                "DeleteInventoryItem");
            MessagingCenter.Subscribe<string, TinInventoryCount>("DeleteInventoryItem",
                "DeleteInventoryItem",
                (sender, arg) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // TaskLine is set before the delete because DeleteInventory reads the row
                        // id from it.
                        TaskLine = arg;
                        DeleteInventory();
                    });
                });
        }

        public async void InitData()
        {
            // The one-second wait comes before the shared login and task are read and before
            // QueryTaskCounts uses LocationId. If LocationId is still null at that point,
            // int.Parse throws inside QueryTaskCounts and the error is only logged.
            await System.Threading.Tasks.Task.Delay(1000);

            var login = GlobalSetting.GetInstance().Login;
            var task = GlobalSetting.GetInstance().Task;
            try
            {
                LblCurrentUser.Text = login.user_name;

                HasChanges = false;
                Task = task;
                // For a task whose TskId is 42, the title reads "Inventario [42]".
                LblTitle.Text = "Inventario [" + Task.TskId + "]";

                ClearForm();
                // This call is not awaited, so focus moves to the search entry while the counts
                // are still loading.
                QueryTaskCounts();
                TxtFindCriteria.Focus();
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        private void ClearForm()
        {
            TxtFindCriteria.Text = string.Empty;
            TxtFindCriteria.Focus();
        }

        private async void QueryTaskCounts()
        {
            try
            {
                PageDialog.ShowLoading("Cargando...");

                var login = GlobalSetting.GetInstance().Login;

                // The count lookup uses the task's TskRefId, cast to int, together with the user's
                // selected node and the numeric location.
                var response = await ApiManager.GetVinInventoryTaskCountDetailById(
                    (int) Task.TskRefId, login.selectedNode, int.Parse(LocationId));
                PageDialog.HideLoading();

                if (!response.IsSuccessStatusCode)
                {
                    // When IsRefreshToken returns true, the whole query starts again from the top,
                    // including a new loading dialog; otherwise the error is shown and the list is
                    // left as it was.
                    if (!await IsRefreshToken(response))
                    {
                        NoSuccessApi("No se pudo obtener los datos");
                        return;
                    }

                    QueryTaskCounts();
                    return;
                }

                IEnumerable<TinInventoryCount> result = await ConvertListData<TinInventoryCount>(response);
                // A new collection replaces the old one, so the setter raises PropertyChanged and
                // the view rebinds.
                TaskLinesList = new ObservableCollection<TinInventoryCount>(result);
            }
            catch (System.Exception e)
            {
                PageDialog.HideLoading();
                System.Console.WriteLine(e.Message);
            }
        }

        private async void DeleteInventory()
        {
            try
            {
                // If the user cancels the confirmation, the method exits before any loading dialog
                // or request.
                if (!await PageDialog.ConfirmAsync("¿Esta seguro de borrar el conteo selecionado?", "Confirmar",
                        "Aceptar", "Cancelar"))
                    return;

                PageDialog.ShowLoading("Cargando...");

                var login = GlobalSetting.GetInstance().Login;

                // The request carries the row's InvcId, cast to int, together with the node and
                // user name from the login.
                DeleteInventoryCount deletedInventory = new DeleteInventoryCount()
                {
                    InvcId = (int) TaskLine.InvcId,
                    NodeName = login.selectedNode,
                    UserName = login.user_name,
                };

                var response = await ApiManager.DeleteInventoryCount(deletedInventory);
                PageDialog.HideLoading();

                if (!response.IsSuccessStatusCode)
                {
                    if (!await IsRefreshToken(response))
                    {
                        NoSuccessApi("No se pudo obtener los datos");
                        return;
                    }

                    // After a token refresh the delete is retried once; a second failure shows the
                    // error and reloads the list from the server.
                    PageDialog.ShowLoading("Cargando...");
                    response = await ApiManager.DeleteInventoryCount(deletedInventory);
                    PageDialog.HideLoading();

                    if (!response.IsSuccessStatusCode)
                    {
                        NoSuccessApi("No se pudo obtener los datos");
                        QueryTaskCounts();
                        return;
                    }
                }
                
                await ConvertListData<TinInventoryCount>(response);
                // QueryTaskCounts is not awaited, so HasChanges turns true and the success alert
                // appears while the list is still reloading.
                QueryTaskCounts();
                HasChanges = true;
                
                await PageDialog.AlertAsync("Conteo borrado correctamente!", "Mensaje", "Aceptar");
            }
            catch (System.Exception e)
            {
                PageDialog.HideLoading();
                System.Console.WriteLine(e);
            }
        }
    }
}
