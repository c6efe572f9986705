/*
 * Looks up an LPN code and shows its contents. The QueryEnterKeyLpn message runs SearchLpn on the
 * UI thread. SearchLpn sends LpnCode with the depot, owner and node from the global login to the
 * API and fills QueryLocations with the returned rows. After a lookup that returns rows, the input
 * is cleared, the searched code moves to LpnCodeAux, the first row's Ubicacion goes to Ubication
 * and ShowDivider turns on. A failed lookup clears these fields, then either retries after a token
 * refresh or reports that the code does not exist.
 */
using Acr.UserDialogs;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Access;
using Dalvodex.App.Models.Querys;
using Dalvodex.App.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Queries
{
    public class QueryLpnViewModel : BaseViewModel
    {
        public bool IsQuerysVisible
        {
            get
            {
                return isQuerysVisible;
            }
            set
            {
                if (isQuerysVisible == value)
                    return;

                isQuerysVisible = value; 
                OnPropertyChanged(nameof(IsQuerysVisible));
            }
        }
        /// <summary>
        /// Input for the search. It is cleared after each response unless a token refresh triggers
        /// a retry, in which case it still holds the code to resend.
        /// </summary>
        public string LpnCode { 
            get
            {
                return lpnCode;
            }
            set
            {
                if (string.Equals(lpnCode, value, StringComparison.Ordinal))
                    return;

                lpnCode = value;
                OnPropertyChanged(nameof(LpnCode));
            }
        }
        /// <summary>
        /// Shows the code of the last lookup that returned rows. It is blanked by a failed request
        /// and left unchanged when a lookup returns an empty list.
        /// </summary>
        public string LpnCodeAux {
            get
            {
                return lpnCodeAux;
            }
            set
            {
                if (string.Equals(lpnCodeAux, value, StringComparison.Ordinal))
                    return;

                lpnCodeAux = value;
                OnPropertyChanged(nameof(LpnCodeAux));
            }
        }
        /// <summary>
        /// SearchLpn always assigns a new collection here, so each result passes the reference
        /// check and notifies.
        /// </summary>
        public ObservableCollection<TinLpnVo3Model> QueryLocations {
            get
            {
                return queryLocations;
            }
            set
            {
                if (Equals(QueryLocations, value))
                    return;

                queryLocations = value;
                OnPropertyChanged(nameof(QueryLocations));
            }
        }
        /// <summary>
        /// Set true only after a lookup with at least one row. A failed request sets it false, and
        /// an empty result leaves it as it was.
        /// </summary>
        public bool ShowDivider {
            get
            {
                return showDivider;
            }
            set
            {
                if (showDivider == value)
                    return;

                showDivider = value;
                OnPropertyChanged(nameof(ShowDivider));
            }
        }
        public string Ubication
        {
            get
            {
                return ubication;
            }
            set
            {
                if (string.Equals(ubication, value, StringComparison.Ordinal))
                    return;

                ubication = value;
                OnPropertyChanged(nameof(Ubication));
            }
        }

        private bool isQuerysVisible;
        private string lpnCode;
        private string lpnCodeAux;
        private ObservableCollection<TinLpnVo3Model> queryLocations;
        private bool showDivider;
        private string ubication;

        #region QueryLpnViewModel()
        public QueryLpnViewModel()
        {
            QueryLocations = new ObservableCollection<TinLpnVo3Model>();
            InitMessaginCenter();
        }
        #endregion
        #region InitMessaginCenter()
        void InitMessaginCenter()
        {
            // Removing the earlier registration for the same message and subscriber string first
            // means a new instance replaces the old handler instead of stacking a second one.
            MessagingCenter.Unsubscribe<string>("QueryEnterKeyLpn"
                , "QueryEnterKeyLpn");
            MessagingCenter.Subscribe<string>("QueryEnterKeyLpn",
                "QueryEnterKeyLpn",
                (sender) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        SearchLpn();
                    });
                }
            );
        }
        #endregion
        #region SearchLpn()
        /// <summary>
        /// Declared async void, so the message handler and the refresh retry start it without
        /// waiting for it to finish.
        /// </summary>
        public async void SearchLpn()
        {
            // A null or empty code returns before any dialog or request, so Enter on a blank field
            // does nothing.
            if (string.IsNullOrEmpty(LpnCode))
                return;

            // The code is copied before any await because LpnCode is cleared on success before
            // LpnCodeAux is set. For example, searching "X1" ends with LpnCode empty and
            // LpnCodeAux set to "X1".
            string lSearchedLpnCode = LpnCode;

            PageDialog.ShowLoading("Obteniendo Consulta");

            LoginModel lLogin = GlobalSetting.GetInstance().Login;
            TinInventoryDto TpInventoryDto = new TinInventoryDto
            {
                LpnCode = LpnCode,
                DepotId = lLogin.selectedDepot_id,
                OwnerId = lLogin.selectedOwner_id,
                NodeName = lLogin.selectedNode
            };
            HttpResponseMessage lResponse = await ApiManager.GetTinLpnItems(TpInventoryDto);
            // The overlay is hidden as soon as the response arrives, before any branch runs.
            PageDialog.HideLoading();

            // On failure every field bound to a previous result is cleared before the refresh
            // check, so a retry starts from a blank screen; the code is cleared only when no retry
            // follows.
            if (!lResponse.IsSuccessStatusCode)
            {
                QueryLocations = new ObservableCollection<TinLpnVo3Model>();
                LpnCodeAux = "";
                ShowDivider = false;
                Ubication = "";

                if (await IsRefreshToken(lResponse))
                {
                    // Not awaited; LpnCode still holds the code, so the retry sends it again.
                    SearchLpn();
                    return;
                }

                LpnCode = "";
                NoSuccessApi("El código de etiqueta (LPN) no existe.");
                return;
            }
                

            var data =  await ConvertListData<TinLpnVo3Model>(lResponse);            
            QueryLocations = new ObservableCollection<TinLpnVo3Model>(data);
            // Cleared even when no rows come back, so the field is ready for the next code.
            LpnCode = "";
            if (QueryLocations.Count() == 0)
            {
                PageDialog.Alert("No se encontro ninguna consulta", "Consultas", "Aceptar");
                return;
            }

            // The empty case has already returned, so FirstOrDefault is certain to have a row to
            // read Ubicacion from; only that first row sets Ubication.
            Ubication = QueryLocations.FirstOrDefault().Ubicacion;
            LpnCodeAux = lSearchedLpnCode;
            ShowDivider = true;
        }
        #endregion
    }
}
