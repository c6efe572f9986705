/*
 * Backs a serial lookup screen. A QueryEnterKeySerial message runs SearchLpn, which queries
 * ApiManager.GetTinItemsByCriteria with LpnCode and the depot, owner and node from the current
 * login, then shows the returned TinLpnVo6Model items as QueryLocations. It keeps no second copy
 * of the results, so only the list from the latest call is held.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Dalvodex.App.Models.Querys;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Access;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Queries
{
    public class QuerySerialViewModel: BaseViewModel
    {
        private bool _isQuerysVisible;
        private ObservableCollection<TinLpnVo6Model> _queryLocations;
        private string _lpnCode;
        private string _lpnCodeAux;

        public bool IsQuerysVisible
        {
            get => _isQuerysVisible;
            set
            {
                if (_isQuerysVisible == value) return;
                _isQuerysVisible = value;
                OnPropertyChanged(nameof(IsQuerysVisible));
            }
        }
        public ObservableCollection<TinLpnVo6Model> QueryLocations
        {
            get => _queryLocations;
            set
            {
                // Equals compares references, so assigning any new collection raises the change.
                // SearchLpn always assigns a new one.
                if (Equals(QueryLocations, value)) return;
                _queryLocations = value;
                OnPropertyChanged(nameof(QueryLocations));
            }
        }
        public string LpnCode
        {
            get => _lpnCode;
            set
            {
                if (string.Equals(_lpnCode, value, StringComparison.Ordinal)) return;
                _lpnCode = value;
                OnPropertyChanged(nameof(LpnCode));
            }
        }
        /// <summary>
        /// Code of the last search that returned items. It is cleared when the API call fails.
        /// </summary>
        public string LpnCodeAux
        {
            get => _lpnCodeAux;
            set
            {
                if (string.Equals(_lpnCodeAux, value, StringComparison.Ordinal)) return;
                _lpnCodeAux = value;
                OnPropertyChanged(nameof(LpnCodeAux));
            }
        }
        
        public QuerySerialViewModel()
        {
            QueryLocations = new ObservableCollection<TinLpnVo6Model>();
            InitMessaginCenter();
        }

        private void InitMessaginCenter()
        {
            // The message string is also the subscriber, so unsubscribing first leaves only the
            // newest view model's handler registered.
            MessagingCenter.Unsubscribe<string>("QueryEnterKeySerial", "QueryEnterKeySerial");
            MessagingCenter.Subscribe<string>("QueryEnterKeySerial", "QueryEnterKeySerial", sender =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    SearchLpn();
                });
            });
        }

        public async void SearchLpn()
        {
            // Nothing is sent while LpnCode is null or empty.
            if (string.IsNullOrEmpty(LpnCode)) return;
            PageDialog.ShowLoading("Obteniendo Consulta");
            LoginModel selectedDataModel = GlobalSetting.GetInstance().Login;
            TinInventoryBySerialDto req = new TinInventoryBySerialDto()
            {
                Criteria = LpnCode,
                DepotId = selectedDataModel.selectedDepot_id,
                OwnerId = selectedDataModel.selectedOwner_id,
                NodeName = selectedDataModel.selectedNode
            };
            var result = await ApiManager.GetTinItemsByCriteria(req);
            PageDialog.HideLoading();
            if (!result.IsSuccessStatusCode)
            {
                // A failed call empties the list and LpnCodeAux but keeps LpnCode. A retry happens
                // only when IsRefreshToken returns true for the response.
                QueryLocations = new ObservableCollection<TinLpnVo6Model>();
                LpnCodeAux = "";
                var isRefreshToken = await IsRefreshToken(result);
                if (isRefreshToken)
                {
                    SearchLpn();
                    return;
                }
                NoSuccessApi("No se pudo obtener los datos");
                return;
            }
            var response =
                await ConvertListData<TinLpnVo6Model>(result);
            QueryLocations = new ObservableCollection<TinLpnVo6Model>(response);
            // Example: "S9" returning 2 items moves "S9" into LpnCodeAux and empties LpnCode. An
            // empty result leaves both codes unchanged.
            if (QueryLocations.Count() != 0)
            {
                LpnCodeAux = LpnCode;
                LpnCode = "";
            }
            Console.WriteLine(QueryLocations);
        }
    }
}
