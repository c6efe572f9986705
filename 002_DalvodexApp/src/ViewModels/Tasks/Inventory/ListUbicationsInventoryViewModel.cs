/*
 * Loads and shows the inventory lines of the current task. The constructor starts InitData without
 * awaiting it. After a one-second delay, InitData copies the user name and the shared task from
 * GlobalSetting, sets the title and calls QueryTaskLines. QueryTaskLines fetches the lines for the
 * task id and the user's selected node, then swaps in a new collection. LocationId is filled from
 * the locationId query parameter and unescaped.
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
    public class ListUbicationsInventoryViewModel : BaseViewModel
    {
        #region DECLARATIONS

        /// <summary>
        /// Controls and collections start as empty instances, so bindings see non-null objects
        /// before InitData has run.
        /// </summary>
        private Label _lblCurrentUser = new Label();
        private Label _lblTitle = new Label();
        private Entry _txtFindCriteria = new Entry();
        private Templates.TaskTemplateViewModel _task = new Templates.TaskTemplateViewModel();
        private ObservableCollection<TinInventoryLines> _taskLinesList = new ObservableCollection<TinInventoryLines>();
        private TinInventoryLines _taskLine = new TinInventoryLines();
        private CheckBox _chkEmpty = new CheckBox();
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

        public ObservableCollection<TinInventoryLines> TaskLinesList
        {
            get => _taskLinesList;
            set
            {
                if (Equals(_taskLinesList, value)) return;
                _taskLinesList = value;
                OnPropertyChanged();
            }
        }

        public TinInventoryLines TaskLine
        {
            get => _taskLine;
            set
            {
                if (Equals(_taskLine, value)) return;
                _taskLine = value;
                OnPropertyChanged();
            }
        }

        public CheckBox ChkEmpty
        {
            get => _chkEmpty;
            set
            {
                if (Equals(_chkEmpty, value)) return;
                _chkEmpty = value;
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

                // The value is unescaped before it is stored; for example, "12%2F3" is kept as
                // "12/3".
                _locationId = System.Uri.UnescapeDataString(value);
                OnPropertyChanged();
            }
        }

        #endregion

        public ListUbicationsInventoryViewModel()
        {
            // InitData is async void, so the constructor returns before the delay ends and before
            // the data load begins.
            InitData();
            InitMessaginCenter();
        }

        private void InitMessaginCenter()
        {
        }

        public async void InitData()
        {
            // The one-second wait comes before the shared login and task are read, so they are
            // taken as they stand at that moment rather than at construction.
            await System.Threading.Tasks.Task.Delay(1000);

            var login = GlobalSetting.GetInstance().Login;
            var task = GlobalSetting.GetInstance().Task;
            // The try covers only the work after GlobalSetting is read. A null login or task makes
            // the property accesses below throw, and the message is logged.
            try
            {
                LblCurrentUser.Text = login.user_name;

                HasChanges = false;
                Task = task;
                // For a task whose TskId is 7, the title reads "Inventario [7]".
                LblTitle.Text = "Inventario [" + Task.TskId + "]";

                QueryTaskLines();
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        private async void QueryTaskLines()
        {
            try
            {
                PageDialog.ShowLoading("Cargando...");

                var login = GlobalSetting.GetInstance().Login;
                // Unlike the count view, this lookup uses TskId rather than TskRefId and sends no
                // location.
                var response = await ApiManager.GetTinInventoryTaskLinesById((int) Task.TskId, login.selectedNode);
                PageDialog.HideLoading();

                if (!response.IsSuccessStatusCode)
                {
                    // A successful token refresh restarts the query from the top; any other
                    // failure shows the error and keeps the current list.
                    if (!await IsRefreshToken(response))
                    {
                        NoSuccessApi("No se pudo obtener los datos");
                        return;
                    }

                    QueryTaskLines();
                    return;
                }

                IEnumerable<TinInventoryLines> result = await ConvertListData<TinInventoryLines>(response);

                // Replacing the collection raises PropertyChanged once instead of once per added
                // line.
                TaskLinesList = new ObservableCollection<TinInventoryLines>(result);
            }
            catch (System.Exception e)
            {
                // The loading dialog is closed here as well, because an exception raised before
                // HideLoading would otherwise leave it open.
                PageDialog.HideLoading();
                System.Console.WriteLine(e.Message);
            }
        }
    }
}
