/*
 * Drives a picking-order screen: the constructor wires the commands, subscribes Search to the
 * "TaskEnterKeyPicking" message and runs Initialize, which loads the picking task for the order
 * held in the GlobalSetting singleton and resets paging, labels and panels. Search looks up the
 * LPN in LpnCode and fills Pickings from a list of pipe-separated strings. BtnAddItems_Click then
 * stores the current line and ids in GlobalSetting and opens the detail page, and
 * BtnCloseContainer_Click closes the found container at a confirmed location before calling
 * Initialize again. OnFinishTaskCommand moves the task to a new state and navigates back. Every
 * server call checks the status code; when IsRefreshToken returns true the method restarts from
 * the top, otherwise it shows a message and stops.
 */
using Newtonsoft.Json;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Access;
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;
using Dalvodex.App.Models.Tasks.Picking;
using Dalvodex.App.Views.Tasks;
using Dalvodex.App.ViewModels.Base;
using Dalvodex.Entity.Common.Models.Entities.Tasks;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Tasks
{
    public class PickingTaskViewModel : BaseViewModel
    {
        /// <summary>
        /// Filled by Search from the first reply element; BtnCloseContainer_Click returns at once
        /// while _LpnId is still null, and otherwise converts it to an int for the close request.
        /// </summary>
        private string _LpnId { get; set; }
        private string _LpnCode { get; set; }
        private string strNombreColumna { get; set; } = string.Empty;
        public bool IsQuerysVisible { set; get; } = false;
        /// <summary>
        /// Only isPickingVisible gets an initializer, so a new instance starts with just the
        /// picking panel shown; that is also why the OnShowPickingCommand call in Initialize
        /// returns early on the first load.
        /// </summary>
        bool pickupVisible, isLocationVisible, isPickingVisible = true, isLpnsVisible;
        public bool PickupVisible { get => pickupVisible; set => SetValue(ref pickupVisible, value); }
        public bool IsLocationVisible { get => isLocationVisible; set => SetValue(ref isLocationVisible, value); }
        public bool IsPickingVisible { get => isPickingVisible; set => SetValue(ref isPickingVisible, value); }
        public bool IsLpnsVisible { get => isLpnsVisible; set => SetValue(ref isLpnsVisible, value); }
        public ObservableCollection<QueryLocation> QueryLocations { set; get; }
        /// <summary>
        /// Skip is a 1-based start row: Initialize sets it to 1, and Search uses it with Take and
        /// EstimateRowCount to build LblRange and to enable BtnNextRange.
        /// </summary>
        public int Skip { set; get; }
        public int Take { get; set; } = 20;
        public int EstimateRowCount { get; set; } = 0;
        public string strUbicacion { get; set; }
        public string strMuelleEntrada { get; set; }
        public string strMuelleSalida { get; set; }
        string lpnCode, locationPicking, lblConfirmation;
        public string LpnCode { get => lpnCode; set => SetValue(ref lpnCode, value); }
        public string LocationPicking { get => locationPicking; set => SetValue(ref locationPicking, value); }
        public string LblConfirmation { get => lblConfirmation; set => SetValue(ref lblConfirmation, value); }
        /// <summary>
        /// These controls are created here rather than taken from a page; Initialize and Search
        /// write their Text and IsEnabled, so the changes are visible only where a view displays
        /// these same instances.
        /// </summary>
        public Button BtnPreviousRange { get; set; } = new Button();
        public Button BtnNextRange { get; set; } = new Button();
        public Entry txtCodigo { get; set; } = new Entry();
        public Label lblEstado { get; set; } = new Label();
        public Label lblUbicacion { get; set; } = new Label();
        public Label lblCodigo { get; set; } = new Label();
        public Label LblRange { get; set; } = new Label();
        public Label lblOrdenamiento { get; set; } = new Label();
        public Label LblTitle { get; set; } = new Label();
        /// <summary>
        /// Search and Initialize replace this collection rather than clearing it, so each new list
        /// goes through the SetValue setter.
        /// </summary>
        ObservableCollection<MaterialModel> pickings = new ObservableCollection<MaterialModel>();
        public ObservableCollection<MaterialModel> Pickings { get => pickings; set => SetValue(ref pickings, value); }
        ObservableCollection<VobPikingtaskLpn> pickingLpns = new ObservableCollection<VobPikingtaskLpn>();
        public ObservableCollection<VobPikingtaskLpn> PickingLpns { get => pickingLpns; set => SetValue(ref pickingLpns, value); }
        /// <summary>
        /// Initialize replaces this with the first task of the reply, which can be null; InitLpns
        /// and OnShowLocationCommand read it with ?. for that case.
        /// </summary>
        public TobPickingTask PickingTask { get; set; } = new TobPickingTask();
        public ICommand PickupCommand { get; set; }
        public ICommand FinishTaskCommand { get; set; }
        public ICommand ShowLocationCommand { get; set; }
        public ICommand ShowPickingCommand { get; set; }
        public ICommand ShowLpnsCommand { get; set; }
        public ICommand RefreshCommand { get; set; }

        public PickingTaskViewModel()
        {
            QueryLocations = new ObservableCollection<QueryLocation>();
            PickupCommand = new Command(BtnAddItems_Click);
            FinishTaskCommand = new Command(OnFinishTaskCommand);
            ShowLocationCommand = new Command(OnShowLocationCommand);
            ShowPickingCommand = new Command(OnShowPickingCommand);
            ShowLpnsCommand  =  new Command(OnShowLpnsCommand);
            RefreshCommand = new Command(Initialize);
            // Needs GlobalSetting.GetInstance().Task to be set before this view model is built; a
            // null task throws here.
            LblTitle.Text = "Orden de picking [" + GlobalSetting.GetInstance().Task.TskId + "]";
            InitMessaginCenter();
            Initialize();
        }

        private void InitMessaginCenter()
        {
            // Removing any earlier subscription first keeps a single handler even when a new
            // instance is created; the subscriber is the same interned string literal, so the
            // handler stays tied to the newest instance.
            MessagingCenter.Unsubscribe<string>("TaskEnterKeyPicking", "TaskEnterKeyPicking");
            MessagingCenter.Subscribe<string>("TaskEnterKeyPicking", "TaskEnterKeyPicking", (sender) =>
            {
                // Search changes bound properties and Xamarin.Forms controls, so it is run on the
                // UI thread whatever thread sends the message.
                Device.BeginInvokeOnMainThread(() => {
                    Search();
                });
            });
        }

        public async void Initialize()
        {
            IsRefreshing = false;
            // On a refresh this switches back from the LPN list to the picking panel.
            OnShowPickingCommand();
            

            // The order id comes from the current task's TskOrderId through Convert.ToInt32;
            // Initialize has no try/catch, so a conversion or request exception is not handled
            // inside this async void method.
            HttpResponseMessage httpResponseTask = await ApiManager.GetPickingById(Convert.ToInt32(GlobalSetting.GetInstance().Task.TskOrderId), GlobalSetting.GetInstance().Login.selectedNode);
            if (!httpResponseTask.IsSuccessStatusCode)
            {
                if (!await IsRefreshToken(httpResponseTask))
                {
                    NoSuccessApi("Ha ocurrido un error inesperado, vuelve a cargar.");
                    return;
                }
                // Restarts the whole load, including the panel switch, after IsRefreshToken
                // returns true.
                Initialize();
                return;
            }
            // Kept in GlobalSetting because BtnCloseContainer_Click later takes TpkId from the
            // first element of this list for the close request.
            GlobalSetting.GetInstance().Vo3bPickingTaskHelper = new List<TobPickingTask>(await ConvertListData<TobPickingTask>(httpResponseTask));
            // The first task from the reply becomes the current one. If the reply is empty,
            // PickingTask is null, which the later reads of TpkId and TpkLocationdst allow for.
            PickingTask = GlobalSetting.GetInstance().Vo3bPickingTaskHelper.FirstOrDefault();

            // Paging starts again at row 1 with no known total, and both range buttons stay
            // disabled until a Search reply enables the next one.
            Skip = 1;
            EstimateRowCount = 0;
            BtnPreviousRange.IsEnabled = false;
            BtnNextRange.IsEnabled = false;

            Pickings = new ObservableCollection<MaterialModel>();
            txtCodigo.Text = string.Empty;
            lblEstado.Text = string.Empty;
            lblUbicacion.Text = string.Empty;
            lblCodigo.Text = string.Empty;
            // This placeholder stays until a Search reply reports a positive row count.
            LblRange.Text = "0 - 0 de 0";
            lblOrdenamiento.Text = "Por Defecto";

            txtCodigo.Focus();
            IsLocationVisible = false;
        }

        private async void InitLpns()
        {
            LoginModel store = GlobalSetting.GetInstance().Login;

            // With no current picking task, TskId 0 is sent.
            VobPickingTaskLpnsDto criteria = new VobPickingTaskLpnsDto()
            {
                DepotId = store.selectedDepot_id,
                OwnerId = store.selectedOwner_id,
                LpnCode = null,
                NodeName = store.selectedNode,
                TskId = PickingTask?.TpkId ?? 0,
            };

            PageDialog.ShowLoading(message: "Enviando información");
            HttpResponseMessage httpResponse = await ApiManager.GetVobPickingTaskLpnsVo6ByCriteria(criteria);
            // The loading dialog is hidden before the status check, so both the failure and the
            // success path leave it closed.
            PageDialog.HideLoading();

            if (!httpResponse.IsSuccessStatusCode)
            {
                if (!await IsRefreshToken(httpResponse))
                {
                    NoSuccessApi("Ha ocurrido un error inesperado, vuelve a cargar.");
                    return;
                }
                InitLpns();
                return;
            }
            var list = await ConvertListData<VobPikingtaskLpn>(httpResponse);
            // A new collection replaces the old one, so each display of the LPN list shows only
            // the latest reply.
            PickingLpns = new ObservableCollection<VobPikingtaskLpn>(list);
        }

        /// <summary>
        /// Copies the chosen LPN's code into LpnCode, returns to the picking panel with pickup and
        /// location hidden, and runs Search for that code.
        /// </summary>
        public void GetLpnItem(VobPikingtaskLpn item)
        {
            LpnCode = item.LpnCode;
            IsLpnsVisible = false;
            IsPickingVisible = true;
            PickupVisible = false;
            IsLocationVisible = false;
            Search();
        }

        public async void Search()
        {
            try
            {
                strUbicacion = "N";
                strMuelleEntrada = "N";
                strMuelleSalida = "N";
                string spliter = "|";

                // The list is emptied before the request, so a failed or empty lookup leaves no
                // rows from an earlier LPN.
                Pickings = new ObservableCollection<MaterialModel>();
                IsLocationVisible = false;
                List<string> list = null;

                LoginModel store = GlobalSetting.GetInstance().Login;
                TinInventoryDto criteria = new TinInventoryDto()
                {
                    NodeName = store.selectedNode,
                    LpnCode = LpnCode,
                    DepotId = store.selectedDepot_id,
                    OwnerId = store.selectedOwner_id
                };

                PageDialog.ShowLoading(message: "Cargando...");
                // The lookup uses LpnCode with the login's node, depot and owner; any exception
                // from here on, parse errors included, lands in the catch below.
                HttpResponseMessage httpResponse = await ApiManager.GetTinLpnByCode(criteria);                

                PageDialog.HideLoading();
                if (!httpResponse.IsSuccessStatusCode)
                {
                    if (!await IsRefreshToken(httpResponse))
                    {
                        // The bound LPN code is cleared on a failed lookup.
                        LpnCode = "";
                        NoSuccessApi("El código de etiqueta (LPN) no existe.");
                        return;
                    }
                    Search();
                    return;
                }
                // The reply is read by position: element 0 holds the LPN, element 1 the total row
                // count, element 2 is not read, and elements from index 3 on are material rows.
                list = new List<string>(await ConvertListData<string>(httpResponse));

                if (list != null && list.Count > 0)
                {
                    for (int i = 0; i <= list.Count - 1; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                // Element 0 has the form id,location|state|code: the text before
                                // the first comma becomes _LpnId, and the second comma part is
                                // split on the pipe into location, state and code; with no comma,
                                // none of the labels change.
                                var item = list[i].Split(",");
                                if (item.Length > 1)
                                {
                                    _LpnId = item[0].ToString();
                                    _LpnCode = item[1].Split(spliter)[2].ToString();
                                    lblCodigo.Text = _LpnCode;
                                    lblUbicacion.Text = item[1].Split(spliter)[0].ToString();
                                    lblEstado.Text = item[1].Split(spliter)[1].ToString();
                                    txtCodigo.Text = string.Empty;
                                }
                                break;
                            case 1:
                                // int.Parse throws on a non-numeric count, and the catch shows
                                // that as an alert.
                                EstimateRowCount = int.Parse(list[1]);
                                break;
                            default:
                                break;
                        }
                        if (i > 2) // Empezar en la posición 3
                        {
                            string items = list[i];
                            // Each row is split on the pipe and needs at least 14 fields; field 0
                            // is skipped and fields 1 to 13 fill the model in order. A shorter row
                            // throws IndexOutOfRangeException, so Pickings keeps only the rows
                            // added before it.
                            Pickings.Add(new MaterialModel
                            {
                                Sku = items.Split(spliter)[1].ToString(),
                                Descripcion = items.Split(spliter)[2].ToString(),
                                Reserva = items.Split(spliter)[3].ToString(),
                                Estado = items.Split(spliter)[4].ToString(),
                                Lote = items.Split(spliter)[5].ToString(),
                                Und = items.Split(spliter)[6].ToString(),
                                Cajas = items.Split(spliter)[7].ToString(),
                                Embalaje = items.Split(spliter)[8].ToString(),
                                Sku2 = items.Split(spliter)[9].ToString(),
                                Dias = items.Split(spliter)[10].ToString(),
                                Caducidad = items.Split(spliter)[11].ToString(),
                                Serial = items.Split(spliter)[12].ToString(),
                                Lpi_Id = items.Split(spliter)[13].ToString(),
                            });
                        }
                    }
                    // Worked example: with Skip 1, Take 20 and 45 rows the label reads "1 al 20 de
                    // 45"; with Skip 21 it reads "21 al 41 de 45", since later pages use Skip +
                    // Take as the end. A count of 0 leaves the previous label.
                    if (EstimateRowCount > 0)
                    {
                        if (Skip == 1)
                        {
                            LblRange.Text = string.Format("{0} al {1} de {2}", Skip, Math.Min(Take, EstimateRowCount), EstimateRowCount);
                        }
                        else
                        {
                            LblRange.Text = string.Format("{0} al {1} de {2}", Skip, Math.Min(Skip + Take, EstimateRowCount), EstimateRowCount);
                        }
                    }
                    // The pickup button is shown for any non-empty reply, even when element 0 did
                    // not split into an LPN.
                    PickupVisible = true;
                    // With Skip 1, Take 20 and 45 rows, 21 <= 45 enables the next button; with 20
                    // rows, 21 > 20 keeps it disabled.
                    BtnNextRange.IsEnabled = Skip + Take <= EstimateRowCount;
                }
            }
            catch (Exception ex)
            {
                // Hiding the loading dialog here covers exceptions thrown after it was shown.
                PageDialog.HideLoading();
                PageDialog.Alert(ex.Message, "Error:", "Aceptar");
            }
        }

        private async void BtnAddItems_Click()
        {
            try
            {
                // The helper list is reset before the request, so a failure leaves it empty rather
                // than holding lines from an earlier pickup.
                GlobalSetting.GetInstance().Vo2bPickingTaskHelper = new List<VobPickingTasklineVo2>();
                PageDialog.ShowLoading(message: "Cargando...");
                // Two requests run in order: the current line of the order, then the ids for
                // LpnCode; a retry after the second one fails repeats the first one too.
                HttpResponseMessage httpResponse = await ApiManager.GetPickingCurrentLine(Convert.ToInt32(GlobalSetting.GetInstance().Task.TskOrderId), GlobalSetting.GetInstance().Login.selectedNode);
                if (!httpResponse.IsSuccessStatusCode)
                {
                    PageDialog.HideLoading();
                    if (!await IsRefreshToken(httpResponse))
                    {
                        LpnCode = "";
                        NoSuccessApi("El código de etiqueta (LPN) no existe.");
                        return;
                    }
                    BtnAddItems_Click();
                    return;
                }
                var result = new List<VobPickingTasklineVo2>(await ConvertListData<VobPickingTasklineVo2>(httpResponse));

                TinInventoryDto criteria = new TinInventoryDto()
                {
                    NodeName = GlobalSetting.GetInstance().Login.selectedNode,
                    LpnCode = LpnCode,
                    DepotId = GlobalSetting.GetInstance().Login.selectedDepot_id,
                    OwnerId = GlobalSetting.GetInstance().Login.selectedOwner_id
                };

                HttpResponseMessage httpResponse2 = await ApiManager.GetIdByLpnCode(criteria);

                if (!httpResponse2.IsSuccessStatusCode)
                {
                    PageDialog.HideLoading();
                    if (!await IsRefreshToken(httpResponse2))
                    {
                        LpnCode = "";
                        NoSuccessApi("Ha ocurrido un error inesperado, vuelve a intentar.");
                        return;
                    }
                    BtnAddItems_Click();
                    return;
                }
                // The ids returned for the LPN are kept in GlobalSetting.PlId alongside the
                // picking lines.
                GlobalSetting.GetInstance().PlId = new List<string>(await ConvertListData<string>(httpResponse2));
                PageDialog.HideLoading();

                // The lines are copied into the helper list only after both requests succeed.
                result.ForEach(item =>
                {
                    GlobalSetting.GetInstance().Vo2bPickingTaskHelper.Add(item);
                });

                // The state flag and an empty serial-number list are set just before navigating,
                // so no serial numbers remain from a previous pickup when the detail page is
                // opened.
                GlobalSetting.GetInstance().State = true;
                GlobalSetting.GetInstance().TaskSerialNumbersPicking = new List<SerialNumber>();
                await Shell.Current.GoToAsync("/" + nameof(PickingTaskDetailPage));
            }
            catch (Exception ex)
            {
                PageDialog.HideLoading();
                PageDialog.Alert(ex.Message, "Error:", "Aceptar");
            }

        }

        private async void OnFinishTaskCommand()
        {
            // The finally block clears IsBusy on every exit from the try, a cancel included.
            IsBusy = true;
            try
            {
                bool YesOrNo = await PageDialog.ConfirmAsync("Estás seguro de que deseas finalizar la tarea", "Finalizar", "Aceptar", "Cancelar");

                if (!YesOrNo)
                    return;

                LoginModel store = GlobalSetting.GetInstance().Login;
                // The request moves the current task (TskId from GlobalSetting) to the state code
                // "CP" under the logged-in user name.
                VmtUpdateTaskQuery criteria = new VmtUpdateTaskQuery
                {
                    Node = store.selectedNode,
                    TskId = GlobalSetting.GetInstance().Task.TskId,
                    TskNewState = "CP",
                    TskUsername = store.user_name
                };
                
                HttpResponseMessage httpResponse = await ApiManager.SetTaskState(criteria);
                if (!httpResponse.IsSuccessStatusCode)
                {
                    if (!await IsRefreshToken(httpResponse))
                    {
                        NoSuccessApi("No se pudo obtener los datos");
                        return;
                    }
                    // The retry starts from the top, so the user is asked to confirm again; the
                    // outer finally then sets IsBusy to false while that inner call is still
                    // waiting.
                    OnFinishTaskCommand();
                    return;
                }
                var Response = new List<string>(await ConvertListData<string>(httpResponse));
                string Message = String.Empty;


                // Success is decided by "SUCCESS" appearing, in any case, in the first reply
                // string. An empty reply throws, and that exception is shown below.
                if ((Message = Response[0].ToUpper()).Contains("SUCCESS") == false)
                {
                    // The alert shows the reply upper-cased, because Message holds the ToUpper
                    // result.
                    await Shell.Current.DisplayAlert("Error", Message, "OK");
                    return;
                }
            }
            catch (Exception ex)
            {
                PageDialog.Alert(ex.Message, "Error:", "Aceptar");
                return;
            }
            finally
            {
                IsBusy = false;
            }

            // Reached only after the task was finished: not after a cancel, an error or a failure.
            await Shell.Current.GoToAsync(state: "..");
            // Listeners for "UpdateStateTask" are told only after navigating back to the previous
            // page.
            MessagingCenter.Send<string>("UpdateStateTask", "UpdateStateTask");
        }

        /// <summary>
        /// Closing needs a prior Search that set _LpnId and a typed LocationPicking; otherwise it
        /// returns early, in the second case with an alert.
        /// </summary>
        public async void BtnCloseContainer_Click()
        {
            if (_LpnId == null)
                return;
            if (string.IsNullOrWhiteSpace(LocationPicking))
            {
                await PageDialog.AlertAsync("Debes confirmar la ubicación", "Alerta", "Aceptar");
                return;
            }
            
            
            try
            {
                bool YesOrNo = await PageDialog.ConfirmAsync($"- Confirmar el cierre del contenedor!", "Confirmar", "Aceptar", "Cancelar");
                if (!YesOrNo)
                    return;

                // The typed location is resolved through the IBaseHelpers dependency service as a
                // raw location; if nothing comes back, the method returns without a message.
                VlyLocationsVo1 locationsVo1 = (await Xamarin.Forms.DependencyService.Get<ViewModels.Base.IBaseHelpers>().InputBoxLocationFrm(LocationPicking, isRawLocation: true, isWithLabes:false, isWithProcess: false)).FirstOrDefault();
                if (locationsVo1 == null)
                    return;

                string locType = locationsVo1.LocType;
                long locReference = locationsVo1.LocReference;

                LoginModel store = GlobalSetting.GetInstance().Login;
                // Sends case type 0, zero weight, the resolved location's reference and type, the
                // LPN id from Search and the TpkId of the first loaded picking task. An empty task
                // list makes FirstOrDefault null, and a non-numeric _LpnId fails Convert.ToInt32;
                // both throw and are shown by the catch.
                ClosePickingTaskContainerDto criteria = new ClosePickingTaskContainerDto
                {
                    NodeName = store.selectedNode,
                    CasetypeId = 0,
                    Username = store.user_name,
                    Weight = decimal.Zero,
                    LocationId = (int)locReference,
                    LocationType = locType,
                    LpnId = Convert.ToInt32(_LpnId),
                    PickingTaskId = (int)GlobalSetting.GetInstance().Vo3bPickingTaskHelper.FirstOrDefault().TpkId
                };

              
                PageDialog.ShowLoading(message: "Enviando información");
                HttpResponseMessage httpResponse = await ApiManager.ClosePickingTaskContainer(criteria);
                PageDialog.HideLoading();

                if (!httpResponse.IsSuccessStatusCode)
                {
                    if (!await IsRefreshToken(httpResponse))
                    {
                        NoSuccessApi("Ha ocurrido un error inesperado, vuelve a cargar.");
                        return;
                    }
                    // The retry runs the whole method again: the guards, the confirmation and the
                    // location lookup come before the request is sent.
                    BtnCloseContainer_Click();
                    return;
                }

                var result = new List<string>(await ConvertListData<string>(httpResponse));

                // As with finishing a task, the first reply string must contain "SUCCESS" in any
                // case; an empty reply throws and is shown by the catch.
                if (!result[0].ToUpper().Contains("SUCCESS"))
                {
                    await PageDialog.AlertAsync(result[0]??"", "Ha ocurrido un error", "Aceptar");
                    return;
                }

                PageDialog.Alert("Se ha cerrado exitosamente", "Tarea", "Aceptar");

                // After a successful close, Initialize reloads the task and resets the screen,
                // clearing the LPN labels and the Pickings list.
                Initialize();
            }
            catch (Exception ex)
            {
                PageDialog.HideLoading();
                PageDialog.Alert(ex.Message, "Error", "Aceptar");
            }

        }

        /// <summary>
        /// Guarded so a second tap while the list is open does not reload it; otherwise every
        /// opening calls InitLpns.
        /// </summary>
        private void OnShowLpnsCommand()
        {
            if (IsLpnsVisible)
                return;

            IsPickingVisible = false;
            PickupVisible = false;
            IsLpnsVisible = true;
            IsLocationVisible = false;
            InitLpns();
        }

        private void OnShowPickingCommand()
        {
            // Guarded against re-entry; the pickup button comes back only when lblCodigo holds a
            // code from a successful Search.
            if (IsPickingVisible)
                return;

            IsPickingVisible = true;
            IsLpnsVisible = false;

            if (!string.IsNullOrWhiteSpace(lblCodigo.Text))
            {
                PickupVisible = true;
            }                
        }

        private void OnShowLocationCommand()
        {
            // Each call toggles the location panel and rebuilds the prompt with the current task's
            // destination location; with no picking task, nothing follows the prompt text.
            IsLocationVisible = !IsLocationVisible;
            LblConfirmation = "Confirme la localizacion destino " + PickingTask?.TpkLocationdst;
        }
    }
    
}
