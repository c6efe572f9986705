/*
 * Lists the inbound orders of the session's node, depot and owner, filtered by the Search text,
 * and opens the order screen with a chosen order or empty. GetData is the single loader: it runs
 * from the constructor, from both the search and refresh commands, and whenever the order screen
 * sends FunctionInpRquestUpdate. It fills Orders and TotalOrders and resets IsBusy and
 * IsRefreshing in its finally block.
 */
using Newtonsoft.Json;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Functions
{
    /// <summary>
    /// Listado de pedidos de entrada: busca por criterio, abre un pedido para editarlo o uno nuevo.
    /// </summary>
    public class FunctionInpRequestViewModel : BaseViewModel
    {
        #region Campos

        private string _search;
        public string Search
        {
            get => _search;
            set
            {
                // string.Equals compares ordinally, so only a real change of text raises
                // PropertyChanged.
                if (!string.Equals(_search, value))
                {
                    _search = value;
                    OnPropertyChanged();
                }
            }
        }

        private int _totalOrders;
        public int TotalOrders
        {
            get => _totalOrders;
            set
            {
                if (_totalOrders != value)
                {
                    _totalOrders = value;
                    OnPropertyChanged();
                }
            }
        }

        ObservableCollection<VinInboundOrder> _orders;
        public ObservableCollection<VinInboundOrder> Orders
        {
            get => _orders;
            set
            {
                if (!Equals(_orders, value))
                {
                    _orders = value;
                    OnPropertyChanged();
                }
            }
        }

        public ICommand SearchCommand { get; set; }
        public ICommand RefreshCommand { get; set; }
        public ICommand AddOrderCommnad { get; set; }

        #endregion

        #region Constructor

        public FunctionInpRequestViewModel() : base()
        {
            SearchCommand = new Command(OnSearchCommand);
            // Refresh shares the search handler; GetData's finally resets IsRefreshing, which ends
            // the refresh.
            RefreshCommand = new Command(OnSearchCommand);
            AddOrderCommnad = new Command(OnAddOrderCommnad);
            GetData();
            InitMessaginCenter();
        }

        /// <summary>
        /// Inicializa los mensajes de retorno
        /// </summary>
        private void InitMessaginCenter()
        {
            // Sent by the order screen after a save, so the list shows the saved order.
            MessagingCenter.Unsubscribe<string>("FunctionInpRquestUpdate", "FunctionInpRquestUpdate");
            // The subscriber key is the message name itself, so the earlier Unsubscribe removes
            // any previous instance's handler and only the newest list reloads.
            MessagingCenter.Subscribe<string>("FunctionInpRquestUpdate", "FunctionInpRquestUpdate", (sender) =>
            {
                // The reload is marshalled to the main thread because GetData sets bound
                // properties and shows dialogs.
                Device.BeginInvokeOnMainThread(() =>
                {
                    GetData();
                });
            });
        }
        #endregion

        #region Get Data
        private async void GetData()
        {
            IsBusy = true;
            try
            {
                var login = GlobalSetting.GetInstance().Login;
                // A null Search is sent as empty criteria.
                VinInboundOrderDto getInpRequestDTO = new VinInboundOrderDto
                {
                    NodeName = login.selectedNode,
                    DepotId = login.selectedDepot_id,
                    OwnerId = login.selectedOwner_id,
                    Criteria = Search ?? string.Empty
                };

                PageDialog.ShowLoading("Cargando información...");
                var apiGetOrders = await ApiManager.GetVibInboundOrder(getInpRequestDTO);
                // The loading dialog is hidden before the status check, so it is already down for
                // the failure alert or the retry.
                PageDialog.HideLoading();
                if (!apiGetOrders.IsSuccessStatusCode)
                {
                    bool isRefreshToken = await IsRefreshToken(apiGetOrders);
                    if (!isRefreshToken)
                    {
                        NoSuccessApi("No se pudo obtener los datos");
                        return;
                    }
                    // After the token is renewed the load runs again with the current Search text.
                    GetData();
                    return;
                }

                // ConvertListData gives an empty list when the answer has no payload, so the list
                // empties and TotalOrders becomes 0.
                var listDataOrders = new List<VinInboundOrder>(await ConvertListData<VinInboundOrder>(apiGetOrders));
                Orders = new ObservableCollection<VinInboundOrder>(listDataOrders);
                TotalOrders = Orders.Count();
            }
            catch (Exception)
            {
                // The exception may come while the loading dialog is up, so it is hidden before
                // the message.
                PageDialog.HideLoading();
                NoSuccessApi("No se pudo obtener los datos");
            }
            finally
            {
                IsBusy = false;
                IsRefreshing = false;
            }
        }
        #endregion Get Data

        #region Buttoms

        /// <summary>
        /// Buscar pedidos por el criterio
        /// </summary>
        public void OnSearchCommand()
        {
            GetData();
        }

        /// <summary>
        /// Editar pedido: la orden viaja como JSON en el parámetro "order"
        /// </summary>
        public async void EditOrder(VinInboundOrder order)
        {
            // The order is serialized to JSON and URL-escaped so it travels whole in the "order"
            // query parameter.
            await Shell.Current.GoToAsync("/FunctionOrderPage?order=" + Uri.EscapeDataString(JsonConvert.SerializeObject(order)));
        }

        /// <summary>
        /// Nuevo pedido
        /// </summary>
        private async void OnAddOrderCommnad()
        {
            // Without an "order" parameter the order screen opens for a new order.
            await Shell.Current.GoToAsync("/FunctionOrderPage");
        }
        #endregion
    }
}
