/*
 * Drives one inventory-count task on a mobile screen. It loads the task's current location from
 * the API as one delimited string, splits it into InventoryModel lines, and steps the user through
 * them so a counted quantity can be posted for each. SetTaskLocationContent parses the string and
 * fills ListInventorys and Inventorys. Filter and InitView decide which panels show, and
 * LoadViewForm copies one line into the form and starts a unit lookup through GetTypeQty.
 * OnAceptarCommand turns the entry into a quantity, confirms it, posts it and moves to the next
 * line or location. Screen state lives in Label, Entry, Button, CheckBox and StackLayout objects
 * that the view model creates and changes itself, and each API call reruns or retries when
 * IsRefreshToken reports a renewed token.
 */
using Acr.UserDialogs;
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Access;
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;
using Dalvodex.App.Models.Tasks;
using Dalvodex.App.ViewModels.Tasks.Templates;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Tasks
{
    /// <summary>
    /// There are two positions. CurrentTaskLineIndex is a zero-based index into the lines already
    /// loaded for one location, and the range handlers move it without a server call. The server's
    /// line index, shown in LblTaskLocationNavigator, changes only through GetInvTaskNextLineById
    /// or GetInvTaskPreviousLineById.
    /// </summary>
    public class InventoryTaskViewModel : BaseViewModel
    {
        #region Variables And Properties

        /// <summary>
        /// Holds the number of packs typed in the form. OnAceptarCommand multiplies it by
        /// SelectedPick.ItuEachValue when the alternative-quantity button is visible. LoadViewForm
        /// and InitViewForm set it back to 0 for each line, so packs typed for one line never carry
        /// over to the next.
        /// </summary>
        private long _txtQtyPack = 0;
        /// <summary>
        /// Task is read again from GlobalSetting on each load. Its TskRefId selects what the API
        /// returns, and its TskId goes into every count that OnAceptarCommand posts.
        /// </summary>
        public TaskTemplateViewModel Task { get => _Task; set { if (Equals(_Task, value)) return; _Task = value; OnPropertyChanged(); } }
        /// <summary>
        /// Inventorys is the observable copy of ListInventorys, and SetTaskLocationContent rebuilds
        /// both from the same parsed lines. LoadViewForm and OnAceptarCommand index into
        /// Inventorys, while InitView and Filter count ListInventorys.
        /// </summary>
        public ObservableCollection<InventoryModel> Inventorys { get => _inventorys; set { if (Equals(Inventorys, value)) return; _inventorys = value; OnPropertyChanged(); } }
        public List<InventoryModel> ListInventorys { get => _ListInventorys; set { if (Equals(ListInventorys, value)) return; _ListInventorys = value; OnPropertyChanged(); } }
        /// <summary>
        /// The line being counted. LoadViewForm sets it from CurrentTaskLineIndex, and the
        /// InventoryAceptClicked message sets it from outside. OnAceptarCommand reads the ids,
        /// units and lot data it posts from this object.
        /// </summary>
        public InventoryModel Inventory { get => _Inventory; set { if (Equals(Inventory, value)) return; _Inventory = value; OnPropertyChanged(); } }

        /// <summary>
        /// The unit picked for counting in packs. GetTypeQty fills it with the item's default unit,
        /// and its ItuEachValue turns TxtQtyPack into a quantity.
        /// </summary>
        public TmtItemUom SelectedPick { get => _selectedPick; set { if (Equals(SelectedPick, value)) return; _selectedPick = value; OnPropertyChanged(); } }
        /// <summary>
        /// Units returned for the current item. Each description carries its each value in
        /// parentheses, added by GetTypeQty.
        /// </summary>
        public ObservableCollection<TmtItemUom> ItemsPick { get => _ItemsPick; set { if (Equals(ItemsPick, value)) return; _ItemsPick = value; OnPropertyChanged(); } }
        public long TxtQtyPack { get => _txtQtyPack; set { if (_txtQtyPack == value) return; _txtQtyPack = value; OnPropertyChanged(); } }

        private TaskTemplateViewModel _Task = new TaskTemplateViewModel();
        private ObservableCollection<InventoryModel> _inventorys = new ObservableCollection<InventoryModel>();
        private List<InventoryModel> _ListInventorys = new List<InventoryModel>();
        private InventoryModel _Inventory = new InventoryModel();
        private TmtItemUom _selectedPick = new TmtItemUom();
        private ObservableCollection<TmtItemUom> _ItemsPick = new ObservableCollection<TmtItemUom>();
        #endregion Variables And Properties

        #region Commands
        /// <summary>
        /// The Ubication commands ask the API for another line of the task and reload the whole
        /// location. The Sku commands only move inside the lines already loaded.
        /// </summary>
        public ICommand PreviousUbicationCommand { get => _PreviousUbicationCommand; set { if (Equals(PreviousUbicationCommand, value)) return; _PreviousUbicationCommand = value; OnPropertyChanged(); } }
        public ICommand NextUbicationCommand { get => _NextUbicationCommand; set { if (Equals(NextUbicationCommand, value)) return; _NextUbicationCommand = value; OnPropertyChanged(); } }
        public ICommand PreviousSkuCommand { get => _PreviousSkuCommand; set { if (Equals(PreviousSkuCommand, value)) return; _PreviousSkuCommand = value; OnPropertyChanged(); } }
        public ICommand NextSkuCommand { get => _NextSkuCommand; set { if (Equals(NextSkuCommand, value)) return; _NextSkuCommand = value; OnPropertyChanged(); } }
        public ICommand LoadDataCommand { get => _LoadDataCommand; set { if (Equals(LoadDataCommand, value)) return; _LoadDataCommand = value; OnPropertyChanged(); } }
        public ICommand ChangeViewCommand { get => _ChangeViewCommand; set { if (Equals(ChangeViewCommand, value)) return; _ChangeViewCommand = value; OnPropertyChanged(); } }
        public ICommand AceptarCommand { get => _AceptarCommand; set { if (Equals(AceptarCommand, value)) return; _AceptarCommand = value; OnPropertyChanged(); } }
        public ICommand MenuCommand { get => _MenuCommand; set { if (Equals(MenuCommand, value)) return; _MenuCommand = value; OnPropertyChanged(); } }

        private ICommand _PreviousUbicationCommand;
        private ICommand _NextUbicationCommand;
        private ICommand _PreviousSkuCommand;
        private ICommand _NextSkuCommand;
        private ICommand _LoadDataCommand;
        private ICommand _ChangeViewCommand;
        private ICommand _AceptarCommand;
        private ICommand _MenuCommand;
        #endregion Commands
        /// <summary>
        /// Wires the commands, hides the LPN panel, starts the first load and subscribes to
        /// messages, in that order.
        /// </summary>
        public InventoryTaskViewModel()
        {
            this.PreviousUbicationCommand = new Command(OnPreviousUbicationCommand);
            this.NextUbicationCommand = new Command(OnNextUbicationCommand);
            // The Sku commands are bound to the range click handlers, which clamp
            // CurrentTaskLineIndex to the loaded lines before loading one.
            this.PreviousSkuCommand = new Command(BtnPreviousRangeLpn_Click);
            this.NextSkuCommand = new Command(BtnNextRangeLpn_Click);

            this.LoadDataCommand = new Command(InitData);
            this.ChangeViewCommand = new Command(OnChangeViewCommand);
            this.AceptarCommand = new Command(OnAceptarCommand);
            this.MenuCommand = new Command(OnMenuCommand);

            // PnlLpn starts hidden because SetTaskLocationContent makes pnlQty the opposite of
            // PnlLpn. As a result, the first load shows the quantity panel.
            this.PnlLpn.IsVisible = false;
            // InitData is async void and returns to this constructor at its first await.
            // InitMessaginCenter therefore subscribes before any data arrives, and the constructor
            // never waits for the load to finish.
            InitData();
            InitMessaginCenter();
        }
        /// <summary>
        /// Subscribes to two messages. A line accepted on another screen is counted here, and a
        /// read code is written into the form's quantity entry.
        /// </summary>
        private void InitMessaginCenter()
        {
            // The subscriber is the same string constant for every instance. Unsubscribing first
            // removes a handler left by an earlier InventoryTaskViewModel, so only the newest
            // instance reacts to the message.
            MessagingCenter.Unsubscribe<string, InventoryModel>("InventoryAceptClicked", "InventoryAceptClicked");
            MessagingCenter.Subscribe<string, InventoryModel>("InventoryAceptClicked", "InventoryAceptClicked", (sender, arg) =>
            {
                // The work is posted to the main thread because it changes controls and may open
                // dialogs.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Inventory is set before OnAceptarCommand because in View mode the command
                    // counts this.Inventory rather than Inventorys[CurrentTaskLineIndex].
                    this.Inventory = arg;
                    this.OnAceptarCommand();
                });
            });

            MessagingCenter.Unsubscribe<string, string>("ParamCodeReadingInventory", "ParamCodeReadingInventory");
            MessagingCenter.Subscribe<string, string>("ParamCodeReadingInventory", "ParamCodeReadingInventory", (sender, arg) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The string sent with ParamCodeReadingInventory goes into txtQtyFrm.Text as
                    // it is. Nothing here parses or checks it; OnAceptarCommand converts it later.
                    this.txtQtyFrm.Text = arg;
                });
            });
        }
        /// <summary>
        /// Loads the task's current location. It reads login and task from GlobalSetting, asks
        /// GetInventoryById for the location record, and hands the first returned string to
        /// SetTaskLocationContent. When no task is set, it returns before showing the loading
        /// dialog.
        /// </summary>
        public async void InitData()
        {
            this.IsRefreshing = false;
            LoginModel user = GlobalSetting.GetInstance().Login;
            Task = GlobalSetting.GetInstance().Task;
            if (Task == null) return;
            PageDialog.ShowLoading("Cargando información");
            int TaskRefId = Convert.ToInt32(Task.TskRefId);
            var httpResponse = await this.ApiManager.GetInventoryById(TaskRefId, user.selectedNode, user.user_name);
            PageDialog.HideLoading();

            // On a failed response IsRefreshToken decides what happens. False shows the error and
            // stops; true reruns the whole method with the renewed token. OnNextUbicationCommand,
            // OnPreviousUbicationCommand, GetTypeQty and ConfirmEmptyUbication use the same
            // pattern.
            if (!httpResponse.IsSuccessStatusCode)
            {
                if (!(await this.IsRefreshToken(httpResponse)))
                {
                    this.NoSuccessApi("Hubo un problema al traer los datos");
                    return;
                }

                this.InitData();
                return;
            }

            // Only the first string of the list is used. An empty list passes null, which
            // SetTaskLocationContent ignores, so the screen keeps its previous state.
            var result = await this.ConvertListData<string>(httpResponse);

            List<string> myString = new List<string>(result);

            SetTaskLocationContent(myString.FirstOrDefault());
            // SetTaskLocationContent never awaits and runs to the end before these lines. The
            // cleared entries and the disabled weight field therefore apply to the line just
            // loaded.
            this.txtQty.Text = "";
            this.txtAltQty.Text = "";
            this.txtPeso.IsEnabled = false;

        }
        #region Properties Task
        public string InventoryTaskLineId { get => _InventoryTaskLineId; set { if (string.Equals(InventoryTaskLineId, value, StringComparison.Ordinal)) return; _InventoryTaskLineId = value; OnPropertyChanged(); } }
        public string LocationId { get => _LocationId; set { if (string.Equals(LocationId, value, StringComparison.Ordinal)) return; _LocationId = value; OnPropertyChanged(); } }
        /// <summary>
        /// LblTaskLocation shows the location text. LblTaskLocationNavigator shows the server line
        /// position, such as "3 de 5".
        /// </summary>
        public Label LblTaskLocation { get => _LblTaskLocation; set { if (Equals(LblTaskLocation, value)) return; _LblTaskLocation = value; OnPropertyChanged(); } }
        public Label LblTaskLocationNavigator { get => _LblTaskLocationNavigator; set { if (Equals(LblTaskLocationNavigator, value)) return; _LblTaskLocationNavigator = value; OnPropertyChanged(); } }
        public string LocationEmty { get => _LocationEmty; set { if (string.Equals(LocationEmty, value, StringComparison.Ordinal)) return; _LocationEmty = value; OnPropertyChanged(); } }
        /// <summary>
        /// chkLocationEmty mirrors the location's Y/N empty flag and is what ConfirmEmptyUbication
        /// sends. chkLocationEmptyFrm copies it for the form, where InitView uses it to show
        /// pbLocationEmtyFrm.
        /// </summary>
        public CheckBox chkLocationEmty { get => _chkLocationEmty; set { if (Equals(chkLocationEmty, value)) return; _chkLocationEmty = value; OnPropertyChanged(); } }
        public CheckBox chkLocationEmptyFrm { get => _chkLocationEmptyFrm; set { if (Equals(chkLocationEmptyFrm, value)) return; _chkLocationEmptyFrm = value; OnPropertyChanged(); } }
        /// <summary>
        /// Enabled from the server index in SetTaskLocationContent. BtnNextLine's state decides
        /// whether OnAceptarCommand moves on to another location after the last line.
        /// </summary>
        public Button BtnPreviousLine { get => _BtnPreviousLine; set { if (Equals(BtnPreviousLine, value)) return; _BtnPreviousLine = value; OnPropertyChanged(); } }
        public Button BtnNextLine { get => _BtnNextLine; set { if (Equals(BtnNextLine, value)) return; _BtnNextLine = value; OnPropertyChanged(); } }
        public Entry pnlLocationEmty { get => _pnlLocationEmty; set { if (Equals(pnlLocationEmty, value)) return; _pnlLocationEmty = value; OnPropertyChanged(); } }
        public Entry pnlQty { get => _pnlQty; set { if (Equals(pnlQty, value)) return; _pnlQty = value; OnPropertyChanged(); } }
        /// <summary>
        /// A single array reused for every line. SetTaskLocationContent sizes it from the first
        /// line's field count.
        /// </summary>
        public string[] Row { get => _Row; set { if (Equals(Row, value)) return; _Row = value; OnPropertyChanged(); } }
        /// <summary>
        /// Filter choices: "Seleccionar..." followed by the header names from the fourth header
        /// onward.
        /// </summary>
        public List<string> cmbFilter { get => _cmbFilter; set { if (Equals(cmbFilter, value)) return; _cmbFilter = value; OnPropertyChanged(); } }
        public List<DataRow> dtData { get => _dtData; set { if (Equals(dtData, value)) return; _dtData = value; OnPropertyChanged(); } }
        /// <summary>
        /// Holds the last header name parsed, with spaces removed and "/" and "-" turned into "_".
        /// </summary>
        public string strNombreColumna { get => _strNombreColumna; set { if (string.Equals(strNombreColumna, value, StringComparison.Ordinal)) return; _strNombreColumna = value; OnPropertyChanged(); } }
        public StackLayout pbLocationEmty { get => _pbLocationEmty; set { if (Equals(pbLocationEmty, value)) return; _pbLocationEmty = value; OnPropertyChanged(); } }
        /// <summary>
        /// Number of lines in the current location. It supplies the total in "n de CountLines" and
        /// sets the upper bound CountLines - 1 for CurrentTaskLineIndex.
        /// </summary>
        public int CountLines { get => _CountLines; set { if (_CountLines == value) return; _CountLines = value; OnPropertyChanged(); } }

        private string _InventoryTaskLineId;
        private string _LocationId;
        private Label _LblTaskLocation = new Label();
        private Label _LblTaskLocationNavigator = new Label();
        private string _LocationEmty;
        private CheckBox _chkLocationEmty = new CheckBox();
        private CheckBox _chkLocationEmptyFrm = new CheckBox();
        private Button _BtnPreviousLine = new Button();
        private Button _BtnNextLine = new Button();
        private Entry _pnlLocationEmty = new Entry();
        private Entry _pnlQty = new Entry();
        private string[] _Row;
        private List<string> _cmbFilter = new List<string>();
        private List<DataRow> _dtData = new List<DataRow>();
        private string _strNombreColumna;
        private StackLayout _pbLocationEmty = new StackLayout();
        private int _CountLines = 0;


        /// <summary>
        /// Parses one location record split on ";". Field 0 is the task line id, 1 the location id,
        /// 2 the location text, 3 the line index and 4 the line total. Field 5 is the empty flag, 6
        /// holds headers as "name,number" joined by "^", and 7 holds lines joined by "|" with
        /// fields joined by "^". It fills the lines, sets panels and buttons, and calls Filter. Any
        /// exception, such as a record with fewer than eight fields, is written to the console and
        /// ends parsing at that point.
        /// </summary>
        public async void SetTaskLocationContent(string args)
        {
            try
            {
                // Null or blank input leaves every field, list and panel as it was.
                if (string.IsNullOrWhiteSpace(args))
                {
                    return;
                }

                // The split is only on ";", so no field can itself contain a semicolon.
                string[] arrayArgs = args.Split(";");

                this.InventoryTaskLineId = arrayArgs[0];
                this.LocationId = arrayArgs[1];
                this.LblTaskLocation.Text = arrayArgs[2];

                Int64 intIndex = 0;
                // An empty index counts as 0, which disables BtnPreviousLine. The total has no
                // default and must parse as a number.
                if (!string.IsNullOrEmpty(arrayArgs[3]))
                {
                    intIndex = Int64.Parse(arrayArgs[3]);
                }

                Int64 intTotalLinea = Int64.Parse(arrayArgs[4]);
                // For example, index 3 and total 5 give "3 de 5" and enable both line buttons.
                // Index 5 of 5 disables BtnNextLine, and index 1 disables BtnPreviousLine.
                this.LblTaskLocationNavigator.Text = $"{intIndex} de {intTotalLinea}";
                this.LocationEmty = arrayArgs[5];
                // Only an exact "Y" checks the box. The visibility choice further down treats
                // every value other than "N" as empty.
                this.chkLocationEmty.IsChecked = this.LocationEmty == "Y" ? true : false;
                this.chkLocationEmptyFrm.IsChecked = this.chkLocationEmty.IsChecked;
                this.BtnPreviousLine.IsEnabled = intIndex > 1;
                this.BtnNextLine.IsEnabled = intIndex < intTotalLinea;
                // When the header field is blank, ListInventorys and Inventorys keep the previous
                // location's lines and Filter is not called.
                if (!string.IsNullOrEmpty(arrayArgs[6].Trim()))
                {
                    this.ListInventorys.Clear();

                    if (this.ListInventorys.Count == 0)
                    {
                        this.cmbFilter.Add("Seleccionar...");
                        string StrNombreColumna = string.Empty;
                        string StrNumeroColumna = string.Empty;
                        // Each header needs a number after a comma. A missing or non-numeric
                        // number throws and is caught at the end. The first three headers never
                        // reach cmbFilter: "LPN,0^SKU,1^Estado,2^Lote,3" adds only "Lote" after
                        // "Seleccionar...".
                        for (int intInd = 0; intInd <= arrayArgs[6].Split("^").Length - 1; intInd++)
                        {
                            StrNombreColumna = arrayArgs[6].Split("^")[intInd].Split(",")[0];
                            string StrNumeroColumna1 = arrayArgs[6].Split("^")[intInd].Split(",")[1];
                            this.strNombreColumna = StrNombreColumna.Replace(" ", "").Replace("/", "_").Replace("-", "_");
                            int NumeroColumna = Convert.ToInt32(StrNumeroColumna1);
                            if (intInd != 0 && intInd != 1 && intInd != 2)
                            {
                                this.cmbFilter.Add(StrNombreColumna);
                            }
                        }
                    }

                    // Quantities are converted to the current culture's decimal separator. With
                    // "," as the culture's separator, "2.5" becomes "2,5"; with ".", "2,5" becomes
                    // "2.5". decimal.Parse in PrintTotalEach can then read the text with that
                    // culture.
                    string strDecimalSeparatorConfig = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    string strDecimalSeparator = ".";
                    if (strDecimalSeparatorConfig == ".")
                    {
                        strDecimalSeparator = ",";
                    }

                    //Recorriendo las lineas
                    this.Inventorys = new ObservableCollection<InventoryModel>();
                    this.ListInventorys = new List<InventoryModel>();
                    if (!string.IsNullOrEmpty(arrayArgs[7].ToString().Trim()))
                    {
                        this.pnlLocationEmty.IsVisible = false;
                        // These two lines keep the existing PnlLpn choice and show pnlQty only
                        // when PnlLpn is hidden. After them, exactly one of the two panels is
                        // visible.
                        this.pnlQty.IsVisible = !this.PnlLpn.IsVisible;
                        this.PnlLpn.IsVisible = !this.pnlQty.IsVisible;
                        // "|" separates lines and "^" separates fields within a line, the same
                        // separator the header field uses.
                        string[] arryLinea = arrayArgs[7].Split("|");
                        // Row takes its length from the first line. In the loop, Row[0] gets the
                        // line's fourth field, and positions 1 up to the header count minus one
                        // are copied from the line. Higher positions keep the values split from
                        // the first line.
                        this.Row = arryLinea[0].Split("^");
                        for (int intInd = 0; intInd <= arryLinea.Length - 1; intInd++)
                        {
                            // LineRegister supplies LpnId (field 0) and QualityStateId (field 2)
                            // directly. All other item values are read from Row.
                            string[] LineRegister = arryLinea[intInd].Split("^");
                            Console.WriteLine(LineRegister);
                            this.Row[0] = LineRegister[3];
                            for (int intColNum = 1; intColNum <= arrayArgs[6].Split("^").Length - 1; intColNum++)
                            {
                                this.Row[intColNum] = LineRegister[intColNum];
                            }

                            Console.WriteLine(this.Row);
                            // An empty column 10 or 13 counts as 0. Convert.ToInt64 needs a whole
                            // number, so "2.5" throws and stops the load.
                            string MuomPackingHeight = this.Row[10];
                            if (string.IsNullOrEmpty(MuomPackingHeight))
                            {
                                MuomPackingHeight = "0";
                            }

                            string UomPackingQty = this.Row[13];
                            if (string.IsNullOrEmpty(UomPackingQty))
                            {
                                UomPackingQty = "0";
                            }

                            // Row indexes up to 21 are read, so the first line needs at least 22
                            // fields or parsing stops with an exception. The weight in Row[19] is
                            // stored without separator conversion; LoadViewForm converts it when
                            // shown.
                            InventoryModel Item = new InventoryModel
                            {
                                LpnId = LineRegister[0],
                                QualityStateId = LineRegister[2],
                                LpiId = this.Row[21],
                                ItemId = this.Row[1],
                                Serial = this.Row[18],
                                lblSkuFrm = this.Row[0],
                                lblDescripcionFrm = this.Row[4],
                                txtQtyFrm = this.Row[5].ToString().Replace(strDecimalSeparator, strDecimalSeparatorConfig),
                                lblLpnFrm = this.Row[14],
                                lblLoteFrm = this.Row[15],
                                lblFechaFabricacionFrm = this.Row[16],
                                lblFechaExpedicionFrm = this.Row[17],
                                lblEstadoFrm = this.Row[20],
                                txtPeso = this.Row[19],
                                UomHandlingId = this.Row[6],
                                UomHandlingDescription = this.Row[7],
                                UomInboundId = this.Row[8],
                                UomInboundIdDescription = this.Row[9],
                                UomPackingId = this.Row[11],
                                UomPackingDescription = this.Row[12],
                                UomInboundEachValue = Convert.ToInt64(MuomPackingHeight),
                                MaiPackaging = Convert.ToInt64(UomPackingQty)
                            };
                            this.ListInventorys.Add(Item);
                        }

                        // Three "|"-separated lines give CountLines 3 and valid indexes 0 to 2.
                        CountLines = arryLinea.Count();
                        this.Inventorys = new ObservableCollection<InventoryModel>(this.ListInventorys);
                    }
                    else
                    {
                        // No lines: the location is shown as empty and both count panels are
                        // hidden.
                        this.pnlLocationEmty.IsVisible = true;
                        this.pnlQty.IsVisible = false;
                        this.PnlLpn.IsVisible = false;
                    }

                    // Filter sets lblTotal and rebuilds the form through InitView, which chooses
                    // the line to show.
                    Filter();
                }
                // This check runs even when the header field was blank, so the empty flag decides
                // the final panel state.
                if (this.LocationEmty == "N")
                {
                    this.pbLocationEmty.IsVisible = false;
                    this.pbLocationEmtyFrm.IsVisible = false;
                }
                else
                {
                    // Any value other than "N", including an empty one, hides both count panels
                    // here, even when lines were loaded.
                    this.pnlLocationEmty.IsVisible = true;
                    this.pnlQty.IsVisible = false;
                    this.PnlLpn.IsVisible = false;
                    this.pbLocationEmty.IsVisible = true;
                }

                if (this.ListInventorys.Count > 0)
                {
                    Console.WriteLine(this.ListInventorys[0]);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Loads the units of the current Inventory item from GetItemUom into ItemsPick and selects
        /// the default one. LoadViewForm starts it without awaiting, so ItemsPick and SelectedPick
        /// change some time after the line appears.
        /// </summary>
        private async void GetTypeQty()
        {
            //Retraso para por Evento Qty que me cambia el formulario.
            await System.Threading.Tasks.Task.Delay(500);
            List<TmtItemUom> GetItemsUom = new List<TmtItemUom>();
            // The dto is built after the 500 ms wait, so it uses the Inventory current at that
            // moment. A quick line change therefore loads the units of the newer line. ItemId must
            // convert to an int.
            TmtItemUomDto dto = new TmtItemUomDto()
            {
                NodeName = GlobalSetting.GetInstance().Login.selectedNode,
                ItemId = Convert.ToInt32(Inventory.ItemId),
            };
            
            PageDialog.ShowLoading("Cargando...");
            
            HttpResponseMessage httpResponse = await this.ApiManager.GetItemUom(dto);
            
            PageDialog.HideLoading();

            
            if (!httpResponse.IsSuccessStatusCode)
            {
                if (!(await this.IsRefreshToken(httpResponse)))
                {
                    this.NoSuccessApi("Ha ocurrido un error mientras procesaba los datos");
                    return;
                }

                this.GetTypeQty();
                return;
            }

            var result = await this.ConvertListData<TmtItemUom>(httpResponse);

            List<TmtItemUom> modulesFilter = new List<TmtItemUom>(result);
            foreach (TmtItemUom item in modulesFilter)
            {
                // A unit described "Caja" with ItuEachValue 12 becomes "Caja - (12)". The change
                // is made on the returned objects themselves.
                item.UomDescription = item.UomDescription + " - (" + item.ItuEachValue + ")";
                GetItemsUom.Add(item);
            }
            ItemsPick = new ObservableCollection<TmtItemUom>(GetItemsUom);
            // When units are returned, the first one marked UomDefault "Y" is selected, or null if
            // none is marked. An empty list selects a new blank TmtItemUom.
            SelectedPick = ItemsPick.Count() != 0 ? ItemsPick.Where(i=>i.UomDefault == "Y").FirstOrDefault() : new TmtItemUom();
            
        }

        /// <summary>
        /// Filter text; Filter acts only while it is null or empty.
        /// </summary>
        public string strFilterValue { get => _strFilterValue; set { if (string.Equals(strFilterValue, value, StringComparison.Ordinal)) return; _strFilterValue = value; OnPropertyChanged(); } }
        public Label lblTotal { get => _lblTotal; set { if (Equals(lblTotal, value)) return; _lblTotal = value; OnPropertyChanged(); } }
        private string _strFilterValue;
        private Label _lblTotal = new Label();

        /// <summary>
        /// Only the empty-filter case does anything. lblTotal gets the line count as text, for
        /// example "3", and InitView rebuilds the form.
        /// </summary>
        private async void Filter()
        {
            try
            {
                if (string.IsNullOrEmpty(this.strFilterValue))
                {
                    this.lblTotal.Text = this.ListInventorys.Count().ToString();
                    this.InitView();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        #endregion Properties Task

        #region Properties Form Lpn

        /// <summary>
        /// InitView reads it to choose between restarting at the first line and keeping
        /// CurrentTaskLineIndex. OnAceptarCommand sets it back to false on every exit through its
        /// finally block.
        /// </summary>
        private bool boolSave { get => _boolSave; set { if (_boolSave == value) return; _boolSave = value; OnPropertyChanged(); } }
        private bool _boolSave = false;
        public Button BtnPreviousRangeLpn { get => _BtnPreviousRangeLpn; set { if (Equals(BtnPreviousRangeLpn, value)) return; _BtnPreviousRangeLpn = value; OnPropertyChanged(); } }
        public Button BtnNextRangeLpn { get => _BtnNextRangeLpn; set { if (Equals(BtnNextRangeLpn, value)) return; _BtnNextRangeLpn = value; OnPropertyChanged(); } }
        public Button btnPanelAltQtyFrm { get => _btnPanelAltQtyFrm; set { if (Equals(btnPanelAltQtyFrm, value)) return; _btnPanelAltQtyFrm = value; OnPropertyChanged(); } }
        public Label lblQtyFrm { get => _lblQtyFrm; set { if (Equals(lblQtyFrm, value)) return; _lblQtyFrm = value; OnPropertyChanged(); } }
        public Label lblSku { get => _lblSku; set { if (Equals(lblSku, value)) return; _lblSku = value; OnPropertyChanged(); } }
        public Label lblCantidad { get => _lblCantidad; set { if (Equals(lblCantidad, value)) return; _lblCantidad = value; OnPropertyChanged(); } }
        public Label lblLpn { get => _lblLpn; set { if (Equals(lblLpn, value)) return; _lblLpn = value; OnPropertyChanged(); } }
        public Label lblLote { get => _lblLote; set { if (Equals(lblLote, value)) return; _lblLote = value; OnPropertyChanged(); } }
        public Label lblFechaFabricacion { get => _lblFechaFabricacion; set { if (Equals(lblFechaFabricacion, value)) return; _lblFechaFabricacion = value; OnPropertyChanged(); } }
        public Label lblDescripcion { get => _lblDescripcion; set { if (Equals(lblDescripcion, value)) return; _lblDescripcion = value; OnPropertyChanged(); } }
        public Label lblFechaExpedicion { get => _lblFechaExpedicion; set { if (Equals(lblFechaExpedicion, value)) return; _lblFechaExpedicion = value; OnPropertyChanged(); } }
        public Label lblEstado { get => _lblEstado; set { if (Equals(lblEstado, value)) return; _lblEstado = value; OnPropertyChanged(); } }
        /// <summary>
        /// Zero-based position of the shown line in Inventorys; the navigator text adds one.
        /// </summary>
        public long CurrentTaskLineIndex { get => _CurrentTaskLineIndex; set { if (_CurrentTaskLineIndex == value) return; _CurrentTaskLineIndex = value; OnPropertyChanged(); } }
        public StackLayout PnlNavigator { get => _PnlNavigator; set { if (Equals(PnlNavigator, value)) return; _PnlNavigator = value; OnPropertyChanged(); } }
        public StackLayout pnlLocationEmptyFrm { get => _pnlLocationEmptyFrm; set { if (Equals(pnlLocationEmptyFrm, value)) return; _pnlLocationEmptyFrm = value; OnPropertyChanged(); } }
        public StackLayout pbLocationEmtyFrm { get => _pbLocationEmtyFrm; set { if (Equals(pbLocationEmtyFrm, value)) return; _pbLocationEmtyFrm = value; OnPropertyChanged(); } }
        public StackLayout pnlAltQtyFrm { get => _pnlAltQtyFrm; set { if (Equals(pnlAltQtyFrm, value)) return; _pnlAltQtyFrm = value; OnPropertyChanged(); } }
        public StackLayout pnlPeso { get => _pnlPeso; set { if (Equals(pnlPeso, value)) return; _pnlPeso = value; OnPropertyChanged(); } }

        private Button _BtnPreviousRangeLpn = new Button();
        private Button _BtnNextRangeLpn = new Button();
        private Button _btnPanelAltQtyFrm = new Button();
        private Label _lblQtyFrm = new Label();
        private Label _lblSku = new Label();
        private Label _lblCantidad = new Label();
        private Label _lblLpn = new Label();
        private Label _lblLote = new Label();
        private Label _lblFechaFabricacion = new Label();
        private Label _lblDescripcion = new Label();
        private Label _lblFechaExpedicion = new Label();
        private Label _lblEstado = new Label();
        private long _CurrentTaskLineIndex = 0;
        private StackLayout _PnlNavigator = new StackLayout();
        private StackLayout _pnlLocationEmptyFrm = new StackLayout();
        private StackLayout _pbLocationEmtyFrm = new StackLayout();
        private StackLayout _pnlAltQtyFrm = new StackLayout();
        private StackLayout _pnlPeso = new StackLayout();
        private void InitView()
        {

            try
            {
                // Without a pending save the position restarts at 0. With one, Previous is enabled
                // whenever the index is above 0, whether or not it is the last line.
                if (!boolSave)
                {
                    //Primer indice
                    CurrentTaskLineIndex = 0;
                    this.BtnPreviousRangeLpn.IsEnabled = false;
                }
                else
                {
                    //Seleccionar uno del medio
                    if (CurrentTaskLineIndex > 0 & CurrentTaskLineIndex != ListInventorys.Count - 1)
                    {
                        this.BtnPreviousRangeLpn.IsEnabled = true;
                    }
                    else if (CurrentTaskLineIndex > 0) //Ultimo Indice
                    {
                        this.BtnPreviousRangeLpn.IsEnabled = true;
                    }
                    else
                    {
                        this.BtnPreviousRangeLpn.IsEnabled = false;
                    }
                }


                // Defaults for a shown line; the count branches below override parts of them.
                this.PnlNavigator.IsVisible = true;
                this.pnlLocationEmptyFrm.IsVisible = false;
                this.txtQtyFrm.IsVisible = false;
                this.txtQtyFrm.IsReadOnly = false;
                this.btnPanelAltQtyFrm.IsVisible = false;
                this.lblQtyFrm.IsVisible = false;
                this.pnlAltQtyFrm.IsVisible = false;
                this.lblSku.IsVisible = true;
                this.lblDescripcion.IsVisible = true;
                this.lblCantidad.IsVisible = true;
                this.lblLpn.IsVisible = true;
                this.lblLote.IsVisible = true;
                this.lblFechaFabricacion.IsVisible = true;
                this.lblFechaExpedicion.IsVisible = true;
                this.lblEstado.IsVisible = true;

                //Formulario Navegador
                if (ListInventorys.Count == 0)
                {
                    // InitViewForm clears the form before the empty-location panel is shown, so no
                    // values from an earlier location stay on screen.
                    InitViewForm();
                    this.PnlNavigator.IsVisible = false;
                    this.pnlLocationEmptyFrm.IsVisible = true;
                    if (this.chkLocationEmptyFrm.IsChecked)
                    {
                        this.pbLocationEmtyFrm.IsVisible = true;
                    }
                    // The quantity entry is made read-only here, and it stays hidden from the
                    // defaults above.
                    this.txtQtyFrm.IsReadOnly = true;
                    this.lblSku.IsVisible = false;
                    this.lblDescripcion.IsVisible = false;
                    this.lblCantidad.IsVisible = false;
                    this.lblLpn.IsVisible = false;
                    this.lblLote.IsVisible = false;
                    this.lblFechaFabricacion.IsVisible = false;
                    this.lblFechaExpedicion.IsVisible = false;
                    this.lblEstado.IsVisible = false;
                    this.pnlPeso.IsVisible = false;
                }
                else if (ListInventorys.Count == 1)
                {
                    LoadViewForm(0);
                    this.txtQtyFrm.IsVisible = true;
                    this.lblQtyFrm.IsVisible = true;
                    this.pnlPeso.IsVisible = true;
                    this.BtnNextRangeLpn.IsEnabled = false;
                    this.BtnPreviousRangeLpn.IsEnabled = false;
                }
                else
                {
                    this.pnlPeso.IsVisible = true;
                    this.txtQtyFrm.IsVisible = true;
                    this.lblQtyFrm.IsVisible = true;
                    LoadViewForm(0);
                    if (CurrentTaskLineIndex <= 0)
                    {
                        this.BtnPreviousRangeLpn.IsEnabled = false;
                    }
                    else
                    {
                        this.BtnPreviousRangeLpn.IsEnabled = true;
                    }

                    //Boton Siguiente confirmacion
                    if (!boolSave)
                    {
                        this.BtnNextRangeLpn.IsEnabled = true;
                        if (CurrentTaskLineIndex >= ListInventorys.Count - 1)
                        {
                            this.BtnNextRangeLpn.IsEnabled = false;
                        }
                    }
                    else
                    {
                        InitBtnNextRangeLpn();
                    }
                }

                InitNavegatorViewForm();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);                
            }
        }
        #endregion Properties Form Lpn

        #region Properties Form
        public Label lblSkuFrm { get => _lblSkuFrm; set { if (Equals(lblSkuFrm, value)) return; _lblSkuFrm = value; OnPropertyChanged(); } }
        public Label lblDescripcionFrm { get => _lblDescripcionFrm; set { if (Equals(lblDescripcionFrm, value)) return; _lblDescripcionFrm = value; OnPropertyChanged(); } }
        public Label lblLpnFrm { get => _lblLpnFrm; set { if (Equals(lblLpnFrm, value)) return; _lblLpnFrm = value; OnPropertyChanged(); } }
        public Label lblLoteFrm { get => _lblLoteFrm; set { if (Equals(lblLoteFrm, value)) return; _lblLoteFrm = value; OnPropertyChanged(); } }
        public Label lblFechaFabricacionFrm { get => _lblFechaFabricacionFrm; set { if (Equals(lblFechaFabricacionFrm, value)) return; _lblFechaFabricacionFrm = value; OnPropertyChanged(); } }
        public Label lblFechaExpedicionFrm { get => _lblFechaExpedicionFrm; set { if (Equals(lblFechaExpedicionFrm, value)) return; _lblFechaExpedicionFrm = value; OnPropertyChanged(); } }
        public Label lblEstadoFrm { get => _lblEstadoFrm; set { if (Equals(lblEstadoFrm, value)) return; _lblEstadoFrm = value; OnPropertyChanged(); } }
        public Entry txtQtyFrm { get => _txtQtyFrm; set { if (Equals(txtQtyFrm, value)) return; _txtQtyFrm = value; OnPropertyChanged(); } }
        public Entry txtPeso { get => _txtPeso; set { if (Equals(txtPeso, value)) return; _txtPeso = value; OnPropertyChanged(); } }
        public Entry txtQty { get => _txtQty; set { if (Equals(txtQty, value)) return; _txtQty = value; OnPropertyChanged(); } }
        public Entry txtAltQty { get => _txtAltQty; set { if (Equals(txtAltQty, value)) return; _txtAltQty = value; OnPropertyChanged(); } }
        public string strValuesFrm { get => _strValuesFrm; set { if (string.Equals(strValuesFrm, value, StringComparison.Ordinal)) return; _strValuesFrm = value; OnPropertyChanged(); } }
        public StackLayout pnlForm { get => _pnlForm; set { if (Equals(pnlForm, value)) return; _pnlForm = value; OnPropertyChanged(); } }

        private Label _lblSkuFrm = new Label();
        private Label _lblDescripcionFrm = new Label();
        private Label _lblLpnFrm = new Label();
        private Label _lblLoteFrm = new Label();
        private Label _lblFechaFabricacionFrm = new Label();
        private Label _lblFechaExpedicionFrm = new Label();
        private Label _lblEstadoFrm = new Label();
        private Entry _txtQtyFrm = new Entry();
        private Entry _txtPeso = new Entry();
        private Entry _txtQty = new Entry();
        private Entry _txtAltQty = new Entry();
        private string _strValuesFrm;
        private StackLayout _pnlForm = new StackLayout();

        /// <summary>
        /// Blanks every form field, zeroes TxtQtyPack and focuses the quantity entry when the form
        /// panel is visible, so the next count starts empty.
        /// </summary>
        private void InitViewForm()
        {
            this.lblSkuFrm.Text = string.Empty;
            this.lblDescripcionFrm.Text = string.Empty;
            this.txtQtyFrm.Text = string.Empty;
            this.lblLpnFrm.Text = string.Empty;
            this.lblLoteFrm.Text = string.Empty;
            this.lblFechaFabricacionFrm.Text = string.Empty;
            this.lblFechaExpedicionFrm.Text = string.Empty;
            this.lblEstadoFrm.Text = string.Empty;
            this.txtPeso.Text = "";
            this.strValuesFrm = string.Empty;
            this.TxtQtyPack = 0;
            if (this.pnlForm.IsVisible)
            {
                this.txtQtyFrm.Focus();
            }
        }
        public Label LblAltUomFrm { get => _LblAltUomFrm; set { if (Equals(LblAltUomFrm, value)) return; _LblAltUomFrm = value; OnPropertyChanged(); } }
        public Label LblUoMWeigth { get => _LblUoMWeigth; set { if (Equals(LblUoMWeigth, value)) return; _LblUoMWeigth = value; OnPropertyChanged(); } }
        private Label _LblAltUomFrm = new Label();
        private Label _LblUoMWeigth = new Label();

        /// <summary>
        /// Copies Inventorys[index] into the form and sets Inventory from CurrentTaskLineIndex. It
        /// then chooses the alternative unit label, shows the weight product and starts GetTypeQty.
        /// An out-of-range index or a null text field throws, is written to the console, and leaves
        /// the form partly filled.
        /// </summary>
        private void LoadViewForm(int index)
        {
            try
            {
                // The same separator swap as in SetTaskLocationContent. Here it also covers the
                // weight text, which was stored without conversion.
                string strDecimalSeparatorConfig = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                string strDecimalSeparator;
                if (strDecimalSeparatorConfig == ".")
                {
                    strDecimalSeparator = ",";
                }
                else
                {
                    strDecimalSeparator = ".";
                }

                lblSkuFrm.Text = Inventorys[index].lblSkuFrm;
                lblDescripcionFrm.Text = Inventorys[index].lblDescripcionFrm;
                txtQtyFrm.Text = Inventorys[index].txtQtyFrm.Replace(strDecimalSeparator, strDecimalSeparatorConfig);
                lblLpnFrm.Text = Inventorys[index].lblLpnFrm;
                lblLoteFrm.Text = Inventorys[index].lblLoteFrm;
                lblFechaFabricacionFrm.Text = Inventorys[index].lblFechaFabricacionFrm;
                lblFechaExpedicionFrm.Text = Inventorys[index].lblFechaExpedicionFrm;
                txtPeso.Text = Inventorys[index].txtPeso.Replace(strDecimalSeparator, strDecimalSeparatorConfig);
                lblEstadoFrm.Text = Inventorys[index].lblEstadoFrm;
                strValuesFrm = Inventorys[index].strValuesFrm;
                if (this.pnlForm.IsVisible)
                {
                    this.txtQtyFrm.Focus();
                }

                // Callers pass either CurrentTaskLineIndex or 0. Inventory matches the labels just
                // filled only when the two indexes are equal.
                int intIndex = (int)CurrentTaskLineIndex;
                this.Inventory = this.Inventorys[intIndex];
                // The alternative-quantity button appears unless handling, inbound and packing
                // units are all the same. While it is visible the form counts in packs of the
                // picked unit; otherwise the typed quantity is counted.
                if (this.Inventory.UomHandlingId == Inventory.UomInboundId && this.Inventory.UomHandlingId == this.Inventory.UomPackingId)
                {
                    this.btnPanelAltQtyFrm.IsVisible = false;
                }
                else
                {
                    this.btnPanelAltQtyFrm.IsVisible = true;
                }

                // The label names the handling unit when it differs from the inbound unit,
                // otherwise the packing unit when that differs. When all three are equal, the text
                // from the previous line stays.
                if (Inventory.UomHandlingId != this.Inventory.UomInboundId)
                {
                    LblAltUomFrm.Text = Inventory.UomHandlingDescription;
                }
                else
                {
                    if (Inventory.UomInboundId != this.Inventory.UomPackingId)
                    {
                        LblAltUomFrm.Text = Inventory.UomPackingDescription;
                    }
                }

                this.lblQtyFrm.Text = Inventory.UomInboundIdDescription;
                // PrintTotalEach runs after txtQtyFrm and txtPeso are set, so the weight shown
                // belongs to this line.
                this.PrintTotalEach();
                this.GetTypeQty();
                // Shows whatever InventoryModel's ToString returns for the line.
                LblUoMWeigth.Text = Inventorys[index].ToString();
                // Reset after loading so packs typed for one line are never sent for the next.
                this.TxtQtyPack = 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public Label LblWeight { get => _LblWeight; set { if (Equals(LblWeight, value)) return; _LblWeight = value; OnPropertyChanged(); } }
        private Label _LblWeight = new Label();

        /// <summary>
        /// Multiplies quantity by weight using the current culture's number format. For example,
        /// "3" and "2.5" in a "." culture give "7.5". Empty or non-numeric text blanks LblWeight
        /// instead of raising an error.
        /// </summary>
        private void PrintTotalEach()
        {
            try
            {
                decimal Qty = decimal.Parse(this.txtQtyFrm.Text);
                decimal PackHigh = decimal.Parse(this.txtPeso.Text);
                this.LblWeight.Text = (Qty * PackHigh).ToString();
            }
            catch (Exception)
            {
                this.LblWeight.Text = string.Empty;
            }
        }

        public Label LblRangeLpn { get => _LblRangeLpn; set { if (Equals(LblRangeLpn, value)) return; _LblRangeLpn = value; OnPropertyChanged(); } }
        private Label _LblRangeLpn = new Label();
        
        /// <summary>
        /// Shows the one-based position: index 1 of 4 lines reads "2 de 4". With no lines the label
        /// stays blank.
        /// </summary>
        private void InitNavegatorViewForm()
        {
            try
            {
                LblRangeLpn.Text = string.Empty;
                if (ListInventorys.Count != 0)
                {
                    LblRangeLpn.Text = $"{CurrentTaskLineIndex + 1} de {CountLines}";
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        /// <summary>
        /// Called after a step back. It re-enables both buttons, then clamps the index at 0 and
        /// disables Previous there.
        /// </summary>
        private void InitBtnPreviousRangeLpn()
        {
            this.BtnNextRangeLpn.IsEnabled = true;
            this.BtnPreviousRangeLpn.IsEnabled = true;
            if (CurrentTaskLineIndex <= 0)
            {
                CurrentTaskLineIndex = 0;
                this.BtnPreviousRangeLpn.IsEnabled = false;
            }
        }
        
        /// <summary>
        /// Called after a step forward. It enables Previous, and at or past the end it clamps the
        /// index to CountLines - 1 and disables Next. Below the end it leaves Next as it was.
        /// </summary>
        private void InitBtnNextRangeLpn()
        {
            this.BtnPreviousRangeLpn.IsEnabled = true;
            if (CurrentTaskLineIndex >= CountLines - 1)
            {
                CurrentTaskLineIndex = CountLines - 1;
                this.BtnNextRangeLpn.IsEnabled = false;
            }
        }
        
        /// <summary>
        /// Focuses the form's quantity entry when the form panel is visible, otherwise txtQty.
        /// Called after moving to the previous location.
        /// </summary>
        private void SetFilter()
        {
            if (this.pnlForm.IsVisible)
            {
                this.txtQtyFrm.Focus();
                return;
            }

            this.txtQty.Focus();
        }
        public string vbLf { get => _vbLf; set { if (string.Equals(vbLf, value, StringComparison.Ordinal)) return; _vbLf = value; OnPropertyChanged(); } }
        private string _vbLf;
        #endregion Properties Form

        /// <summary>
        /// Builds the confirmation text. When the handling and inbound units match, it is the
        /// quantity plus the handling unit's description. Otherwise the quantity is split by
        /// UomInboundEachValue into whole packing units and a handling-unit remainder, each on its
        /// own line. For example, 25 with an each value of 12 gives 2 packing units and 1 handling
        /// unit, while 24 gives only the packing part.
        /// </summary>
        private string GetFormatQty(decimal Cantidad)
        {
            string TotalQty = string.Empty;
            if (this.Inventory.UomHandlingId == this.Inventory.UomInboundId)
            {
                TotalQty = Cantidad.ToString() + " " + this.Inventory.UomHandlingDescription;
            }
            else
            {
                // A zero UomInboundEachValue throws DivideByZeroException. OnAceptarCommand
                // catches it and shows its generic error alert.
                decimal CantidadInned = Math.Floor((Cantidad / this.Inventory.UomInboundEachValue));
                decimal CantidadPackRest = (Cantidad % this.Inventory.UomInboundEachValue);
                TotalQty = "\n" + CantidadInned.ToString() + " " + this.Inventory.UomPackingDescription.Trim();
                if (CantidadPackRest > 0)
                {
                    TotalQty = TotalQty + "\n" + CantidadPackRest.ToString() + " " + this.Inventory.UomHandlingDescription;
                }
            }

            return TotalQty;
        }
        #region OnEvents
        /// <summary>
        /// Asks the API for the task's next line and loads the returned record as InitData does.
        /// The dto is built before the task check, and the task is read again from GlobalSetting on
        /// each call.
        /// </summary>
        private async void OnNextUbicationCommand()
        {
            LoginModel user = GlobalSetting.GetInstance().Login;
            Task = GlobalSetting.GetInstance().Task;
            InvTaskDto dto = new InvTaskDto()
            {
                NodeName = user.selectedNode,
                UserName = user.user_name,
            };
            if (Task == null) return;
            PageDialog.ShowLoading("Cargando información");
            int TaskRefId = Convert.ToInt32(Task.TskRefId);
            var httpResponse = await this.ApiManager.GetInvTaskNextLineById(TaskRefId, dto);
            PageDialog.HideLoading();

            if (!httpResponse.IsSuccessStatusCode)
            {
                if (!(await this.IsRefreshToken(httpResponse)))
                {
                    this.NoSuccessApi("Ha ocurrido un error inesperado.");
                    return;
                }

                this.OnNextUbicationCommand();
                return;
            }

            var result = await this.ConvertListData<string>(httpResponse);

            List<string> myString = new List<string>(result);

            SetTaskLocationContent(myString.FirstOrDefault());
        }

        /// <summary>
        /// Works like OnNextUbicationCommand for the previous line, then moves focus through
        /// SetFilter.
        /// </summary>
        private async void OnPreviousUbicationCommand()
        {
            LoginModel user = GlobalSetting.GetInstance().Login;
            Task = GlobalSetting.GetInstance().Task;
            InvTaskDto dto = new InvTaskDto()
            {
                NodeName = user.selectedNode,
                UserName = user.user_name,
            };
            if (Task == null) return;
            PageDialog.ShowLoading("Cargando información");
            int TaskRefId = Convert.ToInt32(Task.TskRefId);
            var httpResponse = await this.ApiManager.GetInvTaskPreviousLineById(TaskRefId, dto);
            PageDialog.HideLoading();

            if (!httpResponse.IsSuccessStatusCode)
            {
                if (!(await this.IsRefreshToken(httpResponse)))
                {
                    this.NoSuccessApi("Ha ocurrido un error inesperado.");
                    return;
                }

                this.OnPreviousUbicationCommand();
                return;
            }

            var result = await this.ConvertListData<string>(httpResponse);

            List<string> myString = new List<string>(result);

            SetTaskLocationContent(myString.FirstOrDefault());
            SetFilter();
        }

        public string CurrentViewType { get => _CurrentViewType; set { if (string.Equals(CurrentViewType, value, StringComparison.Ordinal)) return; _CurrentViewType = value; OnPropertyChanged(); } }
        public StackLayout PnlLpn { get => _PnlLpn; set { if (Equals(PnlLpn, value)) return; _PnlLpn = value; OnPropertyChanged(); } }

        private string _CurrentViewType = "Form";
        private StackLayout _PnlLpn = new StackLayout();
        /// <summary>
        /// Toggles between the quantity form and the LPN panel. Going back to the form reruns
        /// InitView, which returns to the first line unless a save is pending. Any other
        /// CurrentViewType value leaves everything unchanged.
        /// </summary>
        private void OnChangeViewCommand()
        {
            try
            {
                switch (CurrentViewType)
                {
                    case "Form":
                        CurrentViewType = "View";
                        this.PnlLpn.IsVisible = true;
                        this.pnlQty.IsVisible = false;
                        break;
                    case "View":
                        CurrentViewType = "Form";
                        this.pnlQty.IsVisible = true;
                        this.PnlLpn.IsVisible = false;
                        this.InitView();
                        break;
                }
            }
            catch (Exception ex)
            {
                PageDialog.Alert(ex.Message, "Error", "Aceptar");
            }
        }

        /// <summary>
        /// Steps one line forward. Clamping runs before LoadViewForm, so an index past the end is
        /// pulled back before loading. With 3 lines at index 2, the index goes to 3, is clamped
        /// back to 2, and the last line reloads.
        /// </summary>
        private void BtnNextRangeLpn_Click()
        {
            try
            {
                CurrentTaskLineIndex += 1;
                InitBtnNextRangeLpn();
                InitNavegatorViewForm();
                LoadViewForm((int)CurrentTaskLineIndex);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private void BtnPreviousRangeLpn_Click()
        {
            try
            {
                CurrentTaskLineIndex -= 1;
                InitBtnPreviousRangeLpn();
                InitNavegatorViewForm();
                LoadViewForm((int)CurrentTaskLineIndex);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public Entry txtAltQtyFrm { get => _txtAltQtyFrm; set { if (Equals(txtAltQtyFrm, value)) return; _txtAltQtyFrm = value; OnPropertyChanged(); } }
        public Button btnPanelAltQty { get => _btnPanelAltQty; set { if (Equals(btnPanelAltQty, value)) return; _btnPanelAltQty = value; OnPropertyChanged(); } }
        private Entry _txtAltQtyFrm = new Entry();
        private Button _btnPanelAltQty = new Button();


        /// <summary>
        /// Counts the current line. It picks the item by view type, converts the entry into a
        /// quantity and asks for confirmation. It then posts CreateCountInventory and, on a SUCCESS
        /// reply, moves to the next line or location. Any exception hides the loading dialog and
        /// shows a generic error.
        /// </summary>
        private async void OnAceptarCommand()
        {
            try
            {
                string strMensaje = string.Empty;
                decimal numQty = new decimal();
                decimal numAltQty = new decimal();
                // The index is read once, so later index moves in this method do not change which
                // item is counted.
                int intIndex = (int)this.CurrentTaskLineIndex;

                InventoryModel CurrentItem = new InventoryModel();
                switch (this.CurrentViewType)
                {
                    case "Form":
                    {
                        //Esto se realiza para confirmar la ultima tarea y reinicacia las lineas ve los Lpn
                        if (Inventorys.Count == 0)
                        {
                            // InitData is not awaited. LoadViewForm and the button helpers below
                            // run on the lines present before the reload, and BtnNextLine is
                            // checked in its current state.
                            this.InitData();
                            this.LoadViewForm(intIndex);
                            this.InitNavegatorViewForm();
                            this.InitBtnNextRangeLpn();
                            this.InitBtnPreviousRangeLpn();
                            if (this.BtnNextLine.IsEnabled)
                            {
                                this.OnNextUbicationCommand();
                            }

                            boolSave = false;
                            return;
                        }
                        else
                        {
                            // Form mode counts the line at CurrentTaskLineIndex.
                            CurrentItem = Inventorys[intIndex];
                        }
                        break;
                    }
                    case "View":
                    {
                        if (Inventorys.Count == 0)
                        {
                            this.InitData();
                            this.LoadViewForm(intIndex);
                            this.InitNavegatorViewForm();
                            this.InitBtnNextRangeLpn();
                            this.InitBtnPreviousRangeLpn();
                            if (this.BtnNextLine.IsEnabled)
                            {
                                this.OnNextUbicationCommand();
                            }

                            return;
                        }
                        else
                        {
                            boolSave = false;
                            // View mode counts this.Inventory, set by the InventoryAceptClicked
                            // message or the last LoadViewForm. Its quantity is copied into the
                            // form entry, which the calculation below reads.
                            CurrentItem = this.Inventory;
                            this.txtQtyFrm.Text = this.Inventory.txtQtyFrm;
                        }
                        break;
                    }
                    // An unknown view type does nothing.
                    default:
                        return;
                }                

                this.Inventory = CurrentItem;

                decimal qty = 0;
                decimal eQty = 0;
                //Calcular Inner
                if (this.CurrentViewType == "Form" && this.btnPanelAltQtyFrm.IsVisible)
                {
                    // For example, 3 packs with a picked each value of 12 give 36. A null
                    // SelectedPick throws here and ends in the generic error alert.
                    qty = Convert.ToDecimal(this.TxtQtyPack);
                    eQty = this.SelectedPick.ItuEachValue;
                    numQty += qty * eQty;
                }
                else
                {
                    // The quantity typed in the form (or on the card), in the inbound unit.
                    numQty += Util.CTypeDecimal(this.txtQtyFrm.Text) * CurrentItem.UomInboundEachValue;
                }

                // Reading numQty back as a nullable decimal lets one check catch both a missing
                // and a zero quantity. For example, 0 packs ends with the "Ingrese la cantidad"
                // alert and nothing is sent.
                decimal? realqty = Util.CTypeNDecimal(numQty.ToString());
                if (!realqty.HasValue || realqty.Value == 0)
                {
                    // The alert is not awaited; the method returns immediately.
                    _ = this.PageDialog.AlertAsync("Ingrese la cantidad", "Acción no permitida", "Aceptar");
                    return;
                }

                // GetFormatQty formats the quantity for the prompt. Cancelling skips the post and
                // stays on the current line.
                string strMessage = $"Confirmar {GetFormatQty(realqty.Value)}!";
                if (await this.PageDialog.ConfirmAsync(strMessage, "Confirmar", "Aceptar", "Cancelar"))
                {
                    //Calcula el total cantidad + factor segun el volver a Recolectar.
                    if (CurrentItem.UomHandlingId != CurrentItem.UomInboundId)
                    {
                        numQty += numAltQty;
                    }
                    else
                    {
                        if (CurrentItem.UomInboundId != CurrentItem.UomPackingId)
                        {
                            numQty += (numAltQty * CurrentItem.MaiPackaging);
                        }
                    }

                    CurrentItem.UomPackingDescription = CurrentItem.UomPackingDescription;
                    // The item object gets MaiPackaging as its packing each value before the post.
                    CurrentItem.UomPackingEachValue = CurrentItem.MaiPackaging;

                
                    LoginModel user = GlobalSetting.GetInstance().Login;
                    // An empty LpiId is sent as 0; any other value must parse as a long.
                    long lpiId = this.Inventory.LpiId == "" ? 0 : long.Parse(this.Inventory.LpiId);

                    // LocationId, LpnId, ItemId and QualityStateId are parsed as long here. A
                    // non-numeric id throws before anything is sent and ends in the generic error
                    // alert. Wheigh is sent as 0 and Fields as empty text.
                    CreateInvCountQuery dto = new CreateInvCountQuery()
                    {
                        NodeName = user.selectedNode,
                        OwnerId = user.selectedOwner_id,
                        DepotId = user.selectedDepot_id,
                        UserName = user.user_name,
                        TaskId = Task.TskId,
                        LocationType = "U",
                        LocationId =  long.Parse(LocationId),
                        LpnId = (decimal)long.Parse(this.Inventory.LpnId),
                        LpiId = lpiId,
                        ItemId = long.Parse(this.Inventory.ItemId),
                        Qty = numQty,
                        Wheigh = 0,
                        QualityStateId = long.Parse(this.Inventory.QualityStateId),
                        Lot = this.Inventory.lblLoteFrm,
                        CreatedDate = this.Inventory.lblFechaFabricacionFrm,
                        ExpDate = this.Inventory.lblFechaExpedicionFrm,
                        SerialNumbers = this.Inventory.Serial,
                        Fields = $"",
                    };

                    PageDialog.ShowLoading("Enviando información");
                    var httpResponse = await this.ApiManager.CreateCountInventory(dto);
                    PageDialog.HideLoading();
                    // The post is retried only once after a successful token refresh. A second
                    // failure shows the error and stops.
                    if (!httpResponse.IsSuccessStatusCode)
                    {
                        if (!(await this.IsRefreshToken(httpResponse)))
                        {
                            this.NoSuccessApi("Hubo un problema al enviar los datos");
                            return;
                        }

                        PageDialog.ShowLoading("Enviando información");
                        httpResponse = await this.ApiManager.CreateCountInventory(dto);
                        PageDialog.HideLoading();
                        if (!httpResponse.IsSuccessStatusCode)
                        {
                            this.NoSuccessApi("Hubo un problema al enviar los datos");
                            return;
                        }
                    }


                    // The first message decides the outcome: it must contain SUCCESS in any letter
                    // case, otherwise it is shown as the error. An empty message list throws and
                    // ends in the generic alert.
                    var result = await this.ConvertListData<string>(httpResponse);

                    List<string> messages = new List<string>(result);

                    if (!messages[0].ToUpper().Contains("SUCCESS"))
                    {
                        await this.PageDialog.AlertAsync(messages[0] ?? "", "Ha ocurrido un error", "Aceptar");
                        return;
                        
                    }

                    

                    // After a saved count, an enabled range button moves to the next line of this
                    // location. Only when that button is disabled, as at the last line, does an
                    // enabled BtnNextLine load the next location.
                    if (this.BtnNextRangeLpn.IsEnabled)
                    {
                        //Parte logica para rango de lpn
                        BtnNextRangeLpn_Click();

                    }
                    else if (this.BtnNextLine.IsEnabled)
                    {
                        //Parte logica para sku o linea
                        this.OnNextUbicationCommand();
                        this.boolSave = true;
                    }
                }

                this.boolSave = false;
            }
            catch (Exception)
            {
                // Hiding the loading dialog here covers exceptions thrown while it is shown.
                PageDialog.HideLoading();
                this.PageDialog.Alert("Ha ocurrido algo inesperado, vuélvelo a intentar.", "Error", "Aceptar");
                return;
            }
            finally
            {
                this.boolSave = false;
            }
        }
        /// <summary>
        /// Shows four actions and navigates through Shell to the matching page. The query carries
        /// the location text, the location id or the SKU. Any other returned text, including an
        /// empty one, does nothing.
        /// </summary>
        private async void OnMenuCommand()
        {
            string[] options = new string[] { "Adicionar", "Conteos en la ubicación", "Lista de Ubicaciones", "Lectura de Codigos" };
            var action = await this.PageDialog.ActionSheetAsync("Escoge una opción", "Cancelar", null, CancellationToken.None, options);
            if(!string.IsNullOrEmpty(action))
            {
                switch (action)
                {
                    case "Adicionar":
                        // The add page also gets locationType=U, the same location type
                        // OnAceptarCommand posts.
                        await Xamarin.Forms.Shell.Current.GoToAsync("/AddInventoryPage" + $"?ubication={this.LblTaskLocation.Text}&locationId={this.LocationId.ToString()}&locationType=U"); 
                        break;
                    case "Conteos en la ubicación":
                        await Xamarin.Forms.Shell.Current.GoToAsync("/CountUbicationInventoryPage" + $"?locationId={this.LocationId}");
                        break;
                    case "Lista de Ubicaciones":
                        await Xamarin.Forms.Shell.Current.GoToAsync("/ListUbicationsInventoryPage" + $"?locationId={this.LocationId}");
                        break;
                    case "Lectura de Codigos":
                        await Xamarin.Forms.Shell.Current.GoToAsync("/CodeReadingInventoryPage" + $"?code={this.lblSkuFrm.Text}");
                        break;
                }
            }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Sends the location's empty flag as 'Y' or 'N', taken from chkLocationEmty, for the
        /// current task line. A reply without SUCCESS is shown as an error; a successful reply
        /// changes nothing on screen.
        /// </summary>
        public async void ConfirmEmptyUbication()
        {

            LoginModel user = GlobalSetting.GetInstance().Login;

            char emptyUbi = this.chkLocationEmty.IsChecked ? 'Y' : 'N';
            SetInventoryLineEmptyDto dto = new SetInventoryLineEmptyDto()
            {
                Intl_id = long.Parse(this.InventoryTaskLineId),
                NodeName = user.selectedNode,
                UserName = user.user_name, 
                Empty = emptyUbi

             };

            PageDialog.ShowLoading("Enviando información");
            HttpResponseMessage httpResponse = await this.ApiManager.SetInventoryTaskLineEmpty(dto);
            PageDialog.HideLoading();

            if (!httpResponse.IsSuccessStatusCode)
            {
                if (!(await this.IsRefreshToken(httpResponse)))
                {
                    this.NoSuccessApi("Hubo un problema al enviar los datos");
                    return;
                }

                this.ConfirmEmptyUbication();
                return;
            }

            //Validamos la respuesta
            var result = await this.ConvertListData<string>(httpResponse);

            List<string> messages = new List<string>(result);

            // As in OnAceptarCommand, the first message must contain SUCCESS in any letter case.
            if (!messages[0].ToUpper().Contains("SUCCESS"))
            {
                await this.PageDialog.AlertAsync(messages[0] ?? "", "Ha ocurrido un error", "Aceptar");
            }

            
        }
        #endregion Methods
    }
}
