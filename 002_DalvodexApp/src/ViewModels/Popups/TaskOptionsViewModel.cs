/*
 * Drives a popup that lets the user change the state of one task. The constructor stores which
 * actions are allowed and the task id, subscribes to the "SelectOptionTask" message and starts
 * LoadStates, which fetches the task states, relabels the known ones, sets their enabled flags
 * from the stored booleans and publishes them as TaskOptionsVMTemplate items. Tapping an item
 * sends that message with the item, which sets TaskOption and runs OnSelectStateCommand. That
 * method posts the chosen state code and, on success, closes all popups, opens the task's work
 * page when the code is "RS", and sends "UpdateStateTask".
 */
using Rg.Plugins.Popup.Services;
using Dalvodex.App.Services;
using Dalvodex.App.ViewModels.Popups.Templates;
using Dalvodex.App.ViewModels.Tasks.Templates;
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks;
using Dalvodex.Entity.Common.Models.Entities.Tasks;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Popups
{
    public class TaskOptionsViewModel : BaseViewModel
    {

        /// <summary>
        /// Task id sent as TskId when the state is changed; it is set once by the constructor.
        /// </summary>
        private long selectedTask;
        public long SelectedTask
        {
            get => selectedTask;
            set
            {
                if (selectedTask == value) return;
                selectedTask = value;
                OnPropertyChanged();
            }
        }

        private long currentState;
        public long CurrentState
        {
            get => currentState;
            set
            {
                if (currentState == value) return;
                currentState = value;
                OnPropertyChanged();
            }
        }

        private string newState;
        public string NewState
        {
            get => newState;
            set
            {
                if (string.Equals(newState, value, StringComparison.Ordinal)) return;
                newState = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The four flags come from the constructor and are copied into isEnable of the matching
        /// states in LoadStates, so they decide which options are enabled; they must be set before
        /// LoadStates runs.
        /// </summary>
        private bool iniciarVisible;
        public bool IniciarVisible
        {
            get => iniciarVisible;
            set
            {
                if (iniciarVisible == value) return;
                iniciarVisible = value;
                OnPropertyChanged();
            }
        }

        private bool reanudarVisible;
        public bool ReanudarVisible
        {
            get => reanudarVisible;
            set
            {
                if (reanudarVisible == value) return;
                reanudarVisible = value;
                OnPropertyChanged();
            }
        }

        private bool pausarVisible;
        public bool PausarVisible
        {
            get => pausarVisible;
            set
            {
                if (pausarVisible == value) return;
                pausarVisible = value;
                OnPropertyChanged();
            }
        }

        private bool finalizarVisible;
        public bool FinalizarVisible
        {
            get => finalizarVisible;
            set
            {
                if (finalizarVisible == value) return;
                finalizarVisible = value;
                OnPropertyChanged();
            }
        }

        AdmTasksService _tasksService;
        /// <summary>
        /// States as returned by the API, after LoadStates relabels them in place.
        /// </summary>
        private ObservableCollection<TaskStates> statesList;
        public ObservableCollection<TaskStates> StatesList
        {
            get => statesList;
            set
            {
                if (Equals(StatesList, value)) return;
                statesList = value;
                OnPropertyChanged();
            }
        }

        private TaskOptionsVMTemplate taskOption;
        public TaskOptionsVMTemplate TaskOption
        {
            get => taskOption;
            set
            {
                if (Equals(taskOption, value)) return;
                taskOption = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Items the popup binds to; each carries a command that sends the "SelectOptionTask"
        /// message with itself as argument.
        /// </summary>
        private ObservableCollection<TaskOptionsVMTemplate> statesListConvert;
        public ObservableCollection<TaskOptionsVMTemplate> StatesListConvert
        {
            get => statesListConvert;
            set
            {
                if (Equals(StatesListConvert, value)) return;
                statesListConvert = value;
                OnPropertyChanged();
            }
        }

        public TaskOptionsViewModel(bool iniciar, bool reanudar, bool pausar, bool finalizar, long idTask)
        {
            Title = "Opciones";
            StatesList = new ObservableCollection<TaskStates>();
            StatesListConvert = new ObservableCollection<TaskOptionsVMTemplate>();
            this._tasksService = new AdmTasksService(new TasksService(), new SecurityService());

            // These assignments come before LoadStates because it reads the flags to set isEnable.
            // LoadStates is async void, so the constructor returns before the states arrive.
            IniciarVisible = iniciar;
            ReanudarVisible = reanudar;
            PausarVisible = pausar;
            FinalizarVisible = finalizar;
            SelectedTask = idTask;
            
            InitMessaginCenter();
            LoadStates();
        }

        private void InitMessaginCenter()
        {
            // The subscriber key is the fixed string "SelectOptionTask", not this instance, so
            // unsubscribing first drops a handler left by an earlier popup and only the newest
            // view model reacts to a tap.
            MessagingCenter.Unsubscribe<string, TaskOptionsVMTemplate>("SelectOptionTask", "SelectOptionTask");
            MessagingCenter.Subscribe<string, TaskOptionsVMTemplate>("SelectOptionTask", "SelectOptionTask", (sender, arg) =>
            {
                // Marshalled to the main thread because it sets a bound property and starts the
                // state request.
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.TaskOption = arg;
                    OnSelectStateCommand();
                });

            });
        }

        private async void LoadStates()
        {
            IsBusy = true;
            try
            {
                var login = GlobalSetting.GetInstance().Login;
                var response = await ApiManager.GetTaskStates();
                
                // On a failed response a token refresh is tried; if it works the whole load is
                // retried, otherwise an error is shown and all popups are closed, so the options
                // popup does not stay open without states.
                if (!response.IsSuccessStatusCode)
                {
                    //Se valida si la API de secion expiro;
                    if (await IsRefreshToken(response))
                    {
                        LoadStates();
                    }
                    else
                    {
                        NoSuccessApi("No se pudo obtener los datos");
                        await PopupNavigation.Instance.PopAllAsync(true);
                    }
                    return;
                }

                var states = await ConvertListData<TaskStates>(response);
                StatesList = new ObservableCollection<TaskStates>(states);

                //Configure options
                var idx = StatesList.ToList().FindIndex(s => s.taskstate_name == "enable");
                if (idx != -1)
                {
                    StatesList[idx].isEnable = IniciarVisible;
                    StatesList[idx].taskstate_name = "Iniciar";
                    StatesList[idx].taskstate_code = "RS";
                }

                var idx2 = StatesList.ToList().FindIndex(s => s.taskstate_name == "pause");
                if (idx2 != -1)
                {
                    StatesList[idx2].isEnable = PausarVisible;
                    StatesList[idx2].taskstate_name = "Pausar";
                }

                // Resume gets the same code "RS" as start, so both send the same new state and
                // both lead to the navigation in OnSelectStateCommand.
                var idx4 = StatesList.ToList().FindIndex(s => s.taskstate_name == "resume");
                if (idx4 != -1)
                {
                    StatesList[idx4].isEnable = ReanudarVisible;
                    StatesList[idx4].taskstate_name = "Reanudar";
                    StatesList[idx4].taskstate_code = "RS";
                }

                var idx5 = StatesList.ToList().FindIndex(s => s.taskstate_name == "cancel");
                if (idx5 != -1)
                {
                    // Cancel is always disabled, whatever flags were passed.
                    StatesList[idx5].isEnable = false;
                    StatesList[idx5].taskstate_name = "Cancelar";
                }

                // Complete is sent as "CP", which posts the change but opens no page afterwards.
                var idx6 = StatesList.ToList().FindIndex(s => s.taskstate_name == "complete");
                if (idx6 != -1)
                {
                    StatesList[idx6].isEnable = FinalizarVisible;
                    StatesList[idx6].taskstate_name = "Finalizar";
                    StatesList[idx6].taskstate_code = "CP";
                }


                // Copied into template items because only TaskOptionsVMTemplate carries the
                // selection command; states with names not handled above keep the name, code and
                // flag they came with.
                var state = StatesList.ToList().Select(t => new TaskOptionsVMTemplate()
                {
                    isEnable = t.isEnable,
                    taskstate_code = t.taskstate_code,
                    taskstate_name = t.taskstate_name,
                }).ToList();
                    
                StatesListConvert = new ObservableCollection<TaskOptionsVMTemplate>(state);
            }
            catch (Exception ex)
            {
                // Any exception closes all popups without a message.
                await PopupNavigation.Instance.PopAllAsync(true);
            }
            finally
            {
                IsBusy = false;

            }
        }

        async void OnSelectStateCommand()
        {
            // The guard drops taps made while a request, or LoadStates, has IsBusy set.
            if (IsBusy)
                return;
            IsBusy = true;

            try
            {
                var login = GlobalSetting.GetInstance().Login;
                // The request combines the logged-in user's node and name with the task id and the
                // code of the tapped option.
                VmtUpdateTaskQuery queryTask = new VmtUpdateTaskQuery()
                {
                    Node = login.selectedNode,
                    TskId = this.SelectedTask,
                    TskNewState = this.TaskOption.taskstate_code,
                    TskUsername = login.user_name,
                };

                var response = await ApiManager.SetTaskState(queryTask);
           
                if (!response.IsSuccessStatusCode)
                {
                    //Se valida si la API de secion expiro;
                    if (await IsRefreshToken(response))
                    {
                        // IsBusy is cleared before the retry, otherwise the guard at the top would
                        // return at once.
                        IsBusy = false;
                        OnSelectStateCommand();
                    }
                    else
                    {
                        NoSuccessApi("No se pudo obtener los datos");
                    }


                    return;
                }


                var result = new List<string>(await ConvertListData<string>(response));

                var message = string.Empty;
                // Only the first string of the response is checked, upper-cased, for "SUCCESS";
                // for example "Success" passes, while any other text is shown as the error. An
                // empty response list throws, which the catch below logs.
                if (!(message = result[0].ToUpper()).Contains("SUCCESS"))
                {
                    await Shell.Current.DisplayAlert("Error", message, "OK");
                    return;
                }

            }
            catch (Exception ex)
            {
                // Exceptions are only written to the console, and the return skips closing the
                // popups and the navigation.
                Console.WriteLine(ex);
                return;
            }
            finally
            {
                IsBusy = false;
            }


            // Reached only after a successful state change: the popups close and navigation runs.
            await PopupNavigation.Instance.PopAllAsync(true);

            // The page is chosen from the task held in GlobalSetting, not from SelectedTask. Only
            // code "RS" (Iniciar or Reanudar) navigates: type "IB" opens InboundTaskDetailPage,
            // "PK" PickingTaskPage, and so on; other codes or task types only close the popups.
            var task = GlobalSetting.GetInstance().Task;

            if (TaskOption.taskstate_code == "RS" && task.TskTaskType == "IB")
            {
                await Shell.Current.GoToAsync($"/InboundTaskDetailPage");
            }
            else if (TaskOption.taskstate_code == "RS" && task.TskTaskType == "PW")
            {
                await Shell.Current.GoToAsync($"/PutawayTaskPage");
            }
            else if (TaskOption.taskstate_code == "RS" && task.TskTaskType == "WC")
            {
                await Shell.Current.GoToAsync($"/InventoryTaskPage");
            }
            else if (TaskOption.taskstate_code == "RS" && task.TskTaskType == "WR")
            {
                await Shell.Current.GoToAsync($"/InventoryRecountTaskPage");
            }
            else if (TaskOption.taskstate_code == "RS" && task.TskTaskType == "PK")
            {
                await Shell.Current.GoToAsync($"/PickingTaskPage");
            }
            else if (TaskOption.taskstate_code == "RS" && task.TskTaskType == "OB")
            {
                await Shell.Current.GoToAsync($"/OutboundTaskPage");
            }

            // Sent after every successful change, whether or not a page was opened, so listeners
            // can refresh the task.
            MessagingCenter.Send("UpdateStateTask", "UpdateStateTask");
        }
    }
}
