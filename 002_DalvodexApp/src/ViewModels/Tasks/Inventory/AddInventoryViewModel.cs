/*
 * Drives an inventory count screen: the user gives a location, an LPN, an item code, a quality
 * state and quantities, and the view model posts one count record to the API. An enter-key message
 * runs SearchCodigo, which reads a pipe-separated item record, fills the form and shows the lot,
 * date, weight and serial panels that the record flags. GetTypeQty then loads the item's units for
 * the pack quantity. OnAceptarCommand validates the form, adds the typed, alternate and pack
 * quantities, asks for two confirmations and sends CreateCountInventory. Login, task and serial
 * list are shared through the GlobalSetting singleton, and the view model holds the Label, Entry,
 * Button and StackLayout instances whose Text, visibility and focus it sets directly.
 */
using Acr.UserDialogs;
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Access;
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks;
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;
using Dalvodex.App.ViewModels.Tasks.Templates;
using Dalvodex.App.Views.Tasks.Inventory;
using Dalvodex.App.Views.Tasks;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Tasks.Inventory
{
    /// <summary>
    /// Shell copies the navigation query values "ubication", "locationId" and "locationType" into
    /// these three properties, whose setters unescape them; a non-empty locationId puts Initialize
    /// into fixed-location mode.
    /// </summary>
    [QueryProperty(nameof(Ubication), "ubication")]
    [QueryProperty(nameof(LocationId), "locationId")]
    [QueryProperty(nameof(LocationType), "locationType")]
    public class AddInventoryViewModel : BaseViewModel
    {
        /// <summary>
        /// Flag value compared with the lot, manufacture date, expiry date, weight and serial
        /// fields of the item record; only an exact "Y" shows the matching panel.
        /// </summary>
        private const string Yes = "Y";
        private const string No = "N";

        /// <summary>
        /// Set to true while Initialize and OnAceptarCommand run and cleared in their finally
        /// blocks, so it is false again on every exit path, including early returns after an alert.
        /// </summary>
        private bool _boolValidandoFechas = false;
        public bool boolValidandoFechas
        {
            get => _boolValidandoFechas;
            set => SetValue(ref _boolValidandoFechas, value);
        }
        /// <summary>
        /// False after Initialize and ClearForm, and true only once SearchCodigo has read at least
        /// one item line.
        /// </summary>
        private bool _IsDetailVisible = false;
        public bool IsDetailVisible
        {
            get => _IsDetailVisible;
            set => SetValue(ref _IsDetailVisible, value);
        }
        private string _ubication;
        public string Ubication
        {
            get => _ubication;
            // The early return compares the raw incoming value with the stored, already unescaped
            // one. Setting "A B" again returns at once, but setting "A%20B" again passes the
            // check, stores "A B" once more and raises a change. Uri.UnescapeDataString throws
            // ArgumentNullException for a null value that differs from the stored one.
            set
            {
                if (string.Equals(_ubication, value, StringComparison.Ordinal))
                    return;

                _ubication = Uri.UnescapeDataString(value);
                OnPropertyChanged();
            }
        }
        private string _locationId;
        public string LocationId
        {
            get => _locationId;
            set
            {
                // Same rule as Ubication: compare raw, store unescaped. OnAceptarCommand later
                // turns this string into the long LocationId of the count.
                if (string.Equals(_locationId, value, StringComparison.Ordinal))
                    return;

                _locationId = Uri.UnescapeDataString(value);
                OnPropertyChanged();
            }
        }
        private string _locationType;
        public string LocationType
        {
            get => _locationType;
            set
            {
                if (string.Equals(_locationType, value, StringComparison.Ordinal))
                    return;

                _locationType = Uri.UnescapeDataString(value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each control field starts with its own instance, so Initialize, ClearForm and
        /// SearchCodigo can set Text, IsVisible and focus on them even before another instance is
        /// assigned through a public setter.
        /// </summary>
        private Label _LblCurrentUser = new Label();
        private Label _LblTitle = new Label();
        private Label _LblSku = new Label();
        private Label _LblAltUom = new Label();
        private Label _LblUoM = new Label();
        private Label _LblCantidad = new Label();
        private Label _LnkCantidad = new Label();
        private Entry _TxtLpn = new Entry();
        private Entry _TxtCodigo = new Entry();
        private Entry _TxtUbicacion = new Entry();
        private Entry _txtQty = new Entry();
        private Entry _txtAltQty = new Entry();
        private Entry _TxtDescripcion = new Entry();
        private Entry _TxtLote = new Entry();
        private Entry _TxtFechaFabricacion = new Entry();
        private Entry _TxtFechaVencimiento = new Entry();
        private Entry _TxtPeso = new Entry();
        private Button _BtnLocationSelect = new Button();
        private Button _btnBuscarUbicacion = new Button();
        private Button _btnUbicacionClear = new Button();
        private StackLayout _PnlEncabezadoMaterial = new StackLayout();
        private StackLayout _pnlAltQty = new StackLayout();
        private StackLayout _PnlDetail = new StackLayout();
        private StackLayout _pnlEstado = new StackLayout();
        private StackLayout _PnlLote = new StackLayout();
        private StackLayout _PnlFabricacion = new StackLayout();
        private StackLayout _PnlVencimiento = new StackLayout();
        private StackLayout _PnlPeso = new StackLayout();
        private Button _btnPanelAltQty = new Button();

        /// <summary>
        /// These setters raise a change only when a whole control is replaced; changing a control's
        /// Text or IsVisible goes through the control itself, not through this view model.
        /// </summary>
        public Label LblCurrentUser { get => _LblCurrentUser; set => SetValue(ref _LblCurrentUser, value); }
        public Label LblTitle { get => _LblTitle; set => SetValue(ref _LblTitle, value); }
        public Label LblSku { get => _LblSku; set => SetValue(ref _LblSku, value); }
        public Label LblAltUom { get => _LblAltUom; set => SetValue(ref _LblAltUom, value); }
        public Label LblUoM { get => _LblUoM; set => SetValue(ref _LblUoM, value); }
        public Label LblCantidad { get => _LblCantidad; set => SetValue(ref _LblCantidad, value); }
        public Label LnkCantidad { get => _LnkCantidad; set => SetValue(ref _LnkCantidad, value); }
        public Entry TxtLpn { get => _TxtLpn; set => SetValue(ref _TxtLpn, value); }
        public Entry TxtCodigo { get => _TxtCodigo; set => SetValue(ref _TxtCodigo, value); }
        public Entry TxtUbicacion { get => _TxtUbicacion; set => SetValue(ref _TxtUbicacion, value); }
        public Entry txtQty { get => _txtQty; set => SetValue(ref _txtQty, value); }
        public Entry txtAltQty { get => _txtAltQty; set => SetValue(ref _txtAltQty, value); }
        public Entry TxtDescripcion { get => _TxtDescripcion; set => SetValue(ref _TxtDescripcion, value); }
        public Entry TxtLote { get => _TxtLote; set => SetValue(ref _TxtLote, value); }
        public Entry TxtFechaFabricacion { get => _TxtFechaFabricacion; set => SetValue(ref _TxtFechaFabricacion, value); }
        public Entry TxtFechaVencimiento { get => _TxtFechaVencimiento; set => SetValue(ref _TxtFechaVencimiento, value); }
        public Entry TxtPeso { get => _TxtPeso; set => SetValue(ref _TxtPeso, value); }

        /// <summary>
        /// Number of packs of the SelectedPick unit. OnAceptarCommand multiplies it by
        /// SelectedPick.ItuEachValue, and a non-zero value lets the quantity check pass even when
        /// txtQty is empty. ClearForm resets it to 0.
        /// </summary>
        private long _TxtQtyPack = 0;
        public long TxtQtyPack
        {
            get => _TxtQtyPack;
            set
            {
                if (_TxtQtyPack == value)
                    return;

                _TxtQtyPack = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Replaced in Initialize by the task held in GlobalSetting; its TskId goes into the title.
        /// </summary>
        private TaskTemplateViewModel _Task = new TaskTemplateViewModel();
        public TaskTemplateViewModel Task
        {
            get => _Task;
            set => SetValue(ref _Task, value);
        }
        private Models.Tasks.InventoryModel _Inventario = new Models.Tasks.InventoryModel();
        public Models.Tasks.InventoryModel Inventario
        {
            get => _Inventario;
            set => SetValue(ref _Inventario, value);
        }
        public Button BtnLocationSelect { get => _BtnLocationSelect; set => SetValue(ref _BtnLocationSelect, value); }
        public Button btnBuscarUbicacion { get => _btnBuscarUbicacion; set => SetValue(ref _btnBuscarUbicacion, value); }
        public Button btnUbicacionClear { get => _btnUbicacionClear; set => SetValue(ref _btnUbicacionClear, value); }
        public StackLayout PnlEncabezadoMaterial { get => _PnlEncabezadoMaterial; set => SetValue(ref _PnlEncabezadoMaterial, value); }
        public StackLayout pnlAltQty { get => _pnlAltQty; set => SetValue(ref _pnlAltQty, value); }
        public StackLayout PnlDetail { get => _PnlDetail; set => SetValue(ref _PnlDetail, value); }
        public StackLayout pnlEstado { get => _pnlEstado; set => SetValue(ref _pnlEstado, value); }
        public StackLayout PnlLote { get => _PnlLote; set => SetValue(ref _PnlLote, value); }
        public StackLayout PnlFabricacion { get => _PnlFabricacion; set => SetValue(ref _PnlFabricacion, value); }
        public StackLayout PnlVencimiento { get => _PnlVencimiento; set => SetValue(ref _PnlVencimiento, value); }
        public StackLayout PnlPeso { get => _PnlPeso; set => SetValue(ref _PnlPeso, value); }

        /// <summary>
        /// Null until LoadInboundOrderlines fills it; Initialize uses that null to decide whether
        /// to load the quality states, so they load at most once per successful fetch.
        /// </summary>
        private ObservableCollection<TmtQualityState> _qualityStatesList;
        public ObservableCollection<TmtQualityState> QualityStatesList
        {
            get => _qualityStatesList;

            set
            {
                if (Equals(_qualityStatesList, value))
                {
                    return;
                }

                _qualityStatesList = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Must be chosen before OnAceptarCommand goes past validation; its QstId is sent as the
        /// count's quality state.
        /// </summary>
        private TmtQualityState _qualityState;
        public TmtQualityState QualityState
        {
            get => _qualityState;

            set
            {
                if (Equals(_qualityState, value))
                {
                    return;
                }

                _qualityState = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Unit whose ItuEachValue multiplies TxtQtyPack. GetTypeQty sets it to the unit flagged as
        /// default, or to an empty unit when the list is empty.
        /// </summary>
        private TmtItemUom _SelectedPick = new TmtItemUom();
        public TmtItemUom SelectedPick
        {
            get => _SelectedPick;

            set
            {
                if (Equals(_SelectedPick, value))
                {
                    return;
                }

                _SelectedPick = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Rebuilt by GetTypeQty for each searched item, with every description extended by its
        /// each-value.
        /// </summary>
        private ObservableCollection<TmtItemUom> _itemsPick = new ObservableCollection<TmtItemUom>();
        public ObservableCollection<TmtItemUom> ItemsPick
        {
            get => _itemsPick;

            set
            {
                if (Equals(_itemsPick, value))
                {
                    return;
                }

                _itemsPick = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Reset to 0 by ClearForm.
        /// </summary>
        private int _CountPanel = 0;
        public int CountPanel
        {
            get => _CountPanel;
            set
            {
                if (_CountPanel == value)
                    return;

                _CountPanel = value;
                OnPropertyChanged();
            }
        }

        public ICommand GenerateLpnCommand { get; set; }
        public ICommand DeleteLpnCommand { get; set; }
        public ICommand DeleteCodeCommand { get; set; }
        public ICommand AceptarCommand { get; set; }
        public ICommand MenuCommand { get; set; }
        public ICommand SerialPageCommand { get; set; }


        /// <summary>
        /// Commands are created before Initialize runs. Initialize is async void and starts with a
        /// one-second delay, so the constructor returns first and LocationId is read a second later
        /// rather than at once.
        /// </summary>
        public AddInventoryViewModel()
        {
            this.GenerateLpnCommand = new Command(GenerateLpnNextCode);
            this.DeleteLpnCommand = new Command(OnDeleteLpnCommand);
            this.DeleteCodeCommand = new Command(OnDeleteCodeCommand);
            this.AceptarCommand = new Command(OnAceptarCommand);
            this.MenuCommand = new Command(OnMenuCommand);
            this.SerialPageCommand = new Command(OnSerialPageCommand);

            Initialize();
            InitMessaginCenter();
        }

        /// <summary>
        /// Each subscription is removed before it is added, and the subscriber key is a string
        /// literal shared by every instance. A newly built view model therefore takes over both
        /// messages instead of adding a second handler.
        /// </summary>
        void InitMessaginCenter()
        {
            Xamarin.Forms.MessagingCenter.Unsubscribe<string>("TaskEnterKeyAddInventory", "TaskEnterKeyAddInventory");
            // The enter key on the code field arrives as this message. SearchCodigo is awaited so
            // that ItemId is set before GetTypeQty asks for the item's units. GetTypeQty runs
            // whatever SearchCodigo's outcome, with the ItemId then held.
            Xamarin.Forms.MessagingCenter.Subscribe<string>("TaskEnterKeyAddInventory", "TaskEnterKeyAddInventory", async (sender) =>
            {
                // Both steps change controls, so they run on the main thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await SearchCodigo();
                    GetTypeQty();
                });
            });
            Xamarin.Forms.MessagingCenter.Unsubscribe<string>("ListSerialsTask", "ListSerialsTask");
            // Sent when the serial list has changed; the list in GlobalSetting becomes this view
            // model's list, and the quantity field shows its count.
            Xamarin.Forms.MessagingCenter.Subscribe<string>("ListSerialsTask", "ListSerialsTask", async (sender) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    SerialNumbers = Dalvodex.App.GlobalSetting.GetInstance().TaskSerialNumbers;
                    txtQty.Text = SerialNumbers.Count.ToString();
                });
            });
        }
        /// <summary>
        /// Sets up the screen for a new count: user name, task title, cleared fields, location mode
        /// and the quality-state list. Any exception is rethrown from an async void method, so it
        /// does not reach the constructor.
        /// </summary>
        public async void Initialize()
        
        {
            await System.Threading.Tasks.Task.Delay(1000);
            var login = Dalvodex.App.GlobalSetting.GetInstance().Login;

            IsDetailVisible = false;
            try
            {
                boolValidandoFechas = true;

                LblCurrentUser.Text = login.user_name;

                TxtCodigo.Text = "";

                // The task comes from GlobalSetting, so it must be set there before this page is
                // opened.
                Task = Dalvodex.App.GlobalSetting.GetInstance().Task;
                LblTitle.Text = $"Inventario[{Task.TskId}]";

                // Clearing happens before the location branch, which may then refill TxtUbicacion
                // from the query value.
                ClearLpn();
                ClearUbicacion();
                ClearForm();

                // With a location from the query, the location field is read-only, the select,
                // search and clear buttons are hidden and focus moves to the LPN. Without one, the
                // user must enter the location and focus starts there.
                if (!string.IsNullOrWhiteSpace(LocationId))
                {

                    LocationType = LocationType;
                    LocationId = LocationId;
                    TxtUbicacion.Text = Ubication;
                    TxtUbicacion.IsReadOnly = true;

                    BtnLocationSelect.IsVisible = false;
                    btnBuscarUbicacion.IsVisible = false;
                    btnUbicacionClear.IsVisible = false;

                    TxtLpn.Focus();
                }
                else
                {
                    TxtUbicacion.IsReadOnly = false;

                    BtnLocationSelect.IsVisible = true;
                    btnBuscarUbicacion.IsVisible = true;
                    btnUbicacionClear.IsVisible = true;

                    TxtUbicacion.Focus();
                }

                // Starts in the non-serial quantity mode; SearchCodigo switches to read-only
                // serial mode when an item needs serials.
                txtQty.IsReadOnly = false;
                LblCantidad.IsVisible = true;
                LnkCantidad.IsVisible = false;

                if (this.QualityStatesList == null)
                {
                    LoadInboundOrderlines();
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                boolValidandoFechas = false;
            }
        }
        /// <summary>
        /// Fetches the units of measure of the current ItemId for the selected node. ItemId is a
        /// long narrowed by Convert.ToInt32, which throws OverflowException beyond the int range.
        /// </summary>
        private async void GetTypeQty()
        {
            List<TmtItemUom> GetItemsUom = new List<TmtItemUom>();
            TmtItemUomDto model = new TmtItemUomDto
            {
                NodeName = Dalvodex.App.GlobalSetting.GetInstance().Login.selectedNode,
                ItemId = Convert.ToInt32(ItemId),
            };
            // The loading dialog is hidden before the status check, so it closes on success and on
            // failure.
            PageDialog.ShowLoading("Cargando...");
            var response = await ApiManager.GetItemUom(model);
            PageDialog.HideLoading();
            if (!response.IsSuccessStatusCode)
            {
                // When the token refresh succeeds the method starts itself again without await and
                // this call ends; when it fails the user sees an error and the unit list is left
                // as it was.
                if (!await IsRefreshToken(response))
                {
                    NoSuccessApi("Ha ocurrido un error mientras procesaba los datos");
                    return;
                }

                GetTypeQty();
                return;
            }

            var ListItemsLocationsCombo = await ConvertListData<TmtItemUom>(response);
            foreach (TmtItemUom item in ListItemsLocationsCombo)
            {
                // Adds the each-value to the shown text. A unit "Box" with ItuEachValue 12 is
                // listed as "Box - (12)".
                item.UomDescription = item.UomDescription + " - (" + item.ItuEachValue.ToString() +")";
                GetItemsUom.Add(item);
            }

            this.ItemsPick = new ObservableCollection<TmtItemUom>(GetItemsUom);
            // An empty list gives an empty unit, whose ItuEachValue is used for the pack total.
            // Otherwise the first unit with UomDefault "Y" is chosen, and the result is null when
            // no unit has that flag.
            SelectedPick = this.ItemsPick.Count() == 0 ? new TmtItemUom() : this.ItemsPick.Where(i => i.UomDefault == "Y").FirstOrDefault();
            
            
        }
        /// <summary>
        /// Loads the quality states of the selected owner and node into QualityStatesList. IsBusy
        /// is cleared in finally on every path, including the retry after a token refresh.
        /// </summary>
        async void LoadInboundOrderlines()
        {
            IsBusy = true;

            try
            {
                var login = GlobalSetting.GetInstance().Login;
                var response =  await ApiManager.GetQAStatesByOwner(login.selectedOwner_id,login.selectedNode);
                if (!response.IsSuccessStatusCode)
                {
                    if (!await IsRefreshToken(response))
                    {
                        NoSuccessApi("No se pudo obtener los datos");
                        return;
                    }

                    // After a successful token refresh the load starts again without await, and
                    // this call ends.
                    LoadInboundOrderlines();
                    return;
                }
                var items = await ConvertListData<TmtQualityState>(response);
                QualityStatesList = new ObservableCollection<TmtQualityState>(items);
                
            }
            catch (Exception e)
            {
                
            }
            finally
            {
                IsBusy= false;
            }
        }
        private void ClearLpn() { TxtLpn.Text = ""; }
        private void ClearUbicacion() { 

            TxtUbicacion.Text = "";
        }
        private void ClearCodigo() { TxtCodigo.Text = ""; }
        /// <summary>
        /// Hides every item panel, empties the item fields, resets the pack count and focuses the
        /// code field. It leaves ItemId, the UoM values, SerialNumbers, SelectedPick, the LPN and
        /// the location as they are.
        /// </summary>
        private void ClearForm() {

            IsDetailVisible = false;
            txtQty.Text = "";
            txtAltQty.Text = "";
            LblSku.Text = "";
            TxtDescripcion.Text = "";
            LblAltUom.Text = "";
            LblUoM.Text = "";
            TxtLote.Text = "";
            TxtFechaFabricacion.Text = "";
            TxtFechaVencimiento.Text = "";
            TxtPeso.Text = "";
            PnlEncabezadoMaterial.IsVisible = false;
            pnlAltQty.IsVisible = false;
            PnlDetail.IsVisible = false;
            pnlEstado.IsVisible = false;
            PnlLote.IsVisible = false;
            PnlFabricacion.IsVisible = false;
            PnlVencimiento.IsVisible = false;
            PnlPeso.IsVisible = false;
            this.TxtQtyPack = 0;
            this.CountPanel = 0;

            TxtCodigo.Focus();

        }


        /// <summary>
        /// Holds the last extra-field entry built by SearchCodigo.
        /// </summary>
        private ComboBoxControl _cmbLista;
        public ComboBoxControl CmbLista { get => _cmbLista; set => SetValue(ref _cmbLista, value); }
        /// <summary>
        /// SearchCodigo adds one entry per extra field found in the record's header row.
        /// </summary>
        private List<ComboBoxControl> _ListadoDatosAdicionales = new List<ComboBoxControl>();
        public List<ComboBoxControl> ListadoDatosAdicionales { get => _ListadoDatosAdicionales; set => SetValue(ref _ListadoDatosAdicionales, value); }
        /// <summary>
        /// Fields of the last item line read by SearchCodigo, split on "|".
        /// </summary>
        private string[] _itemLine;
        public string[] ItemLine { get => _itemLine; set => SetValue(ref _itemLine, value); }
        /// <summary>
        /// Taken from field 0 of the item line. GetTypeQty uses it to load units, and it is sent as
        /// the item of the count.
        /// </summary>
        private long _itemId = 0;
        public long ItemId { get => _itemId; set => SetValue(ref _itemId, value); }
        /// <summary>
        /// Unit data read from the item line: handling unit in fields 5 and 6, inbound unit in
        /// fields 7 to 9, packing unit in fields 22 and 23 and the packaging factor in field 24.
        /// OnAceptarCommand and GetFormatQty compare these ids to decide how quantities combine.
        /// </summary>
        private string _UomHandlingId = "";
        private string _UomHandlingDescription = "";
        private string _UomInboundId = "";
        private string _UomInboundDescription = "";
        private string _UomPackingId = "";
        private string _UomPackingDescription = "";
        private decimal _UomInboundEachValue = 0;
        private decimal _MaiPackaging = 0;
        private string _ItemSku2 = "";
        public string UomHandlingId 
        { 
            get => _UomHandlingId;
            set
            {
                if (string.Equals(_UomHandlingId, value, StringComparison.Ordinal))
                    return;

                _UomHandlingId = value;
                OnPropertyChanged();
            }
        }
        public string UomHandlingDescription 
        { 
            get => _UomHandlingDescription;
            set
            {
                if (string.Equals(_UomHandlingDescription, value, StringComparison.Ordinal))
                    return;

                _UomHandlingDescription = value;
                OnPropertyChanged();
            }
        }
        public string UomInboundId
        {
            get => _UomInboundId;
            set
            {
                if (string.Equals(_UomInboundId, value, StringComparison.Ordinal))
                    return;

                _UomInboundId = value;
                OnPropertyChanged();
            }
        }
        public string UomInboundDescription
        {
            get => _UomInboundDescription;
            set
            {
                if (string.Equals(_UomInboundDescription, value, StringComparison.Ordinal))
                    return;

                _UomInboundDescription = value;
                OnPropertyChanged();
            }
        }
        public string UomPackingId
        {
            get => _UomPackingId;
            set
            {
                if (string.Equals(_UomPackingId, value, StringComparison.Ordinal))
                    return;

                _UomPackingId = value;
                OnPropertyChanged();
            }
        }
        public string UomPackingDescription
        {
            get => _UomPackingDescription;
            set
            {
                if (string.Equals(_UomPackingDescription, value, StringComparison.Ordinal))
                    return;

                _UomPackingDescription = value;
                OnPropertyChanged();
            }
        }
        public decimal UomInboundEachValue
        {
            get => _UomInboundEachValue;
            set
            {
                if (decimal.Equals(_UomInboundEachValue, value))
                    return;

                _UomInboundEachValue = value;
                OnPropertyChanged();
            }
        }
        public decimal MaiPackaging
        {
            get => _MaiPackaging;
            set
            {
                if (decimal.Equals(_MaiPackaging, value))
                    return;

                _MaiPackaging = value;
                OnPropertyChanged();
            }
        }
        public string ItemSku2
        {
            get => _ItemSku2;
            set
            {
                if (string.Equals(_ItemSku2, value, StringComparison.Ordinal))
                    return;

                _ItemSku2 = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Made visible by SearchCodigo when the handling or packing unit differs from the inbound
        /// unit.
        /// </summary>
        private Panel _PnlUnidadSecundaria = new Panel();
        public Panel PnlUnidadSecundaria
        {
            get => _PnlUnidadSecundaria;
            set => SetValue(ref _PnlUnidadSecundaria, value);
        }
        public Button btnPanelAltQty { get => _btnPanelAltQty; set => SetValue(ref _btnPanelAltQty, value); }

        /// <summary>
        /// Rebuilt empty at each search and filled from the item's serial field; shared with the
        /// serial page through GlobalSetting.TaskSerialNumbers. It is null until the first search,
        /// and OnAceptarCommand iterates it.
        /// </summary>
        private List<SerialNumber> _SerialNumbers;
        private List<SerialNumber> SerialNumbers { get => _SerialNumbers; set => SetValue(ref _SerialNumbers, value); }

        //Variables para el inventario
        private string _MaiLot = "";
        /// <summary>
        /// Flags read from fields 12, 14, 16, 18 and 20 of the item line; each equal to Yes shows
        /// its panel in SearchCodigo.
        /// </summary>
        private string _MaiCreatedDate = "";
        private string _MaiExpiryDate = "";
        private string _MaiWeighing = "";
        private string _EanCode = "";
        private string _MaiSerialNumber = "";

        public string MaiLot
        {
            get => _MaiLot;
            set
            {
                if (string.Equals(_MaiLot, value, StringComparison.Ordinal))
                    return;

                _MaiLot = value;
                OnPropertyChanged();
            }
        }
        public string MaiCreatedDate
        {
            get => _MaiCreatedDate;
            set
            {
                if (string.Equals(_MaiCreatedDate, value, StringComparison.Ordinal))
                    return;

                _MaiCreatedDate = value;
                OnPropertyChanged();
            }
        }
        public string MaiExpiryDate
        {
            get => _MaiExpiryDate;
            set
            {
                if (string.Equals(_MaiExpiryDate, value, StringComparison.Ordinal))
                    return;

                _MaiExpiryDate = value;
                OnPropertyChanged();
            }
        }
        public string MaiWeighing
        {
            get => _MaiWeighing;
            set
            {
                if (string.Equals(_MaiWeighing, value, StringComparison.Ordinal))
                    return;

                _MaiWeighing = value;
                OnPropertyChanged();
            }
        }
        public string EanCode
        {
            get => _EanCode;
            set
            {
                if (string.Equals(_EanCode, value, StringComparison.Ordinal))
                    return;

                _EanCode = value;
                OnPropertyChanged();
            }
        }
        public string MaiSerialNumber
        {
            get => _MaiSerialNumber;
            set
            {
                if (string.Equals(_MaiSerialNumber, value, StringComparison.Ordinal))
                    return;

                _MaiSerialNumber = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Formats a total for the confirmation text. When handling and inbound units match it
        /// gives the amount and the handling description. Otherwise it splits by
        /// UomPackingEachValue: 25 with a value of 12 gives 2 packs and 1 handling unit, each on
        /// its own line. A zero UomPackingEachValue throws DivideByZeroException, and a null
        /// quantity throws in Cantidad.Value.
        /// </summary>
        private string GetFormatQty(decimal? Cantidad)
        {
            string OthersQty = string.Empty;

            if(this.UomHandlingId == this.UomInboundId)
            {
                OthersQty = Cantidad + " " + this.UomHandlingDescription;
            }
            else
            {
                decimal _qtyUomInbound = (int)Math.Floor(Cantidad.Value / this.UomPackingEachValue);
                // Convert.ToInt32 rounds a fractional remainder to the nearest integer; a
                // remainder of 0 leaves out the handling line.
                decimal _qtyUomHandling = Convert.ToInt32(Cantidad % this.UomPackingEachValue);
                OthersQty = "\n" + _qtyUomInbound + " " + this.UomPackingDescription.Trim();

                if (_qtyUomHandling > 0)
                {
                    OthersQty = OthersQty + "\n" + _qtyUomHandling + " " + this.UomHandlingDescription;
                }
            }
           
            return OthersQty;
        }


        /// <summary>
        /// Looks up the typed code for the selected depot, node and owner. The API answers with a
        /// list of pipe-separated strings: row 0 names the extra fields from position 30 on, and
        /// every later row is an item line. Any exception, such as a record with too few fields,
        /// ends in an error alert.
        /// </summary>
        private async Task SearchCodigo()
        {
            try
            {
                ClearForm();
                string Spliter = "|";
                string SpliterSerial = ",";
                string SpliterCampoAdicional = "~";
                var login = Dalvodex.App.GlobalSetting.GetInstance().Login;

                var modelCode = new InvItemsDto
                {
                    Code = TxtCodigo.Text,
                    DepotId = login.selectedDepot_id,
                    NodeName = login.selectedNode,
                    OwnerId = login.selectedOwner_id
                };

                var response = await ApiManager.GetInventoryItemsByCodeVo(modelCode);
                if (!response.IsSuccessStatusCode)
                {
                    if (!await IsRefreshToken(response))
                    {
                        NoSuccessApi("No se pudo obtener los datos");
                        return;
                    }

                    // Repeats the search after a token refresh, awaited so the caller's
                    // GetTypeQty runs once the new item is loaded.
                    await SearchCodigo();
                    return;
                }

                var ListItemsLocationsCombo = await ConvertListData<string>(response);

                // A single row means only the header came back, so the code is treated as unknown.
                // With no rows at all the loop below does nothing and the method goes on to send
                // the quantity focus message.
                string[] LocationsArray = new string[ListItemsLocationsCombo.Count];
                int x = 0;
                if (LocationsArray.Count() == 1)
                {
                    await PageDialog.AlertAsync("El código ingresado no existe", "Alerta", "Aceptar");
                    return;
                }

                foreach (string stringToken in ListItemsLocationsCombo)
                {
                    LocationsArray[x] = stringToken;
                    x++;
                }
                
                bool bolSerial = false;

                SerialNumbers = new List<SerialNumber>();
                if (LocationsArray != null)
                {
                    CmbLista = null;
                    // Row 0 and row 1 are read together for extra fields: the name comes from row
                    // 0 and the settings from row 1, split on "~" into at least six parts. Empty
                    // parts 0 to 3 become "0", while the read-only and required parts are taken as
                    // they are.
                    for (int j = 0; j <= LocationsArray.Length - 1; j++)
                    {
                        if (j == 0)
                        {
                            string[] DatosAdicionales = LocationsArray[j].Split(Spliter);
                            // With exactly 30 fields the inner loop has no iterations; extra
                            // fields start at position 30.
                            if (DatosAdicionales.Length >= 30)
                            {
                                for (int i = 30; i <= DatosAdicionales.Length - 1; i++)
                                {
                                    CmbLista = new ComboBoxControl();
                                    CmbLista.Nombre = LocationsArray[j].Split(Spliter)[i];

                                    CmbLista.Id = string.IsNullOrEmpty(LocationsArray[1].Split(Spliter)[i].Split(SpliterCampoAdicional)[0]) ? "0" : LocationsArray[1].Split(Spliter)[i].Split(SpliterCampoAdicional)[0];
                                    CmbLista.IdLista = string.IsNullOrEmpty(LocationsArray[1].Split(Spliter)[i].Split(SpliterCampoAdicional)[1]) ? "0" : LocationsArray[1].Split(Spliter)[i].Split(SpliterCampoAdicional)[1];
                                    CmbLista.ValorEtiqueta = string.IsNullOrEmpty(LocationsArray[1].Split(Spliter)[i].Split(SpliterCampoAdicional)[2]) ? "0" : LocationsArray[1].Split(Spliter)[i].Split(SpliterCampoAdicional)[2];
                                    CmbLista.ValorPorDefecto = string.IsNullOrEmpty(LocationsArray[1].Split(Spliter)[i].Split(SpliterCampoAdicional)[3]) ? "0" : LocationsArray[1].Split(Spliter)[i].Split(SpliterCampoAdicional)[3];
                                    CmbLista.SoloLectura = LocationsArray[1].Split(Spliter)[i].Split(SpliterCampoAdicional)[4];
                                    CmbLista.Requerido = LocationsArray[1].Split(Spliter)[i].Split(SpliterCampoAdicional)[5];

                                    ListadoDatosAdicionales.Add(CmbLista);
                                }
                            }
                           
                        }
                        else
                        {
                            // Each item row overwrites the same properties, so with several rows
                            // the last one sets ItemId and the shown fields, while serials from
                            // all rows collect in SerialNumbers.
                            ItemLine = LocationsArray[j].Split(Spliter);
                            ItemId = Convert.ToInt64(LocationsArray[j].Split(Spliter)[0]);

                            PnlDetail.IsVisible = true;
                            PnlEncabezadoMaterial.IsVisible = true;

                            UomHandlingId = LocationsArray[j].Split(Spliter)[5];
                            UomHandlingDescription = LocationsArray[j].Split(Spliter)[6];
                            UomInboundId = LocationsArray[j].Split(Spliter)[7];
                            UomInboundDescription = LocationsArray[j].Split(Spliter)[8];
                            UomInboundEachValue = Convert.ToDecimal(LocationsArray[j].Split(Spliter)[9]);
                            UomPackingId = LocationsArray[j].Split(Spliter)[22];
                            UomPackingDescription = LocationsArray[j].Split(Spliter)[23];
                            MaiPackaging = Convert.ToDecimal(LocationsArray[j].Split(Spliter)[24]);

                            LblSku.Text = LocationsArray[j].Split(Spliter)[1];
                            // The index of the second SKU comes from a GlobalSetting constant
                            // rather than a literal.
                            ItemSku2 = LocationsArray[j].Split(Spliter)[GlobalSetting.InventoryStructure_MAI_SKU2];
                            TxtDescripcion.Text = LocationsArray[j].Split(Spliter)[3];
                            LblUoM.Text = LocationsArray[j].Split(Spliter)[8].Trim();
                            TxtLote.Text = LocationsArray[j].Split(Spliter)[13];
                            TxtFechaFabricacion.Text = LocationsArray[j].Split(Spliter)[15];
                            TxtFechaVencimiento.Text = LocationsArray[j].Split(Spliter)[17];
                            TxtPeso.Text = LocationsArray[j].Split(Spliter)[19];
                            
                            // The alternate unit label shows the handling unit when it differs
                            // from the inbound unit, otherwise the packing unit when that differs.
                            // OnAceptarCommand combines the alternate quantity with the same
                            // precedence.
                            if(UomHandlingId != UomInboundId)
                            {
                                LblAltUom.Text = UomHandlingDescription;
                                PnlUnidadSecundaria.Visible = true;
                            }
                            else if(UomInboundId != UomPackingId)
                            {
                                LblAltUom.Text = UomPackingDescription;
                                PnlUnidadSecundaria.Visible = true;
                            }
                          
                            // The alternate quantity button is hidden only when all three unit ids
                            // are equal; both comparisons are evaluated before the result is
                            // chosen.
                            if(UomHandlingId == UomInboundId & UomHandlingId == UomPackingId)
                            {
                                btnPanelAltQty.IsVisible = false;
                            }
                            else
                            {
                                btnPanelAltQty.IsVisible = true;
                            }

                            pnlEstado.IsVisible = true;
                            MaiLot = LocationsArray[j].Split(Spliter)[12];
                            MaiCreatedDate = LocationsArray[j].Split(Spliter)[14];
                            MaiExpiryDate = LocationsArray[j].Split(Spliter)[16];
                            MaiWeighing = LocationsArray[j].Split(Spliter)[18];
                            MaiSerialNumber = LocationsArray[j].Split(Spliter)[20].ToString();

                            // ClearForm hid these panels at the start of the search, so only the
                            // flags on the current record show them, and OnAceptarCommand checks
                            // only fields whose panel is visible.
                            if (MaiLot == Yes) PnlLote.IsVisible = true;
                            if (MaiCreatedDate == Yes) PnlFabricacion.IsVisible = true;
                            if (MaiExpiryDate == Yes) PnlVencimiento.IsVisible = true;
                            if (MaiWeighing == Yes) PnlPeso.IsVisible = true;
                            // Serial-tracked items take their quantity from serials instead of
                            // typing. The serials in field 21 are split on "," and empty parts are
                            // skipped. Contains compares new instances, so a repeated serial is
                            // skipped only if SerialNumber's equality compares DisplayName.
                            if (MaiSerialNumber == Yes)
                            {
                                bolSerial = true;
                                txtQty.IsReadOnly = true;
                                LnkCantidad.IsVisible = true;
                                LblCantidad.IsVisible = false;

                                txtQty.Text = "";

                                string[] Serials = LocationsArray[j].Split(Spliter)[21].ToString().Split(SpliterSerial);
                                if (Serials.Length > 0)
                                {
                                    foreach (string Serial in Serials)
                                    {
                                        if (!string.IsNullOrEmpty(Serial))
                                        {
                                            if (!SerialNumbers.Contains(new SerialNumber { DisplayName = Serial }))
                                            {
                                                SerialNumbers.Add(new SerialNumber { DisplayName = Serial });
                                            }
                                        }
                                    }
                                    // For serial-tracked items the quantity is the number of
                                    // serials read, and the field is read-only.
                                    txtQty.Text = SerialNumbers.Count.ToString();
                                }
                            }
                            else
                            {
                                txtQty.IsReadOnly = false;
                                LblCantidad.IsVisible = true;
                                LnkCantidad.IsVisible = false;
                            }

                            IsDetailVisible = true;

                        }
                    }

                    // For a serial item the serial list and a new InboundOrderlines value with
                    // IolQty set are stored in GlobalSetting before navigating to
                    // SerialNumbersPage. For other items the ITqtyFocus message is sent.
                    if (bolSerial)
                    {
                        GlobalSetting.GetInstance().InboundOrderlines = new VibInboundOrderlinesVo1
                        {
                            IolQty = new decimal(10000000)
                        };
                        GlobalSetting.GetInstance().TaskSerialNumbers = SerialNumbers;

                        await Shell.Current.GoToAsync($"/{nameof(SerialNumbersPage)}");
                    }
                    else
                    {
                        MessagingCenter.Send<string>("ITqtyFocus", "ITqtyFocus");
                    }
                }
                else
                {
                    await PageDialog.AlertAsync("El código ingresado no existe", "Alerta", "Aceptar");
                }
            }
            catch (Exception err)
            {
                await PageDialog.AlertAsync(err.Message, "Error", "Aceptar");
            }
        }
        /// <summary>
        /// Opens the serial page again; the list it works on is the one stored in GlobalSetting by
        /// the last serial search or by that page.
        /// </summary>
        private async void OnSerialPageCommand()
        {
            await Shell.Current.GoToAsync($"/{nameof(SerialNumbersPage)}");
        }
        /// <summary>
        /// SearchCodigo is started without await, so this try only covers ClearForm and the start
        /// of the search; SearchCodigo reports its own errors.
        /// </summary>
        private void OnEnterCodigo()
        {
            try
            {
                ClearForm();
                SearchCodigo();

            }
            catch (Exception err)
            {
                PageDialog.Alert("Algo inesperado ha pasado, vuelve a buscar", "Alerta", "Aceptar");

            }
        }

        /// <summary>
        /// Asks the API for the next LPN code of the selected node and puts the first returned
        /// string in the LPN field; an empty list leaves the field null. IsBusy is cleared in
        /// finally.
        /// </summary>
        public async void GenerateLpnNextCode()
        {
            IsBusy = true;

            try
            {
                var login = GlobalSetting.GetInstance().Login;
                var response =  await ApiManager.GetLpnNextCode(login.selectedNode);
                if (!response.IsSuccessStatusCode)
                {
                    if (!await IsRefreshToken(response))
                    {
                        NoSuccessApi("No se pudo obtener los datos");
                        return;
                    }

                    // After a successful token refresh the request starts again without await, and
                    // this call ends.
                    GenerateLpnNextCode();
                    return;
                }
                var items = await ConvertListData<string>(response);
                TxtLpn.Text =items.FirstOrDefault();
                
            }
            catch (Exception e)
            {
 
            }
            finally
            {
                IsBusy= false;
            }
        }
        private void OnDeleteLpnCommand() { TxtLpn.Text = ""; }

        /// <summary>
        /// Clears the code and the item form, while the location and LPN keep their text.
        /// </summary>
        private void OnDeleteCodeCommand() { TxtCodigo.Text = ""; ClearForm(); }

        /// <summary>
        /// Divisor used by GetFormatQty; OnAceptarCommand sets it from MaiPackaging just before
        /// formatting the confirmation.
        /// </summary>
        public decimal UomPackingEachValue 
        {
            get => _UomPackingEachValue;
            set
            {
                if (decimal.Equals(_UomPackingEachValue, value))
                    return;

                _UomPackingEachValue = value;
                OnPropertyChanged();
            }
        }
        private decimal _UomPackingEachValue = 0;

        /// <summary>
        /// Validates the form in a fixed order and stops at the first failing field with an alert
        /// and focus there. It then builds the total quantity, asks two confirmations and posts the
        /// count. Any exception, including bad date text or division by zero in formatting, ends in
        /// an alert, and boolValidandoFechas is cleared in finally.
        /// </summary>
        public async void OnAceptarCommand()
        {
            try
            {
                boolValidandoFechas = true;

                decimal Peso = 0;
                int FechaFabDia = 0, FechaFabMes = 0, FechaFabAño = 0;
                int FechaVenDia = 0, FechaVenMes = 0, FechaVenAño = 0;

                #region  Validaciones

                // Location, LPN, code and quality state are always required, whatever panels the
                // item shows.
                if (string.IsNullOrEmpty(TxtUbicacion.Text))
                {
                    await PageDialog.AlertAsync("Es necesario ingresar la ubicación", "Alerta", "Aceptar");
                    TxtUbicacion.Focus();
                    return;
                }
                if (string.IsNullOrEmpty(TxtLpn.Text))
                {
                    await PageDialog.AlertAsync("Es necesario ingresar el Lpn", "Alerta", "Aceptar");
                    TxtLpn.Focus();
                    return;
                }
                if (string.IsNullOrEmpty(TxtCodigo.Text))
                {
                    await PageDialog.AlertAsync("Es necesario ingresar el código", "Alerta", "Aceptar");
                    TxtCodigo.Focus();
                    return;
                }
                if (QualityState==null)
                {
                    await PageDialog.AlertAsync("Es necesario seleccionar el estado de calidad", "Alerta", "Aceptar");
                    return;
                }
                // Passes when either a typed quantity or a non-zero pack count exists.
                if (string.IsNullOrEmpty(txtQty.Text) && TxtQtyPack == 0)
                {
                    await PageDialog.AlertAsync("Es necesario ingresar la cantidad", "Alerta", "Aceptar");
                    txtQty.Focus();
                    return;
                }

                // The typed quantity is in inbound units and is turned into handling units here: 3
                // typed with UomInboundEachValue 12 gives 36.
                decimal numQty = Util.CTypeDecimal(txtQty.Text) * UomInboundEachValue;
                decimal numAltQty = Util.CTypeDecimal(txtAltQty.Text);

                if (numQty < 0)
                {
                    await PageDialog.AlertAsync("La cantidad ingresada no es permitida", "Alerta", "Aceptar");
                    txtQty.Focus();
                    return;
                }
                // Lot, dates and weight are checked only when SearchCodigo showed their panel for
                // this item.
                if(PnlLote.IsVisible)
                {
                    if (string.IsNullOrEmpty(TxtLote.Text))
                    {
                        await PageDialog.AlertAsync("Es necesario ingresar el lote", "Alerta", "Aceptar");
                        TxtLote.Focus();
                        return;
                    }
                }
                if (PnlFabricacion.IsVisible)
                {
                    if (string.IsNullOrEmpty(TxtFechaFabricacion.Text))
                    {
                        await PageDialog.AlertAsync("Es necesario ingresar la fecha de fabricación", "Alerta", "Aceptar");
                        TxtFechaFabricacion.Focus();
                        return;
                    }

                    // Dates are typed as day/month/year. Each part must be all digits, and a text
                    // without two "/" separators throws inside this check, which the outer catch
                    // shows in an alert.
                    if (!TxtFechaFabricacion.Text.Split("/")[0].All(char.IsDigit))
                    {
                        await PageDialog.AlertAsync("Es necesario ingresar una fecha de fabricación valida", "Alerta", "Aceptar");
                        TxtFechaFabricacion.Focus();
                        return;
                    }
                    if (!TxtFechaFabricacion.Text.Split("/")[1].All(char.IsDigit))
                    {
                        await PageDialog.AlertAsync("Es necesario ingresar una fecha de fabricación valida", "Alerta", "Aceptar");
                        TxtFechaFabricacion.Focus();
                        return;
                    }
                    if (!TxtFechaFabricacion.Text.Split("/")[2].All(char.IsDigit))
                    {
                        await PageDialog.AlertAsync("Es necesario ingresar una fecha de fabricación valida", "Alerta", "Aceptar");
                        TxtFechaFabricacion.Focus();
                        return;
                    }

                    // After the digit checks each part parses as an int; day, month and year are
                    // kept for the range check and for the comparisons below.
                    FechaFabDia = Convert.ToInt32(TxtFechaFabricacion.Text.Split("/")[0]);
                    FechaFabMes = Convert.ToInt32(TxtFechaFabricacion.Text.Split("/")[1]);
                    FechaFabAño = Convert.ToInt32(TxtFechaFabricacion.Text.Split("/")[2]);

                    if (Util.ValidarFecha(FechaFabDia, FechaFabMes, FechaFabAño))
                    {
                        string strFechaFab = Util.CTypeDate(TxtFechaFabricacion.Text, "dd/MM/yyyy").ToString("dd/MM/yyyy");
                    }
                    else
                    {
                        await PageDialog.AlertAsync("Es necesario ingresar una fecha de fabricación valida", "Alerta", "Aceptar");
                        TxtFechaFabricacion.Focus();
                        return;
                    }
                    //Fecha Fabricacion
                    if (DateTime.Parse(FechaFabAño + "/" + FechaFabMes + "/" + FechaFabDia) > DateTime.Now)
                    {
                        await PageDialog.AlertAsync("La fecha de fabricación no puede ser mayor a la fecha actual", "Alerta", "Aceptar");
                        TxtFechaFabricacion.Focus();
                        return;
                    }
                }
                // The expiry date goes through the same digit, split and validity checks as the
                // manufacture date, but has no check against the current date.
                if(PnlVencimiento.IsVisible)
                {
                    if (string.IsNullOrEmpty(TxtFechaVencimiento.Text))
                    {
                        await PageDialog.AlertAsync("Es necesario ingresar la fecha de vencimiento", "Alerta", "Aceptar");
                        TxtFechaVencimiento.Focus();
                        return;
                    }

                    if (!TxtFechaVencimiento.Text.Split("/")[0].All(char.IsDigit))
                    {
                        await PageDialog.AlertAsync("Es necesario ingresar una fecha de fabricación valida", "Alerta", "Aceptar");
                        TxtFechaVencimiento.Focus();
                        return;
                    }
                    if (!TxtFechaVencimiento.Text.Split("/")[1].All(char.IsDigit))
                    {
                        await PageDialog.AlertAsync("Es necesario ingresar una fecha de fabricación valida", "Alerta", "Aceptar");
                        TxtFechaVencimiento.Focus();
                        return;
                    }
                    if (!TxtFechaVencimiento.Text.Split("/")[2].All(char.IsDigit))
                    {
                        await PageDialog.AlertAsync("Es necesario ingresar una fecha de fabricación valida", "Alerta", "Aceptar");
                        TxtFechaVencimiento.Focus();
                        return;
                    }

                    FechaVenDia = Convert.ToInt32(TxtFechaVencimiento.Text.Split("/")[0]);
                    FechaVenMes = Convert.ToInt32(TxtFechaVencimiento.Text.Split("/")[1]);
                    FechaVenAño = Convert.ToInt32(TxtFechaVencimiento.Text.Split("/")[2]);

                    if (Util.ValidarFecha(FechaVenDia, FechaVenMes, FechaVenAño))
                    {
                        string strFechaVen = Util.CTypeDate(TxtFechaVencimiento.Text, "dd/MM/yyyy").ToString("dd/MM/yyyy");
                    }
                    else
                    {
                        await PageDialog.AlertAsync("Es necesario ingresar una fecha de vencimiento valida", "Alerta", "Aceptar");
                        TxtFechaVencimiento.Focus();
                        return;
                    }
                }
                // Both strings are built even when their panels are hidden, and then hold zeros;
                // they are only parsed when both panels are visible.
                string strFechaVencimiento = FechaVenAño + "/" + FechaVenMes + "/" + FechaVenDia;
                string strFechaFabricacion = FechaFabAño + "/" + FechaFabMes + "/" + FechaFabDia;

                // An expiry earlier than the manufacture date is rejected, while equal dates pass.
                if (PnlFabricacion.IsVisible & PnlVencimiento.IsVisible)
                    if (DateTime.Parse(strFechaVencimiento) < DateTime.Parse(strFechaFabricacion))
                    {
                        await PageDialog.AlertAsync("La fecha de vencimiento debe ser mayor a la de fabricación", "Alerta", "Aceptar");
                        TxtFechaVencimiento.Focus();
                        return;
                    }

                // The weight is read only when its panel is visible; otherwise 0 is sent.
                if (PnlPeso.IsVisible)
                {
                    if (string.IsNullOrEmpty(TxtPeso.Text))
                    {
                        await PageDialog.AlertAsync("Es necesario ingresar el peso", "Alerta", "Aceptar");
                        TxtPeso.Focus();
                        return;
                    }

                    Peso = Util.CTypeDecimal(TxtPeso.Text);
                }

                #endregion

                // First confirmation, before any quantity is worked out; cancelling leaves the
                // form as it is.
                bool respuesta = await PageDialog.ConfirmAsync($"Esta seguro que desea confirmar el LPN", "Confirmación", "Aceptar", "Cancelar");
                if (!respuesta)
                {
                    return;
                }
                
                // Joins the serials with "^": A, B and C give "A^B^C", and an empty list gives an
                // empty string.
                string SerialNumbersString = string.Empty;
                foreach (SerialNumber SerialNumber in SerialNumbers)
                {
                    if (!string.IsNullOrEmpty(SerialNumbersString))
                    {
                        SerialNumbersString += "^";
                    }
                    SerialNumbersString += SerialNumber.DisplayName;
                }

                // LpnId is sent as 0, and the LPN is given by its text in LpnCode.
                long LpnId = 0;

                // The alternate quantity joins the total with the same precedence as the label in
                // SearchCodigo. With differing handling and inbound units it is added as it is: 36
                // plus 5 gives 41. Otherwise, with differing inbound and packing units, it is
                // multiplied by MaiPackaging: 3 with a factor of 6 adds 18.
                if(UomHandlingId != UomInboundId)
                {
                    numQty = numQty + numAltQty;
                }
                else if (UomInboundId != UomPackingId)
                {
                    numQty = numQty + (numAltQty * MaiPackaging);
                }

                decimal numQtyPack = 0;
                decimal numUOMEach = 0;
                // Packs of the selected unit are added whenever the pack panel is the quantity
                // input (items without serials). Example: 2 packs with ItuEachValue 10 add 20. A
                // null SelectedPick throws here.
                if (!LnkCantidad.IsVisible)
                {
                    numQtyPack = Convert.ToDecimal(TxtQtyPack);
                    numUOMEach = SelectedPick.ItuEachValue;

                    numQty = numQty + (numQtyPack * numUOMEach);
                }

                decimal? qtyValid = numQty;

                if (qtyValid == null)
                {
                    await PageDialog.AlertAsync("- Ingrese la cantidad", "Acción no permitida", "Aceptar");
                    return;
                }

                // Set here because GetFormatQty divides by it; a zero packaging factor with
                // differing handling and inbound units throws there and ends in the error alert.
                UomPackingEachValue = MaiPackaging;
                

                // Second confirmation, showing the final total split into units by GetFormatQty.
                var alert = $"Confirmar {GetFormatQty(qtyValid)}!";


                bool response = await PageDialog.ConfirmAsync(alert, "Confirmar", "Aceptar", "Cancelar");
                if (!response)
                {
                    return;
                }

                // QstId is a decimal; it is narrowed to the query's long field.
                long intQualityStateId = (long)QualityState.QstId;
                // Login and task are read again from GlobalSetting; the local Task hides the Task
                // property inside this method.
                var login = Dalvodex.App.GlobalSetting.GetInstance().Login;
                var Task = Dalvodex.App.GlobalSetting.GetInstance().Task;
                // The location goes by LocationId from the query, with LocationType fixed to "U";
                // the text in TxtUbicacion is only checked for being non-empty. Convert.ToInt64
                // gives 0 for a null LocationId and throws FormatException for non-numeric text.
                var model = new CreateInvCountQuery
                {
                    NodeName = login.selectedNode,
                    UserName= login.user_name,
                    OwnerId = login.selectedOwner_id,
                    DepotId = login.selectedDepot_id,
                    ItemId = ItemId,
                    Lot = TxtLote.Text.Trim(),
                    CreatedDate = TxtFechaFabricacion.Text.Trim() == string.Empty ? string.Empty : TxtFechaFabricacion.Text,
                    ExpDate = TxtFechaVencimiento.Text.Trim() == string.Empty ? string.Empty : TxtFechaVencimiento.Text,
                    Wheigh = Peso,
                    SerialNumbers = SerialNumbersString,
                    Fields = string.Empty,
                    TaskId= Task.TskId,
                    LocationType = "U",
                    LocationId = Convert.ToInt64(LocationId),
                    Qty = numQty,
                    QualityStateId = intQualityStateId,
                    LpiId = 0,
                    LpnId = LpnId,
                    LpnCode = TxtLpn.Text.Trim()
                };

                var responseCreate = await ApiManager.CreateCountInventory(model);
                // After a successful token refresh the count is posted again.
                if (!responseCreate.IsSuccessStatusCode)
                {
                    if (!await IsRefreshToken(responseCreate))
                    {
                        NoSuccessApi("No se pudo obtener los datos");
                        return;
                    }

                    responseCreate = await ApiManager.CreateCountInventory(model);
                    if (!responseCreate.IsSuccessStatusCode)
                    {
                        NoSuccessApi("No se pudo obtener los datos");
                        return;
                    }
                }
                // The first returned string decides the outcome: upper-cased, it must contain
                // "SUCCESS". Any other text is shown as the error, and an empty list throws into
                // the outer alert.
                var itemsCrearModificarTarea = await ConvertListData<string>(responseCreate);
                string strMessageStatus = string.Empty;
                strMessageStatus = itemsCrearModificarTarea[0];
                strMessageStatus = strMessageStatus.ToUpper();
                if (!(strMessageStatus.Contains("SUCCESS")))
                {
                    await Shell.Current.DisplayAlert("Ha ocurrido un error", strMessageStatus ?? "", "OK");
                    return;
                }
                // On success the code and item form are cleared for the next count, while location
                // and LPN keep their text.
                this.OnDeleteCodeCommand();
                await PageDialog.AlertAsync("Entrada guardada con exito", "Alerta", "Aceptar");

                ClearForm();
                ClearCodigo();
            }
            catch (Exception err)
            {
                await PageDialog.AlertAsync(err.Message, "Alerta", "Aceptar");
            }
            finally
            {
                boolValidandoFechas = false;
            }
        }
        /// <summary>
        /// Shows an action sheet. "Ver Detalle" opens CountUbicationInventoryPage with the current
        /// LocationId in the query, "Lectura de codigos" does nothing, and any other answer
        /// returns.
        /// </summary>
        private async void OnMenuCommand()
        {
            string[] valoresOpcionMenu = new string[] { "Ver Detalle", "Lectura de codigos" };

            string action = await PageDialog.ActionSheetAsync("Escoge una opción", "Cancelar", null, CancellationToken.None, valoresOpcionMenu);

            if (!string.IsNullOrEmpty(action))
            {
                switch (action)
                {
                    case "Ver Detalle":
                        await Shell.Current.GoToAsync($"/{nameof(CountUbicationInventoryPage)}?locationId={LocationId}");
                        break;
                    case "Lectura de codigos":
                        break;
                    default:
                        return;
                }
            }
        }
    }
}
