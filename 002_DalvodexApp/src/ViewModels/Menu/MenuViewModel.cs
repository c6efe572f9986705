/*
 * Backs the main menu screen: it loads the current user's tasks and then the owner and depot
 * settings from the API, exposes them as bindable properties, and sends the menu buttons to other
 * Shell routes. LoadTasks, which RefreshCommand also runs, first fetches tasks and then settings,
 * each request scoped by the node, depot and owner selected in the shared GlobalSetting login. A
 * failed request either restarts the whole load after a token refresh or shows an error. State is
 * shared with other screens through the GlobalSetting singleton: the task list is copied there
 * before opening the task page, the parsed settings are stored as ConfigsAdmin, and sign-out
 * resets its fields and clears secure storage.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Settings;
using Dalvodex.App.ViewModels.Tasks.Templates;
using Dalvodex.Entity.Common.Models.Entities.Tasks;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using System.Text.Json;
using Acr.UserDialogs;
using Dalvodex.App.Services.DownloadManager;
using Xamarin.Essentials;
using Dalvodex.Api.Entity.Common.Models.Entities.Settings.DTO;

namespace Dalvodex.App.ViewModels.Menu
{
    public class MenuViewModel : BaseViewModel
    {
        /// <summary>
        /// Resolved through the Xamarin.Forms DependencyService when the view model is constructed;
        /// OnUpdateCommand uses it to fetch the update package.
        /// </summary>
        IDownloadManager downloader = DependencyService.Get<IDownloadManager>();
        bool _firstTime;
        public bool FirstTime
        {
            get { return _firstTime; }
            set
            {
                // Skips the notification when the value is unchanged, so bound views are not
                // refreshed for nothing; the setters below follow the same pattern.
                if (_firstTime == value)
                    return;
                _firstTime = value;
                OnPropertyChanged(nameof(FirstTime));
            }
        }
        string _userName;
        public string UserName
        {
            get { return _userName; }
            set
            {
                // string.Equals compares contents ordinally and accepts nulls, so assigning null
                // over null, or the same text again, raises no change.
                if (string.Equals(_userName, value))
                    return;
                _userName = value;
                OnPropertyChanged(nameof(UserName));
            }
        }
        string _client;
        public string Client
        {
            get { return _client; }
            set
            {
                if (string.Equals(_client, value))
                    return;
                _client = value;
                OnPropertyChanged(nameof(Client));
            }
        }
        ObservableCollection<VmtmFeatureOwnerDepot> _configsAdmin;
        public ObservableCollection<VmtmFeatureOwnerDepot> ConfigsSystem
        {
            get { return _configsAdmin; }
            set
            {
                // Equals compares collection references, not items: assigning a new
                // ObservableCollection with the same elements still notifies, which is how
                // LoadTasks swaps in fresh lists.
                if (Equals(ConfigsSystem, value))
                    return;
                _configsAdmin = value;
                OnPropertyChanged(nameof(ConfigsSystem));
            }
        }
        List<VmtmFeatureOwnerDepot> _config;
        public List<VmtmFeatureOwnerDepot> ConfigsSystemAux
        {
            get { return _config; }
            set
            {
                if (Equals(ConfigsSystemAux, value))
                    return;
                _config = value;
                OnPropertyChanged(nameof(ConfigsSystemAux));
            }
        }
        ICommand _tareasCommand;
        public ICommand TareasCommand
        {
            get { return _tareasCommand; }
            set
            {
                if (object.Equals(_tareasCommand, value))
                    return;
                _tareasCommand = value;
                OnPropertyChanged(nameof(TareasCommand));
            }
        }
        ICommand _functionsCommand;
        public ICommand FunctionsCommand
        {
            get { return _functionsCommand; }
            set
            {
                if (object.Equals(_functionsCommand, value))
                    return;
                _functionsCommand = value;
                OnPropertyChanged(nameof(FunctionsCommand));
            }
        }
        ICommand _consultasCommand;
        public ICommand ConsultasCommand
        {
            get { return _consultasCommand; }
            set
            {
                if (object.Equals(_consultasCommand, value))
                    return;
                _consultasCommand = value;
                OnPropertyChanged(nameof(ConsultasCommand));
            }
        }
        ICommand _updateCommand;
        public ICommand UpdateCommand
        {
            get { return _updateCommand; }
            set
            {
                if (object.Equals(_updateCommand, value))
                    return;
                _updateCommand = value;
                OnPropertyChanged(nameof(UpdateCommand));
            }
        }
        ICommand _refreshCommand;
        public ICommand RefreshCommand
        {
            get { return _refreshCommand; }
            set
            {
                if (object.Equals(_refreshCommand, value))
                    return;
                _refreshCommand = value;
                OnPropertyChanged(nameof(RefreshCommand));
            }
        }
        ICommand _changeClientCommand;
        public ICommand ChangeClientCommand
        {
            get { return _changeClientCommand; }
            set
            {
                if (object.Equals(_changeClientCommand, value))
                    return;
                _changeClientCommand = value;
                OnPropertyChanged(nameof(ChangeClientCommand));
            }
        }
        ICommand _cerrarSesionCommand;
        public ICommand CerrarSesionCommand
        {
            get { return _cerrarSesionCommand; }
            set
            {
                if (object.Equals(_cerrarSesionCommand, value))
                    return;
                _cerrarSesionCommand = value;
                OnPropertyChanged(nameof(CerrarSesionCommand));
            }
        }
        ICommand _configAdminCommand;
        public ICommand ConfigAdminCommand
        {
            get { return _configAdminCommand; }
            set
            {
                if (object.Equals(_configAdminCommand, value))
                    return;
                _configAdminCommand = value;
                OnPropertyChanged(nameof(ConfigAdminCommand));
            }
        }
        ObservableCollection<TaskTemplateViewModel> _tasksList;
        public ObservableCollection<TaskTemplateViewModel> TasksList
        {
            get { return _tasksList; }
            set
            {
                if (Equals(TasksList, value))
                    return;
                _tasksList = value;
                OnPropertyChanged(nameof(TasksList));
            }
        }
        long _countTasks;
        /// <summary>
        /// Mirrors TasksList.Count after each load; OnTareas reads it to decide whether there is
        /// anything to open.
        /// </summary>
        public long CountTasks
        {
            get { return _countTasks; }
            set
            {
                if (_countTasks == value)
                    return;
                _countTasks = value;
                OnPropertyChanged(nameof(CountTasks));
            }
        }

        public MenuViewModel()
        {
            // Starts with an empty collection so bindings have a non-null list before the first
            // load.
            TasksList = new ObservableCollection<TaskTemplateViewModel>();
            TareasCommand = new Command(OnTareas);
            ConsultasCommand = new Command(OnConsultasCommand);
            UpdateCommand = new Command(OnUpdateCommand);
            // A refresh reruns the full load, tasks and settings together.
            RefreshCommand = new Command(LoadTasks);
            FunctionsCommand = new Command(OnFunctionsCommand);
            ChangeClientCommand = new Command(OnChangeClientCommand);
            CerrarSesionCommand = new Command(OnCerrarSesionCommand);
            ConfigAdminCommand = new Command(OnConfigAdminCommand);
        }

        /// <summary>
        /// async void, so callers cannot await it and every failure must be handled inside; the
        /// catch shows a generic alert and the finally clears the refresh and loading indicators on
        /// every exit, including the early returns.
        /// </summary>
        public async void LoadTasks()
        {
            // Prevents a second load from starting while one is in progress.
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                // The header fields are filled only when a login object is present.
                var login = GlobalSetting.GetInstance().Login;
                if (login!= null)
                {
                    UserName = login.user_name;
                    Client = login.selectedOwnerDescription;
                }
                PageDialog.ShowLoading("Obteniendo Tareas");
                var login2 = GlobalSetting.GetInstance().Login;
                // The task query is scoped to the node, depot and owner chosen at login, plus the
                // user name.
                var vmtTasksVo1Query = new VmtTasksVo1Query()
                {
                    Node = login2.selectedNode,
                    TskDepotId = GlobalSetting.GetInstance().Login.selectedDepot_id,
                    TskOwnerId = GlobalSetting.GetInstance().Login.selectedOwner_id,
                    TskUsername = login2.user_name
                };
                // IsBusy is cleared before the request, so when LoadTasks is called again after a
                // token refresh, the guard at the top lets that call through.
                IsBusy = false;
                var response = await ApiManager.GetUserTasks(vmtTasksVo1Query);
                PageDialog.HideLoading();
                IsRefreshing = false;

                if (!response.IsSuccessStatusCode)
                {
                    // IsRefreshToken picks between two outcomes: if the token was refreshed, the
                    // whole load starts over in a new call; otherwise an error is shown. Either
                    // way this run stops here.
                    if (!await IsRefreshToken(response))
                    {
                        this.NoSuccessApi("No se pudo obtener los datos");
                    }
                    else
                    {
                        LoadTasks();
                    }
                    return;
                }

                // The response body is converted to a list of VmtTasksVo1, and each item is copied
                // field by field into a TaskTemplateViewModel for binding.
                var taskOut = new ObservableCollection<VmtTasksVo1>(await ConvertListData<VmtTasksVo1>(response));

                List<TaskTemplateViewModel> tasks = taskOut.Select(t => new TaskTemplateViewModel()
                {
                    TskCreatedOn = t.TskCreatedOn,
                    TskDepotId = t.TskDepotId,
                    TskDescription = t.TskDescription,
                    TskElapsedTime = t.TskElapsedTime,
                    TskEnabledDate = t.TskEnabledDate,
                    TskId = t.TskId,
                    TskName = t.TskName,
                    TskNotes = t.TskNotes,
                    TskOrderId = t.TskOrderId,
                    TskOwnerId = t.TskOwnerId,
                    TskPriority = t.TskPriority,
                    TskRefId = t.TskRefId,
                    TskState = t.TskState,
                    TskTaskType = t.TskTaskType,
                    TskUsername = t.TskUsername
                }).ToList();
                // Replacing the collection rather than clearing it raises a single TasksList
                // change; CountTasks then follows the new size, e.g. three returned tasks give
                // CountTasks 3.
                TasksList = new ObservableCollection<TaskTemplateViewModel>(tasks);
                CountTasks = TasksList.Count;
                PageDialog.ShowLoading("Obteniendo datos...");
                // Settings are requested for the same depot, node and owner as the tasks.
                var settingGetAll = new TmtSettingsDto()
                {
                    DepotId = login.selectedDepot_id,
                    NodeName = login.selectedNode,
                    OwnerId = login.selectedOwner_id
                };
                HttpResponseMessage response2 = await ApiManager.GetAllSettingsByClient(settingGetAll);

                PageDialog.HideLoading();
                IsBusy = false;
                if (!response2.IsSuccessStatusCode)
                {
                    // Same refresh-or-fail handling as the task request; a retry reloads the tasks
                    // as well.
                    if (!await IsRefreshToken(response2))
                    {
                        this.NoSuccessApi("No se pudo obtener los datos de configuracion Administrativa");
                    }
                    else
                    {
                        LoadTasks();
                    }
                    return;
                }
                ConfigsSystemAux = await ConvertListData<VmtmFeatureOwnerDepot>(response2);
                // The API sends flags as text: only the exact string "Y" becomes true, while "N",
                // "y", empty or null all become false.
                ConfigsSystemAux.ForEach(x => x.ValueBool = x.Value == "Y" ? true : false);
                // The settings are kept both as a plain List and as an ObservableCollection for
                // binding.
                ConfigsSystem = new ObservableCollection<VmtmFeatureOwnerDepot>(ConfigsSystemAux);
                // Stored on the singleton so the administrative settings can be read outside this
                // view model without another request.
                GlobalSetting.GetInstance().ConfigsAdmin = ConfigsSystemAux;
            }
            catch (Exception ex)
            {
                // Any exception from either request or from the parsing ends the load with this
                // alert; the exception itself is only written to the console.
                PageDialog.Alert("Ha ocurrido un error inesperado, vuelve a cargar la página", "Error inesperado", "Aceptar");
                Console.WriteLine(ex);
            }
            finally
            {
                // Runs on every exit, so neither the refresh spinner nor the loading dialog is
                // left showing.
                IsRefreshing = false;
                PageDialog.HideLoading();
            }
        }
        private async void OnTareas()
        {
            // With zero loaded tasks, including before the first load has finished, the user gets
            // an alert instead of an empty page.
            if (CountTasks == 0)
            {
                PageDialog.Alert("No se encontro ninguna tarea", "Tareas", "Aceptar");
                return;
            }
            // A copy of the current list is stored in the shared GlobalSetting before navigating,
            // handing the tasks over through shared state rather than through a route parameter.
            GlobalSetting.GetInstance().Tasks = TasksList.ToList();
            await Shell.Current.GoToAsync("/TasksPage");
        }
        private async void OnConsultasCommand(object obj)
        {
            await Shell.Current.GoToAsync("/QueriesPage");
        }
        private async void OnFunctionsCommand(object obj)
        {
            await Shell.Current.GoToAsync("/FunctionsPage");
        }
        private async Task RequestPermissions()
        {
            // Write and read storage permissions are checked separately, and only the ones not
            // already granted are requested.
            var status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            var status2 = await Permissions.CheckStatusAsync<Permissions.StorageRead>();

            if (status != PermissionStatus.Granted)
                await Permissions.RequestAsync<Permissions.StorageWrite>();
            if (status2 != PermissionStatus.Granted)
                await Permissions.RequestAsync<Permissions.StorageRead>();
        }
        private void OnFileDownloaded()
        {
        }
        private void OnUpdateCommand(object click)
        {
            try
            {
                string url = "https://203.0.113.10/dalvodexupdate/app/1.0/com.companyname.dalvodex.app.apk";
                // Downloads the package from the fixed address under the Dalvodex_Downloads folder
                // name; exceptions raised while starting the download are caught and discarded.
                downloader.DownloadFile(url, "Dalvodex_Downloads");

            }
            catch (Exception)
            {
            }
        }
        private async void OnChangeClientCommand(object click)
        {
            // Opens the location selection route to pick a different client; the Client header
            // changes on the next LoadTasks.
            await Shell.Current.GoToAsync("main/locatepage");

        }
        private async void OnConfigAdminCommand(object click)
        {
            await Shell.Current.GoToAsync("/LogInAdminPage");
        }
        /// <summary>
        /// Resets each piece of shared session state to an empty instance, removes every value from
        /// SecureStorage, and only then returns to the login route, so the next sign-in starts
        /// without the previous session's tasks, orders or login.
        /// </summary>
        private async void OnCerrarSesionCommand(object click)
        {
            var vm = GlobalSetting.GetInstance();
            vm.Tasks = new List<TaskTemplateViewModel>();
            vm.Task = new();
            vm.InboundOrderlinesList = new();
            vm.InboundOrderlines = new();
            vm.Login = new();
            vm.TaskSerialNumbers = new();
            SecureStorage.RemoveAll();
            await Shell.Current.GoToAsync("main/login");
        }


    }

}
