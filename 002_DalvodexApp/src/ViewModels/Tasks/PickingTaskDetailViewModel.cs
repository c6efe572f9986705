/*
 * Drives the detail screen of a picking task. It reads the task, the task header and the task
 * lines cached in the GlobalSetting singleton and shows the line flagged as current. The user
 * confirms LPN, SKU and location there, then posts a picked quantity. Initialize is the central
 * redraw: it fills the labels, loads the item's units from the API, splits the pending quantity
 * into packages and rebuilds the line list. Next, previous, select and reset each replace the
 * cached lines and then call Initialize again. API calls that fail are repeated after
 * IsRefreshToken reports a refreshed token; otherwise NoSuccessApi shows an error.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Dalvodex.App.Models.Tasks.Picking;
using Dalvodex.App.ViewModels.Base;
using Dalvodex.App.Views;
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Access;
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;
using Xamarin.Forms;
using Dalvodex.Entity.Common.Models.Entities.Tasks;

namespace Dalvodex.App.ViewModels.Tasks
{
    /// <summary>
    /// State is kept partly here and partly in GlobalSetting (Vo2bPickingTaskHelper,
    /// Vo3bPickingTaskHelper, Task, Login, serial lists), and Initialize rereads GlobalSetting on
    /// every redraw, so the cache must be updated before Initialize is called.
    /// </summary>
    public class PickingTaskDetailViewModel : PickingModel
    {
        #region Propiedades

        /// <summary>
        /// Set to true in Save when the task is not yet complete and reset to false in Save's
        /// finally block.
        /// </summary>
        private bool _LocationValidating { get; set; } = false;

        private bool _LocationCodeValidated { get; set; } = false;

        /// <summary>
        /// True means the typed location has not been matched to the confirmed rack position; Save
        /// refuses to post while it is true and location confirmation is required.
        /// </summary>
        bool isPasswordLocation = true;
        public bool IsPasswordLocation { get => isPasswordLocation; set => SetValue(ref isPasswordLocation, value); }

        private string _locationPicking { get; set; }
        private const string vbLf = "";

        /// <summary>
        /// The setter recomputes IsPasswordLocation on every assignment. For example, if
        /// RackPosition.LocCode is "A-01", typing "A-01" clears the flag and any other text sets it
        /// again.
        /// </summary>
        public string LocationPicking
        {
            get { return _locationPicking; }
            set
            {
                if (RackPosition.LocCode == value)
                {
                    IsPasswordLocation = false;
                }
                else
                {
                    IsPasswordLocation = true;
                }

                _locationPicking = value;
                OnPropertyChanged(nameof(LocationPicking));
            }
        }

        public ICommand CurrentLineCommand { get; set; }
        public ICommand DetailCommand { get; set; }
        public ICommand ListPickingCommand { get; set; }
        public ICommand PreviousLineCommand { get; set; }
        public ICommand NextLineCommand { get; set; }
        public ICommand MenuCommand { get; set; }

        /// <summary>
        /// Refresh reloads the current lines from the server through InitializeResetData rather
        /// than only redrawing from the cache.
        /// </summary>
        public ICommand RefreshCommand { get; set; }

        public ICommand SerialsCommand { get; set; }


        /// <summary>
        /// The three flags act as tabs; each On*Command handler below sets exactly one of them to
        /// true.
        /// </summary>
        bool isCurrentLineVisible = true, isDetailVisible, isListPickingVisible;
        public bool IsCurrentLineVisible { get => isCurrentLineVisible; set => SetValue(ref isCurrentLineVisible, value); }
        public bool IsDetailVisible { get => isDetailVisible; set => SetValue(ref isDetailVisible, value); }
        public bool IsListPickingVisible { get => isListPickingVisible; set => SetValue(ref isListPickingVisible, value); }

        decimal progressBar;
        /// <summary>
        /// Holds a fraction between 0 and 1 taken from TaskComplete. For example, TaskComplete
        /// 0.456 gives Round(45.6, 2) / 100 = 0.456.
        /// </summary>
        public decimal ProgressBar { get => progressBar; set => SetValue(ref progressBar, value); }


        TmtItemUom selectedPick = new TmtItemUom();
        /// <summary>
        /// The unit the typed quantity is counted in: Save multiplies the typed number by its
        /// ItuEachValue. Initialize sets it to the first unit flagged UomDefault "Y", not to the
        /// unit shown in CmbUoms.
        /// </summary>
        public TmtItemUom SelectedPick { get => selectedPick; set => SetValue(ref selectedPick, value); }
        /// <summary>
        /// Last location accepted by GetLocation; the LocationPicking setter compares typed text
        /// against its LocCode.
        /// </summary>
        public VlyLocationsVo1 RackPosition { get; set; } = new VlyLocationsVo1();

        #endregion

        #region Contructors

        ObservableCollection<TmtItemUom> itemsPick = new ObservableCollection<TmtItemUom>();
        /// <summary>
        /// Units of the current line's item, with descriptions already suffixed by Initialize with
        /// their each-value, e.g. "Box - (12)".
        /// </summary>
        public ObservableCollection<TmtItemUom> ItemsPick { get => itemsPick; set => SetValue(ref itemsPick, value); }

        ObservableCollection<VobPickingTasklineVo2> pickingLine = new ObservableCollection<VobPickingTasklineVo2>();
        /// <summary>
        /// Line list bound to the list tab; Initialize rebuilds it with IsCompleted set on lines
        /// whose picked quantity equals the ordered quantity.
        /// </summary>
        public ObservableCollection<VobPickingTasklineVo2> PickingLine { get => pickingLine; set => SetValue(ref pickingLine, value); }

        public List<VobPickingTasklineVo2> PickingLineAux { get; set; } = new List<VobPickingTasklineVo2>();

        /// <summary>
        /// Task headers; next and previous use the TpkId of the first entry as the task id.
        /// </summary>
        public ObservableCollection<TobPickingTask> PickingTask { get; set; } = new ObservableCollection<TobPickingTask>();

        /// <summary>
        /// The caches are copied before Initialize runs. Initialize is async void, so the
        /// constructor returns once it reaches its first await, and it finishes later on its own.
        /// </summary>
        public PickingTaskDetailViewModel()
        {
            CurrentLineCommand = new Command(OnCurrentLineCommand);
            DetailCommand = new Command(OnDetailCommand);
            ListPickingCommand = new Command(OnListPickingCommand);
            PreviousLineCommand = new Command(OnPreviousLineCommand);
            NextLineCommand = new Command(OnNextLineCommand);
            MenuCommand = new Command(OnMenuCommand);
            RefreshCommand = new Command(InitializeResetData);
            SerialsCommand = new Command(OnSerialsCommand);

            PickingLine = new ObservableCollection<VobPickingTasklineVo2>(GlobalSetting.GetInstance().Vo2bPickingTaskHelper);

            PickingLineAux = new List<VobPickingTasklineVo2>(GlobalSetting.GetInstance().Vo2bPickingTaskHelper);

            PickingTask = new ObservableCollection<TobPickingTask>(GlobalSetting.GetInstance().Vo3bPickingTaskHelper);

            Initialize();
            InitMessaginCenter();

        }

        /// <summary>
        /// The subscriber object is the same string literal on every call. The Unsubscribe of a new
        /// instance therefore removes the handler of an earlier instance, so only the newest view
        /// model reacts to these messages.
        /// </summary>
        private void InitMessaginCenter()
        {
            MessagingCenter.Unsubscribe<string, string>("ParamCodeReadingPicking", "ParamCodeReadingPicking");
            MessagingCenter.Subscribe<string, string>("ParamCodeReadingPicking", "ParamCodeReadingPicking", (sender, arg) =>
            {
                // The handler changes a UI field, so the change is posted to the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Adds the received count to the quantity already typed, with empty text
                    // counting as 0. For example, "5" plus an arg of "3" gives "8". A non-numeric
                    // arg throws inside the lambda.
                    var myData = (string.IsNullOrEmpty(TxtQtyPack.Text) ? 0 : Convert.ToInt64(TxtQtyPack.Text)) + Convert.ToInt64(arg);
                    TxtQtyPack.Text = myData.ToString();
                });
            });


            // When the serial list arrives, the quantity becomes the number of serials and Save
            // runs right away, with all of its confirmations.
            MessagingCenter.Unsubscribe<string>("ListSerialsTaskPicking", "ListSerialsTaskPicking");
            MessagingCenter.Subscribe<string>("ListSerialsTaskPicking", "ListSerialsTaskPicking", (sender) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    SerialNumbers = GlobalSetting.GetInstance().TaskSerialNumbersPicking;
                    TxtQtyPack.Text = SerialNumbers.Count.ToString();
                    Save();
                    return;
                });
            });
        }

        #endregion

        #region Metodos

        /// <summary>
        /// Chooses, among the units that fit at least once into Qty, the one needing the fewest
        /// packages, and returns its count and remainder through the refs. For example, Qty 25 with
        /// units of 12 and 1 gives rows (12, 2, rem 1) and (1, 25, rem 0). The 12 is chosen:
        /// Cociente 2 and Reciduo 1, and the method returns "2 &lt;description&gt; ". If no unit
        /// fits, the refs keep the values passed in.
        /// </summary>
        private string GetTheBestSugestUom(decimal Qty, List<TmtItemUom> TypePackages, ref int Reciduo, ref int Cociente, ref string DescriptionUom)
        {
            //declare a dictionary that will store the values from the list(string,int)
            Dictionary<string, int> UomConfiguration = new Dictionary<string, int>();
            try
            {
                foreach (var UID in TypePackages)
                {
                    // Add throws on a duplicate description, which ends in the catch; the
                    // dictionary is only used for its count.
                    UomConfiguration.Add(UID.UomDescription, (int)UID.ItuEachValue);
                }

                int counterItems = 0;
                object[,] Mat = new object[0, 0];

                // Un vector de la cantidad de unidades de configuración de empaque

                Mat = new object[UomConfiguration.Count() + 1, 4];


                foreach (var UID in TypePackages)
                {
                    // Recorremos los Tipos de empaque, para tener la mayor cantidad de Items pero con la menor cantidad de empaques.
                    if (Math.Floor(Qty / UID.ItuEachValue) > 0)
                    {
                        // A zero ItuEachValue makes the division above throw, which is caught
                        // below.
                        Mat[counterItems, 0] = UID.ItuEachValue;
                        Mat[counterItems, 1] = Math.Floor(Qty / UID.ItuEachValue);
                        Mat[counterItems, 2] = UID.UomDescription;
                        Mat[counterItems, 3] = Math.Floor(Qty % UID.ItuEachValue);
                        counterItems = counterItems + 1;
                    }
                }

                int CountAuxMenorCantidad = 0;
                int CountAuxMenorEmpaques = 0;
                // Walks as many rows as there are units; null rows belong to units that did not
                // fit and are skipped.
                for (int i = 0; i <= TypePackages.Count() - 1; ++i)
                {
                    if (Mat[i, 1] != null)
                    {
                        // Filled rows hold at least one package, so 0 here means no row has been
                        // taken yet and the first filled row seeds the choice.
                        if (CountAuxMenorCantidad == 0)
                        {
                            CountAuxMenorCantidad = (int)Math.Floor(Convert.ToDecimal(Mat[i, 1]));
                            Reciduo = (int)Math.Floor(Convert.ToDecimal(Mat[i, 3]));
                            Cociente = CountAuxMenorCantidad;
                            DescriptionUom = Mat[i, 2].ToString();
                            int ueach = (int)Math.Floor(Convert.ToDecimal(Mat[i, 0]));

                        }
                        else
                        {
                            CountAuxMenorEmpaques = (int)Math.Floor(Convert.ToDecimal(Mat[i, 1]));

                            // The strict less-than keeps the earlier unit when two units need the
                            // same number of packages.
                            if (CountAuxMenorEmpaques < CountAuxMenorCantidad)
                            {
                                CountAuxMenorCantidad = CountAuxMenorEmpaques;
                                Reciduo = (int)Math.Floor(Convert.ToDecimal(Mat[i, 3]));
                                Cociente = CountAuxMenorCantidad;
                                DescriptionUom = Mat[i, 2].ToString();
                                int ueach = (int)Math.Floor(Convert.ToDecimal(Mat[i, 0]));
                            }
                        }
                    }
                }

            }
            catch (Exception Ex)
            {
                // After an error the alert is shown and the string is built from whatever the refs
                // hold at that point.
                PageDialog.Alert(Ex.Message, "Error:", "Aceptar");
            }

            return string.Format("{0} {1} ", Cociente, DescriptionUom);
        }

        /// <summary>
        /// Breaks a quantity into a list of packages, largest fitting split first, each followed by
        /// a line break. For Qty 25 with units 12 and 1, the first pass gives "2 … " with remainder
        /// 1 and the second gives "1 … " with remainder 0. The output is those two lines, and
        /// DefaultDescriptionUom takes the description of the 12 unit.
        /// </summary>
        private string GetComplexFormatQty(decimal qty, List<TmtItemUom> typePackages, ref string DefaultDescriptionUom)
        {
            List<string> ListaCantidadEmpaque;
            // Casting to int drops any fractional part of the quantity before splitting.
            int Reciduo = 0, Cociente = 0, niveles = (int)qty, counter = 0;
            string DescriptionUom = string.Empty;
            string StrRecord;
            string RecordTotal = "";

            ListaCantidadEmpaque = new List<string>();

            while (niveles > 0)
            {
                StrRecord = GetTheBestSugestUom(niveles, typePackages, ref Reciduo, ref Cociente, ref DescriptionUom);
                // When no unit fits, the refs keep the previous pass's values, whose remainder
                // equals niveles, so this break stops the loop instead of repeating forever.
                if (Reciduo == niveles)
                {
                    break;
                }
                niveles = Reciduo;
                ListaCantidadEmpaque.Add(StrRecord);

                // Only the first, largest split sets the default description that Initialize uses
                // to pick the combo unit.
                if (counter == 0)
                {
                    DefaultDescriptionUom = DescriptionUom;
                }
                counter += 1;
            }

            foreach (string word in ListaCantidadEmpaque)
            {
                RecordTotal = RecordTotal + word.ToString() + vbCrLf;
            }
            return string.Format("{0}", RecordTotal);
        }

        /// <summary>
        /// Returns true when the LPN confirmation is empty or matches the shown LPN code. Otherwise
        /// the text is read as a number and compared with LpiId of the current line.
        /// Non-numeric text throws, is caught, and counts as not validated.
        /// </summary>
        public bool LpnValidatedFunction()
        {
            bool Result = false;
            try
            {
                if (!string.IsNullOrEmpty(txtLpnConfirm.Text))
                {
                    if (txtLpnConfirm.Text != LblLpnValue.Text)
                    {
                        if (_PickingLine.LpiId == Convert.ToInt64(txtLpnConfirm.Text))
                        {
                            Result = true;
                        }
                    }
                    else
                    {
                        Result = true;
                    }
                }
                else
                {
                    Result = true;
                }
                return Result;
            }
            catch (Exception Ex)
            {
                Console.WriteLine(Ex);
                return false;
            }
        }

        /// <summary>
        /// Asks the server whether the typed code belongs to the line's item and primary unit; a
        /// non-empty list means it does. boolSkuValidating stays true while the call runs. Any
        /// exception returns false with no message.
        /// </summary>
        public async Task<bool> SkuValidated()
        {
            try
            {
                boolSkuValidating = true;
                LoginModel LoginParameter = GlobalSetting.GetInstance().Login;
                TmtItemUomsDto filter = new TmtItemUomsDto()
                {
                    NodeName = LoginParameter.selectedNode,
                    ItemId = (int)_PickingLine.MaiId,
                    UomId = (int)_PickingLine.MaiUomPrId,
                    Code = txtSkuConfirm.Text
                };

                var result = await ApiManager.GetListItemsUomsbyId(filter);
                if (!result.IsSuccessStatusCode)
                {
                    // After a token refresh the check runs again.
                    if (await IsRefreshToken(result))
                    {
                        // The recursive call has its own finally, so boolSkuValidating is already
                        // false again when it returns here.
                        return await SkuValidated();
                    }
                    else
                    {
                        NoSuccessApi("Ha ocurrido un error mientras procesaba los datos");
                        return false;
                    }
                }

                List<ListItemsUom> itemUomList = new List<ListItemsUom>(await ConvertListData<ListItemsUom>(result));

                if (itemUomList.Count == 0)
                {
                    await PageDialog.AlertAsync($"- Codigo de Item no registrado", "Acción no permitida", "Aceptar");
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception Ex)
            {
                return false;
            }
            finally
            {
                boolSkuValidating = false;
            }
        }

        /// <summary>
        /// Volver a cargar la información completa
        /// </summary>
        public async void InitializeResetData()
        {
            GlobalSetting.GetInstance().Vo2bPickingTaskHelper = new List<VobPickingTasklineVo2>();
            PageDialog.ShowLoading("Cargando...");
            var orderLine = await ApiManager.GetPickingCurrentLine(Convert.ToInt32(GlobalSetting.GetInstance().Task.TskOrderId), GlobalSetting.GetInstance().Login.selectedNode);
            PageDialog.HideLoading();
            if (orderLine.IsSuccessStatusCode)
            {
                GlobalSetting.GetInstance().Vo2bPickingTaskHelper = new List<VobPickingTasklineVo2>(await ConvertListData<VobPickingTasklineVo2>(orderLine));
                Initialize();
            }
            else
            {
                if (await IsRefreshToken(orderLine))
                {
                    // Repeats the whole reload after a token refresh.
                    InitializeResetData();
                }
                else
                {
                    NoSuccessApi("Ha ocurrido un error, vuelve a intentarlo.");
                }
            }
        }

        /// <summary>
        /// Inicializar Control
        /// </summary>
        public async void Initialize()
        {
            // Row numbers start at 1; the previous button is enabled only above this value.
            Int32 firstRowNumber = 1;
            this.IsRefreshing = false;
            IsPasswordLocation = true;
            try
            {
                var GetItemsUom = new List<TmtItemUom>();
                var ValueSelectedtoShow = string.Empty;
                var ValueSelectedUomId = string.Empty;
                var UomsDefaultDescription = string.Empty;

                // Confirmation inputs are cleared so every line starts unconfirmed.
                txtLpnConfirm.Text = "";
                LocationPicking = "";
                txtSkuConfirm.Text = "";
                txtLocationConfirm.Text = "";

                LblCurrentUser.Text = GlobalSetting.GetInstance().Login.user_name;
                LnkCantidad.IsVisible = false;

                _Task = GlobalSetting.GetInstance().Task;
                _PickingTask = GlobalSetting.GetInstance().Vo3bPickingTaskHelper.FirstOrDefault();
                // The current line is the cached line whose TpkCurrentline is "Y".
                _PickingLine = GlobalSetting.GetInstance().Vo2bPickingTaskHelper.Where(p => p.TpkCurrentline.Equals("Y")).FirstOrDefault();
                // With no line flagged, the first cached line is made current on the server, and
                // that same first line is then used locally. After a token refresh this work is
                // handed to MISelectLine_Click, which reloads and calls Initialize again.
                if (_PickingLine == null)
                {
                    var Line = GlobalSetting.GetInstance().Vo2bPickingTaskHelper.FirstOrDefault();
                    var login = GlobalSetting.GetInstance().Login;

                    var filterOrderline = new SetPickingOrderLineDto
                    {
                        nodeName = login.selectedNode,
                        pickingTaskId = (int)_PickingTask.TpkId,
                        pickinTaskLineId = (int)Line.TplId,
                    };

                    PageDialog.ShowLoading("Enviando información");
                    var resultSetOrderLine = await ApiManager.SetPickingOrderLine(filterOrderline);
                    PageDialog.HideLoading();

                    if (!resultSetOrderLine.IsSuccessStatusCode)
                    {
                        if (await IsRefreshToken(resultSetOrderLine))
                        {
                            MISelectLine_Click(Line);
                            return;
                        }
                        else
                        {
                            NoSuccessApi("Ha ocurrido un error inesperado, vuelve a cargar.");
                            return;
                        }
                    }

                    var resultSetOrderLineData = new List<string>(await ConvertListData<string>(resultSetOrderLine));
                    _PickingLine = GlobalSetting.GetInstance().Vo2bPickingTaskHelper.FirstOrDefault();
                }


                // Each confirmation (LPN, SKU, location) is required only when the task header
                // carries "Y" for it; Save and the panel visibility below read these flags.
                boolConfirmLpn = _PickingTask.TpkValidateLpn == "Y" ? true : false;
                boolConfirmSku = _PickingTask.TpkValidateSku == "Y" ? true : false;
                boolConfirmLocation = _PickingTask.TpkValidateLocation == "Y" ? true : false;

                // The first cached PlId becomes the destination LPN id that Save posts.
                _LpnId = Convert.ToInt32(GlobalSetting.GetInstance().PlId.FirstOrDefault());

                this.TxtQtyPack.Text = string.Empty;

                this.LblTitle.Text = "Recoger material [" + _Task.TskId + "]";

                // The counter that Save increments is reset when GlobalSetting.State is set.
                if (GlobalSetting.GetInstance().State)
                {
                    this.Counter = 0;
                }

                LblLpnValue.Text = _PickingLine.LpnCode;
                LblLocationValue.Text = _PickingLine.LpnLocation;
                LblSkuValue.Text = _PickingLine.MaiSku;
                LblDescriptionValue.Text = _PickingLine.MaiDescription;
                decimal TplQtySelectedValue = 0;
                // The picked quantity shown stays 0 when the line has nothing picked yet.
                if (_PickingLine.TplQtySelected != 0)
                {
                    TplQtySelectedValue = _PickingLine.TplQtySelected;
                }
                LblQtyPickedValue.Text = string.Empty;

                var filterItemUom = new TmtItemUomDto
                {
                    NodeName = GlobalSetting.GetInstance().Login.selectedNode,
                    ItemId = Convert.ToInt32(_PickingLine.MaiId)
                };

                PageDialog.ShowLoading("Cargando...");

                var resultItemUom = await ApiManager.GetItemUom(filterItemUom);
                PageDialog.HideLoading();

                if (!resultItemUom.IsSuccessStatusCode)
                {
                    if (await IsRefreshToken(resultItemUom))
                    {

                        // After a token refresh the whole redraw starts again, including the unit
                        // request.
                        Initialize();
                        return;
                    }
                    else
                    {
                        NoSuccessApi("Ha ocurrido un error mientras procesaba los datos");
                        return;
                    }
                }

                List<TmtItemUom> ItemUomList = new List<TmtItemUom>(await ConvertListData<TmtItemUom>(resultItemUom));

                // TmtItemUom is a class, since a member of the loop variable is assigned, so the
                // suffixed descriptions, e.g. "Box - (12)", also appear in ItemUomList and in the
                // text built by GetComplexFormatQty.
                foreach (TmtItemUom uomValue in ItemUomList)
                {
                    uomValue.UomDescription = uomValue.UomDescription + " - (" + uomValue.ItuEachValue.ToString() + ")";
                    GetItemsUom.Add(uomValue);
                }

                // The combo shows the suffixed description and uses the each-value as its value.
                CmbUoms.DisplayMember = "UomDescription";
                CmbUoms.ValueMember = "ItuEachValue";
                CmbUoms.DataSource = GetItemsUom.ToList();
                ItemsPick = new ObservableCollection<TmtItemUom>(GetItemsUom);

                var DataLines = string.Format("{0}, {1}, {2}, {3}"
                                             , _PickingLine.TplQty
                                             , _PickingLine.MaiPackaging
                                             , _PickingLine.UomPrDescription
                                             , _PickingLine.UomScDescription
                                             );

                LblQtyOrderValue.Text = _PickingLine.TplQty.ToString() + " " + _PickingLine.UomPrDescription;
                decimal QtyPending = default;
                // Pending is ordered minus picked, e.g. 25 - 10 = 15, which is then split into
                // packages for display.
                QtyPending = decimal.Parse(_PickingLine.TplQty.ToString()) - decimal.Parse(_PickingLine.TplQtySelected.ToString());
                LblQtyPickedValue.Text = TplQtySelectedValue.ToString() + " " + _PickingLine.UomPrDescription;
                LblQtyPendigValue.Text = GetComplexFormatQty(QtyPending, ItemUomList.ToList(), ref UomsDefaultDescription);

                LblQtyRemainingValue.Text = LblQtyPendigValue.Text;

                if (!string.IsNullOrEmpty(LblQtyPendigValue.Text))
                {
                    // The focus message is sent whenever the pending text is non-empty, which
                    // includes any positive pending quantity.
                    MessagingCenter.Send("PickingDetailFocus", "PickingDetailFocus");
                }
                // UomsDefaultDescription is the largest package of the pending split; the first
                // unit whose description starts with it is chosen.
                int AuxPosCmbUOM = UomsDefaultDescription.Length;
                // For example, with a default description of "Box - (12)", length 10, a unit whose
                // first 10 characters match is taken and the loop stops. Before a match, the last
                // unit flagged "Y" seen wins, and units shorter than the prefix can only win
                // through that flag.
                foreach (TmtItemUom item in GetItemsUom)
                {
                    // Select Default Uom or Pack Uom from Detail
                    if (item.UomDescription.Length >= AuxPosCmbUOM)
                    {
                        if (item.UomDescription.Substring(0, AuxPosCmbUOM) == UomsDefaultDescription)
                        {
                            ValueSelectedtoShow = item.UomDescription;
                            break;
                        }

                        else if (item.UomDefault == "Y")
                        {
                            ValueSelectedtoShow = item.UomDescription;
                        }
                    }
                    else
                    {
                        if (item.UomDefault == "Y")
                        {
                            ValueSelectedtoShow = item.UomDescription;
                        }
                    }
                }
                CmbUoms.Text = ValueSelectedtoShow;

                // FirstOrDefault yields null when the list has units but none is flagged "Y".
                SelectedPick = (ItemsPick.Count() != 0) ? ItemsPick.Where(i => i.UomDefault == "Y").FirstOrDefault() : new TmtItemUom();
                // Quantity panels are shown only while the line still has something to pick.
                if (TplQtySelectedValue < _PickingLine.TplQty)
                {
                    PnlQtyPicking.IsVisible = true;
                    PnlQtyPending.IsVisible = true;
                }
                else
                {
                    PnlQtyPicking.IsVisible = false;
                    PnlQtyPending.IsVisible = false;
                }

                // Labels que dependen de la unidad
                LblUomPack.Text = _PickingLine.UomPrDescription;
                UomHandlingId = _PickingLine.MaiUomPrId.ToString();
                UomHandlingDescription = _PickingLine.UomPrDescription;
                // A packing unit is recorded only when the line has a secondary unit id; otherwise
                // the earlier packing values stay as they were.
                if (_PickingLine.MaiUomScId != 0)
                {
                    UomPackingId = _PickingLine.MaiUomScId.ToString();
                    UomPackingDescription = _PickingLine.UomScDescription;
                    UomPackingEachValue = (decimal)_PickingLine.MaiPackaging;
                }

                // For each optional attribute (lot, serial, dates, weight, extra fields), the
                // label is filled only when a value exists, and its panel is visible only in that
                // case.
                if (!string.IsNullOrEmpty(_PickingLine.LpiLot))
                {
                    LblLotValue.Text = _PickingLine.LpiLot;
                }

                PnlLot.IsVisible = string.IsNullOrEmpty(_PickingLine.LpiLot) ? false : true;


                if (!string.IsNullOrEmpty(_PickingLine.LpiSerial))
                {
                    LblSerialValue.Text = _PickingLine.LpiSerial;
                }
                PnlSerial.IsVisible = string.IsNullOrEmpty(_PickingLine.LpiSerial) ? false : true;

                if (_PickingLine.LpiExpiryDate != null)
                {
                    LblExpiryDateValue.Text = _PickingLine.LpiExpiryDate.ToString();
                }
                PnlExpiryDate.IsVisible = (_PickingLine.LpiExpiryDate == null) ? false : true;

                if (_PickingLine.LpiCreatedDate != null)
                {
                    LblCreatedDateValue.Text = _PickingLine.LpiCreatedDate.ToString();
                }
                PnlCreatedDate.IsVisible = (_PickingLine.LpiCreatedDate == null) ? false : true;

                if (_PickingLine.LpiWeight != null)
                {
                    LblWeightValue.Text = _PickingLine.LpiWeight.ToString();
                }
                PnlWieght.IsVisible = (_PickingLine.LpiWeight == null) ? false : true;

                if (!string.IsNullOrEmpty(_PickingLine.LpiField1))
                {
                    LblField1.Text = _PickingLine.MaiField1Label;
                    LblField1Value.Text = _PickingLine.LpiField1;
                }
                PnlField1.IsVisible = string.IsNullOrEmpty(_PickingLine.LpiField1) ? false : true;

                if (!string.IsNullOrEmpty(_PickingLine.LpiField2))
                {
                    LblField2.Text = _PickingLine.MaiField2Label;
                    LblField2Value.Text = _PickingLine.LpiField2;
                }
                PnlField2.IsVisible = string.IsNullOrEmpty(_PickingLine.LpiField2) ? false : true;

                if (!string.IsNullOrEmpty(_PickingLine.LpiField3))
                {
                    LblField3.Text = _PickingLine.MaiField3Label;
                    LblField3Value.Text = _PickingLine.LpiField3;
                }
                PnlField3.IsVisible = string.IsNullOrEmpty(_PickingLine.LpiField3) ? false : true;

                if (!string.IsNullOrEmpty(_PickingLine.LpiField4))
                {
                    LblField4.Text = _PickingLine.MaiField4Label;
                    LblField4Value.Text = _PickingLine.LpiField4;
                }
                PnlField4.IsVisible = string.IsNullOrEmpty(_PickingLine.LpiField4) ? false : true;

                if (!string.IsNullOrEmpty(_PickingLine.LpiField5))
                {
                    LblField5.Text = _PickingLine.MaiField5Label;
                    LblField5Value.Text = _PickingLine.LpiField5;
                }
                PnlField5.IsVisible = string.IsNullOrEmpty(_PickingLine.LpiField5) ? false : true;


                // For items with outbound serials, the quantity equals the number of serials
                // gathered so far and cannot be typed.
                SerialNumbers = new List<SerialNumber>();
                if (_PickingLine.ItemOutboundSerial == "Y")
                {
                    LnkCantidad.IsVisible = true;
                    SerialNumbers = GlobalSetting.GetInstance().TaskSerialNumbersPicking;
                    TxtQtyPack.Text = SerialNumbers.Count.ToString();
                    TxtQtyPack.IsEnabled = false;
                }

                // Marks a line complete when its picked quantity equals its ordered quantity. This
                // is used for the list view, built from the lines just loaded.
                PickingLineAux = new List<VobPickingTasklineVo2>(GlobalSetting.GetInstance().Vo2bPickingTaskHelper);
                var Lines = PickingLineAux.Where(p => p.TplQty == p.TplQtySelected).ToList();
                Lines.ForEach(s =>
                {
                    s.IsCompleted = true;
                });

                PickingLine = new ObservableCollection<VobPickingTasklineVo2>(PickingLineAux);


                // Shows the position as, e.g., "3 de 10"; previous is enabled for rows above 1 and
                // next for rows below the row count.
                LblCurrentLineNav.Text = _PickingLine.RowNum.ToString() + " de " + _PickingLine.RowCount.ToString();
                BtnPrevious.IsEnabled = (_PickingLine.RowNum > firstRowNumber) ? true : false;
                BtnNext.IsEnabled = (_PickingLine.RowNum < _PickingLine.RowCount) ? true : false;
                LblTaskQtyEa.Text = _PickingLine.CurrentTaskQtyea.ToString() + " / " + _PickingLine.TaskQtyea.ToString();
                // TaskComplete is a fraction, so 0.5 becomes 50 and is shown with a percent sign.
                LblTaskPercent.Text = Math.Round((decimal)_PickingLine.TaskComplete * 100, 2).ToString() + " %";

                ProgressBar = Math.Round((decimal)_PickingLine.TaskComplete * 100, 2) / 100;

                if (!boolConfirmLpn)
                {
                    PnlLpnConfirm.IsVisible = false;
                }
                if (!boolConfirmSku)
                {
                    PnlSkuConfirm.IsVisible = false;
                }
                if (!boolConfirmLocation)
                {
                    PnlLocationConfirm.IsVisible = false;
                }

                // Comparing ProgressBar with 1 catches completion even when the percent text
                // carries decimals and does not equal "100 %".
                if (LblTaskPercent.Text == "100 %" || ProgressBar == 1)
                {
                    PageDialog.Alert("La tarea se ha completado exitosamente", "Pedido", "Aceptar");
                    await Shell.Current.GoToAsync("..");
                }
            }
            catch (Exception Ex)
            {
                PageDialog.HideLoading();
                PageDialog.Alert(Ex.Message, "Error:", "Aceptar");
            }
        }

        /// <summary>
        /// Splits a quantity into whole packing units plus leftover handling units. With a packing
        /// each-value of 12, 25 gives 2 packages and 1 unit, written as "2 &lt;packing&gt;1
        /// &lt;handling&gt;". When no packing each-value is set, it returns an empty string.
        /// </summary>
        private string GetFormatQty(decimal Cantidad)
        {
            var Format = string.Empty;
            if (UomPackingEachValue == 0)
            {
                var Unitaria = Cantidad;

            }
            else
            {
                decimal Empaque = Math.Floor(Cantidad / UomPackingEachValue);

                decimal Unitaria = Cantidad % UomPackingEachValue;

                Format = Empaque.ToString() + " " + UomPackingDescription.Trim();
                if (Unitaria > 0)
                {
                    Format = Format + Unitaria.ToString() + " " + UomHandlingDescription;
                }
            }
            return Format;
        }

        #endregion

        #region Commands

        /// <summary>
        /// The three handlers switch the visible tab by setting one visibility flag and clearing
        /// the other two.
        /// </summary>
        private void OnListPickingCommand()
        {
            IsCurrentLineVisible = false;
            IsDetailVisible = false;
            IsListPickingVisible = true;
        }

        private void OnDetailCommand()
        {
            IsCurrentLineVisible = false;
            IsDetailVisible = true;
            IsListPickingVisible = false;
        }

        private void OnCurrentLineCommand()
        {
            IsCurrentLineVisible = true;
            IsDetailVisible = false;
            IsListPickingVisible = false;
        }

        /// <summary>
        /// Asks the server to advance the task's current line; a first value above 0 means it
        /// moved. The lines are then reloaded and Initialize redraws. A 0 or an empty reply runs a
        /// full reset instead. After a token refresh the screen is only redrawn from the cache and
        /// the move is not requested again.
        /// </summary>
        private async void OnNextLineCommand()
        {
            try
            {
                var login = GlobalSetting.GetInstance().Login;
        
                var tskOrderId =  (int)PickingTask.FirstOrDefault().TpkId;
                PageDialog.ShowLoading("Cargando...");
                var result = await ApiManager.GetNextPickingOrderLineById(tskOrderId, login.selectedNode, login.user_name);
                PageDialog.HideLoading();

                if (!result.IsSuccessStatusCode)
                {
                    if (await IsRefreshToken(result))
                    {
                        Initialize();
                        return;
                    }
                    else
                    {
                        NoSuccessApi("Ha ocurrido un error mientras procesaba los datos");

                        return;
                    }
                }

                List<string> data = new List<string>(await ConvertListData<string>(result));

                // Convert.ToInt32 of a null string gives 0, so an empty reply takes the reset
                // branch; non-numeric text throws into the catch.
                if (Convert.ToInt32(data.FirstOrDefault()) > 0)
                {
                    PageDialog.ShowLoading("Cargando...");
                    var getPickingApi = await ApiManager.GetPickingCurrentLine((int)PickingTask.FirstOrDefault().TpkId, login.selectedNode);
                    PageDialog.HideLoading();

                    if (!getPickingApi.IsSuccessStatusCode)
                    {
                        if (await IsRefreshToken(getPickingApi))
                        {
                            Initialize();
                            return;
                        }
                        else
                        {
                            NoSuccessApi("Ha ocurrido un error mientras procesaba los datos");

                            return;
                        }
                    }

                    var PickingLineNext = new List<VobPickingTasklineVo2>(await ConvertListData<VobPickingTasklineVo2>(getPickingApi));
                    PickingLine = new ObservableCollection<VobPickingTasklineVo2>(PickingLineNext);
                     var PickingLineNext2 = new List<VobPickingTasklineVo2>(await ConvertListData<VobPickingTasklineVo2>(getPickingApi));
                    PickingLineAux = new List<VobPickingTasklineVo2>(PickingLineNext2);

                    // The cache receives the new lines before Initialize, which reads the current
                    // line from it.
                    GlobalSetting.GetInstance().Vo2bPickingTaskHelper = GlobalSetting.GetInstance().Vo2bPickingTaskHelper = PickingLine.ToList(); 

                    if (PickingLine != null)
                    {

                        Initialize();
                    }
                }
                else
                {
                    InitializeResetData();
                }
            }
            catch (Exception ex)
            {
                PageDialog.HideLoading();
                Console.WriteLine(ex.Message);
                NoSuccessApi("No se pudo obtener los datos");
            }
        }

        /// <summary>
        /// Works like the next-line handler, except that a reply of 0 leaves the screen unchanged
        /// instead of resetting.
        /// </summary>
        private async void OnPreviousLineCommand()
        {
            try
            {
                var login = GlobalSetting.GetInstance().Login;
                        var tskOrderId =  (int)PickingTask.FirstOrDefault().TpkId;
                PageDialog.ShowLoading("Cargando...");
                var result = await ApiManager.GetPreviusPickingOrderlineById(tskOrderId, login.selectedNode, login.user_name);
                PageDialog.HideLoading();
                if (!result.IsSuccessStatusCode)
                {
                    if (await IsRefreshToken(result))
                    {
                        Initialize();
                        return;
                    }
                    else
                    {
                        NoSuccessApi("Ha ocurrido un error mientras procesaba los datos");

                        return;
                    }
                }

                if (Convert.ToInt32(new List<string>(await ConvertListData<string>(result)).FirstOrDefault()) > 0)
                {
                    PageDialog.ShowLoading("Cargando...");
                    var getPickingApi = await ApiManager.GetPickingCurrentLine((int)PickingTask.FirstOrDefault().TpkId, login.selectedNode);
                    PageDialog.HideLoading();

                    if (!getPickingApi.IsSuccessStatusCode)
                    {
                        if (await IsRefreshToken(getPickingApi))
                        {
                            Initialize();
                            return;
                        }
                        else
                        {
                            NoSuccessApi("Ha ocurrido un error mientras procesaba los datos");

                            return;
                        }
                    }

                    var PickingLineBefore = new List<VobPickingTasklineVo2>(await ConvertListData<VobPickingTasklineVo2>(getPickingApi));
                    PickingLine = new ObservableCollection<VobPickingTasklineVo2>(PickingLineBefore);
                     var PickingLineBefore2 = new List<VobPickingTasklineVo2>(await ConvertListData<VobPickingTasklineVo2>(getPickingApi));
                    PickingLineAux = new List<VobPickingTasklineVo2>(PickingLineBefore2);

                    GlobalSetting.GetInstance().Vo2bPickingTaskHelper = GlobalSetting.GetInstance().Vo2bPickingTaskHelper = PickingLine.ToList(); 

                    if (PickingLine != null)
                    {
                        Initialize();
                    }
                }
            }
            catch (Exception ex)
            {
                PageDialog.HideLoading();
                Console.WriteLine(ex.Message);
                NoSuccessApi("No se pudo obtener los datos");
            }
        }

        /// <summary>
        /// Offers code reading, which opens the code reading page with the line's SKU as the code
        /// query value, and saving, which runs Save.
        /// </summary>
        private async void OnMenuCommand()
        {
            var result = await PageDialog.ActionSheetAsync("Escoge una opción", "Cancelar", null, CancellationToken.None,
                "Lectura de Codigos",
                "Guardar"
            );

            var jsonString = JsonConvert.SerializeObject(_PickingLine, Formatting.Indented);

            if (!string.IsNullOrEmpty(result))
            {
                switch (result)
                {
                    case "Lectura de Codigos":
                        await Shell.Current.GoToAsync($"/CodeReadingPickingPage?code={_PickingLine.MaiSku}");
                        break;
                    case "Guardar":
                        Save();
                        break;
                }
            }
        }

        /// <summary>
        /// The typed location must be non-blank and resolve through the platform helper to a
        /// location whose LocCode equals the line's location label. Only then is it stored as
        /// RackPosition, which clears IsPasswordLocation through the LocationPicking setter. A null
        /// result or any other code returns with no message and leaves the flag as it was.
        /// </summary>
        public async Task GetLocation()
        {
            var Position = new VlyLocationsVo1();
            if (string.IsNullOrWhiteSpace(LocationPicking))
            {
                await PageDialog.AlertAsync("Debes confirmar la ubicación", "Alerta", "Aceptar");
                return;
            }

            try
            {
                Position = (await DependencyService.Get<IBaseHelpers>().InputBoxLocationFrm(LocationPicking, true, false, false)).FirstOrDefault();

                if (Position == null)
                {
                    return;
                }

                if (Position.LocCode != LblLocationValue.Text)
                {
                    return;
                }
                RackPosition = Position;
                LocationPicking = RackPosition.LocCode;
                IsPasswordLocation = false;
                string PlType = Position.LocType;
                long LocReference = Position.LocReference;
            }
            catch (Exception Ex)
            {
                PageDialog.Alert(Ex.Message, "Error", "Aceptar");
            }
        }

        /// <summary>
        /// Checks LPN, SKU (through the server) and location as the task requires, then the
        /// quantity. It asks for confirmation, posts the quantity in base units, and then requests
        /// the next line. Any validation failure alerts and returns before anything is posted.
        /// </summary>
        public async void Save()
        {
            Int32 completedValue = 1;
            try
            {
                if (boolConfirmLpn)
                {
                    if (string.IsNullOrEmpty(txtLpnConfirm.Text))
                    {
                        PageDialog.Alert("Es necesario confirmar el LPN", "Alerta", "Aceptar");
                        return;
                    }
                    if (!LpnValidatedFunction())
                    {
                        PageDialog.Alert("El LPN ingresado no es correcto", "Alerta", "Aceptar");
                        return;
                    }
                }
                if (boolConfirmSku)
                {
                    if (string.IsNullOrEmpty(txtSkuConfirm.Text))
                    {
                        PageDialog.Alert("Es necesario confirmar el SKU", "Alerta", "Aceptar");
                        return;
                    }

                    if (!await SkuValidated())
                    {
                        PageDialog.Alert("El SKU ingresado no es correcto", "Alerta", "Aceptar");
                        return;
                    }
                }
                if (boolConfirmLocation)
                {
                    if (string.IsNullOrEmpty(LocationPicking))
                    {
                        PageDialog.Alert("Es necesario confirmar la ubicación", "Alerta", "Aceptar");
                        return;
                    }
                    if (IsPasswordLocation)
                    {
                        PageDialog.Alert("La ubicación ingresada no es correcta", "Alerta", "Aceptar");
                        return;
                    }
                }

                var PickingLines = _PickingLine;
                decimal x1 = default(decimal);
                var xid = (int)PickingLines.TplId;
                // x1 is the quantity already picked on this line, in the line's own units.
                if (PickingLines.TplQtySelected != 0)
                {
                    x1 = PickingLines.TplQtySelected;
                }


                if (string.IsNullOrEmpty(TxtQtyPack.Text))
                {
                    PageDialog.Alert("Registre la cantidad", "Alerta", "Aceptar");
                    return;
                }

                decimal QtySelected = default(decimal);
                decimal UEach = default(decimal);
                try
                {
                    // A parse failure alerts but does not return; QtySelected stays 0, so the
                    // check for a non-positive quantity below stops the save with the same
                    // message.
                    QtySelected = decimal.Parse(TxtQtyPack.Text);
                    UEach = SelectedPick.ItuEachValue;
                }
                catch (Exception EX)
                {

                    PageDialog.Alert("Cantidad no valida", "Alerta", "Aceptar");
                }

                // For example, with 25 ordered and 10 picked, 2 packs of 12 give 10 + 24 = 34,
                // which is refused; 1 pack gives 22, which asks to confirm a short pick.
                if ((x1 + (QtySelected * UEach)) > PickingLines.TplQty)
                {
                    PageDialog.Alert("Cantidad excede la indicada", "Alerta", "Aceptar");
                    return;
                }
                if (QtySelected <= 0)
                {
                    PageDialog.Alert("Cantidad no valida", "Alerta", "Aceptar");
                    return;
                }

                if ((x1 + (QtySelected * UEach)) < PickingLines.TplQty)
                {

                    var result = await PageDialog.ConfirmAsync("Cantidad menor a la indicada, ¿Desea continuar?", "Alerta", "Aceptar", "Cancelar");

                    if (!result)
                    {
                        return;
                    }
                }
                var Lblarray = LblQtyPendigValue.Text.Split(" ");
                var strConfirm = "Confirmar " + QtySelected.ToString() + " " + SelectedPick.UomDescription;
                if (!await PageDialog.ConfirmAsync(strConfirm, "Confirmar", "Aceptar", "Cancelar"))
                {
                    return;
                }
                var concatSerialNumbers = string.Empty;
                // Serials are joined with "^", e.g. "S1^S2", and an empty list sends an empty
                // string.
                foreach (SerialNumber SerialNumber in SerialNumbers)
                {
                    if (concatSerialNumbers != string.Empty)
                    {
                        concatSerialNumbers += "^";
                    }
                    concatSerialNumbers += SerialNumber.DisplayName;
                }
                // Quantity posted in base units: typed count times the unit's each-value, e.g. 2 ×
                // 12 = 24.
                decimal nAmount = SelectedPick.ItuEachValue * Convert.ToDecimal(TxtQtyPack.Text);

                var orderLineFilter = new CreatePickingOrderLineDto
                {
                    NodeName = GlobalSetting.GetInstance().Login.selectedNode,
                    PickingTaskId = PickingLines.TplPickingtaskId,
                    PickingTaskLineId = PickingLines.TplId,
                    LpnDstId = (long)_LpnId,
                    Qty = nAmount,
                    Serials = concatSerialNumbers,
                    UserName = GlobalSetting.GetInstance().Login.user_name
                };

                PageDialog.ShowLoading("Enviando información");

                var resultPickingOrderLine = await ApiManager.CreatePickingOrderline(orderLineFilter);
                PageDialog.HideLoading();

                if (!resultPickingOrderLine.IsSuccessStatusCode)
                {
                    if (await IsRefreshToken(resultPickingOrderLine))
                    {
                        // After a token refresh the whole Save runs again, including every check
                        // and confirmation dialog.
                        Save();
                    }
                    else
                    {
                        NoSuccessApi("Ha ocurrido un error inesperado, vuelve a cargar.");
                    }
                    return;
                }

                var resultPickingOrderLineData = new List<string>(await ConvertListData<string>(resultPickingOrderLine));

                // The post counts as done only when the first returned string contains "SUCCESS"
                // in any letter case; an empty list throws into the catch.
                if (!resultPickingOrderLineData[0].ToUpper().Contains("SUCCESS"))
                {
                    await PageDialog.AlertAsync($"{resultPickingOrderLineData[0] ?? ""}", "Ha ocurrido un error", "Aceptar");
                    return;
                }

                // After a successful post, the serial cache is emptied and the quantity field is
                // enabled again for the next line.
                Counter += 1;
                GlobalSetting.GetInstance().TaskSerialNumbersPicking = new List<SerialNumber>();
                TxtQtyPack.IsEnabled = true;

                // Entrar a la siguiente línea:
                OnNextLineCommand();


                if (PickingLines.TaskComplete.GetValueOrDefault() == (decimal)completedValue)
                {
                    await PageDialog.AlertAsync("Tarea completa!", "Mensaje", "Aceptar");
                }
                else
                {
                    boolLpnValidating = true;
                    boolSkuValidating = true;
                    _LocationValidating = true;

                }
            }
            catch (Exception Ex)
            {
                PageDialog.HideLoading();
                PageDialog.Alert(Ex.Message, "Error", "Aceptar");
            }
            finally
            {
                boolLpnValidating = false;
                boolSkuValidating = false;
                _LocationValidating = false;
            }
        }

        public async void Test()
        {
            Console.WriteLine("Testt");
        }

        /// <summary>
        /// Set to true while a validation is running and back to false when it ends (SkuValidated
        /// for SKU, Save for both).
        /// </summary>
        public bool boolLpnValidating { get; set; } = false;
        public bool boolSkuValidating { get; set; } = false;

        /// <summary>
        /// Makes the given line current on the server, reloads the task's lines by TskOrderId,
        /// switches to the current-line tab and redraws. Any token refresh restarts the whole
        /// method, including the first request.
        /// </summary>
        public async void MISelectLine_Click(VobPickingTasklineVo2 Line)
        {
            SetPickingOrderLineDto filter;
            try
            {
                LoginModel login = GlobalSetting.GetInstance().Login;
                filter = new SetPickingOrderLineDto
                {
                    nodeName = login.selectedNode,
                    pickingTaskId = (int)_PickingTask.TpkId,
                    pickinTaskLineId = (int)Line.TplId,
                };

                PageDialog.ShowLoading("Enviando información");
                var result = await ApiManager.SetPickingOrderLine(filter);
                PageDialog.HideLoading();
                if (!result.IsSuccessStatusCode)
                {
                    if (await IsRefreshToken(result))
                    {
                        MISelectLine_Click(Line);
                        return;
                    }
                    else
                    {
                        NoSuccessApi("Ha ocurrido un error inesperado, vuelve a cargar.");
                        return;
                    }

                }

                var data = new List<string>(await ConvertListData<string>(result));

                PageDialog.ShowLoading("Cargando...");
                var getPickingApi = await ApiManager.GetPickingCurrentLine(Convert.ToInt32(GlobalSetting.GetInstance().Task.TskOrderId), GlobalSetting.GetInstance().Login.selectedNode);
                PageDialog.HideLoading();
                if (!getPickingApi.IsSuccessStatusCode)
                {
                    if (await IsRefreshToken(getPickingApi))
                    {
                        MISelectLine_Click(Line);
                        return;
                    }
                    else
                    {
                        NoSuccessApi("Ha ocurrido un error inesperado, vuelve a cargar.");
                        return;
                    }

                }

                var reGetPicking = new List<VobPickingTasklineVo2>(await ConvertListData<VobPickingTasklineVo2>(getPickingApi));
                // Initialize rebuilds the list view from this cache.
                GlobalSetting.GetInstance().Vo2bPickingTaskHelper = new List<VobPickingTasklineVo2>(reGetPicking);

                if (PickingLine != null)
                {
                    OnCurrentLineCommand();
                    Initialize();
                }
            }
            catch (Exception ex)
            {
                PageDialog.HideLoading();
                PageDialog.AlertAsync(ex.Message, "Error", "Aceptar");
            }
        }


        /// <summary>
        /// The serial list is read back from GlobalSetting when the ListSerialsTaskPicking message
        /// arrives.
        /// </summary>
        private async void OnSerialsCommand()
        {
            await Shell.Current.GoToAsync("/SerialNumbersPickingPage");
        }

        #endregion
    }
}
