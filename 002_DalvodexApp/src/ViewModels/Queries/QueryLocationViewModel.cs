/*
 * Lets the user pick a storage location and lists what the server reports stored there. A
 * QueryEnterKeyLocation message runs SearchLocation on the UI thread. SearchLocation asks a
 * platform input box for a location, sends its reference and type with the node, depot and owner
 * from the global login to the API, and replaces QueryLocations with the returned rows. Setters
 * raise change notifications only when the value really changes, and lists are swapped for new
 * collections rather than edited in place. IsBusy brackets each search; a failed response restarts
 * the search when IsRefreshToken reports a refresh, and otherwise shows an error dialog.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;
using System;
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Access;
using Dalvodex.App.Services;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Dalvodex.Entity.Common.Models.Entities.Tasks;
using System.Net.Http;
using Dalvodex.App.Models.Querys;
using System.Data;
using System.Collections.ObjectModel;
using Dalvodex.App.ViewModels.Base;

namespace Dalvodex.App.ViewModels.Queries
{
    /// <summary>
    /// Every property here follows one pattern: return early when the new value equals the stored
    /// one, otherwise store it and raise OnPropertyChanged with the property's own name, so
    /// bindings refresh only on a real change.
    /// </summary>
    public class QueryLocationViewModel : BaseViewModel
    {
        #region Properties
        /// <summary>
        /// Compared with object Equals, so assigning the same service instance again raises
        /// nothing; the constructor assigns it once.
        /// </summary>
        AdmTasksService _tasksService
        {
            get { return tasksService; }
            set
            {
                if (Equals(tasksService, value))
                    return;

                tasksService = value; 
                OnPropertyChanged(nameof(_tasksService)); 
            }
        }
        bool AllowRackPosition { 
            get { return allowRackPosition; }
            set 
            {
                if (allowRackPosition == value)
                    return;

                allowRackPosition = value;
                OnPropertyChanged(nameof(AllowRackPosition)); 
            }
        }
        /// <summary>
        /// Ordinal comparison goes by code point: changing "a1" to "A1" still notifies, assigning
        /// an equal string does not, and null to null also counts as equal.
        /// </summary>
        string Lectura1 {
            get {
                return lectura1;
            }
            set
            {
                if (string.Equals(lectura1, value, StringComparison.Ordinal))
                    return;

                lectura1 = value;
                OnPropertyChanged(nameof(Lectura1));
            }
        }
        string Lectura2 {
            get {
                return lectura2;
            }
            set
            {
                if (string.Equals(lectura2, value, StringComparison.Ordinal))
                    return;

                lectura2 = value;
                OnPropertyChanged(nameof(Lectura2));
            }
        }
        long lnLocationId { 
            get { return locationId; }
            set 
            {
                if (locationId == value)
                    return;

                locationId = value;
                OnPropertyChanged(nameof(lnLocationId)); 
            }
        }
        string strLoactionType { 
            get { return locationTypeText; }
            set 
            {
                if (string.Equals(locationTypeText, value, StringComparison.Ordinal))
                    return;

                locationTypeText = value;
                OnPropertyChanged(nameof(strLoactionType)); 
            }
        }
        string strUbicacion { 
            get { return ubicacion; }
            set 
            {
                if (string.Equals(ubicacion, value, StringComparison.Ordinal))
                    return;

                ubicacion = value;
                OnPropertyChanged(nameof(strUbicacion)); 
            }
        }
        string strMuelleEntrada { 
            get { return muelleEntrada; }
            set 
            {
                if (string.Equals(muelleEntrada, value, StringComparison.Ordinal))
                    return;

                muelleEntrada = value;
                OnPropertyChanged(nameof(strMuelleEntrada)); 
            }
        }
        string strMuelleSalida { 
            get { return muelleSalida; }
            set 
            {
                if (string.Equals(muelleSalida, value, StringComparison.Ordinal))
                    return;

                muelleSalida = value;
                OnPropertyChanged(nameof(strMuelleSalida)); 
            }
        }
        string strOrdenamiento { 
            get { return ordenamiento; }
            set 
            {
                if (string.Equals(ordenamiento, value, StringComparison.Ordinal))
                    return;

                ordenamiento = value;
                OnPropertyChanged(nameof(strOrdenamiento)); 
            }
        }
        int numColumna { 
            get { return columna; }
            set 
            {
                if (columna == value)
                    return;

                columna = value; 
                OnPropertyChanged(nameof(numColumna)); 
            }
        }
        /// <summary>
        /// A DataTable is compared by reference, so adding rows to the same table raises no
        /// notification; only assigning a different table does.
        /// </summary>
        DataTable DtConsulta {
            get { return dtConsulta; }
            set
            {
                if (Equals(dtConsulta, value))
                    return;

                dtConsulta = value;
                OnPropertyChanged(nameof(DtConsulta));
            }
        }
        string strNombreColumna { 
            get { return nombreColumna; }
            set 
            {
                if (string.Equals(nombreColumna, value, StringComparison.Ordinal))
                    return;

                nombreColumna = value;
                OnPropertyChanged(nameof(strNombreColumna)); 
            }
        }
        #endregion Properties
        #region Propiedades
        int numUnidadBase { 
            get { return unidadBase; }
            set 
            {
                if (unidadBase == value)
                    return;

                unidadBase = value;
                OnPropertyChanged(nameof(numUnidadBase)); 
            }
        }
        public string SearchUbication {
            get {
                return searchUbication;
            }
            set
            {
                if (string.Equals(searchUbication, value, StringComparison.Ordinal))
                    return;

                searchUbication = value;
                OnPropertyChanged(nameof(SearchUbication));
            }
        }
        public bool IsQuerysVisible {
            get {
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
        /// The check reads the getter, which returns the same backing field, so this behaves like
        /// the other setters.
        /// </summary>
        public ObservableCollection<VlyLocationsVo1> VlyLocationResult
        {
            get
            {
                return vlyLocationResult;
            }
            set
            {
                if (Equals(VlyLocationResult, value))
                    return;

                vlyLocationResult = value;
                OnPropertyChanged(nameof(VlyLocationResult));
            }
        }

        /// <summary>
        /// Holds the first location returned by the input box, or null when the box yields none;
        /// SearchLocation reads LocReference and LocType from it.
        /// </summary>
        public VlyLocationsVo1 RackPosition
        {
            get
            {
                return rackPosition;
            }
            set
            {
                if (Equals(rackPosition, value))
                    return;

                rackPosition = value;
                OnPropertyChanged(nameof(RackPosition));
            }
        }
        public ObservableCollection<VlyLocationsVo1> VlyLocationsVo1List
        {
            get
            {
                return vlyLocationsVo1List;
            }
            set
            {
                if (Equals(VlyLocationsVo1List, value))
                    return;

                vlyLocationsVo1List = value;
                OnPropertyChanged(nameof(VlyLocationsVo1List));
            }
        }

        /// <summary>
        /// SearchLocation assigns a fresh collection on each successful response, so the reference
        /// check always lets that change notify; this class never adds rows to an existing
        /// instance.
        /// </summary>
        public ObservableCollection<TinLpnVo4Model> QueryLocations
        {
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
        /// Passed as the starting text of the location input box, and reset to empty after every
        /// successful response, whether or not rows came back.
        /// </summary>
        public string RcpCode
        {
            get
            {
                return rcpCode;
            }
            set
            {
                if (string.Equals(rcpCode, value, StringComparison.Ordinal))
                    return;

                rcpCode = value;
                OnPropertyChanged(nameof(RcpCode));
            }
        }
        #endregion
        #region Atributos
        public bool WorkOffline;
        LocationTypes LocationType;
        public Label lblOrdenamiento;

        private AdmTasksService tasksService;
        private bool allowRackPosition;
        private string lectura1;
        private string lectura2;
        private long locationId;
        private string locationTypeText;
        private string ubicacion;
        private string muelleEntrada;
        private string muelleSalida;
        private string ordenamiento;
        private bool boolOrdenamiento;
        private int columna;
        private DataTable dtConsulta;
        private string nombreColumna;
        private int unidadBase = 7;
        private string searchUbication;
        private bool isQuerysVisible;
        private ObservableCollection<VlyLocationsVo1> vlyLocationResult;
        private VlyLocationsVo1 rackPosition;
        private ObservableCollection<VlyLocationsVo1> vlyLocationsVo1List;
        private ObservableCollection<TinLpnVo4Model> queryLocations;
        private string rcpCode;
        #endregion Atributos

        #region Constructor
        /// <summary>
        /// pAllowRackPosition is only stored. Construction also registers the Enter-key handler, so
        /// creating an instance is enough for it to react to QueryEnterKeyLocation.
        /// </summary>
        public QueryLocationViewModel(
            bool pAllowRackPosition
            )
        {
            Title = "Inbound Task";
            _tasksService = new AdmTasksService(new TasksService(), new SecurityService());
            AllowRackPosition = pAllowRackPosition;
            lblOrdenamiento = new Label();
            QueryLocations = new ObservableCollection<TinLpnVo4Model>();
            IsQuerysVisible = false;
            InitMessaginCenter();
        }
        #endregion
        #region Procedimientos
        void InitMessaginCenter() {
            // The earlier registration under the same message and subscriber string is removed
            // first. A newly built view model therefore replaces the previous handler instead of
            // adding a second one, so one Enter key starts one search.
            MessagingCenter.Unsubscribe<string>("QueryEnterKeyLocation",
                "QueryEnterKeyLocation"
                );

            MessagingCenter.Subscribe<string>("QueryEnterKeyLocation",
                "QueryEnterKeyLocation",
                (sender) => {
                    // The search updates bound collections and opens dialogs, so it is marshalled
                    // to the UI thread whatever thread sent the message.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        SearchLocation();
                    });
                }
            );
        }
        /// <summary>
        /// Declared async void, so neither the message handler nor the retry below can await it,
        /// and exceptions are handled inside. A search ends in one of these ways: a result list, a
        /// no-rows alert, an error dialog, a restarted search, or a focus message when no location
        /// is chosen.
        /// </summary>
        public async void SearchLocation() {
            this.IsBusy = true;

            try
            {
                // The input box returns a sequence of locations and only the first is used.
                // FirstOrDefault gives null for an empty sequence, which skips the request.
                RackPosition = (await DependencyService.Get<IBaseHelpers>().InputBoxLocationFrm(RcpCode, true, false, false)).FirstOrDefault();
                // A null pick sends QueryLocationFocus instead of querying, and leaves the
                // previous results on screen.
                if (RackPosition != null)
                {
                    // The request is scoped to the node, depot and owner currently selected in the
                    // global login.
                    LoginModel lLogin = GlobalSetting.GetInstance().Login;
                    // LocationId is sent as the text form of LocReference, while LocType is passed
                    // unchanged.
                    var lTinLocationInventoryDto = new TinLocationInventoryDto
                    {
                        NodeName = lLogin.selectedNode,
                        DepotId = lLogin.selectedDepot_id,
                        OwnerId = lLogin.selectedOwner_id,
                        LocationId = RackPosition.LocReference.ToString(),
                        LocationType = RackPosition.LocType
                    };

                    // The overlay is hidden as soon as the call returns, before the status is
                    // checked, so no branch below leaves it showing. The catch hides it again when
                    // the call itself throws.
                    PageDialog.ShowLoading("Cargando...");
                    HttpResponseMessage lResponse = await ApiManager.GetTinItemsByLocation(lTinLocationInventoryDto);
                    PageDialog.HideLoading();

                    if (!lResponse.IsSuccessStatusCode)
                    {
                        // When a token refresh succeeds the whole search restarts without being
                        // awaited, which opens the input box again. The return keeps this call
                        // from also showing the error.
                        if (await IsRefreshToken(lResponse))
                        {
                            SearchLocation();
                            return;
                        }

                        this.NoSuccessApi("No se pudo obtener los datos");                        
                        return;
                    }
                        
                    // A new collection is assigned rather than the old one being cleared, so the
                    // view sees one replacement.
                    var data = await this.ConvertListData<TinLpnVo4Model>(lResponse);
                    QueryLocations = new ObservableCollection<TinLpnVo4Model>(data);

                    RcpCode = "";

                    // An empty response has already replaced the previous results at this point,
                    // so the list is emptied before the alert appears.
                    if (QueryLocations.Count() == 0)
                    {
                        this.PageDialog.Alert("No se encontro ninguna consulta", "Consultas", "Aceptar");
                        return;
                    }
                }
                else
                    MessagingCenter.Send<string>("QueryLocationFocus", "QueryLocationFocus");
            }
            catch (Exception)
            {
                // Any exception from the input box, the request or the conversion ends here.
                // Hiding the overlay covers a throw that happens between ShowLoading and
                // HideLoading.
                PageDialog.HideLoading();
                this.NoSuccessApi("No se pudo obtener los datos");
                return;
            }
            finally
            {

                // Runs on every exit, including the early returns for an error, a retry or an
                // empty result, so IsBusy is cleared each time.
                this.IsBusy = false;
            }
        }
        #endregion
    }
}
