/*
 * Shows the user's task list, filters it by task type and name, and opens an options popup for the
 * chosen task. The lists start from the cached GlobalSetting.Tasks, and LoadTasks replaces them
 * with API data on refresh or when an "UpdateStateTask" message arrives. ListTask holds the full
 * loaded list, and SelectSearch rebuilds the bound ObsTasksList from it whenever the type picker
 * or the search text changes. A task row sends "SelectTask", which stores the task and opens the
 * popup; a "ChangeTypeTask" message asks the API to set the current task's state to PS and then
 * reloads.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Access;
using Dalvodex.App;
using Dalvodex.App.Models.Tasks;
using Dalvodex.App.Services;
using Dalvodex.App.ViewModels;
using Dalvodex.App.ViewModels.Tasks.Templates;
using Dalvodex.App.Views;
using Dalvodex.App.Views.Popups;
using Dalvodex.Entity.Common.Models.Entities.Tasks;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Tasks
{
    /// <summary>
    /// View Models for task list
    /// </summary>
    public class TasksViewModel : BaseViewModel
    {
        private AdmTasksService _tasksService;
        
        /// <summary>
        /// Task chosen through a "SelectTask" message; ChangeTypeTask and OnTaskCommand both act on
        /// it, so it must be set before either one runs.
        /// </summary>
        private TaskTemplateViewModel task;
        public TaskTemplateViewModel Task
        {
            get => task;
            set
            {
                if (Equals(task, value))
                {
                    return;
                }

                task = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Filtered list bound to the view, rebuilt by SelectSearch; ListTask keeps the unfiltered
        /// source.
        /// </summary>
        private ObservableCollection<TaskTemplateViewModel> obsTasksList;
        public ObservableCollection<TaskTemplateViewModel> ObsTasksList
        {
            get => obsTasksList;
            set
            {
                if (Equals(ObsTasksList, value))
                {
                    return;
                }

                obsTasksList = value;
                OnPropertyChanged();
            }
        }

        private SearchTaskModel searchTask;
        public SearchTaskModel SearchTask
        {
            get => searchTask;
            set
            {
                if (searchTask != value)
                {
                    searchTask = value;

                    OnPropertyChanged();

                    // Changing the type picker re-runs the filter immediately, right after the
                    // change notification.
                    SelectSearch();
                }
            }
        }

        private string _searchTaskByNumber;
        public string SearchTaskByNumber
        {
            get => _searchTaskByNumber;
            set
            {
                if (_searchTaskByNumber != value)
                {
                    _searchTaskByNumber = value;

                    OnPropertyChanged();

                    // Each change of the search text re-filters the list.
                    SelectSearch();
                }
            }
        }
        
        private void SelectSearch()
        {

            if (SearchTask != null)
            {
                if (SearchTask.Id == "Todos")
                {
                    var listTask = ListTask.Where(t => t.TskName.Contains(SearchTaskByNumber)).ToList();

                    ObsTasksList = new ObservableCollection<TaskTemplateViewModel>(listTask);
                }
                else
                {
                    var listTask = ListTask.Where(t => t.TskTaskType == SearchTask.Id).ToList();

                    if (!string.IsNullOrEmpty(SearchTaskByNumber))
                    {
                        listTask = listTask.Where(t => t.TskName.Contains(SearchTaskByNumber)).ToList();
                    }

                    ObsTasksList = new ObservableCollection<TaskTemplateViewModel>(listTask);
                }

            }
            else
            {
                var listTask = ListTask.Where(t => t.TskName.Contains(SearchTaskByNumber)).ToList();

                ObsTasksList = new ObservableCollection<TaskTemplateViewModel>(listTask);
            }

            // Recomputed from the filtered list on every call, so it counts the visible tasks
            // rather than all loaded ones.
            AllTasks = ObsTasksList.Count;
        }

        private ObservableCollection<SearchTaskModel> searchTasks;
        public ObservableCollection<SearchTaskModel> SearchTasks
        {
            get => searchTasks;
            set
            {
                if (Equals(SearchTasks, value))
                {
                    return;
                }

                searchTasks = value;
                OnPropertyChanged();
            }
        }

        private List<TaskTemplateViewModel> listTask;
        public List<TaskTemplateViewModel> ListTask
        {
            get => listTask;
            set
            {
                if (Equals(ListTask, value))
                {
                    return;
                }

                listTask = value;
                OnPropertyChanged();
            }
        }

        private long countTask;
        public long InitCountTask
        {
            get => countTask;
            set
            {
                if (countTask == value)
                {
                    return;
                }

                countTask = value;
                OnPropertyChanged();
            }
        }

        private long countSecondTask;
        public long SecondCountTask
        {
            get => countSecondTask;
            set
            {
                if (countSecondTask == value)
                {
                    return;
                }

                countSecondTask = value;
                OnPropertyChanged();
            }
        }

        private long allTasks;
        public long AllTasks
        {
            get => allTasks;
            set
            {
                if (allTasks == value)
                {
                    return;
                }

                allTasks = value;
                OnPropertyChanged();
            }
        }

        private ICommand loadTasksCommand;
        public ICommand LoadTasksCommand
        {
            get => loadTasksCommand;
            set
            {
                if (Equals(loadTasksCommand, value))
                {
                    return;
                }

                loadTasksCommand = value;
                OnPropertyChanged();
            }
        }

        private ICommand taskCommand;
        public ICommand TaskCommand
        {
            get => taskCommand;
            set
            {
                if (Equals(taskCommand, value))
                {
                    return;
                }

                taskCommand = value;
                OnPropertyChanged();
            }
        }

        private ICommand refreshCommand;
        public ICommand RefreshCommand
        {
            get => refreshCommand;
            set
            {
                if (Equals(refreshCommand, value))
                {
                    return;
                }

                refreshCommand = value;
                OnPropertyChanged();
            }
        }

        public TasksViewModel()
        {
            Title = "Tareas";
            _tasksService = new AdmTasksService(new TasksService(), new SecurityService());

            LoadTasksCommand = new Command(LoadTasks);
            // Both lists start as separate copies of the cached tasks, so replacing or filtering
            // them leaves the cached list unchanged.
            ObsTasksList = new ObservableCollection<TaskTemplateViewModel>(GlobalSetting.GetInstance().Tasks);
            ListTask = new List<TaskTemplateViewModel>(GlobalSetting.GetInstance().Tasks);
            RefreshCommand = new Command(LoadTasks);
            // Setting this runs SelectSearch with no type chosen; Contains("") matches every name,
            // so all cached tasks stay visible and AllTasks gets their count.
            SearchTaskByNumber = "";

            // These two counters are set only here: 1, and the smaller of AllTasks and 10, e.g. 25
            // tasks give 1 and 10, and 4 tasks give 1 and 4.
            InitCountTask = 1;
            AllTasks = ObsTasksList.Count;
            if (AllTasks < 10)
            {
                SecondCountTask = AllTasks;
            }
            else
            {
                SecondCountTask = 10;
            }

            // A server load runs only when there are no cached tasks.
            if (ListTask.Count == 0)
            {
                LoadTasks();
            }

            // LoadTasks is async void, so the constructor does not wait for it before setting up
            // the subscriptions and the type list.
            InitMessaginCenter();
            InitSearchTask();
        }

        private void InitMessaginCenter()
        {
            //Interceptor para saber cual TASK fue seleccionado
            MessagingCenter.Unsubscribe<string, TaskTemplateViewModel>("Ok", "SelectTask");
            // The string subscriber "Ok" is the same interned object each time, so the Unsubscribe
            // just above drops a handler registered by an earlier instance and a selection is
            // handled once.
            MessagingCenter.Subscribe<string, TaskTemplateViewModel>("Ok", "SelectTask", (sender, arg) =>
            {
                // The handlers update bound properties, so their work is moved to the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    Task = arg;
                    OnTaskCommand();
                });
            });

            // Interceptor para actualizar las tareas cuando se necesite
            MessagingCenter.Unsubscribe<string>("UpdateStateTask", "UpdateStateTask");
            MessagingCenter.Subscribe<string>("UpdateStateTask", "UpdateStateTask", (sender) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    LoadTasks();
                });
            });

            MessagingCenter.Unsubscribe<string>("ChangeTypeTask", "ChangeTypeTask");
            // A "ChangeTypeTask" message acts on the task held in Task, which the earlier
            // "SelectTask" handling stored.
            MessagingCenter.Subscribe<string>("ChangeTypeTask", "ChangeTypeTask", (sender) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    ChangeTypeTask();
                });
            });
        }

        private void InitSearchTask()
        {
            SearchTasks = new ObservableCollection<SearchTaskModel>(new List<SearchTaskModel>
            {
                new SearchTaskModel{ Id = "Todos", Descripcion = "Todos"},
                new SearchTaskModel{ Id = "CC", Descripcion = "Cycle Counting"},
                new SearchTaskModel{ Id = "IB", Descripcion = "Inbound"},
                new SearchTaskModel{ Id = "OB", Descripcion = "Outbound"},
                new SearchTaskModel{ Id = "PC", Descripcion = "Pallet Complete"},
                new SearchTaskModel{ Id = "PK", Descripcion = "Picking"},
                new SearchTaskModel{ Id = "PZ", Descripcion = "Picking Zone"},
                new SearchTaskModel{ Id = "PW", Descripcion = "Putaway"},
                new SearchTaskModel{ Id = "RP", Descripcion = "Replenish"},
                new SearchTaskModel{ Id = "WC", Descripcion = "Warehouse Count"},
                new SearchTaskModel{ Id = "WR", Descripcion = "Warehouse Re-Count"},
            });
        }

        /// <summary>
        /// Metodo para cargar las tareas mediante el servicio admtask
        /// </summary>
        public async void LoadTasks()
        {
            try
            {
                IsBusy = true;
                PageDialog.ShowLoading(message: "Obteniendo Tareas");

                // The query limits the request to the node, depot, owner and user saved at login;
                // the depot and owner ids are cast to long.
                LoginModel loginModel = GlobalSetting.GetInstance().Login;

                VmtTasksVo1Query tasksVo1Query = new VmtTasksVo1Query
                {
                    Node = loginModel.selectedNode,
                    TskDepotId = (long)GlobalSetting.GetInstance().Login.selectedDepot_id,
                    TskOwnerId = (long)GlobalSetting.GetInstance().Login.selectedOwner_id,
                    TskUsername = loginModel.user_name,
                };

                // The call is awaited, so IsBusy stays set and the loading dialog stays up until
                // the response arrives.
                var response = await ApiManager.GetUserTasks(tasksVo1Query);

                // The loading UI and flags are reset as soon as the response arrives, before it is
                // processed.
                PageDialog.HideLoading();
                IsRefreshing = false;
                IsBusy = false;

                if (response.IsSuccessStatusCode == false)
                {
                    //Si no se pudo actualizar el token
                    if (await IsRefreshToken(response) == false)
                    {
                        NoSuccessApi("No se pudo obtener los datos");
                        return;
                    }
                    else
                    {
                        // After a successful token refresh the whole load starts again as a new
                        // call, which rebuilds the query and requests the tasks again.
                        LoadTasks();
                    }
                }
                else
                {
                    var data = await ConvertListData<VmtTasksVo1>(response);

                    ObservableCollection<VmtTasksVo1> listTask = new ObservableCollection<VmtTasksVo1>(data);


                    // Each API record is copied field by field into a TaskTemplateViewModel, so
                    // every row has its own TaskCommand that sends "SelectTask".
                    List<TaskTemplateViewModel> tasks = listTask.Select(t => new TaskTemplateViewModel()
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

                    ListTask = new List<TaskTemplateViewModel>(tasks);
                    ObsTasksList = new ObservableCollection<TaskTemplateViewModel>(tasks);
                    // Reapplies the current type and text filter to the new data and updates
                    // AllTasks.
                    SelectSearch();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only written to the console; the finally block still clears the
                // busy, refreshing and loading state.
                Console.WriteLine(ex);
            }
            finally
            {

                IsBusy = false;
                IsRefreshing = false;
                PageDialog.HideLoading();
            }
        }

        public async void ChangeTypeTask()
        {

            try
            {
                //Credenciales del usuario
                LoginModel loginModel = GlobalSetting.GetInstance().Login;

                // Requests state PS for the selected task; if Task is null, the resulting
                // exception is only logged.
                VmtUpdateTaskQuery taskUpdateVo1Query = new VmtUpdateTaskQuery
                {
                    Node = loginModel.selectedNode,
                    TskId = Task.TskId, 
                    TskNewState = "PS",
                    TskUsername = loginModel.user_name
                };


                HttpResponseMessage response = await ApiManager.SetTaskState(taskUpdateVo1Query);

                if (response.IsSuccessStatusCode == false)
                {
                    //Si no se pudo actualizar el token
                    if (await IsRefreshToken(response) == false)
                    {
                        NoSuccessApi("No se pudo actualizar los datos");
                        return;
                    }
                    else
                    {
                        // Retries with a new request after the token was refreshed.
                        ChangeTypeTask();
                    }
                }
                else
                {

                    // The body is read as a list of strings, and only its first element is
                    // checked.
                    var dataapi = await ConvertListData<string>(response);
                    List<string> data = new List<string>(dataapi);

                    string message = string.Empty;
                    // The first returned string, upper-cased, must contain SUCCESS: "Success:
                    // updated" passes and triggers a reload, while any other text is shown as an
                    // error in its upper-cased form.
                    if (!(message = data[0].ToUpper()).Contains("SUCCESS"))
                    {
                        await Shell.Current.DisplayAlert("Error", message, "OK");
                        return;
                    }

                    LoadTasks();
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

        }

        private async void OnTaskCommand()
        {
            // A call while IsBusy is set, including during LoadTasks, is ignored and no popup
            // opens.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            bool showReAssign = false;
            bool showClose = false;
            bool showContinue = false;
            bool showChangeType = false;
            // PS offers close and change type, AC offers reassign, and WP offers continue and
            // change type; any other state leaves all four options off.
            switch (Task.TskState)
            {
                case "PS":
                    showClose = true;
                    showChangeType = true;
                    break;

                case "AC":
                    showReAssign = true;
                    break;

                case "WP":
                    showContinue = true;
                    showChangeType = true;
                    break;
            }

            IsBusy = false;

            // The selected task is copied to GlobalSetting.Task before the popup is pushed,
            // because the popup receives only the four flags and TskId.
            GlobalSetting.GetInstance().Task = Task;

            await PopupNavigation.Instance.PushAsync(new TaskOptionsPopup(showReAssign, showClose, showContinue, showChangeType, Task.TskId));
        }

    }
}
