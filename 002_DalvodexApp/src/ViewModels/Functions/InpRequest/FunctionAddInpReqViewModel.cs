/*
 * Runs a form that adds one inbound order line at a time. The user types an item code,
 * LoadTaskConfiguration looks the item up through ApiManager, fills the labels and shows only the
 * panels that the item's flags ask for, and then LoadQualityStates fills the quality state list.
 * GenerateLpnNextCode gets the next LPN code for the selected node, and the delete commands clear
 * either the LPN or the item. OnSaveCommand checks the fields in a fixed order, reading the same
 * Label and Panel objects that the lookup set. On success it appends a VibInboundOrderlinesVo1 to
 * the shared GlobalSetting InboundOrderLines list and clears the form, so a save relies on a prior
 * successful lookup for VmtItem and panel visibility.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Windows.Input;
using Xamarin.Forms;
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Access;
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks;
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;
using Dalvodex.App.ViewModels.Tasks;

namespace Dalvodex.App.ViewModels.Functions.InpRequest
{
    /// <summary>
    /// Every property setter here returns early when the new value equals the old one, so
    /// OnPropertyChanged fires only on a real change; strings compare ordinally, and other types
    /// use object Equals.
    /// </summary>
    public class FunctionAddInpReqViewModel : BaseViewModel
    {
        /// <summary>
        /// These Label, Button and Panel objects are created once here and exposed through
        /// properties. The view model writes their Text and visibility directly, and OnSaveCommand
        /// reads that state back, so a panel's Visible flag decides whether its field is required.
        /// </summary>
        private Label _lblUom = new Label();
        private Label _LnkCantidad = new Label();
        private Label _LblCantidad = new Label();
        private Label _txtAltQty = new Label();
        private Button _btnPanelAltQty = new Button();
        private Panel _PnlUnidadSecundaria = new Panel();
        private Panel _pnlAltQty = new Panel();
        private Panel _pnlEstado = new Panel();
        private Panel _PnlLote = new Panel();
        private Panel _PnlFabricacion = new Panel();
        private Panel _PnlVencimiento = new Panel();
        private Panel _pnlCantidad = new Panel();
        private Label _LblSku = new Label();
        private Label _TxtDescripcion = new Label();
        private Label _txtInboundQty = new Label();
        private Label _LblUoM = new Label();
        private Label _TxtLote = new Label();
        private Label _TxtFechaFabricacion = new Label();
        private Label _TxtFechaVencimiento = new Label();
        private Label _txtCantidad = new Label();

        /// <summary>
        /// LPN code for the line being added. ClearForm does not reset it, so successive saves
        /// reuse the same LPN until it is deleted or regenerated.
        /// </summary>
        public string LPNCode { get => _LPNCode;
            set {
                if (string.Equals(_LPNCode, value, StringComparison.Ordinal))
                    return;
                _LPNCode = value; OnPropertyChanged(nameof(LPNCode));
            }
        }

        /// <summary>
        /// Item code typed by the user. LoadTaskConfiguration refuses to search while it is null or
        /// empty and sends it as the search Criteria.
        /// </summary>
        public string Code { get => __Code;
            set {
                if (string.Equals(__Code, value, StringComparison.Ordinal))
                    return;
                __Code = value; OnPropertyChanged(nameof(Code));
            }
        }

        /// <summary>
        /// True only after a lookup finds an item. An empty result, OnDeleteCodeCommand and
        /// ClearForm set it back to false.
        /// </summary>
        public bool IsDetailVisible { get => _IsDetailVisible; set {
            if (_IsDetailVisible == value)
                return;
            _IsDetailVisible = value;
            OnPropertyChanged(nameof(IsDetailVisible));
            }
        }

        /// <summary>
        /// After a save it holds a fresh empty object, because the built line has already been
        /// handed to the shared list.
        /// </summary>
        public VibInboundOrderlinesVo1 InboundOrderlines { get => _InboundOrderlines; set {
            if (Equals(_InboundOrderlines, value)) return; _InboundOrderlines = value; OnPropertyChanged(nameof(InboundOrderlines));
            } }
        /// <summary>
        /// Replaced with a new collection on every successful LoadQualityStates call, not updated
        /// in place.
        /// </summary>
        public ObservableCollection<TmtQualityState> QualityStatesList { get => _QualityStatesList;
            set
            {
                if (Equals(QualityStatesList, value)) return; _QualityStatesList = value; OnPropertyChanged(nameof(QualityStatesList));
            } }
        /// <summary>
        /// Selected quality state. OnSaveCommand refuses to save while it is null and stores its
        /// QstId on the line. ClearForm leaves it set, so the next line keeps the same state.
        /// </summary>
        public TmtQualityState QualityState { get { return _QualityState; } set
            {
                if (Equals(_QualityState, value)) return; _QualityState = value;
                OnPropertyChanged(nameof(QualityState));
            }
        }

        /// <summary>
        /// Set from the found item's MaiSku, not from the typed Code, so it holds the catalogue
        /// value even when the search criteria differed.
        /// </summary>
        public string Sku { get => __Sku;
            set {
                if (string.Equals(__Sku, value, StringComparison.Ordinal))
                    return;
                __Sku = value; OnPropertyChanged(nameof(Sku));
            }
        }

        public Label lblUom { get => _lblUom; set {
                if (Equals(_lblUom, value)) return; _lblUom = value; OnPropertyChanged(nameof(lblUom));
            } }
        public Label LnkCantidad { get => _LnkCantidad; set {
                if (Equals(_LnkCantidad, value)) return; _LnkCantidad = value; OnPropertyChanged(nameof(LnkCantidad));
            } }
        public Label LblCantidad { get => _LblCantidad; set {
                if (Equals(_LblCantidad, value)) return; _LblCantidad = value; OnPropertyChanged(nameof(LblCantidad));
            } }
        public Label txtAltQty { get => _txtAltQty; set {
                if (Equals(_txtAltQty, value)) return; _txtAltQty = value; OnPropertyChanged(nameof(txtAltQty));
            } }
        public Button btnPanelAltQty { get => _btnPanelAltQty; set {
                if (Equals(_btnPanelAltQty, value)) return; _btnPanelAltQty = value; OnPropertyChanged(nameof(btnPanelAltQty));
            } }
        public Panel PnlUnidadSecundaria { get => _PnlUnidadSecundaria; set {
                if (Equals(_PnlUnidadSecundaria, value)) return; _PnlUnidadSecundaria = value; OnPropertyChanged(nameof(PnlUnidadSecundaria));
            } }
        public Panel pnlAltQty { get => _pnlAltQty; set {
                if (Equals(_pnlAltQty, value)) return; _pnlAltQty = value; OnPropertyChanged(nameof(pnlAltQty));
            } }
        public Panel pnlEstado { get => _pnlEstado; set {
                if (Equals(_pnlEstado, value)) return; _pnlEstado = value; OnPropertyChanged(nameof(pnlEstado));
            } }
        public Panel PnlLote { get => _PnlLote; set {
                if (Equals(_PnlLote, value)) return; _PnlLote = value; OnPropertyChanged(nameof(PnlLote));
            } }
        public Panel PnlFabricacion { get => _PnlFabricacion; set {
                if (Equals(_PnlFabricacion, value)) return; _PnlFabricacion = value; OnPropertyChanged(nameof(PnlFabricacion));
            } }
        public Panel PnlVencimiento { get => _PnlVencimiento; set {
            if (Equals(_PnlVencimiento, value)) return; _PnlVencimiento = value; OnPropertyChanged(nameof(PnlVencimiento));
            } }
        public Panel pnlCantidad { get => _pnlCantidad; set {
            if (Equals(_pnlCantidad, value)) return; _pnlCantidad = value; OnPropertyChanged(nameof(pnlCantidad));
            } }
        public Label LblSku { get => _LblSku; set {
            if (Equals(_LblSku, value)) return; _LblSku = value; OnPropertyChanged(nameof(LblSku));
            } }
        public Label TxtDescripcion { get => _TxtDescripcion; set {
            if (Equals(_TxtDescripcion, value)) return; _TxtDescripcion = value; OnPropertyChanged(nameof(TxtDescripcion));
            } }
        public Label txtInboundQty { get => _txtInboundQty; set {
            if (Equals(_txtInboundQty, value)) return; _txtInboundQty = value; OnPropertyChanged(nameof(txtInboundQty));
            } }
        public Label LblUoM { get => _LblUoM; set {
            if (Equals(_LblUoM, value)) return; _LblUoM = value; OnPropertyChanged(nameof(LblUoM));
            } }
        public Label TxtLote { get => _TxtLote; set {
            if (Equals(_TxtLote, value)) return; _TxtLote = value; OnPropertyChanged(nameof(TxtLote));
            } }
        public Label TxtFechaFabricacion { get => _TxtFechaFabricacion; set {
            if (Equals(_TxtFechaFabricacion, value)) return; _TxtFechaFabricacion = value; OnPropertyChanged(nameof(TxtFechaFabricacion));
            } }
        public Label TxtFechaVencimiento { get => _TxtFechaVencimiento; set {
            if (Equals(_TxtFechaVencimiento, value)) return; _TxtFechaVencimiento = value; OnPropertyChanged(nameof(TxtFechaVencimiento));
            } }
        public Label txtCantidad { get => _txtCantidad; set {
            if (Equals(_txtCantidad, value)) return; _txtCantidad = value; OnPropertyChanged(nameof(txtCantidad));
            } }

        public ICommand GenerateLpnCommand { get => _GenerateLpnCommand; set {
            if (Equals(_GenerateLpnCommand, value)) return; _GenerateLpnCommand = value; OnPropertyChanged(nameof(GenerateLpnCommand));
            } }
        public ICommand DeleteLpnCommand { get => _DeleteLpnCommand; set {
            if (Equals(_DeleteLpnCommand, value)) return; _DeleteLpnCommand = value; OnPropertyChanged(nameof(DeleteLpnCommand));
            } }
         private string _LPNCode;
         private string __Code;
         private bool _IsDetailVisible;
         private VibInboundOrderlinesVo1 _InboundOrderlines;
         private ObservableCollection<TmtQualityState> _QualityStatesList;
         private TmtQualityState _QualityState;
         private string __Sku;
         private ICommand _GenerateLpnCommand;
         private ICommand _DeleteLpnCommand;
         private ICommand _DeleteCodeCommand;
         private ICommand _SaveCommand;
         private bool boolValidandoFechas;
         public ICommand DeleteCodeCommand { get => _DeleteCodeCommand; set {
            if (Equals(_DeleteCodeCommand, value)) return; _DeleteCodeCommand = value; OnPropertyChanged(nameof(DeleteCodeCommand));
            } }
        public ICommand SaveCommand { get => _SaveCommand; set {
            if (Equals(_SaveCommand, value)) return; _SaveCommand = value; OnPropertyChanged(nameof(SaveCommand));
            } }

        /// <summary>
        /// Wires each command to its handler and starts with an empty order line, so
        /// InboundOrderlines is never null before the first save.
        /// </summary>
        public FunctionAddInpReqViewModel()
        {
            GenerateLpnCommand = new Command(GenerateLpnNextCode);
            DeleteLpnCommand = new Command(OnDeleteLpnCommand);
            DeleteCodeCommand = new Command(this.OnDeleteCodeCommand);
            SaveCommand = new Command(this.OnSaveCommand);
            InboundOrderlines = new VibInboundOrderlinesVo1();
        }

        /// <summary>
        /// Empties the entry fields and hides the optional panels. TxtDescripcion, lblUom, LPNCode,
        /// QualityState and VmtItem are left as they are.
        /// </summary>
        private void ClearForm()
        {
            this.txtInboundQty.Text = "";
            this.txtAltQty.Text = "";
            this.LblSku.Text = "";
            this.LblUoM.Text = "";
            this.TxtLote.Text = "";
            this.TxtFechaFabricacion.Text = "";
            this.TxtFechaVencimiento.Text = "";
            this.txtCantidad.Text = "";
            this.pnlAltQty.Visible = false;
            this.txtAltQty.IsVisible = false;
            this.pnlEstado.Visible = false;
            this.PnlLote.Visible = false;
            this.PnlFabricacion.Visible = false;
            this.PnlVencimiento.Visible = false;
            this.pnlCantidad.Visible = false;
            Code = "";
            IsDetailVisible = false;
        }

        /// <summary>
        /// Item found by the last successful lookup. OnSaveCommand reads its MaiId; while it is
        /// null, the save throws and the catch shows the message.
        /// </summary>
        public VmtItemVo5 VmtItem { get => _VmtItem;
            set {
                if (Equals(_VmtItem, value))
                    return;
                _VmtItem = value;
                OnPropertyChanged(nameof(VmtItem));
            }
        }

        private VmtItemVo5 _VmtItem;
        
        /// <summary>
        /// This is async void, so callers cannot await it or see its exceptions. Errors inside are
        /// caught, the loading dialog is hidden and the user is alerted.
        /// </summary>
        public async void LoadTaskConfiguration()
        {
            try
            {
                if (string.IsNullOrEmpty(Code))
                {
                    await PageDialog.AlertAsync("Es necesario ingresar un Sku", "Alerta", "Aceptar");
                    return;
                }
                // Both login values come from the shared GlobalSetting singleton, so the search
                // follows whatever node and owner are selected at the moment of the call.
                var loginModel = GlobalSetting.GetInstance().Login;
                // The node and owner selected at login scope the search.
                var vmtItemVo5Dto = new VmtItemVo5Dto()
                    {NodeName = loginModel.selectedNode, OwnerId = (long)loginModel.selectedOwner_id, Criteria = Code};
                // The loading dialog wraps only the API call. If the call throws, the catch hides
                // it instead.
                PageDialog.ShowLoading("Cargando...");
                var apiGetOrders = await ApiManager.GetItemVo5(vmtItemVo5Dto);
                PageDialog.HideLoading();

                // On a failed status, IsRefreshToken decides what happens next. When it returns
                // true, the method starts itself again to repeat the lookup; that call is not
                // awaited, so this one simply returns. When it returns false, the user gets the
                // failure message.
                if (!apiGetOrders.IsSuccessStatusCode)
                {
                    var isRefrehToken = await IsRefreshToken(apiGetOrders);
                    if (!isRefrehToken)
                    {
                         NoSuccessApi("No se pudo enviar los datos");
                        return;
                    }

                    LoadTaskConfiguration();
                    return;
                }
                // The response body is turned into items by ConvertListData and copied into a new
                // list.
                var lstVmtItem = new List<VmtItemVo5>(await this.ConvertListData<VmtItemVo5>(apiGetOrders));
                // An empty result hides the detail area and alerts the user, leaving VmtItem as it
                // was from any earlier lookup.
                if (lstVmtItem == null || lstVmtItem.Count() == 0)
                {
                    IsDetailVisible = false;
                    await PageDialog.AlertAsync("No se ha encontrado resultados...", "Alerta", "Aceptar");
                    return;
                }

                // Only the first match is used. Any further items the search returns are ignored.
                VmtItem = lstVmtItem.FirstOrDefault();
                IsDetailVisible = true;
                // A found item always shows the quantity and quality state panels, whatever its
                // flags.
                this.pnlCantidad.Visible = true;
                pnlEstado.Visible = true;
                Sku = VmtItem.MaiSku;
                this.LblSku.Text = VmtItem.MaiSku;
                this.TxtDescripcion.Text = VmtItem.MaiDescription;
                this.lblUom.Text = VmtItem.UomHandlingCode;
                
                // Each optional field is emptied before its panel's visibility is chosen, so a
                // value typed for a previous item does not carry over. A panel is shown only when
                // its flag is exactly "Y" (ordinal, case-sensitive). Any other value, null
                // included, hides it.
                this.TxtFechaFabricacion.Text = String.Empty;
                if (VmtItem.MaiCreatedDate == "Y")
                {
                    this.PnlFabricacion.Visible = true;
                    this.TxtFechaFabricacion.Focus();
                }
                else
                {
                    this.PnlFabricacion.Visible = false;
                }
                this.TxtFechaVencimiento.Text = String.Empty;
                if (VmtItem.MaiExpiryDate == "Y")
                {
                    this.PnlVencimiento.Visible = true;
                    this.TxtFechaVencimiento.Focus();
                }
                else
                {
                    this.PnlVencimiento.Visible = false;
                }
                this.TxtLote.Text = String.Empty;
                if (VmtItem.MaiLot == "Y")
                {
                    this.PnlLote.Visible = true;
                    this.TxtLote.Focus();
                }
                else
                {
                    this.PnlLote.Visible = false;
                }
                
                // Quality states are reloaded after every successful lookup. The call is not
                // awaited, so its errors are handled by its own catch, not by this one.
                LoadQualityStates();
            }
            catch (Exception e)
            {
                PageDialog.HideLoading();
                NoSuccessApi("No se pudo obtener los datos");
            }
        }

        /// <summary>
        /// Fetches the quality states for the selected owner and node into QualityStatesList.
        /// IsBusy stays true while it runs and is reset in finally, on every path.
        /// </summary>
        async void LoadQualityStates()
        {
            IsBusy = true;
            try
            {
               
                var loginModel = GlobalSetting.GetInstance().Login;
                PageDialog.ShowLoading("Cargando Estados...");
                var response = await ApiManager.GetQAStatesByOwner(loginModel.selectedOwner_id,
                    loginModel.selectedNode);
                PageDialog.HideLoading();

                // A failed status that IsRefreshToken resolves is retried by calling this method
                // again without awaiting it. Otherwise the user is told the data could not be
                // loaded.
                if (!response.IsSuccessStatusCode)
                {
                    var isRefrehToken = await IsRefreshToken(response);
                    if (!isRefrehToken)
                    {
                        NoSuccessApi("No se pudo obtener los datos");
                        return;
                    }

                    LoadQualityStates();
                    return;
                }

                var lstData = await this.ConvertListData<TmtQualityState>(response);
                QualityStatesList = new ObservableCollection<TmtQualityState>(lstData);
            }
            catch (Exception e)
            {
                PageDialog.HideLoading();
                NoSuccessApi("No se pudo obtener los datos");
            }
            finally
            {
                IsBusy = false;
            }
        }
        
        /// <summary>
        /// Returns true when every character is numeric under char.IsNumber, which accepts any
        /// Unicode number character and not only 0-9. An empty string also returns true, since All
        /// over no characters is true. For example, "12//..." has an empty middle part that passes,
        /// and then Convert.ToInt32 throws, so the save ends in the catch.
        /// </summary>
        private bool IsNumeric(string value)
        {
            return value.All(char.IsNumber);
        }

        /// <summary>
        /// Asks the API for the next LPN code of the selected node and stores it in LPNCode. No
        /// loading dialog is shown, and any exception is swallowed, leaving LPNCode unchanged.
        /// </summary>
        public async void GenerateLpnNextCode()
        {
            IsBusy = true;
            try
            {
                var loginModel = GlobalSetting.GetInstance().Login;
                var response = await ApiManager.GetLpnNextCode(loginModel.selectedNode);

                // A failure that IsRefreshToken resolves repeats the request through a new,
                // unawaited call to this method.
                if (!response.IsSuccessStatusCode)
                {
                    var isRefrehToken = await IsRefreshToken(response);
                    if (!isRefrehToken)
                    {
                        NoSuccessApi("No se pudo obtener los datos");
                        return;
                    }

                    GenerateLpnNextCode();
                    return;
                }

                var lstData = await this.ConvertListData<string>(response);
               // The body is read as a list of strings, and the first one becomes the code. An
               // empty list sets LPNCode to null.
               LPNCode = lstData.FirstOrDefault();
            }
            catch (Exception e)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Clears the LPN and publishes "TxtLpn" under the SetFocusOrderInbTsk message, so that
        /// subscribers can move focus back to the LPN entry.
        /// </summary>
        private void OnDeleteLpnCommand()
        {
            
            LPNCode = "";
            MessagingCenter.Send("SetFocusOrderInbTsk", "SetFocusOrderInbTsk", "TxtLpn");
        }
        
        /// <summary>
        /// Clears the item code and hides the detail area.
        /// </summary>
        private void OnDeleteCodeCommand()
        {
            Code = "";
            IsDetailVisible = false;
            ClearForm();
        }

        /// <summary>
        /// Validates in a fixed order: LPN, lot, quality state, manufacture date, expiry date, then
        /// quantity. The first failing check alerts the user, usually publishes the name of the
        /// field to focus, and returns, so nothing is added. Any exception, from a short date text
        /// to a missing VmtItem, ends in the catch with the exception's message.
        /// </summary>
        private async void OnSaveCommand()
        {
            try
            {
                // Set but never read in this class.
                boolValidandoFechas = true;
                // A hidden date panel leaves its date at the default DateTime value,
                // DateTime.MinValue, and that value is what gets stored on the line.
                DateTime dateFecFab = new DateTime();
                DateTime dateFecVen = new DateTime();
                int intFecFabDia = 0;
                int intFecFabMes = 0;
                int intFecFabAnio = 0;
                int intFecVenMes = 0;
                int intFecVenAnio = 0;

                if (string.IsNullOrEmpty(LPNCode))
                {
                    await PageDialog.AlertAsync("Es necesario ingresar el Lpn", "Alerta", "Aceptar");
                    MessagingCenter.Send("SetFocusOrderInbTsk", "SetFocusOrderInbTsk", "TxtLpn");
                    return;
                }
                
                // The lot is required only when its panel is visible, which LoadTaskConfiguration
                // decides from the item's MaiLot flag.
                if (PnlLote.Visible && string.IsNullOrEmpty(this.TxtLote.Text))
                {
                    await PageDialog.AlertAsync("Es necesario ingresar el lote", "Alerta", "Aceptar");
                    MessagingCenter.Send("SetFocusOrderInbTsk", "SetFocusOrderInbTsk", "TxtLote");
                    return;
                }

                if(QualityState==null)
                {
                    await PageDialog.AlertAsync("Es necesario seleccionar el estado de calidad", "Alerta", "Aceptar");
                    return;
                }

                // The manufacture date is checked only while its panel is visible, that is, when
                // the item's MaiCreatedDate flag was "Y".
                if (PnlFabricacion.Visible)
                {
                    if (string.IsNullOrEmpty(this.TxtFechaFabricacion.Text))
                    {
                        await PageDialog.AlertAsync("Es necesario ingresar la fecha de fabricación", "Alerta", "Aceptar");
                        MessagingCenter.Send("SetFocusOrderInbTsk", "SetFocusOrderInbTsk", "TxtFechaFabricacion");
                        return;
                    }
                    
                    // Each of the three parts between slashes must be digits only before
                    // Convert.ToInt32 runs below. The parts are read by index, so the text must
                    // hold at least two slashes. The catch at the end of the method alerts the
                    // user when it holds fewer.
                    if (!IsNumeric(TxtFechaFabricacion.Text.Split('/')[0]))
                    {
                        await PageDialog.AlertAsync("Es necesario ingresar una fecha de fabricación valida", "Alerta", "Aceptar");
                        MessagingCenter.Send("SetFocusOrderInbTsk", "SetFocusOrderInbTsk", "TxtFechaFabricacion");
                        return;
                    }
                    
                    if (!IsNumeric(TxtFechaFabricacion.Text.Split('/')[1]))
                    {
                        await PageDialog.AlertAsync("Es necesario ingresar una fecha de fabricación valida", "Alerta", "Aceptar");
                        MessagingCenter.Send("SetFocusOrderInbTsk", "SetFocusOrderInbTsk", "TxtFechaFabricacion");
                        return;
                    }
                    
                    if (!IsNumeric(TxtFechaFabricacion.Text.Split('/')[2]))
                    {
                        await PageDialog.AlertAsync("Es necesario ingresar una fecha de fabricación valida", "Alerta", "Aceptar");
                        MessagingCenter.Send("SetFocusOrderInbTsk", "SetFocusOrderInbTsk", "TxtFechaFabricacion");
                        return;
                    }
                    
                    // After the digit checks, the first, second and third parts become day, month
                    // and year. Leading zeros are harmless, so "08" gives 8.
                    intFecFabDia = Convert.ToInt32(TxtFechaFabricacion.Text.Split('/')[0]);
                    intFecFabMes = Convert.ToInt32(TxtFechaFabricacion.Text.Split('/')[1]);
                    intFecFabAnio = Convert.ToInt32(TxtFechaFabricacion.Text.Split('/')[2]);

                    // The text is turned into a DateTime with the dd/MM/yyyy pattern only when
                    // Util.ValidarFecha accepts the three numbers. Otherwise the user is alerted
                    // and focus is asked for directly, not through the message.
                    if (Util.ValidarFecha(intFecFabDia, intFecFabMes, intFecFabAnio))
                    {
                        dateFecFab = Util.CTypeDate(TxtFechaFabricacion.Text, "dd/MM/yyyy");
                    }
                   
                    else
                    {
                        await PageDialog.AlertAsync("Es necesario ingresar una fecha de fabricación valida", "Alerta", "Aceptar");
                        TxtFechaFabricacion.Focus();
                        return;
                    }
                    
                    // The typed day, month and year make the date, whatever the device culture.
                    // It is compared with today's date, so the time of day plays no part and a
                    // manufacture date equal to today is accepted.
                    DateTime dtmConsulta = new DateTime(intFecFabAnio, intFecFabMes, intFecFabDia);
                    if (dtmConsulta > DateTime.Today)
                    {
                        await PageDialog.AlertAsync("La fecha de fabricación no puede ser mayor a la fecha actual", "Alerta", "Aceptar");
                        MessagingCenter.Send("SetFocusOrderInbTsk", "SetFocusOrderInbTsk", "TxtFechaFabricacion");
                        return;
                    }
                }


                // The expiry date goes through the same digit and Util.ValidarFecha checks as the
                // manufacture date, but it is not compared with today. Every expiry failure,
                // including a non-digit part, shows the same message as an empty field.
                if (PnlVencimiento.Visible)
                {
                    if (string.IsNullOrEmpty(this.TxtFechaVencimiento.Text))
                    {
                        await PageDialog.AlertAsync("Es necesario ingresar la fecha de vencimiento", "Alerta", "Aceptar");
                        MessagingCenter.Send("SetFocusOrderInbTsk", "SetFocusOrderInbTsk", "TxtFechaVencimiento");
                        return;
                    }
                    
                    if (!IsNumeric(TxtFechaVencimiento.Text.Split('/')[0]))
                    {
                        await PageDialog.AlertAsync("Es necesario ingresar la fecha de vencimiento", "Alerta", "Aceptar");
                        MessagingCenter.Send("SetFocusOrderInbTsk", "SetFocusOrderInbTsk", "TxtFechaVencimiento");
                        return;
                    }

                    if (!IsNumeric(TxtFechaVencimiento.Text.Split('/')[1]))
                    {
                        await PageDialog.AlertAsync("Es necesario ingresar la fecha de vencimiento", "Alerta", "Aceptar");
                        MessagingCenter.Send("SetFocusOrderInbTsk", "SetFocusOrderInbTsk", "TxtFechaVencimiento");
                        return;
                    }

                    if (!IsNumeric(TxtFechaVencimiento.Text.Split('/')[2]))
                    {
                        await PageDialog.AlertAsync("Es necesario ingresar la fecha de vencimiento", "Alerta", "Aceptar");
                        MessagingCenter.Send("SetFocusOrderInbTsk", "SetFocusOrderInbTsk", "TxtFechaVencimiento");
                        return;
                    }
                    
                    int intFecVenDia = Convert.ToInt32(TxtFechaVencimiento.Text.Split('/')[0]);
                    intFecVenMes = Convert.ToInt32(TxtFechaVencimiento.Text.Split('/')[1]);
                    intFecVenAnio = Convert.ToInt32(TxtFechaVencimiento.Text.Split('/')[2]);

                    if (Util.ValidarFecha(intFecVenDia, intFecVenMes, intFecVenAnio))
                    {
                        dateFecVen = Util.CTypeDate(TxtFechaVencimiento.Text, "dd/MM/yyyy");
                    }
                    else
                    {
                        await PageDialog.AlertAsync("Es necesario ingresar la fecha de vencimiento", "Alerta", "Aceptar");
                        MessagingCenter.Send("SetFocusOrderInbTsk", "SetFocusOrderInbTsk", "TxtFechaVencimiento");
                        return;
                    }
                }

                // Only presence is checked. A non-numeric or out-of-range quantity makes
                // Convert.ToDecimal throw, and the catch ends the save with an alert.
                if (string.IsNullOrWhiteSpace(this.txtCantidad.Text))
                {
                    await PageDialog.AlertAsync("Es necesario ingresar la cantidad", "Alerta", "Aceptar");
                    MessagingCenter.Send("SetFocusOrderInbTsk", "SetFocusOrderInbTsk", "TxtCantidad");
                    return;
                }

                // Builds the line from the form: the SKU and description come from the labels that
                // the lookup filled, the item id from VmtItem, and the dates from the parsed
                // values or their defaults.
                InboundOrderlines = new VibInboundOrderlinesVo1()
                {
                    MaiSku = LblSku.Text,
                    MaiDescription = TxtDescripcion.Text,
                    IolQaStateId = (int)QualityState.QstId,
                    IolLot = TxtLote.Text,
                    IolCreatedDate = dateFecFab,
                    IolExpiryDate = dateFecVen,
                    IolQty = Convert.ToDecimal(txtCantidad.Text),
                    IolLpnCode = LPNCode,
                    IolItemId = VmtItem.MaiId
                };
                
                // The line is only appended to the list shared through GlobalSetting. This view
                // model sends nothing to the API on save.
                GlobalSetting.GetInstance().InboundOrderLines.Add(InboundOrderlines);

                // A new empty object is assigned after the add, so later edits to this property
                // cannot reach the line already in the shared list.
                InboundOrderlines =
                    new VibInboundOrderlinesVo1();

                // After the form is cleared, focus is requested on the item code entry, ready for
                // the next line. The LPN and quality state are kept.
                this.ClearForm();
                MessagingCenter.Send("SetFocusOrderInbTsk", "SetFocusOrderInbTsk", "TxtCodigo");
            }
            catch (Exception exception)
            {
                Console.WriteLine();
                // The exception's own message is shown to the user as it stands, for example the
                // format error from a non-numeric quantity.
                await PageDialog.AlertAsync(exception.Message, "Alerta", "Aceptar");
            }
        }
    }
}
