/*
 * View model for a picking screen. It loads one picking task by the number the user types, then
 * loads that task's lines, either all of them or only those at one location. It sorts the lines
 * into three groups by how much of the required quantity has been selected, and it sends each
 * scanned code to the server to process a line. GetTasks hands off to UpdateData or
 * OnFilterByUbication. OnEnterCode reloads through UpdateData or GetDataByUbication, and these
 * recompute the totals and call TransformInformation. When a response fails, each of the four
 * server calls asks IsRefreshToken whether to run itself again. The chosen location can outlive a
 * task through GlobalSetting, and focus requests go to the view through MessagingCenter.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Queries;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Windows.Input;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO;
using Xamarin.Forms.Internals;
using Acr.UserDialogs;
using Dalvodex.App.Views.Functions.Certifications;
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Access;

namespace Dalvodex.App.ViewModels.Functions.Certifications
{
    /// <summary>
    /// Holds the screen state as notifying properties. The three line subsets and their counts are
    /// always rebuilt together from PickingTasklines.
    /// </summary>
    public class PickingSaldosBaseViewModel : BaseViewModel
    {
        #region Propiedades
        /// <summary>
        /// Set to true once a line load finishes and reset to false by ClearData.
        /// </summary>
        private bool isCodeVisible;

        /// <summary>
        /// Starts as true, so a location the user enters is kept for later tasks unless they turn
        /// this off.
        /// </summary>
        private bool keepUbication = true;

        private string taskNumber;

        /// <summary>
        /// Text of the form "selected / total" built from the sums of the loaded lines.
        /// </summary>
        private string totalCantidad;

        private string code;

        private string ubicacion;

        /// <summary>
        /// Ratio of selected to required quantity, or 0 when nothing is required.
        /// </summary>
        private float progressTotal;

        private int totalTasks;

        private int totalTasksNotEnlisted;

        private int totalTasksEnlisting;

        private int totalTasksEnlisted;

        private PickingTasksVo1 pickingTask;

        /// <summary>
        /// Every line from the last load, whether for the whole task or one location. The three
        /// collections below are subsets drawn from it.
        /// </summary>
        private ObservableCollection<PickingTasklinesVo4> pickingTasklines = new ObservableCollection<PickingTasklinesVo4>();

        private ObservableCollection<PickingTasklinesVo4> pickingTasklinesNotEnlisted = new ObservableCollection<PickingTasklinesVo4>();

        private ObservableCollection<PickingTasklinesVo4> pickingTasklinesEnlisting = new ObservableCollection<PickingTasklinesVo4>();

        private ObservableCollection<PickingTasklinesVo4> pickingTasklinesEnlisted = new ObservableCollection<PickingTasklinesVo4>();

        private ICommand openCalculatorCommand;

        private ICommand finishTaskCommand;

        public bool IsCodeVisible
        {
            get { return isCodeVisible; }
            set
            {
                if (isCodeVisible == value) { return; }
                isCodeVisible = value;
                OnPropertyChanged();
            }
        }

        public bool KeepUbication
        {
            get { return keepUbication; }
            set
            {
                if (keepUbication == value) { return; }
                // Turning this off wipes the stored location, so the next GetTasks loads the whole
                // task instead of filtering. Turning it on stores nothing until
                // OnFilterByUbication runs.
                if (!value) { GlobalSetting.GetInstance().UbicationPickingSaldos = ""; }
                keepUbication = value;
                OnPropertyChanged();
            }
        }

        public string TaskNumber
        {
            get { return taskNumber; }
            set
            {
                // Ordinal comparison, so setting the same text again raises no change
                // notification.
                if (string.Equals(taskNumber, value, StringComparison.Ordinal)) { return; }
                taskNumber = value;
                OnPropertyChanged();
            }
        }

        public string TotalCantidad
        {
            get { return totalCantidad; }
            set
            {
                if (string.Equals(totalCantidad, value, StringComparison.Ordinal)) { return; }
                totalCantidad = value;
                OnPropertyChanged();
            }
        }

        public string Code
        {
            get { return code; }
            set
            {
                if (string.Equals(code, value, StringComparison.Ordinal)) { return; }
                code = value;
                OnPropertyChanged();
            }
        }

        public string Ubicacion
        {
            get { return ubicacion; }
            set
            {
                if (string.Equals(ubicacion, value, StringComparison.Ordinal)) { return; }
                ubicacion = value;
                OnPropertyChanged();
            }
        }

        public float ProgressTotal
        {
            get { return progressTotal; }
            set
            {
                if (progressTotal == value) { return; }
                progressTotal = value;
                OnPropertyChanged();
            }
        }

        public int TotalTasks
        {
            get { return totalTasks; }
            set
            {
                if (totalTasks == value) { return; }
                totalTasks = value;
                OnPropertyChanged();
            }
        }

        public int TotalTasksNotEnlisted
        {
            get { return totalTasksNotEnlisted; }
            set
            {
                if (totalTasksNotEnlisted == value) { return; }
                totalTasksNotEnlisted = value;
                OnPropertyChanged();
            }
        }

        public int TotalTasksEnlisting
        {
            get { return totalTasksEnlisting; }
            set
            {
                if (totalTasksEnlisting == value) { return; }
                totalTasksEnlisting = value;
                OnPropertyChanged();
            }
        }

        public int TotalTasksEnlisted
        {
            get { return totalTasksEnlisted; }
            set
            {
                if (totalTasksEnlisted == value) { return; }
                totalTasksEnlisted = value;
                OnPropertyChanged();
            }
        }

        public PickingTasksVo1 PickingTask
        {
            get { return pickingTask; }
            set
            {
                if (Equals(pickingTask, value)) { return; }
                pickingTask = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<PickingTasklinesVo4> PickingTasklines
        {
            get { return pickingTasklines; }
            set
            {
                // ObservableCollection keeps reference equality, so every new collection, such as
                // one made by ClearData, raises a notification even when empty.
                if (Equals(PickingTasklines, value)) { return; }
                pickingTasklines = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<PickingTasklinesVo4> PickingTasklinesNotEnlisted
        {
            get { return pickingTasklinesNotEnlisted; }
            set
            {
                if (Equals(PickingTasklinesNotEnlisted, value)) { return; }
                pickingTasklinesNotEnlisted = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<PickingTasklinesVo4> PickingTasklinesEnlisting
        {
            get { return pickingTasklinesEnlisting; }
            set
            {
                if (Equals(PickingTasklinesEnlisting, value)) { return; }
                pickingTasklinesEnlisting = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<PickingTasklinesVo4> PickingTasklinesEnlisted
        {
            get { return pickingTasklinesEnlisted; }
            set
            {
                if (Equals(PickingTasklinesEnlisted, value)) { return; }
                pickingTasklinesEnlisted = value;
                OnPropertyChanged();
            }
        }

        public ICommand OpenCalculatorCommand
        {
            get { return openCalculatorCommand; }
            set
            {
                if (Equals(openCalculatorCommand, value)) { return; }
                openCalculatorCommand = value;
                OnPropertyChanged();
            }
        }

        public ICommand FinishTaskCommand
        {
            get { return finishTaskCommand; }
            set
            {
                if (Equals(finishTaskCommand, value)) { return; }
                finishTaskCommand = value;
                OnPropertyChanged();
            }
        }
        #endregion Propiedades
        /// <summary>
        /// Binds both commands to their handlers for the view.
        /// </summary>
        public PickingSaldosBaseViewModel()
        {
            OpenCalculatorCommand = new Command(OnOpenCalculatorCommand);
            FinishTaskCommand = new Command(OnFinishTaskCommand);
        }

        /// <summary>
        /// Función que carga los datos del picking tasks
        /// </summary>
        public async void GetTasks()
        {
            // Clears the previous task first, so its lines vanish even if this lookup then fails.
            // This also sends focus back to the task number field.
            ClearData();
            LoginModel login = GlobalSetting.GetInstance().Login;
            // An empty or null number is turned into an empty string, and the method stops without
            // showing a dialog.
            if (string.IsNullOrEmpty(TaskNumber))
            {
                TaskNumber = string.Empty;
                return;
            }
            // A task number that is not a whole number is not found, as a task number that does
            // not exist.
            if (!int.TryParse(TaskNumber, out int taskId))
            {
                await PageDialog.AlertAsync("No se ha encontrado ninguna tarea", "Alerta", "Aceptar");
                TaskNumber = string.Empty;
                return;
            }
            PageDialog.ShowLoading("Cargando...");
            // The loading indicator is hidden before the status check, so it is gone on both the
            // success path and the failure path.
            HttpResponseMessage apiGetTaks = await ApiManager.GetPickingTasksById(taskId, login.selectedNode);
            PageDialog.HideLoading();
            if (!apiGetTaks.IsSuccessStatusCode)
            {
                //Valida si el token esta expirado
                if (!await IsRefreshToken(apiGetTaks))
                {
                    NoSuccessApi("No se pudo obtener los datos");
                    return;
                }               
                GetTasks();
                return;
            }
            List<PickingTasksVo1> resultListTask = (await ConvertListData<PickingTasksVo1>(apiGetTaks)).ToList();
            // The task needs exactly one match. Zero or several results show the same not-found
            // alert and clear the number.
            if (resultListTask.Count != 1)
            {
                await PageDialog.AlertAsync("No se ha encontrado ninguna tarea", "Alerta", "Aceptar");
                TaskNumber = string.Empty;
                return;
            }
            PickingTask = resultListTask.FirstOrDefault();
            // Only these five state codes go on to load lines. Any other state shows an alert but
            // leaves TaskNumber as typed, unlike the not-found cases.
            if (PickingTask.TskState == "PE" || PickingTask.TskState == "AC" || PickingTask.TskState == "WP" || PickingTask.TskState == "PS" || PickingTask.TskState == "CP")
            {
                // A location stored by an earlier task is put back into Ubicacion, and the lines
                // are filtered by it right away.
                if (!string.IsNullOrEmpty(GlobalSetting.GetInstance().UbicationPickingSaldos))
                {
                    Ubicacion = GlobalSetting.GetInstance().UbicationPickingSaldos;
                    OnFilterByUbication();
                }
                else
                {
                    UpdateData();
                }
            }
            else
            {
                await PageDialog.AlertAsync("La tarea ingresada no tiene un estado valido", "Alerta", "Aceptar");
            }
        }

        /// <summary>
        /// Funcion que actualiza la data de la tarea de picking
        /// </summary>
        private async void UpdateData()
        {
            LoginModel login = GlobalSetting.GetInstance().Login;
            PageDialog.ShowLoading("Cargando...");
            // Asks for every line of the task on the user's selected node. The task id is
            // converted to int for the call.
            HttpResponseMessage apiGetTaks = await ApiManager.GetPickingTaskLinesById(Convert.ToInt32(PickingTask.TpkId), login.selectedNode);
            PageDialog.HideLoading();
            if (!apiGetTaks.IsSuccessStatusCode)
            {
                //Valida si el token esta expirado
                if (!await IsRefreshToken(apiGetTaks))
                {
                    NoSuccessApi("No se pudo obtener los datos");
                    return;
                }                
                UpdateData();
                return;
            }
            List<PickingTasklinesVo4> resultListTask = (await ConvertListData<PickingTasklinesVo4>(apiGetTaks)).ToList();
            // The nullable-decimal Sum skips nulls and gives 0 for an empty list. So an empty
            // result makes total 0, and the guard below sets progress to 0 instead of dividing.
            decimal? totalSelected = resultListTask.Sum(t => t.TplQtySelected);
            decimal? total = resultListTask.Sum(t => t.TplQty);
            PickingTasklines = new ObservableCollection<PickingTasklinesVo4>(resultListTask);
            // This must run before the completion check below, because it fills the three counts
            // that the check reads.
            TransformInformation();
            IsCodeVisible = true;
            TotalTasks = resultListTask.Count();
            // For example, selected sums of 3 against required sums of 12 give "3 / 12" and a
            // progress of 0.25.
            TotalCantidad = totalSelected + " / " + total;
            ProgressTotal = total != 0 ? (float)(totalSelected / total) : 0;
            // The task counts as finished only when no line is waiting or partial and at least one
            // line is complete. An empty line list is therefore never reported as finished.
            if (TotalTasksNotEnlisted == 0 && TotalTasksEnlisting == 0 && TotalTasksEnlisted != 0)
            {
                PageDialog.Alert("La tarea ha finalizado exitosamente", "Terminada", "Aceptar");
                // When the task is finished, focus goes back to the task number and the number is
                // cleared for the next task. Otherwise focus moves to the location entry.
                MessagingCenter.Send("FocusTaskNumberPickingSaldos", "FocusTaskNumberPickingSaldos");
                TaskNumber = string.Empty;
            }
            else
            {
                #region Focus UbicationEntry
                MessagingCenter.Send("FocusUbicationPickingSaldos", "FocusUbicationPickingSaldos");
                #endregion
            }
        }

        /// <summary>
        /// Funcion que limpia la data almacenada
        /// </summary>
        public void ClearData()
        {
            // Resets every list, counter and the progress. TaskNumber, Ubicacion, Code and
            // PickingTask are left as they are.
            IsCodeVisible = false;
            PickingTasklines = new ObservableCollection<PickingTasklinesVo4>();
            PickingTasklinesNotEnlisted = new ObservableCollection<PickingTasklinesVo4>();
            PickingTasklinesEnlisting = new ObservableCollection<PickingTasklinesVo4>();
            PickingTasklinesEnlisted = new ObservableCollection<PickingTasklinesVo4>();
            IsRefreshing = false;
            TotalTasks = 0;
            TotalTasksNotEnlisted = 0;
            TotalTasksEnlisting = 0;
            TotalTasksEnlisted = 0;
            TotalCantidad = string.Empty;
            ProgressTotal = 0;
            MessagingCenter.Send("FocusTaskNumberPickingSaldos", "FocusTaskNumberPickingSaldos");
        }

        /// <summary>
        /// Funcion que transforma la data de PickingTaskLines y lo envía a TaskNotEnlisted, TaskEnlisting y TaskEnlisted
        /// </summary>
        public async void TransformInformation()
        {
            // With no lines it returns at once and leaves the three subsets and their counts as
            // they were.
            if (PickingTasklines.Count == 0) { return; }
            // Lines are waiting when nothing is selected and a quantity is required. For example,
            // required 5 and selected 0.
            List<PickingTasklinesVo4> resultListTaskNotEnlisted = PickingTasklines.Where(p => p.TplQtySelected == 0 && p.TplQty != 0).ToList();
            PickingTasklinesNotEnlisted = new ObservableCollection<PickingTasklinesVo4>(resultListTaskNotEnlisted);
            TotalTasksNotEnlisted = PickingTasklinesNotEnlisted.Count();
            // Lines are partial when some but not all is selected. For example, required 5 and
            // selected 2.
            List<PickingTasklinesVo4> resultListTaskEnlisting = PickingTasklines.Where(p => p.TplQtySelected != 0 && p.TplQty != 0 && p.TplQtySelected != p.TplQty).ToList();
            PickingTasklinesEnlisting = new ObservableCollection<PickingTasklinesVo4>(resultListTaskEnlisting);
            TotalTasksEnlisting = PickingTasklinesEnlisting.Count();
            // Lines are complete when selected equals required, which includes 0 and 0. A line
            // with required 0 and selected 2 falls into none of the three groups.
            List<PickingTasklinesVo4> resultListTaskEnlisted = PickingTasklines.Where(p => p.TplQtySelected == p.TplQty).ToList();
            PickingTasklinesEnlisted = new ObservableCollection<PickingTasklinesVo4>(resultListTaskEnlisted);
            TotalTasksEnlisted = PickingTasklinesEnlisted.Count();
        }

        /// <summary>
        /// Funcion que abre la calculadora
        /// </summary>
        async void OnOpenCalculatorCommand()
        {
            // Pushes the calculator page through Shell, using the route named after the page type.
            await Shell.Current.GoToAsync("/" + nameof(CalculatorPage));
        }

        /// <summary>
        /// Función que filtra por ubicación
        /// </summary>
        public async void OnFilterByUbication()
        {
            // Any exception thrown here is discarded, and the screen keeps its current state.
            try
            {
                if (!string.IsNullOrEmpty(Ubicacion))
                {
                    // The location is stored globally only while KeepUbication is on. Otherwise
                    // the stored value is cleared, so the next task starts unfiltered.
                    GlobalSetting.GetInstance().UbicationPickingSaldos = KeepUbication ? Ubicacion : "";
                    GetDataByUbication();
                }
                else
                {
                    // An empty location falls back to loading the whole task.
                    UpdateData();
                }
                // The loaders are not awaited, so this message goes out before their server
                // response arrives. Any focus message they send afterwards comes later.
                MessagingCenter.Send("FocusCodePickingSaldos", "FocusCodePickingSaldos");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Función que cargar los datos de la tarea de picking segun la ubicación
        /// </summary>
        public async void GetDataByUbication()
        {
            LoginModel login = GlobalSetting.GetInstance().Login;
            // Asks for the lines of the current task at the entered location on the user's node.
            TobPickingTasklinesDto dto = new TobPickingTasklinesDto
            {
                Location = Ubicacion,
                NodeName = login.selectedNode,
                TpkId = Convert.ToInt32(PickingTask.TpkId)
            };
            PageDialog.ShowLoading("Cargando...");
            HttpResponseMessage apiGetTaksUbication = await ApiManager.GetPickingTaskLinesByLocation(dto);
            PageDialog.HideLoading();
            if (!apiGetTaksUbication.IsSuccessStatusCode)
            {
                if (!await IsRefreshToken(apiGetTaksUbication))
                {
                    NoSuccessApi("No se pudo obtener los datos");
                    return;
                }
                GetDataByUbication();
                return;
            }
            List<PickingTasklinesVo4> resultListTask = (await ConvertListData<PickingTasklinesVo4>(apiGetTaksUbication)).ToList();
            decimal? totalSelected = resultListTask.Sum(t => t.TplQtySelected);
            decimal? total = resultListTask.Sum(t => t.TplQty);
            PickingTasklines = new ObservableCollection<PickingTasklinesVo4>(resultListTask);
            TransformInformation();
            IsCodeVisible = true;
            TotalTasks = resultListTask.Count();
            TotalCantidad = totalSelected + " / " + total;
            ProgressTotal = total != 0 ? (float)(totalSelected / total) : 0;
            // Here completion only shows the alert. The task number stays, and the next entry in
            // OnEnterCode sees the finished counts and calls OnFinishTaskCommand.
            if (TotalTasksNotEnlisted == 0 && TotalTasksEnlisting == 0 && TotalTasksEnlisted != 0)
            {
                PageDialog.Alert("La tarea ha finalizado exitosamente", "Terminada", "Aceptar");
            }
            else
            {
                MessagingCenter.Send("FocusCodePickingSaldos", "FocusCodePickingSaldos");
            }
        }

        /// <summary>
        /// Función que envía el código ingresado para procesar la línea de picking
        /// </summary>
        public async Task OnEnterCode()
        {
            // An empty code is ignored with no message.
            if (string.IsNullOrEmpty(Code)) { return; }
            // Once the task is complete, any entered code ends the task instead of being sent to
            // the server.
            if (TotalTasksNotEnlisted == 0 && TotalTasksEnlisting == 0 && TotalTasksEnlisted != 0)
            {
                OnFinishTaskCommand();
                return;
            }
            PageDialog.ShowLoading("Cargando...");
            LoginModel login = GlobalSetting.GetInstance().Login;
            // The request identifies the line by the scanned code and the current location,
            // together with the user's node, depot, owner and user name.
            ProcessPickingLineBalancesDto dto = new ProcessPickingLineBalancesDto
            {
                NodeName = login.selectedNode,
                DepotId = login.selectedDepot_id,
                OwnerId = login.selectedOwner_id,
                TpkId = (decimal)PickingTask.TpkId,
                Sku = Code,
                LocationCode = Ubicacion,
                UserName = login.user_name,
            };
            HttpResponseMessage apiSendCode = await ApiManager.ProcessPickingLine4(dto);
            PageDialog.HideLoading();
            if (!apiSendCode.IsSuccessStatusCode)
            {
                //Valida si el token esta expirado
                if (!await IsRefreshToken(apiSendCode))
                {
                    NoSuccessApi("No se pudo obtener los datos");
                    return;
                }                
                // This retry is awaited, unlike the retries in the other loaders, so the caller
                // waits for the repeated attempt.
                await OnEnterCode();
                return;
            }
            // Focus returns to the code field before the response body is read, whether the result
            // is success or an error.
            MessagingCenter.Send("FocusCodePickingSaldos", "FocusCodePickingSaldos");
            // The body is read as a list of strings whose first entry is the server's message. It
            // counts as success when that entry contains "SUCCESS" in any letter case.
            var resultList = (await ConvertListData<string>(apiSendCode)).ToList();
            if (!resultList[0].ToUpper().Contains("SUCCESS"))
            {
                // The server's message is shown as a toast, and the code is cleared so the user
                // can scan again.
                PageDialog.Toast(resultList[0]);
                Code = "";
                return;
            }
            // Reloads with the same scope as the current view: the whole task when the location is
            // blank or whitespace, otherwise that location only.
            if (string.IsNullOrWhiteSpace(Ubicacion))
            {
                UpdateData();
            }
            else
            {
                GetDataByUbication();
            }
            // Cleared right after the reload starts, not when it ends, because the loaders are not
            // awaited.
            Code = string.Empty;
        }

        /// <summary>
        /// Función que finaliza la tarea
        /// </summary>
        private void OnFinishTaskCommand()
        {
            // Wipes the lines and the task number. The location stays only while KeepUbication is
            // on, so the next task can start at the same place. The globally stored location is
            // not changed here.
            ClearData();
            TaskNumber = string.Empty;
            if (!KeepUbication)
            {
                Ubicacion = string.Empty;
            }
            PageDialog.Toast("Se ha finalizado con éxito");
        }
    }
}
