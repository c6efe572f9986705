/*
 * Carries one pallet through storage in fixed steps sharing state in fields: SearchCode must
 * succeed first, filling task and putawayTask; SearchLocation then accepts a location into
 * rackPosition according to the mode chosen with OnSelectLocationCommand; only with both set does
 * OnAlmacenarCommand confirm the putaway. Both reads are triggered by MessagingCenter messages
 * sent when Enter is pressed on the page, and each failed call goes through Failed, which renews
 * the token and restarts the whole step.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;
using Dalvodex.App.Models.Querys;
using Dalvodex.App.ViewModels.Base;
using Dalvodex.Entity.Common.Models.Entities.Tasks;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Windows.Input;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Functions
{
    /// <summary>
    /// RTA: stores a pallet read by its code. The pallet's pending location task is taken by the
    /// operator, its suggested location shown; the operator confirms it (1) or chooses another (2)
    /// by reading the location, and "Almacenar" stores the pallet there.
    /// </summary>
    public class FunctionRTAViewModel : BaseViewModel
    {
        string code;
        /// <summary>
        /// The last pallet code loaded, kept after Code is cleared for the next read.
        /// </summary>
        string auxCode;
        string ubication;
        string rcpCode;
        bool showDivider;
        bool isConfirmLocVisible;
        /// <summary>
        /// Location mode: 0 none, 1 confirm the suggested location, 2 choose another; set only
        /// through OnSelectLocationCommand.
        /// </summary>
        int indexHelper;
        /// <summary>
        /// The same Label instance is changed in place (text and colors), so the view model's
        /// setter is not involved in those updates.
        /// </summary>
        Label lnkLocationValue = new Label();
        Color colorSelectLocation = Color.Default;
        ObservableCollection<TinLpnVo3Model> queryLocations = new ObservableCollection<TinLpnVo3Model>();
        VmtTasksVo1 task;
        /// <summary>
        /// The putaway of the loaded pallet; null blocks both SearchLocation and storing, and a
        /// successful store clears it.
        /// </summary>
        TinPutway putawayTask;
        /// <summary>
        /// The location accepted by SearchLocation; null means storing still needs a confirmation.
        /// </summary>
        VlyLocationsVo1 rackPosition;

        public string Code { get => code; set => SetValue(ref code, value); }
        public string AuxCode { get => auxCode; set => SetValue(ref auxCode, value); }
        public string Ubication { get => ubication; set => SetValue(ref ubication, value); }
        public string RcpCode { get => rcpCode; set => SetValue(ref rcpCode, value); }
        public bool ShowDivider { get => showDivider; set => SetValue(ref showDivider, value); }
        public bool IsConfirmLocVisible { get => isConfirmLocVisible; set => SetValue(ref isConfirmLocVisible, value); }
        public Label LnkLocationValue { get => lnkLocationValue; set => SetValue(ref lnkLocationValue, value); }
        public Color ColorSelectLocation { get => colorSelectLocation; set => SetValue(ref colorSelectLocation, value); }
        public ObservableCollection<TinLpnVo3Model> QueryLocations { get => queryLocations; set => SetValue(ref queryLocations, value); }

        public ICommand SelectLocationCommand { get; }
        public ICommand AlmacenarCommand { get; }

        public FunctionRTAViewModel()
        {
            SelectLocationCommand = new Command<string>(OnSelectLocationCommand);
            AlmacenarCommand = new Command(OnAlmacenarCommand);
            InitMessaginCenter();
        }

        void InitMessaginCenter()
        {
            // Keyed by the message name, so a new page instance replaces the previous handler.
            MessagingCenter.Unsubscribe<string>("FunctionRTAEnterKey", "FunctionRTAEnterKey");
            // Handlers run on the main thread because the steps show dialogs and set bound
            // properties.
            MessagingCenter.Subscribe<string>("FunctionRTAEnterKey", "FunctionRTAEnterKey", (sender) =>
            {
                Device.BeginInvokeOnMainThread(() => SearchCode());
            });
            MessagingCenter.Unsubscribe<string>("FunctionRTAEnterUbication", "FunctionRTAEnterUbication");
            MessagingCenter.Subscribe<string>("FunctionRTAEnterUbication", "FunctionRTAEnterUbication", (sender) =>
            {
                Device.BeginInvokeOnMainThread(() => SearchLocation());
            });
        }

        /// <summary>
        /// A failed call: after a token refresh the step runs again, otherwise the message shows.
        /// </summary>
        async System.Threading.Tasks.Task<bool> Failed(HttpResponseMessage response, Action retry, string message)
        {
            // A successful answer returns false so the caller carries on with the next step.
            if (response.IsSuccessStatusCode)
                return false;
            PageDialog.HideLoading();
            // The retry is the whole calling method, so a refusal at, say, the resume call
            // re-reads the pallet and asks for its task again from the start.
            if (await IsRefreshToken(response))
                retry();
            else
                NoSuccessApi(message);
            return true;
        }

        /// <summary>
        /// Reads the pallet (its lines and location), takes its pending location task, starts it
        /// and loads its putaway, whose location is the suggested one.
        /// </summary>
        public async void SearchCode()
        {
            // An empty code is ignored without any call.
            if (string.IsNullOrEmpty(Code))
                return;
            try
            {
                var login = GlobalSetting.GetInstance().Login;
                PageDialog.ShowLoading("Obteniendo Consulta");

                var lpnResponse = await ApiManager.FunctionsGetTinLpn(new TinInventoryDto
                {
                    LpnCode = Code,
                    DepotId = login.selectedDepot_id,
                    OwnerId = login.selectedOwner_id,
                    NodeName = login.selectedNode
                });
                if (await Failed(lpnResponse, SearchCode, "El código de etiqueta (LPN) no existe."))
                    return;
                var lines = await ConvertListData<TinLpnVo3Model>(lpnResponse);

                var reassing = await ApiManager.FunctionsReassingLocation(new ReassingDto
                {
                    LpnCode = Code,
                    DepotId = login.selectedDepot_id,
                    OwnerId = login.selectedOwner_id,
                    NodeName = login.selectedNode,
                    Username = login.user_name
                });
                if (await Failed(reassing, SearchCode, "El LPN no tiene una ubicación pendiente"))
                    return;
                // The reassignment's first string is taken as the task id; no string gives
                // Convert.ToInt32(null) = 0, and a non-numeric one throws into the catch below.
                int taskId = Convert.ToInt32((await ConvertListData<string>(reassing)).FirstOrDefault());

                var tasks = await ApiManager.FunctionsGetUserTasks(new VmtTasksVo1Dto
                {
                    NodeName = login.selectedNode,
                    DepotId = login.selectedDepot_id,
                    OwnerId = login.selectedOwner_id,
                    TaskId = taskId,
                    Username = login.user_name
                });
                if (await Failed(tasks, SearchCode, "No se pudo obtener los datos"))
                    return;
                var userTask = (await ConvertListData<VmtTasksVo1>(tasks)).FirstOrDefault();
                // No task found for that id means the pallet has nothing pending to store.
                if (userTask == null)
                {
                    PageDialog.HideLoading();
                    PageDialog.Alert("El LPN no tiene una ubicación pendiente", "RTA", "Aceptar");
                    return;
                }

                // An assigned or paused task goes to in progress before the pallet is stored.
                if (userTask.TskState != "WP")
                {
                    // A task already in "WP" skips this call.
                    var resume = await ApiManager.FunctionsTaskResume(new ResumeDto
                    {
                        NodeName = login.selectedNode,
                        Username = login.user_name,
                        TaskId = taskId
                    });
                    if (await Failed(resume, SearchCode, "No se pudo iniciar la tarea"))
                        return;
                    var resumed = (await ConvertListData<string>(resume)).FirstOrDefault() ?? "";
                    // The resume counts as done only if its text contains SUCCESS in any letter
                    // case; otherwise the server's text is shown and the flow stops.
                    if (!resumed.ToUpper().Contains("SUCCESS"))
                    {
                        PageDialog.HideLoading();
                        PageDialog.Alert(resumed, "Mensaje", "Aceptar");
                        return;
                    }
                }

                // The putaway is fetched by the task's order id.
                var putaway = await ApiManager.FunctionsGetPutawayById(Convert.ToInt32(userTask.TskOrderId), login.selectedNode);
                if (await Failed(putaway, SearchCode, "No se pudo obtener los datos"))
                    return;
                PageDialog.HideLoading();

                // State is assigned only after every call succeeded, so a failure partway keeps
                // the previous pallet's state intact.
                task = userTask;
                putawayTask = (await ConvertListData<TinPutway>(putaway)).FirstOrDefault();
                // rackPosition is cleared so the new pallet needs its own location confirmation.
                rackPosition = null;
                QueryLocations = new ObservableCollection<TinLpnVo3Model>(lines);
                AuxCode = Code;
                // The first line's Ubicacion is shown as the current location; with no lines it is
                // null.
                Ubication = lines.FirstOrDefault()?.Ubicacion;
                // The suggested location comes from the task notes and stays red until a location
                // is accepted.
                LnkLocationValue.Text = task.TskNotes;
                LnkLocationValue.TextColor = Color.Red;
                Code = "";
                ShowDivider = true;
            }
            catch (Exception)
            {
                // Any exception only hides the loading dialog; no message is shown.
                PageDialog.HideLoading();
            }
        }

        /// <summary>
        /// 1 opens the entry to confirm the suggested location, 2 the entry to choose another;
        /// the same one again closes it.
        /// </summary>
        void OnSelectLocationCommand(string index)
        {
            // Example: from 0, "1" gives 1 (entry shown, label highlighted); "1" again gives 0
            // (hidden); "2" while at 1 switches straight to 2; "0" always ends at 0.
            int selected = Convert.ToInt32(index);
            indexHelper = indexHelper == selected ? 0 : selected;
            IsConfirmLocVisible = indexHelper != 0;
            LnkLocationValue.BackgroundColor = indexHelper == 1 ? Color.LightBlue : Color.Default;
            ColorSelectLocation = indexHelper == 2 ? Color.LightBlue : Color.Default;
        }

        /// <summary>
        /// The location read: with 1 it must be the suggested one; with 2 it becomes the task's
        /// location.
        /// </summary>
        public async void SearchLocation()
        {
            try
            {
                // Without a loaded putaway or a chosen mode the read location is ignored.
                if (putawayTask == null || indexHelper == 0)
                    return;
                // Default arguments send RcpCode untrimmed; only the first matching location is
                // used.
                var location = (await DependencyService.Get<IBaseHelpers>().InputBoxLocationFrm(RcpCode)).FirstOrDefault();
                if (location == null)
                {
                    PageDialog.Alert("La ubicación ingresada no existe.", "Alerta", "Aceptar");
                    return;
                }
                if (indexHelper == 1)
                {
                    // In mode 1 the read location's LocReference must equal the putaway's location
                    // id.
                    if (location.LocReference != putawayTask.PwtLocationId)
                    {
                        PageDialog.Alert("La ubicación ingresada no coincide con la de la tarea.", "Alerta", "Aceptar");
                        return;
                    }
                }
                else
                {
                    var login = GlobalSetting.GetInstance().Login;
                    // In mode 2 the server moves the putaway to the read location with type "U"
                    // before it is accepted.
                    var response = await ApiManager.FunctionsUpdateLocation(new UpdateTaskLocationQuery
                    {
                        NodeName = login.selectedNode,
                        OwnerId = login.selectedOwner_id,
                        DepotId = login.selectedDepot_id,
                        User = login.user_name,
                        LocationId = location.LocReference,
                        LocationType = "U",
                        PwtId = putawayTask.PwtId
                    });
                    // A retry repeats this method with the same RcpCode still in the field.
                    if (await Failed(response, SearchLocation, "No se pudo obtener los datos"))
                        return;
                    putawayTask.PwtLocationType = "U";
                    // The local putaway mirrors the server change, so a later mode 1 check
                    // compares against the new location.
                    putawayTask.PwtLocationId = location.LocReference;
                }
                // Either mode ends here with the location accepted, which enables storing.
                rackPosition = location;
                LnkLocationValue.Text = location.LocCode;
                LnkLocationValue.TextColor = Color.Black;
                RcpCode = "";
                // Mode "0" closes the entry and clears both highlights.
                OnSelectLocationCommand("0");
            }
            catch (Exception)
            {
                PageDialog.Alert("Contactar con soporte si el error sigue sucediendo", "Error", "Aceptar");
            }
        }

        /// <summary>
        /// Stores the pallet at the confirmed location, which completes its task.
        /// </summary>
        async void OnAlmacenarCommand()
        {
            // The checks follow the flow's order: a pallet must be loaded before a location is
            // asked for.
            if (putawayTask == null)
            {
                PageDialog.Alert("Es necesario ingresar el LPN", "Error", "Aceptar");
                return;
            }
            if (rackPosition == null)
            {
                PageDialog.Alert("Confirme la ubicación", "Error", "Aceptar");
                return;
            }
            try
            {
                // Nothing is sent unless the operator accepts the confirmation.
                if (!await PageDialog.ConfirmAsync("Confirma el almacenamiento del pallet?", "Confirmar", "Aceptar", "Cancelar"))
                    return;
                var login = GlobalSetting.GetInstance().Login;
                // The putaway's own id is sent as PwtTaskId together with its LPN id.
                var response = await ApiManager.FunctionsConfirmLocation(new ConfirmPutawayQuery
                {
                    NodeName = login.selectedNode,
                    PwtTaskId = putawayTask.PwtId,
                    LpnId = putawayTask.PwtLpnId,
                    OwnerId = login.selectedOwner_id,
                    DepotId = login.selectedDepot_id,
                    User = login.user_name
                });
                // A retry after token renewal runs the whole command again, including its
                // confirmation dialog.
                if (await Failed(response, OnAlmacenarCommand, "No se pudo obtener los datos"))
                    return;
                // As with the resume, only an answer containing SUCCESS in any case counts;
                // otherwise its text is shown and state is kept for another try.
                var result = new List<string>(await ConvertListData<string>(response)).FirstOrDefault() ?? "";
                if (!result.ToUpper().Contains("SUCCESS"))
                {
                    PageDialog.Alert(result, "Mensaje", "Aceptar");
                    return;
                }
                PageDialog.Alert("Se ha almacenado el pallet exitosamente", "RTA", "Aceptar");
                // The pallet's shown location becomes the one it was stored at.
                Ubication = rackPosition.LocCode;
                // Clearing both fields means the same putaway cannot be confirmed twice; the next
                // pallet starts again with SearchCode.
                putawayTask = null;
                rackPosition = null;
            }
            catch (Exception)
            {
                PageDialog.Alert("Contactar con soporte si el error sigue sucediendo", "Error", "Aceptar");
            }
        }
    }
}
