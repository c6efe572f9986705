/*
 * Drives the Xamarin.Forms Shell page that creates or edits an inbound order, made of a header and
 * its lines. The constructor wires the commands, starts the async GetData without awaiting it, and
 * subscribes to MessagingCenter. GetData loads the inbound types and, when an "order" query value
 * arrived, reads the order from JSON and fetches its lines from the API. Lines are shared with
 * other pages through GlobalSetting.GetInstance().InboundOrderLines, and a
 * "FunctionUpdateListDetail" message tells this page to rebuild its list from there. Saving
 * validates the header, packs the lines into one delimited string, posts the order, sends
 * "FunctionInpRquestUpdate" and navigates back.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks;
using Dalvodex.App.Models.Functions;
using Dalvodex.App.Views.Functions.InpRequest;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Functions.InpRequest
{
    /// <summary>
    /// Shell assigns the "order" query parameter to OrderString, and it does so only after the
    /// constructor has run.
    /// </summary>
    [QueryProperty(nameof(OrderString), "order")]
    public class FunctionOrderViewModel : BaseViewModel
    {
        #region Campos

        private string _orderString;
        public string OrderString
        {
            get => _orderString;
            set
            {
                // The raw, still-escaped value is compared against the stored, unescaped text, so
                // assigning the same escaped string twice counts as a change both times (for
                // example "a%20b" against a stored "a b").
                if (!string.Equals(_orderString, value))
                {
                    _orderString = Uri.UnescapeDataString(value);
                    OnPropertyChanged();
                }
            }
        }

        private string _provider;
        public string Provider
        {
            get => _provider;
            set
            {
                if (!string.Equals(_provider, value))
                {
                    _provider = value;
                    OnPropertyChanged();
                }
            }
        }

        private int _totalOrderLines;
        public int TotalOrderLines
        {
            get => _totalOrderLines;
            set
            {
                if (_totalOrderLines != value)
                {
                    _totalOrderLines = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The header panel starts visible; IsEncabezadoCommand and IsDetailCommand switch it and
        /// the detail panel on and off together.
        /// </summary>
        private bool _isEncabezadoVisible = true;
        public bool IsEncabezadoVisible
        {
            get => _isEncabezadoVisible;
            set
            {
                if (_isEncabezadoVisible != value)
                {
                    _isEncabezadoVisible = value;
                    OnPropertyChanged();
                }
            }
        }

        private bool _isDetailVisible;
        public bool IsDetailVisible
        {
            get => _isDetailVisible;
            set
            {
                if (_isDetailVisible != value)
                {
                    _isDetailVisible = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Set to true only when an existing order was passed in through the query, and set to
        /// false for a new order.
        /// </summary>
        private bool _isPedidoVisible;
        public bool IsPedidoVisible
        {
            get => _isPedidoVisible;
            set
            {
                if (_isPedidoVisible != value)
                {
                    _isPedidoVisible = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The order being edited, either deserialized from OrderString or created empty in
        /// GetData; the provider message handler writes its provider fields directly into it.
        /// </summary>
        VinInboundOrder _inbOrder;
        public VinInboundOrder InbOrder
        {
            get => _inbOrder;
            set
            {
                if (!Equals(_inbOrder, value))
                {
                    _inbOrder = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The selected inbound type; both validations require it, and its IbtId is sent as
        /// InboundTypeId when saving.
        /// </summary>
        TmtInboundType _typeOrder;
        public TmtInboundType TypeOrder
        {
            get => _typeOrder;
            set
            {
                if (!Equals(_typeOrder, value))
                {
                    _typeOrder = value;
                    OnPropertyChanged();
                }
            }
        }

        ObservableCollection<TmtInboundType> _typeOrders;
        public ObservableCollection<TmtInboundType> TypeOrders
        {
            get => _typeOrders;
            set
            {
                if (!Equals(TypeOrders, value))
                {
                    _typeOrders = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Each load or refresh replaces this with a new collection; only DeleteInbOrderLine
        /// removes items from it in place.
        /// </summary>
        private ObservableCollection<VibInboundOrderlinesVo1> _inboundOrderlinesList;

        public ObservableCollection<VibInboundOrderlinesVo1> InboundOrderlinesList
        {
            get => _inboundOrderlinesList;
            set
            {
                if (!Equals(InboundOrderlinesList, value))
                {
                    _inboundOrderlinesList = value;
                    OnPropertyChanged();
                }
            }
        }

        private ICommand _isEncabezadoCommand;
        public ICommand IsEncabezadoCommand
        {
            get => _isEncabezadoCommand;
            set
            {
                if (!Equals(_isEncabezadoCommand, value))
                {
                    _isEncabezadoCommand = value;
                    OnPropertyChanged();
                }
            }
        }

        private ICommand _isDetailCommand;
        public ICommand IsDetailCommand
        {
            get => _isDetailCommand;
            set
            {
                if (!Equals(_isDetailCommand, value))
                {
                    _isDetailCommand = value;
                    OnPropertyChanged();
                }
            }
        }

        private ICommand _addInpRequestCommnad;
        public ICommand AddInpRequestCommnad
        {
            get => _addInpRequestCommnad;
            set
            {
                if (!Equals(_addInpRequestCommnad, value))
                {
                    _addInpRequestCommnad = value;
                    OnPropertyChanged();
                }
            }
        }

        private ICommand _searchProviderCommand;
        public ICommand SearchProviderCommand
        {
            get => _searchProviderCommand;
            set
            {
                if (!Equals(_searchProviderCommand, value))
                {
                    _searchProviderCommand = value;
                    OnPropertyChanged();
                }
            }
        }

        private ICommand _saveCommand;
        public ICommand SaveCommand
        {
            get => _saveCommand;
            set
            {
                if (!Equals(_saveCommand, value))
                {
                    _saveCommand = value;
                    OnPropertyChanged();
                }
            }
        }

        #endregion


        #region Constructor

        /// <summary>
        /// The commands are assigned before GetData starts. Because GetData is async void, the
        /// constructor continues at its first await, so the subscriptions in InitMessaginCenter are
        /// in place before any data arrives.
        /// </summary>
        public FunctionOrderViewModel() : base()
        {
            IsEncabezadoCommand = new Command(OnIsEncabezadoCommand);
            IsDetailCommand = new Command(OnIsDetailCommand);
            AddInpRequestCommnad = new Command(OnAddInpRequestCommnad);
            SearchProviderCommand = new Command(OnSearchProviderCommand);
            SaveCommand = new Command(OnSaveCommand);
            GetData();
            InitMessaginCenter();
        }


        /// <summary>
        /// Inicializa los mensajes de retorno
        /// </summary>
        private void InitMessaginCenter()
        {
            // The subscriber object is the same interned string literal in every instance, so this
            // Unsubscribe removes the handler of any earlier view model and only the newest one
            // receives provider selections.
            MessagingCenter.Unsubscribe<string, Models.Functions.VmtProvidersVo1>("FunctionInpRquestProvider", "FunctionInpRquestProvider");
            MessagingCenter.Subscribe<string, Models.Functions.VmtProvidersVo1>("FunctionInpRquestProvider", "FunctionInpRquestProvider", (sender, arg) =>
            {
                // The handler marshals to the main thread because it sets bound properties. It
                // copies the chosen provider's name and id into InbOrder and also sets Provider,
                // which holds the name for display.
                Device.BeginInvokeOnMainThread(() =>
                {
                    InbOrder.PrvName = arg.PrvName;
                    InbOrder.IboProviderId = arg.PrvId;
                    Provider = arg.PrvName;
                });
            });

            // The same unsubscribe-then-subscribe pattern applies here, so the list refresh runs
            // on the latest instance only.
            MessagingCenter.Unsubscribe<string>("FunctionUpdateListDetail", "FunctionUpdateListDetail");
            MessagingCenter.Subscribe<string>("FunctionUpdateListDetail", "FunctionUpdateListDetail", (sender) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    UpdateListDetail();
                });
            });
        }
        #endregion

        #region Get Data
        /// <summary>
        /// Loads the inbound types for the logged-in node, depot and owner, then branches on
        /// whether an order came through the query. An existing order gets its type matched and its
        /// lines fetched; a new order gets a blank header.
        /// </summary>
        private async void GetData()
        {
            // Starts with an empty collection so the type picker has something to bind to while
            // the request is pending.
            TypeOrders = new ObservableCollection<TmtInboundType>();
            var login = GlobalSetting.GetInstance().Login;

            PageDialog.ShowLoading("Cargando información...");
            await Task.Delay(1000);

            if (!string.IsNullOrEmpty(OrderString))
            {
                // Shell sets query properties after the constructor runs. The delay above is what
                // gives the "order" query value time to arrive; without it an edit would be
                // treated as a new order.
                InbOrder = JsonConvert.DeserializeObject<VinInboundOrder>(OrderString);
            }

            VinInboundOrderDto getInpRequestDTO = new VinInboundOrderDto
            {
                NodeName = login.selectedNode,
                DepotId = login.selectedDepot_id,
                OwnerId = login.selectedOwner_id,
            };

            // The response is read as a list of TmtInboundType, and that list fills TypeOrders.
            var apiGetOrders = await ApiManager.GetVibInboundOrdersVo1Criteria2(getInpRequestDTO);
            PageDialog.HideLoading();
            if (!apiGetOrders.IsSuccessStatusCode)
            {
                // When the token refresh succeeds, the whole of GetData runs again from the start,
                // including the loading dialog and the one-second wait, and this call then ends.
                bool isRefreshToken = await IsRefreshToken(apiGetOrders);
                if (!isRefreshToken)
                {
                    NoSuccessApi("No se pudo obtener los datos");
                    return;
                }
                GetData();
                return;
            }
            
            var listDataOrders = new List<TmtInboundType>(await ConvertListData<TmtInboundType>(apiGetOrders));
            TypeOrders = new ObservableCollection<TmtInboundType>(listDataOrders);

            // The same OrderString check as above decides between editing the deserialized order
            // and starting a new one.
            if (!string.IsNullOrEmpty(OrderString))
            {
                // Null when no loaded type matches the order's type id; saving then asks for it.
                TypeOrder = TypeOrders.Where(t => t.IbtId == InbOrder.IboInboundtypeId).FirstOrDefault();
                IsPedidoVisible = true;
                Provider = InbOrder.PrvName;
                LoadInboundOrderlines();
            }
            else
            {
                // Both dates default to today. The shared line list is reset so that lines left
                // from an earlier order do not appear in this one.
                InbOrder = new VinInboundOrder();
                InbOrder.IboOrderDate = DateTime.Today;
                InbOrder.IboServiceDate = DateTime.Today;
                IsPedidoVisible = false;
                GlobalSetting.GetInstance().InboundOrderLines = new List<VibInboundOrderlinesVo1>();
            }
        }

        /// <summary>
        /// Fetches the lines of InbOrder.IboId on the selected node, shows them, and publishes a
        /// copy to the shared GlobalSetting list. The copy means that later in-place changes to
        /// either list are not seen by the other until UpdateListDetail or DeleteInbOrderLine syncs
        /// them.
        /// </summary>
        public async void LoadInboundOrderlines()
        {
            IsBusy = true;

            try
            {
                PageDialog.ShowLoading("Obteniendo Sku");

                var login = GlobalSetting.GetInstance().Login;

                HttpResponseMessage apiGetOrders = await ApiManager.GetInboundOrderlines(InbOrder.IboId, login.selectedNode);
                PageDialog.HideLoading();
                if (!apiGetOrders.IsSuccessStatusCode)
                {
                    // As in GetData, a successful token refresh repeats the whole load and this
                    // call returns.
                    bool isRefreshToken = await IsRefreshToken(apiGetOrders);
                    if (!isRefreshToken)
                    {
                        NoSuccessApi("No se pudo obtener los datos");
                        return;
                    }
                    LoadInboundOrderlines();
                    return;
                }

                var listData = await ConvertListData<VibInboundOrderlinesVo1>(apiGetOrders);
                InboundOrderlinesList = new ObservableCollection<VibInboundOrderlinesVo1>(listData);
                // Count() on the collection gives the same number as its Count property; for
                // example, three returned lines produce TotalOrderLines of 3, which selects the
                // copy branch below.
                TotalOrderLines = InboundOrderlinesList.Count();

                if (TotalOrderLines > 0)
                {
                    GlobalSetting.GetInstance().InboundOrderLines = new List<VibInboundOrderlinesVo1>(InboundOrderlinesList);
                }
                else
                {
                    GlobalSetting.GetInstance().InboundOrderLines = new List<VibInboundOrderlinesVo1>();
                }
            }
            catch (Exception)
            {
                PageDialog.HideLoading();
                NoSuccessApi("No se pudo obtener los datos");
            }
            finally { IsBusy = false; }
        }

        /// <summary>
        /// Actualiza el listado de detalle
        /// </summary>
        public void UpdateListDetail()
        {
            if (GlobalSetting.GetInstance().InboundOrderLines is not null)
            {
                InboundOrderlinesList = new ObservableCollection<VibInboundOrderlinesVo1>(GlobalSetting.GetInstance().InboundOrderLines);
                TotalOrderLines = InboundOrderlinesList.Count();
            }
        }

        /// <summary>
        /// Elimina el detelle de la ordern
        /// </summary>
        public async void DeleteInbOrderLine(VibInboundOrderlinesVo1 inbOrderLine)
        {
            var alert = await PageDialog.ConfirmAsync("¿Está seguro de que desea eliminar esta orden " + inbOrderLine.MaiSku + "?", "Alerta", "Aceptar", "Cancelar");
            if (!alert) { return; }
            InboundOrderlinesList.Remove(inbOrderLine);
            TotalOrderLines = InboundOrderlinesList.Count();
            GlobalSetting.GetInstance().InboundOrderLines = new List<VibInboundOrderlinesVo1>(InboundOrderlinesList);
            PageDialog.Toast("Eliminado exitosamente");
        }
        #endregion Get Data


        #region Buttoms

        /// <summary>
        /// Mostrar encabezado
        /// </summary>
        private void OnIsEncabezadoCommand()
        {
            IsEncabezadoVisible = true;
            IsDetailVisible = false;
        }

        /// <summary>
        /// Mostrar Detalle
        /// </summary>
        private void OnIsDetailCommand()
        {
            IsEncabezadoVisible = false;
            IsDetailVisible = true;
        }


        /// <summary>
        /// Checks the same header fields that saving requires before opening the page for adding
        /// lines, so lines are only added to an order whose header is complete.
        /// </summary>
        private async void OnAddInpRequestCommnad()
        {
            string messageMissingField = "";
            if (string.IsNullOrEmpty(InbOrder.IboOrder))
            {
                messageMissingField += "- Documento No \n";
            }
            // IboOrderDate is nullable (saving reads .Value), and a Nullable without a value
            // returns "" from ToString, so this test catches a missing date.
            if (string.IsNullOrEmpty(InbOrder.IboOrderDate.ToString()))
            {
                messageMissingField += "- Fecha Pedido \n";
            }
            if (string.IsNullOrEmpty(InbOrder.IboServiceDate.ToString()))
            {
                messageMissingField += "- Fecha de Servicio \n";
            }
            if (string.IsNullOrEmpty(InbOrder.PrvName))
            {
                messageMissingField += "- Proveedor \n";
            }
            // Here only a null type is rejected, while saving also rejects a type whose
            // IbtDescription is empty.
            if (TypeOrder == null)
            {
                messageMissingField += "- Seleccionar Almacen \n";
            }

            if (!string.IsNullOrEmpty(messageMissingField))
            {
                await PageDialog.AlertAsync(messageMissingField, "Alerta, llenar siguientes campos", "Aceptar");
                return;
            }
            // The page is pushed onto the current Shell navigation stack with a relative route.
            await Shell.Current.GoToAsync($"/{nameof(FunctionAddInpReqPage)}");
        }

        /// <summary>
        /// Visualizar página de busqueda de proveedores
        /// </summary>
        private async void OnSearchProviderCommand()
        {
            await Shell.Current.GoToAsync($"/{nameof(FunctionSearchProviderPage)}");
        }

        /// <summary>
        /// Actualizar o guardar pedido
        /// </summary>
        private async void OnSaveCommand()
        {
            #region Validación de Campos
            string messageMissingField = "";
            if (string.IsNullOrEmpty(InbOrder.IboOrder))
            {
                messageMissingField += "- Documento No \n";
            }
            if (string.IsNullOrEmpty(InbOrder.IboOrderDate.ToString()))
            {
                messageMissingField += "- Fecha Pedido \n";
            }
            if (string.IsNullOrEmpty(InbOrder.IboServiceDate.ToString()))
            {
                messageMissingField += "- Fecha de Servicio \n";
            }
            if (string.IsNullOrEmpty(InbOrder.PrvName))
            {
                messageMissingField += "- Proveedor \n";
            }
            // The null-conditional check means that either no selected type or a type without a
            // description adds the "Almacen" entry.
            if (string.IsNullOrEmpty(TypeOrder?.IbtDescription))
            {
                messageMissingField += "- Almacen \n";
            }


            if (!string.IsNullOrEmpty(messageMissingField))
            {
                await PageDialog.AlertAsync(messageMissingField, "Alerta, llenar siguientes campos", "Aceptar");
                return;
            }
            #endregion

            #region Formatear información
            // Each line becomes eight fields, each ending in ";", followed by ",". For example, a
            // new line (IolId 0) with item 12, quantity 3, QA state 1, lot L1, no dates and LPN P
            // gives ";12;3;1;L1;;;P;,". The final comma is then removed.
            var inbOrderLines = string.Empty;
            var lines = string.Empty;
            if (InboundOrderlinesList != null && InboundOrderlinesList.Count() > 0)
            {
                foreach (var item in InboundOrderlinesList)
                {
                    // An IolId of 0 is sent as an empty field, which sets apart lines that have no
                    // saved id yet.
                    string _id = item.IolId == 0 ? "" : item.IolId.ToString();
                    string fecha = item.IolCreatedDate.HasValue ? Convert.ToDateTime(item.IolCreatedDate).ToString("dd/MM/yyyy") : "";
                    string fechaVence = item.IolExpiryDate.HasValue ? Convert.ToDateTime(item.IolExpiryDate).ToString("dd/MM/yyyy") : "";

                    // A default DateTime formats as "01/01/0001", so a date that holds a value but
                    // was never set is also sent as an empty field.
                    if (fecha == "01/01/0001") { fecha = ""; }
                    if (fechaVence == "01/01/0001") { fechaVence = ""; }

                    inbOrderLines += $"{_id};{item.IolItemId};{item.IolQty};{item.IolQaStateId};{item.IolLot};{fecha};{fechaVence};{item.IolLpnCode};,";
                }
                // This runs only when at least one line was written, so inbOrderLines is never
                // empty here; with no lines, Lines is sent as an empty string.
                lines = inbOrderLines.Remove(inbOrderLines.Length - 1, 1);
            }

            var login = GlobalSetting.GetInstance().Login;
            // The validation above has already rejected a null date, so .Value has a value here.
            // The trip through ToShortDateString and Convert.ToDateTime keeps only the date, which
            // is then written as dd/MM/yyyy.
            var _FormattedCreatedDate = Convert.ToDateTime(InbOrder.IboOrderDate.Value.ToShortDateString()).ToString("dd/MM/yyyy"); 
            var _FormattedScheduleData = Convert.ToDateTime(InbOrder.IboServiceDate.Value.ToShortDateString()).ToString("dd/MM/yyyy"); 

            CreateInboundOrderDto createInbOrderDTO = new CreateInboundOrderDto
            {
                NodeName = login.selectedNode,
                OwnerId = login.selectedOwner_id,
                DepotId = login.selectedDepot_id,
                IboId = (int)InbOrder.IboId,
                Order = InbOrder.IboOrder,
                Order2 = InbOrder.IboOrder2,
                PurchaseOrder = InbOrder.IboPurchaseOrder,
                Invoice = InbOrder.IboInvoice,
                Date = _FormattedCreatedDate,
                ServiceDate = _FormattedScheduleData,
                ProviderId = (int)InbOrder.IboProviderId,
                InboundTypeId = (int)TypeOrder.IbtId,
                State = "PE",
                Notes = InbOrder.IboNote,
                Lines = lines,
                UserName = login.user_name
            };
            #endregion

            // The loading dialog is hidden after the call returns, whether or not it succeeded.
            var apiGetOrders = await ApiManager.CreateInboundOrder(createInbOrderDTO);
            PageDialog.HideLoading();
            if (!apiGetOrders.IsSuccessStatusCode)
            {
                bool isRefreshToken = await IsRefreshToken(apiGetOrders);
                if (!isRefreshToken)
                {
                    NoSuccessApi("No se pudo enviar los datos");
                    return;
                }
                // After a refreshed token the save is sent again.
                OnSaveCommand();
                return;
            }
            // The response is read as a list of strings, and its first entry is shown as the saved
            // order number.
            var orderNumer = new List<string>(await ConvertListData<string>(apiGetOrders));
            await PageDialog.AlertAsync("Pedido No " + orderNumer.FirstOrDefault() + " guardado con exito", "Pedido", "Aceptar");

            // Tells subscribers of "FunctionInpRquestUpdate" that an order was saved, before ".."
            // returns to the previous page.
            MessagingCenter.Send("FunctionInpRquestUpdate", "FunctionInpRquestUpdate");

            await Shell.Current.GoToAsync("..");
        }
        #endregion
    }
}
