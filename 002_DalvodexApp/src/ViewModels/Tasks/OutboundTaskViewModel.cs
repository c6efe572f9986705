/*
 * Drives the outbound dispatch screen for the task held in GlobalSetting. Initialize resets the
 * controls and starts HeadValues, which loads the task header and fills its progress labels.
 * Entering an LPN code, from EnterLpnCommand or the "OutboundEnterKey" message, runs
 * RefreshLpnItemList. That method reads VobOutboundTaskVo1.TobId, so it needs the header already
 * loaded, and it parses pipe-delimited response lines into Outbounds. Saving joins those rows into
 * one Data string, posts it and re-initializes. Completing the task posts completion, navigates
 * back and announces "UpdateStateTask". Each API call that fails but gets its session refreshed by
 * IsRefreshToken is sent again by calling the same method recursively.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;

using Xamarin.Essentials;
using Xamarin.Forms;
using Acr.UserDialogs;

using Dalvodex.App.Models.Tasks.Picking;
using Dalvodex.App.ViewModels.Tasks.Templates;
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;
using System.Net.Http;
using Xamarin.Forms.Internals;
using Dalvodex.App.Views.Tasks;

namespace Dalvodex.App.ViewModels.Tasks
{
    public class OutboundTaskViewModel : BaseViewModel
    {
        #region fields

        private string _lpnCode;
        private string _result;
        /// <summary>
        /// Holds the trimmed LPN code captured from TxtLpnCode before ClearPanel empties that
        /// entry.
        /// </summary>
        private string codeLpn;
        private string skuValue;
        private string _strNombreColumna;
        private long _estimateRowCount;
        private int _currentIndex;
        private decimal _progress;
        private bool _showDivider;
        private int countsOutbounds;
        /// <summary>
        /// Raw lines of the last LPN response. Index 0 is the header line, index 1 is the row count
        /// and items start at index 3.
        /// </summary>
        private List<string> _result2 = new List<string>();
        private VobOutboundTasksVo1 vobOutboundTaskVo1;

        /// <summary>
        /// The view model creates and owns these controls and writes their Text, IsVisible and
        /// IsEnabled directly instead of exposing plain string properties.
        /// </summary>
        private Entry txtLpnCode = new Entry();
        private Entry txtCant = new Entry();
        private Button btnInterface = new Button();
        private Button btnPreviousRangeLpn = new Button();
        private Button btnNextRangeLpn = new Button();
        private Label lblCurrentUser = new Label();
        private Label lblTitle = new Label();
        private Label lblStatus = new Label();
        private Label lblLocationValue = new Label();
        private Label lblLpnSelected = new Label();
        private Label lblTaskPercent = new Label();
        private Label lblTaskQtyEa = new Label();
        private Label lblRangeLpn = new Label();

        private ICommand enterLpnCommand;
        private ICommand saveChangesCommand;
        private ICommand completeTaskCommand;
        private ICommand previousCommand;
        private ICommand nextCommand;
        private ICommand refreshCommand;

        #endregion

        #region components

        /// <summary>
        /// Each setter returns early when the value is unchanged, so OnPropertyChanged fires only
        /// on a real replacement of the control.
        /// </summary>
        public Entry TxtLpnCode { get => txtLpnCode; set { if (Equals(txtLpnCode, value)) return; txtLpnCode = value; OnPropertyChanged(nameof(TxtLpnCode)); } }

        public Entry txtCantidad { get => txtCant; set { if (Equals(txtCant, value)) return; txtCant = value; OnPropertyChanged(nameof(txtCantidad)); } }

        public Button BtnInterface { get => btnInterface; set { if (Equals(btnInterface, value)) return; btnInterface = value; OnPropertyChanged(nameof(BtnInterface)); } }
        public Button BtnPreviousRangeLpn { get => btnPreviousRangeLpn; set { if (Equals(btnPreviousRangeLpn, value)) return; btnPreviousRangeLpn = value; OnPropertyChanged(nameof(BtnPreviousRangeLpn)); } }
        public Button BtnNextRangeLpn { get => btnNextRangeLpn; set { if (Equals(btnNextRangeLpn, value)) return; btnNextRangeLpn = value; OnPropertyChanged(nameof(BtnNextRangeLpn)); } }

        public Label LblCurrentUser { get => lblCurrentUser; set { if (Equals(lblCurrentUser, value)) return; lblCurrentUser = value; OnPropertyChanged(nameof(LblCurrentUser)); } }
        public Label LblTitle { get => lblTitle; set { if (Equals(lblTitle, value)) return; lblTitle = value; OnPropertyChanged(nameof(LblTitle)); } }
        public Label LblStatus { get => lblStatus; set { if (Equals(lblStatus, value)) return; lblStatus = value; OnPropertyChanged(nameof(LblStatus)); } }
        public Label LblLocationValue { get => lblLocationValue; set { if (Equals(lblLocationValue, value)) return; lblLocationValue = value; OnPropertyChanged(nameof(LblLocationValue)); } }
        public Label LblLpnSelected { get => lblLpnSelected; set { if (Equals(lblLpnSelected, value)) return; lblLpnSelected = value; OnPropertyChanged(nameof(LblLpnSelected)); } }
        public Label LblTaskPercent { get => lblTaskPercent; set { if (Equals(lblTaskPercent, value)) return; lblTaskPercent = value; OnPropertyChanged(nameof(LblTaskPercent)); } }
        public Label LblTaskQtyEa { get => lblTaskQtyEa; set { if (Equals(lblTaskQtyEa, value)) return; lblTaskQtyEa = value; OnPropertyChanged(nameof(LblTaskQtyEa)); } }
        public Label LblRangeLpn { get => lblRangeLpn; set { if (Equals(lblRangeLpn, value)) return; lblRangeLpn = value; OnPropertyChanged(nameof(LblRangeLpn)); } }
        #endregion

        /// <summary>
        /// These private properties still raise change notifications, though only code in this
        /// class can set them.
        /// </summary>
        string _LpnCode { get => _lpnCode; set { if (string.Equals(_lpnCode, value, StringComparison.Ordinal)) { return; } _lpnCode = value; OnPropertyChanged(nameof(_LpnCode)); } }
        string _Result { get => _result; set { if (string.Equals(_result, value, StringComparison.Ordinal)) { return; } _result = value; OnPropertyChanged(nameof(_Result)); } }
        string CodeLpn { get => codeLpn; set { if (string.Equals(codeLpn, value, StringComparison.Ordinal)) { return; } codeLpn = value; OnPropertyChanged(nameof(CodeLpn)); } }
        string SkuValue { get => skuValue; set { if (string.Equals(skuValue, value, StringComparison.Ordinal)) { return; } skuValue = value; OnPropertyChanged(nameof(SkuValue)); } }
        string strNombreColumna { get => _strNombreColumna; set { if (String.Equals(_strNombreColumna, value, StringComparison.Ordinal)) { return; } _strNombreColumna = value; OnPropertyChanged(nameof(strNombreColumna)); } }
        long EstimateRowCount { get => _estimateRowCount; set { if (_estimateRowCount == value) { return; } _estimateRowCount = value; OnPropertyChanged(nameof(EstimateRowCount)); } }
        int CurrentIndex { get => _currentIndex; set { if (_currentIndex == value) { return; } _currentIndex = value; OnPropertyChanged(nameof(CurrentIndex)); } }

        /// <summary>
        /// Fraction between 0 and 1 derived in HeadValues from the header's percentage, rounded to
        /// four decimal places.
        /// </summary>
        public decimal Progress { get => _progress; set { if (Equals(_progress, value)) { return; } _progress = value; OnPropertyChanged(nameof(Progress)); } }
        public bool ShowDivider { get => _showDivider; set { if (_showDivider == value) { return; } _showDivider = value; OnPropertyChanged(nameof(ShowDivider)); } }
        public int CountsOutbounds { get => countsOutbounds; set { if (countsOutbounds == value) { return; } countsOutbounds = value; OnPropertyChanged(nameof(CountsOutbounds)); } }
        List<string> result { get => _result2; set { if (Equals(_result2, value)) { return; } _result2 = value; OnPropertyChanged(nameof(result)); } }
        VobOutboundTasksVo1 VobOutboundTaskVo1 { get => vobOutboundTaskVo1; set { if (Equals(vobOutboundTaskVo1, value)) { return; } vobOutboundTaskVo1 = value; OnPropertyChanged(nameof(VobOutboundTaskVo1)); } }

        #region ObservableCollection

        /// <summary>
        /// Replaced with a new collection on each load rather than cleared. The setter's
        /// notification makes bound lists switch to the new instance.
        /// </summary>
        private ObservableCollection<MaterialModel> outbounds = new ObservableCollection<MaterialModel>();
        public ObservableCollection<MaterialModel> Outbounds
        {
            get { return outbounds; } set { if (Equals(Outbounds, value)) { return; } outbounds = value; OnPropertyChanged(nameof(Outbounds)); }
        }
        #endregion

        #region commands

        public ICommand EnterLpnCommand { get => enterLpnCommand; set { if (Equals(enterLpnCommand, value)) { return; } enterLpnCommand = value; OnPropertyChanged(nameof(EnterLpnCommand)); } }
        public ICommand SaveChangesCommand { get => saveChangesCommand; set { if (Equals(saveChangesCommand, value)) { return; } saveChangesCommand = value; OnPropertyChanged(nameof(SaveChangesCommand)); } }

        public ICommand CompleteTaskCommand { get => completeTaskCommand; set { if (Equals(completeTaskCommand, value)) { return; } completeTaskCommand = value; OnPropertyChanged(nameof(CompleteTaskCommand)); } }

        public ICommand PreviousCommand { get => previousCommand; set { if (Equals(previousCommand, value)) { return; } previousCommand = value; OnPropertyChanged(nameof(PreviousCommand)); } }

        public ICommand NextCommand { get => nextCommand; set { if (Equals(nextCommand, value)) { return; } nextCommand = value; OnPropertyChanged(nameof(NextCommand)); } }
        public ICommand RefreshCommand { get => refreshCommand; set { if (Equals(refreshCommand, value)) { return; } refreshCommand = value; OnPropertyChanged(nameof(RefreshCommand)); } }
        #endregion

        /// <summary>
        /// Initialize runs before the commands are wired, so the labels and header request start as
        /// soon as the view model is built. RefreshCommand simply reruns the same reset and reload.
        /// </summary>
        public OutboundTaskViewModel()
        {
            Initialize();

            EnterLpnCommand = new Command(TxtLpn_KeyUp);
            SaveChangesCommand = new Command(BtnSaveChanges_Click_1);
            CompleteTaskCommand = new Command(MenuItem1_Click);
            PreviousCommand = new Command(BtnPreviousRangeLpn_Click);
            NextCommand = new Command(BtnNextRangeLpn_Click);
            RefreshCommand = new Command(Initialize);

            InitMessaginCenter();
        }

        /// <summary>
        /// Subscriber and message are the same interned string literal, so the Unsubscribe removes
        /// the handler left by any earlier instance. Only the newest view model then reacts to the
        /// enter key. The handler is marshalled to the main thread because TxtLpn_KeyUp writes to
        /// controls.
        /// </summary>
        private void InitMessaginCenter()
        {

            MessagingCenter.Unsubscribe<string>("OutboundEnterKey", "OutboundEnterKey");
            MessagingCenter.Subscribe<string>("OutboundEnterKey", "OutboundEnterKey", (sender) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    TxtLpn_KeyUp();
                });
            });
        }

        /// <summary>
        /// Full reset: clears every label, hides the divider and the interface button, empties the
        /// item list and zeroes both counts, which makes the save loop send an empty Data string.
        /// </summary>
        void ClearForm()
        {
            TxtLpnCode.Text = "";
            LblStatus.Text = "";
            LblLocationValue.Text = "";
            LblLpnSelected.Text = "";
            LblTaskPercent.Text = "";
            LblTaskQtyEa.Text = "";
            ShowDivider = false;
            BtnInterface.IsVisible = false;
            txtCantidad.IsVisible = false;
            LblRangeLpn.Text = $"{0} - {0} de {0}";
            Outbounds = new ObservableCollection<MaterialModel>();
            CountsOutbounds = 0;
            EstimateRowCount = 0;
        }

        /// <summary>
        /// Per-LPN reset: clears the header fields of the current LPN but leaves Outbounds,
        /// CountsOutbounds and EstimateRowCount untouched.
        /// </summary>
        void ClearPanel()
        {
            SkuValue = "";
            TxtLpnCode.Text = "";
            LblLocationValue.Text = "";
            BtnInterface.Text = "";
            ShowDivider = false;
            LblStatus.Text = "";
            LblLpnSelected.Text = "";
            LblRangeLpn.Text = $"{0} - {0} de {0}";
            BtnInterface.IsVisible = false;
        }


        #region API Methods
        /// <summary>
        /// Requests the header record for taskId with the selected node, depot and owner. It
        /// returns the first record, or null for an empty list or a failed request whose session
        /// could not be refreshed. Errors hide the loader, show an alert and are rethrown to the
        /// caller.
        /// </summary>
        public async Task<VobOutboundTasksVo1> findVobOutboundTasksVo1CriteriaByTask(int ownerId, int depotId, int taskId)
        {

            try
            {
                var obj = new VobOutboundDto
                {
                    NodeName = GlobalSetting.GetInstance().Login.selectedNode,
                    DepotId = depotId,
                    OwnerId = ownerId,
                };

                PageDialog.ShowLoading("Cargando...");
                var resultRequest = await ApiManager.GetVobOutById(taskId, obj);
                PageDialog.HideLoading();

                if (!resultRequest.IsSuccessStatusCode)
                {
                    // If the session was refreshed, the same request is sent again.
                    var reloadSession = await IsRefreshToken(resultRequest);
                    if (!reloadSession) { NoSuccessApi("La tarea no fue encontrada"); return null; }
                    return await findVobOutboundTasksVo1CriteriaByTask(ownerId, depotId, taskId);
                }

                var result = new List<VobOutboundTasksVo1>(await ConvertListData<VobOutboundTasksVo1>(resultRequest));

                if (result is null) { return null; }

                return result.FirstOrDefault();
            }
            catch (Exception err)
            {
                PageDialog.HideLoading();
                PageDialog.Alert(err.Message, "Error:", "Aceptar");
                throw err;
            }
        }

        /// <summary>
        /// Runs as fire-and-forget, so Initialize returns before these labels are set. Example:
        /// TskProgress 12, TskTotal 40, TskPercent 0.4567 give "12 / 40", "45.67 %" and Progress
        /// 0.4567. A null header or a null TskPercent throws, the exception is only written to the
        /// console and the labels stay empty.
        /// </summary>
        async void HeadValues()
        {
            try
            {
                VobOutboundTaskVo1 = await findVobOutboundTasksVo1CriteriaByTask(GlobalSetting.GetInstance().Login.selectedOwner_id,
                                                                                      GlobalSetting.GetInstance().Login.selectedDepot_id,
                                                                                      Convert.ToInt32(GlobalSetting.GetInstance().Task.TskId));


                LblTaskQtyEa.Text = VobOutboundTaskVo1.TskProgress.ToString() + " / " + VobOutboundTaskVo1.TskTotal.ToString();
                LblTaskPercent.Text = Math.Round(VobOutboundTaskVo1.TskPercent.Value * 100m, 2).ToString() + " %";
                Progress = Math.Round(VobOutboundTaskVo1.TskPercent.Value * 100m, 2) / 100;
            }
            catch (Exception err)
            {
                Console.WriteLine(err.Message);
            }

        }

        #endregion

        /// <summary>
        /// Ignores an empty entry. The code is copied into CodeLpn before ClearPanel runs, because
        /// ClearPanel blanks TxtLpnCode.Text. Loading always starts at index 0.
        /// </summary>
        private void TxtLpn_KeyUp()
        {
            try
            {
                if (!string.IsNullOrEmpty(TxtLpnCode.Text))
                {
                    CodeLpn = TxtLpnCode.Text.Trim();
                    ClearPanel();
                    RefreshLpnItemList(0, CodeLpn);
                }
            }
            catch (Exception err)
            {
                PageDialog.Alert(err.Message, "Error:", "Aceptar");
                throw err;
            }
        }

        /// <summary>
        /// Sends the completion for taskId. A taskId beyond int range throws OverflowException in
        /// Convert.ToInt32, which lands in the catch as an alert. A retry after a session refresh
        /// is started without awaiting it.
        /// </summary>
        public async void CompleteTask(long taskId, string userName)
        {
            try
            {

                var obj = new TmtTasksCompleteDto
                {
                    NodeName = GlobalSetting.GetInstance().Login.selectedNode,
                    TaskId = Convert.ToInt32(taskId),
                    Username = userName
                };

                PageDialog.ShowLoading("Cargando...");
                var resultRequest = await ApiManager.CompleteTask(obj);
                PageDialog.HideLoading();

                if (!resultRequest.IsSuccessStatusCode)
                {
                    var reloadSession = await IsRefreshToken(resultRequest);
                    if (!reloadSession) { NoSuccessApi("La tarea no fue encontrada"); return; }
                    CompleteTask(taskId, userName);
                    return;
                }

                // Navigation back happens first, then the message lets whatever listens for
                // "UpdateStateTask" refresh the task's state.
                await Shell.Current.GoToAsync("..");
                MessagingCenter.Send<string>("UpdateStateTask", "UpdateStateTask");
                return;

            }
            catch (Exception err)
            {
                PageDialog.HideLoading();
                await PageDialog.AlertAsync(err.Message, "Error", "Aceptar");

            }
        }

        /// <summary>
        /// The parameters shadow the CurrentIndex property and the LPN code field, so the body
        /// works only with the passed values. A retry after a session refresh passes them through
        /// unchanged.
        /// </summary>
        public async void RefreshLpnItemList(int CurrentIndex, string LpnCode, string Sku = null)
        {
            try
            {
                string spliter = "|";

                // Replacing the list before the request means the previous LPN's rows disappear
                // even when the request then fails.
                Outbounds = new ObservableCollection<MaterialModel>();

                var obj = new TinOutBoundDto
                {
                    NodeName = GlobalSetting.GetInstance().Login.selectedNode,
                    OwnerId = GlobalSetting.GetInstance().Login.selectedOwner_id,
                    DepotId = GlobalSetting.GetInstance().Login.selectedDepot_id,
                    LpnCode = LpnCode,
                    TaskId = VobOutboundTaskVo1.TobId,
                };

                PageDialog.ShowLoading("Cargando...");
                var resultRequest = await ApiManager.GetTinOutBoundLpnByPLCode(obj);
                PageDialog.HideLoading();

                if (!resultRequest.IsSuccessStatusCode)
                {
                    var reloadSession = await IsRefreshToken(resultRequest);
                    if (!reloadSession) { NoSuccessApi("No se encontro informacion para el item seleccionado"); return; }
                    RefreshLpnItemList(CurrentIndex, LpnCode, Sku);
                    return;
                }


                var getStringResponse = await ConvertListData<string>(resultRequest);

                result = new List<string>(getStringResponse);

                var response = result[0];
                BtnInterface.Text = response.Split(spliter)[0];
                LblStatus.Text = response.Split(spliter)[1];
                LblLocationValue.Text = response.Split(spliter)[2];

                if (result != null && result.Count > 0)
                {
                    for (int i = 0; i <= result.Count - 1; i++)
                    {
                        if (i == 1)
                        {
                            EstimateRowCount = int.Parse(result[i]);
                        }
                        if (i > 2)
                        {
                            var item = result[i];
                            // Every item line must have at least 14 pipe-separated fields, in the
                            // order mapped here. A shorter line throws, and the rows added before
                            // it stay in Outbounds.
                            Outbounds.Add(new MaterialModel
                            {
                                No = item.Split(spliter)[0].ToString(),
                                LpnItemId = item.Split(spliter)[1].ToString(),
                                Sku = item.Split(spliter)[2].ToString(),
                                Sku2 = item.Split(spliter)[3].ToString(),
                                Descripcion = item.Split(spliter)[4].ToString(),
                                Und = item.Split(spliter)[5].ToString(),
                                Empaque = item.Split(spliter)[6].ToString(),
                                Reserva = item.Split(spliter)[7].ToString(),
                                Embalaje = item.Split(spliter)[8].ToString(),
                                Estado = item.Split(spliter)[9].ToString(),
                                Dias = item.Split(spliter)[10].ToString(),
                                Lote = item.Split(spliter)[11].ToString(),
                                Caducidad = item.Split(spliter)[12].ToString(),
                                Serial = item.Split(spliter)[13].ToString()
                            });
                        }


                    }
                    CountsOutbounds = Outbounds.Count();

                }

                // Example: CurrentIndex 0 and EstimateRowCount 5 give "1 - 5 de 5", Previous
                // disabled and Next enabled since 0 < 5. With a count of 0 the label keeps
                // ClearPanel's "0 - 0 de 0" and the divider stays hidden.
                if (EstimateRowCount > 0)
                {
                    int totalRows = Convert.ToInt32(EstimateRowCount);
                    int offset = Convert.ToInt32(EstimateRowCount);
                    LblRangeLpn.Text = $"{CurrentIndex + 1} - {offset} de {totalRows}";
                    BtnPreviousRangeLpn.IsEnabled = CurrentIndex > 0;
                    BtnNextRangeLpn.IsEnabled = (CurrentIndex < totalRows);
                    ShowDivider = true;
                }

            }
            catch (Exception err)
            {
                PageDialog.HideLoading();
                PageDialog.Alert(err.Message, "Error:", "Aceptar");
            }

        }

        /// <summary>
        /// Resets IsRefreshing, sets the user and title from GlobalSetting, clears the whole form
        /// and panel, then starts the header load without waiting for it. The title reads
        /// head.TskId, so GlobalSetting's Task must be set before this runs.
        /// </summary>
        public void Initialize()
        {
            IsRefreshing = false;
            LblCurrentUser.Text = GlobalSetting.GetInstance().Login.user_name;

            TaskTemplateViewModel head = GlobalSetting.GetInstance().Task;
            LblTitle.Text = "Despacho de pedido [" + head.TskId.ToString() + "]";

            ClearForm();
            ClearPanel();
            HeadValues();
        }

        /// <summary>
        /// Asks for confirmation, then posts every loaded row as "LpnItemId,Und" pairs joined by
        /// ";". Example: rows (10, 3) and (11, 1) give "10,3;11,1". If Outbounds holds fewer rows
        /// than EstimateRowCount, the indexing throws and the catch shows an alert. On success the
        /// screen is re-initialized, which clears the list.
        /// </summary>
        async void BtnSaveChanges_Click_1()
        {
            try
            {

                if (!await PageDialog.ConfirmAsync("¿Confirma la salida del Lpn?", "Confirmar", "Aceptar", "Cancelar")) { return; }

                string newList = string.Empty;
                // The loop reads EstimateRowCount rows from Outbounds, the count the list was
                // loaded with; ClearForm resets both together. A count of 0 sends an empty Data
                // string.
                int lastIndex = Convert.ToInt32(EstimateRowCount - 1);
                for (int i = 0; i <= lastIndex; i++)
                {
                    newList = newList + Outbounds[i].LpnItemId.Trim() + "," + Outbounds[i].Und.Trim();
                    if (i != lastIndex) { newList = newList + ";"; }

                }

                var obj = new CreateOutBoundOrderLine2Dto
                {
                    NodeName = GlobalSetting.GetInstance().Login.selectedNode,
                    TaskId = Convert.ToInt32(GlobalSetting.GetInstance().Task.TskOrderId),
                    Data = newList,
                    DepotId = GlobalSetting.GetInstance().Login.selectedDepot_id,
                    OwnerId = GlobalSetting.GetInstance().Login.selectedOwner_id,
                    UserName = GlobalSetting.GetInstance().Login.user_name
                };

                PageDialog.ShowLoading("Cargando...");
                var resultRequest = await ApiManager.CreateOutboundOrderLine(obj);
                PageDialog.HideLoading();

                if (!resultRequest.IsSuccessStatusCode)
                {
                    var reloadSession = await IsRefreshToken(resultRequest);
                    if (!reloadSession) { NoSuccessApi("se ha presentado un inconveniente"); return; }
                    // After a session refresh the handler calls itself again, so the confirmation
                    // dialog is shown a second time before the resend.
                    BtnSaveChanges_Click_1();
                    return;
                }
                var result = new List<string>(await ConvertListData<string>(resultRequest));

                await PageDialog.AlertAsync("Registro de salida realizado correctamente", "Confirmar", "Aceptar");
                Initialize();

                return;

            }
            catch (Exception err)
            {
                PageDialog.HideLoading();
                PageDialog.Alert(err.Message, "Error", "Aceptar");
            }

        }

        /// <summary>
        /// Confirms with the user, then starts CompleteTask without awaiting it. Failures inside
        /// CompleteTask are reported by its own catch, not by this one.
        /// </summary>
        public async void MenuItem1_Click()
        {
            try
            {
                if (await PageDialog.ConfirmAsync("Esta seguro que desea Finalizar la tarea", "Confirmar", "Aceptar", "Cancelar"))
                {
                    CompleteTask(GlobalSetting.GetInstance().Task.TskId, GlobalSetting.GetInstance().Login.user_name);
                }
            }
            catch (Exception err)
            {
                await PageDialog.AlertAsync(err.Message, "", "");
            }
        }

        async void BtnPreviousRangeLpn_Click()
        {

        }

        private async void BtnNextRangeLpn_Click()
        {

        }

    }
}
