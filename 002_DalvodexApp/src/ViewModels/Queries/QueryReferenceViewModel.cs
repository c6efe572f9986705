/*
 * Backs a reference lookup screen. A QueryEnterKeyReference message runs SearchLpn, which sends
 * LpnCode with the depot, owner and node of the current login to ApiManager.GetTinItemsByCriteria
 * and shows the returned TinLpnVo6Model items as QueryLocations. A second copy of the last
 * successful results is kept in ListQueryLocations, so a QuerySelectedItemReference message can
 * rebuild the visible list from it. Each property raises a change only when its value differs, and
 * the collections are replaced rather than edited, so each update reaches the bindings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Dalvodex.App.Models.Querys;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Access;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Queries
{
    public class QueryReferenceViewModel: BaseViewModel
    {
        private bool _isQuerysVisible;
        /// <summary>
        /// Plain copy of the last successful search result. A failed search empties QueryLocations
        /// but leaves this list as it was.
        /// </summary>
        private List<TinLpnVo6Model> _listQueryLocations;
        private ObservableCollection<TinLpnVo6Model> _queryLocations;
        private ObservableCollection<TinLpnVo6Model> _selectedQuerys;
        private string _lpnCode;
        private string _lpnCodeAux;
        private bool _showDivider;
        private string _ubication;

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

        public List<TinLpnVo6Model> ListQueryLocations
        {
            get => _listQueryLocations;
            set
            {
                if (Equals(ListQueryLocations, value)) return;
                _listQueryLocations = value;
                OnPropertyChanged(nameof(ListQueryLocations));
            }
        }
        public ObservableCollection<TinLpnVo6Model> QueryLocations
        {
            get => _queryLocations;
            set
            {
                // Equals compares the collection references here, so assigning any new collection
                // raises the change even when it holds the same items. SearchLpn and SelectedItem
                // depend on this.
                if (Equals(QueryLocations, value)) return;
                _queryLocations = value;
                OnPropertyChanged(nameof(QueryLocations));
            }
        }
        public ObservableCollection<TinLpnVo6Model> SelectedQuerys
        {
            get => _selectedQuerys;
            set
            {
                if (Equals(SelectedQuerys, value)) return;
                _selectedQuerys = value;
                OnPropertyChanged(nameof(SelectedQuerys));
            }
        }
        /// <summary>
        /// Code entered by the user. SearchLpn does nothing while it is null or empty, and clears
        /// it after a search that returns items.
        /// </summary>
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
        /// Holds the code of the last search that returned items. It is set to an empty string when
        /// the API call fails.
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
        public bool ShowDivider
        {
            get => _showDivider;
            set
            {
                if (_showDivider == value) return;
                _showDivider = value;
                OnPropertyChanged(nameof(ShowDivider));
            }
        }
        public string Ubication
        {
            get => _ubication;
            set
            {
                if (string.Equals(_ubication, value, StringComparison.Ordinal)) return;
                _ubication = value;
                OnPropertyChanged(nameof(Ubication));
            }
        }

        public QueryReferenceViewModel()
        {
            // The collections are created before the subscriptions, so a message arriving right
            // away finds non-null lists.
            QueryLocations = new ObservableCollection<TinLpnVo6Model>();
            SelectedQuerys = new ObservableCollection<TinLpnVo6Model>();
            ListQueryLocations = new List<TinLpnVo6Model>();
            InitMessaginCenter();
        }

        private void InitMessaginCenter()
        {
            // The subscriber given here is the message string itself, not this instance.
            // Unsubscribing first removes the handler of any earlier view model, so only the
            // newest one answers the message.
            MessagingCenter.Unsubscribe<string>("QueryEnterKeyReference", "QueryEnterKeyReference");
            MessagingCenter.Subscribe<string>("QueryEnterKeyReference", "QueryEnterKeyReference", sender =>
            {
                // The work is moved to the main thread because it changes bound properties.
                Device.BeginInvokeOnMainThread(() =>
                {
                    SearchLpn();
                });
            });
            MessagingCenter.Unsubscribe<string, TinLpnVo6Model>("QuerySelectedItemReference", "QuerySelectedItemReference");
            // The item passed with the message is not used. The visible list is reset from
            // ListQueryLocations, which holds the results of the last successful search.
            MessagingCenter.Subscribe<string, TinLpnVo6Model>("QuerySelectedItemReference", "QuerySelectedItemReference", (sender, arg) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    SelectedItem(arg);
                });
            });
        }

        public async void SearchLpn()
        {
            if (string.IsNullOrEmpty(LpnCode)) return;
            // The loading dialog is shown before the awaited call. It is hidden right after the
            // call, before the status is checked, so it closes on both the success and the failure
            // path.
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
                // On failure the visible list and LpnCodeAux are cleared, but LpnCode is kept so
                // the user can search again.
                QueryLocations = new ObservableCollection<TinLpnVo6Model>();
                LpnCodeAux = "";
                var isRefreshToken = await IsRefreshToken(result);
                // If IsRefreshToken returns true for the failed response, the same search runs
                // again with the unchanged LpnCode. Otherwise an error message is shown.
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
            ListQueryLocations = new List<TinLpnVo6Model>(QueryLocations);
            // Example: searching "A1" that returns 3 items fills both lists with those 3, sets
            // LpnCodeAux to "A1" and empties LpnCode. If it returns 0 items, LpnCode stays "A1"
            // and LpnCodeAux keeps its previous value.
            if (QueryLocations.Count() != 0)
            {
                LpnCodeAux = LpnCode;
                LpnCode = "";
            }
            Console.WriteLine(QueryLocations);
        }
        public void SelectedItem(TinLpnVo6Model item)
        {
            // Builds a new collection from ListQueryLocations, so the change is always raised.
            // After a search that returned three items, this shows those three again.
            QueryLocations = new ObservableCollection<TinLpnVo6Model>(ListQueryLocations);
        }
    }
}
