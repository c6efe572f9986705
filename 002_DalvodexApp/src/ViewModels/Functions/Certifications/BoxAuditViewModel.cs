/*
 * Runs a box audit screen. GetTasks looks up the task number through ApiManager, and if the task's
 * state is accepted, UpdateData loads the task's lines. From those lines it derives the line
 * count, the validated-over-selected text and a progress fraction. OnEnterCode posts each scanned
 * code with its quantity as a picking line; on a success reply it reloads the lines through
 * UpdateData and resets the entry for the next scan. Each server call repeats itself once
 * IsRefreshToken reports a refreshed token, and ClearData empties the derived state before each
 * lookup and when the task is finished.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Functions.Certifications;

public class BoxAuditViewModel : BaseViewModel
{
    private bool is_code_visible;

    private string task_number;

    private string total_cantidad;

    private string code;

    private float progress_total;

    private int total_taks;

    private long quantity;

    /// <summary>
    /// Task set by the last GetTasks that found exactly one match; UpdateData and OnEnterCode read
    /// its TpkId, so they depend on a lookup having succeeded first.
    /// </summary>
    private PickingTasksVo1 _pickingTask;

    private ObservableCollection<PickingTasklinesVo4> _pickingTasklines = new ObservableCollection<PickingTasklinesVo4>();

    private ICommand _openCalculatorCommand;

    private ICommand _finishTaskCommand;

    public bool IsCodeVisible
    {
        get
        {
            return is_code_visible;
        }
        set
        {
            if (is_code_visible != value)
            {
                is_code_visible = value;
                OnPropertyChanged("IsCodeVisible");
            }
        }
    }

    public string TaskNumber
    {
        get
        {
            return task_number;
        }
        set
        {
            if (!string.Equals(task_number, value, StringComparison.Ordinal))
            {
                task_number = value;
                OnPropertyChanged("TaskNumber");
            }
        }
    }

    public string TotalCantidad
    {
        get
        {
            return total_cantidad;
        }
        set
        {
            if (!string.Equals(total_cantidad, value, StringComparison.Ordinal))
            {
                total_cantidad = value;
                OnPropertyChanged("TotalCantidad");
            }
        }
    }

    public string Code
    {
        get
        {
            return code;
        }
        set
        {
            if (!string.Equals(code, value, StringComparison.Ordinal))
            {
                code = value;
                OnPropertyChanged("Code");
            }
        }
    }

    public float ProgressTotal
    {
        get
        {
            return progress_total;
        }
        set
        {
            if (progress_total != value)
            {
                progress_total = value;
                OnPropertyChanged("ProgressTotal");
            }
        }
    }

    public int TotalTasks
    {
        get
        {
            return total_taks;
        }
        set
        {
            if (total_taks != value)
            {
                total_taks = value;
                OnPropertyChanged("TotalTasks");
            }
        }
    }

    /// <summary>
    /// Amount sent with each scanned code; zero makes OnEnterCode return without doing anything,
    /// and after each accepted scan it is set back to 1.
    /// </summary>
    public long Quantity
    {
        get
        {
            return quantity;
        }
        set
        {
            if (quantity != value)
            {
                quantity = value;
                OnPropertyChanged("Quantity");
            }
        }
    }

    public PickingTasksVo1 PickingTask
    {
        get
        {
            return _pickingTask;
        }
        set
        {
            if (!object.Equals(_pickingTask, value))
            {
                _pickingTask = value;
                OnPropertyChanged("PickingTask");
            }
        }
    }

    public ObservableCollection<PickingTasklinesVo4> PickingTasklines
    {
        get
        {
            return _pickingTasklines;
        }
        set
        {
            if (!object.Equals(_pickingTasklines, value))
            {
                _pickingTasklines = value;
                OnPropertyChanged("PickingTasklines");
            }
        }
    }

    public ICommand OpenCalculatorCommand
    {
        get
        {
            return _openCalculatorCommand;
        }
        set
        {
            if (!object.Equals(_openCalculatorCommand, value))
            {
                _openCalculatorCommand = value;
                OnPropertyChanged("OpenCalculatorCommand");
            }
        }
    }

    public ICommand FinishTaskCommand
    {
        get
        {
            return _finishTaskCommand;
        }
        set
        {
            if (!object.Equals(_finishTaskCommand, value))
            {
                _finishTaskCommand = value;
                OnPropertyChanged("FinishTaskCommand");
            }
        }
    }

    /// <summary>
    /// The commands are wired once here; the finish command only resets local state and sends no
    /// request.
    /// </summary>
    public BoxAuditViewModel()
    {
        OpenCalculatorCommand = new Command(OnOpenCalculatorCommand);
        FinishTaskCommand = new Command(OnFinishTaskCommand);
    }

    /// <summary>
    /// Clears the previous task's lines and progress before looking up the new one. An empty task
    /// number stops here and makes no call; a non-numeric one is not found.
    /// </summary>
    public async void GetTasks()
    {
        // Runs first so that a failed or rejected lookup never leaves the previous task's lines
        // and progress on screen.
        ClearData();
        var account = GlobalSetting.GetInstance().Login;
        if (string.IsNullOrEmpty(TaskNumber))
        {
            TaskNumber = string.Empty;
            return;
        }
        if (!int.TryParse(TaskNumber, out int taskId))
        {
            await PageDialog.AlertAsync("No se ha encontrado ninguna tarea", "Alerta", "Aceptar");
            return;
        }
        PageDialog.ShowLoading("Cargando...");
        HttpResponseMessage response = await ApiManager.GetPickingTasksById(taskId, account.selectedNode);
        PageDialog.HideLoading();
        if (!response.IsSuccessStatusCode)
        {
            if (!await IsRefreshToken(response))
            {
                NoSuccessApi("No se pudo obtener los datos");
                return;
            }

            // After a token refresh the lookup runs again.
            GetTasks();
            return;
        }

        var listInformation = new List<PickingTasksVo1>(await this.ConvertListData<PickingTasksVo1>(response));
        // Exactly one match is required; zero rows and several rows both end in the same not-found
        // alert.
        if (listInformation.Count != 1)
        {
            await PageDialog.AlertAsync("No se ha encontrado ninguna tarea", "Alerta", "Aceptar");
            return;
        }

        PickingTask = listInformation.FirstOrDefault();
        // Only these five state codes let the lines load; any other state leaves PickingTask set,
        // keeps the lines emptied by ClearData and shows an alert.
        if (PickingTask.TskState == "PE" || PickingTask.TskState == "AC" || PickingTask.TskState == "WP" || PickingTask.TskState == "PS" || PickingTask.TskState == "CP")
        {
            UpdateData();
        }
        else
        {
            await PageDialog.AlertAsync("La tarea ingresada no tiene un estado valido", "Alerta", "Aceptar");
        }
    }

    /// <summary>
    /// Loads the lines of PickingTask and derives the summary fields from them. It is async void
    /// and its callers do not await it, so GetTasks and OnEnterCode carry on before the lines
    /// arrive.
    /// </summary>
    private async void UpdateData()
    {
        var account = GlobalSetting.GetInstance().Login;
        PageDialog.ShowLoading("Cargando...");
        HttpResponseMessage response = await ApiManager.GetPickingTaskLinesById(Convert.ToInt32(PickingTask.TpkId), account.selectedNode);
        PageDialog.HideLoading();
        if (!response.IsSuccessStatusCode)
        {
            if (!await IsRefreshToken(response))
            {
                NoSuccessApi("No se pudo obtener los datos");
                return;
            }

            UpdateData();
            return;
        }

        var list = new List<PickingTasklinesVo4>(await this.ConvertListData<PickingTasklinesVo4>(response));
        // Sums over nullable decimals skip null values, so a line with no validated or selected
        // quantity adds nothing to either total.
        decimal? quantity_sum = list.Sum((PickingTasklinesVo4 t) => t.TplQtyValidated);
        decimal? quantity_total_sum = list.Sum((PickingTasklinesVo4 t) => t.TplQtySelected);
        PickingTasklines = new ObservableCollection<PickingTasklinesVo4>(list);
        IsCodeVisible = true;
        TotalTasks = list.Count();
        // Shown as validated over selected; for example, two lines with 2 and 1 validated out of 5
        // and 7 selected give "3 / 12".
        TotalCantidad = quantity_sum.ToString() + " / " + quantity_total_sum;
        // Guards the division: with no selected quantity the progress shows zero; otherwise the 3
        // / 12 from the example gives 0.25.
        if (quantity_total_sum != 0m)
        {
            decimal? num = quantity_sum / quantity_total_sum;
            ProgressTotal = (float)num.Value;
        }
        else
        {
            ProgressTotal = 0f;
        }

        // Sends a message with this name so the page can put focus back on the code entry for the
        // next box.
        MessagingCenter.Send("FocusCodeBoxAudit", "FocusCodeBoxAudit");
    }

    /// <summary>
    /// Resets the view to empty but keeps TaskNumber, PickingTask, Code and Quantity; a caller that
    /// needs a blank task number clears it itself, as the finish command does.
    /// </summary>
    public void ClearData()
    {
        IsCodeVisible = false;
        PickingTasklines = new ObservableCollection<PickingTasklinesVo4>();
        IsRefreshing = false;
        TotalTasks = 0;
        TotalCantidad = string.Empty;
        ProgressTotal = 0f;
    }

    private async void OnOpenCalculatorCommand()
    {
        await Shell.Current.GoToAsync("/CalculatorPage");
    }

    /// <summary>
    /// Posts one scanned code with its quantity against the current task. Unlike the lookup
    /// methods, it returns a Task, and after a token refresh it awaits its own retry.
    /// </summary>
    public async Task OnEnterCode()
    {
        // An empty code or a zero quantity returns before any dialog is shown or any call is made.
        if (string.IsNullOrEmpty(Code))
        {
            return;
        }

        if (Quantity == 0L)
        {
            return;
        }

        PageDialog.ShowLoading("Cargando...");
        var account = GlobalSetting.GetInstance().Login;
        var dto = new ProcessPickingLineDto
        {
            NodeName = account.selectedNode,
            DepotId = account.selectedDepot_id,
            OwnerId = account.selectedOwner_id,
            TpkId = PickingTask.TpkId,
            Sku = Code,
            Qty = Quantity,
            UserName = account.user_name
        };
        HttpResponseMessage response = await ApiManager.ProcessPickingLine3(dto);
        PageDialog.HideLoading();
        if (!response.IsSuccessStatusCode)
        {
            if (!await IsRefreshToken(response))
            {
                NoSuccessApi("No se pudo obtener los datos");
                return;
            }

            await OnEnterCode();
            return;
        }

        // The reply is read as a list of strings whose first entry is a status text. Any text
        // containing SUCCESS in any letter case counts as accepted, and any other text is shown to
        // the user as the error.
        var data = new List<string>(await this.ConvertListData<string>(response));
        if (!data[0].ToUpper().Contains("SUCCESS"))
        {
            await PageDialog.AlertAsync(data[0], "Error", "Aceptar");
            return;
        }

        // Reloads the lines so the totals and progress include the accepted scan, then clears the
        // code and sets the quantity to 1 for the next box.
        UpdateData();
        Code = string.Empty;
        Quantity = 1L;
        // The reset quantity is also written to the shared ResultCalculate setting, so that value
        // matches Quantity.
        GlobalSetting.GetInstance().ResultCalculate = Quantity;
    }

    /// <summary>
    /// Ends the audit on the device only: it clears the loaded task and the task number and shows a
    /// toast.
    /// </summary>
    private void OnFinishTaskCommand()
    {
        ClearData();
        TaskNumber = string.Empty;
        PageDialog.Toast("Se ha finalizado con éxito");
    }
}
