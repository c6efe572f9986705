/*
 * Drives a two-tab relocation screen for one LPN. Messages from the page run SearchLpn or
 * SearchLocation on the main thread. SearchLpn fills lpnId, Ubication, LpnCodeAux and LpnFounds,
 * and SearchLocation fills RackPosition and LocationsFounds. OnRelocalizarCommand needs both
 * results, a non-zero lpnId and a RackPosition with a LocCode, before it asks for confirmation and
 * posts a RelocateDto. Every request is scoped by the node, depot and owner of the session login
 * held in GlobalSetting.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;
using Dalvodex.App.Models.Querys;
using Dalvodex.App.ViewModels.Base;
using Dalvodex.Entity.Common.Models.Entities.Tasks;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Functions
{
    /// <summary>
    /// Relocates one LPN: its code is read on the "Lpn" tab (location and items), the destination
    /// on the "Localización" tab, and "Relocalizar" moves it there after a confirmation.
    /// </summary>
    public class FunctionRelocateViewModel : BaseViewModel
    {
        /// <summary>
        /// The LPN tab starts selected, so these start values are the ones ShowTab(true) would set.
        /// </summary>
        bool isLpnVisible = true;
        bool isLocVisible;
        bool showDivider;
        /// <summary>
        /// lpnCode is the entry text and is cleared after each search; lpnCodeAux keeps the code
        /// last found, for the confirmation text and for the re-read after a relocation.
        /// </summary>
        string lpnCode;
        string lpnCodeAux;
        string ubication;
        string locCode;
        /// <summary>
        /// Id of the LPN read. It stays 0 until a search returns lines and is set back to 0 when
        /// the request fails; OnRelocalizarCommand refuses to run while it is 0.
        /// </summary>
        long lpnId;
        /// <summary>
        /// Replaced only after a location's contents have been read, so a destination is never
        /// taken from a failed lookup.
        /// </summary>
        VlyLocationsVo1 rackPosition = new VlyLocationsVo1();
        ObservableCollection<TinLpnVo3Model> lpnFounds = new ObservableCollection<TinLpnVo3Model>();
        ObservableCollection<TinLpnVo4Model> locationsFounds = new ObservableCollection<TinLpnVo4Model>();
        Color colorLpnTab = Color.LightBlue;
        Color colorLocTab = Color.White;

        public bool IsLpnVisible { get => isLpnVisible; set => SetValue(ref isLpnVisible, value); }
        public bool IsLocVisible { get => isLocVisible; set => SetValue(ref isLocVisible, value); }
        public bool ShowDivider { get => showDivider; set => SetValue(ref showDivider, value); }
        public string LpnCode { get => lpnCode; set => SetValue(ref lpnCode, value); }
        public string LpnCodeAux { get => lpnCodeAux; set => SetValue(ref lpnCodeAux, value); }
        public string Ubication { get => ubication; set => SetValue(ref ubication, value); }
        public string LocCode { get => locCode; set => SetValue(ref locCode, value); }
        public VlyLocationsVo1 RackPosition { get => rackPosition; set => SetValue(ref rackPosition, value); }
        public ObservableCollection<TinLpnVo3Model> LpnFounds { get => lpnFounds; set => SetValue(ref lpnFounds, value); }
        public ObservableCollection<TinLpnVo4Model> LocationsFounds { get => locationsFounds; set => SetValue(ref locationsFounds, value); }
        public Color ColorLpnTab { get => colorLpnTab; set => SetValue(ref colorLpnTab, value); }
        public Color ColorLocTab { get => colorLocTab; set => SetValue(ref colorLocTab, value); }

        public ICommand ShowLpnTabCommand { get; }
        public ICommand ShowLocTabCommand { get; }
        public ICommand RelocalizarCommand { get; }

        public FunctionRelocateViewModel()
        {
            ShowLpnTabCommand = new Command(() => ShowTab(true));
            ShowLocTabCommand = new Command(() => ShowTab(false));
            RelocalizarCommand = new Command(OnRelocalizarCommand);
            InitMessaginCenter();
        }

        void InitMessaginCenter()
        {
            // Keyed by the message name, so a new page instance replaces the previous handler.
            MessagingCenter.Unsubscribe<string>("FunctionRelocalizarEnterCode", "FunctionRelocalizarEnterCode");
            // The sender string is ignored: SearchLpn reads the code from LpnCode, so the entry's
            // text must already be in that property when the message is sent.
            MessagingCenter.Subscribe<string>("FunctionRelocalizarEnterCode", "FunctionRelocalizarEnterCode", (sender) =>
            {
                // Marshalled to the main thread, so the property changes and dialogs of the search
                // run there, whatever thread sent the message.
                Device.BeginInvokeOnMainThread(() => SearchLpn());
            });
            MessagingCenter.Unsubscribe<string>("FunctionRelocalizarLocEnterCode", "FunctionRelocalizarLocEnterCode");
            MessagingCenter.Subscribe<string>("FunctionRelocalizarLocEnterCode", "FunctionRelocalizarLocEnterCode", (sender) =>
            {
                Device.BeginInvokeOnMainThread(() => SearchLocation());
            });
        }

        /// <summary>
        /// Keeps exactly one tab visible and highlighted: ShowTab(false) gives IsLpnVisible false,
        /// IsLocVisible true, the LPN tab white and the location tab light blue.
        /// </summary>
        void ShowTab(bool lpn)
        {
            IsLpnVisible = lpn;
            IsLocVisible = !lpn;
            ColorLpnTab = lpn ? Color.LightBlue : Color.White;
            ColorLocTab = lpn ? Color.White : Color.LightBlue;
        }

        /// <summary>
        /// Reads the LPN: its lines and where it stands. An empty code does nothing.
        /// </summary>
        public async void SearchLpn()
        {
            // Returns before the loading dialog and the request, so Enter on an empty entry sends
            // nothing.
            if (string.IsNullOrEmpty(LpnCode))
                return;

            PageDialog.ShowLoading("Obteniendo Consulta");
            var login = GlobalSetting.GetInstance().Login;
            var query = new TinInventoryDto
            {
                LpnCode = LpnCode,
                DepotId = login.selectedDepot_id,
                OwnerId = login.selectedOwner_id,
                NodeName = login.selectedNode
            };
            var response = await ApiManager.FunctionsGetTinLpn(query);
            // Hidden before any branch, so every path below leaves the dialog closed.
            PageDialog.HideLoading();

            // The earlier result is cleared first; with lpnId back at 0, a relocation can't run on
            // an LPN that is no longer shown.
            if (!response.IsSuccessStatusCode)
            {
                LpnFounds = new ObservableCollection<TinLpnVo3Model>();
                LpnCodeAux = "";
                Ubication = "";
                ShowDivider = false;
                lpnId = 0;
                // When IsRefreshToken returns true the search runs again; LpnCode is cleared only
                // after this, so the retry still has the code.
                if (await IsRefreshToken(response))
                {
                    SearchLpn();
                    return;
                }
                LpnCode = "";
                NoSuccessApi("El código de etiqueta (LPN) no existe.");
                return;
            }

            LpnFounds = new ObservableCollection<TinLpnVo3Model>(await ConvertListData<TinLpnVo3Model>(response));
            // Kept because the entry is cleared before the result is checked; LpnCodeAux gets it
            // only once lines are found.
            string searched = LpnCode;
            LpnCode = "";
            // An empty answer shows an alert and stops before the id and the location are taken.
            if (LpnFounds.Count == 0)
            {
                PageDialog.Alert("No se encontro ninguna consulta", "Consultas", "Aceptar");
                return;
            }
            // The id and location come from the first line; the relocation sends only this id.
            lpnId = LpnFounds[0].LpnId;
            Ubication = LpnFounds[0].Ubicacion;
            LpnCodeAux = searched;
            ShowDivider = true;
        }

        /// <summary>
        /// Reads the destination and what it holds; an unknown location sends the focus back to
        /// its entry.
        /// </summary>
        public async void SearchLocation()
        {
            // IsBusy covers the whole lookup; the finally block resets it on every return and on
            // an exception.
            IsBusy = true;
            try
            {
                // The typed code is resolved to locations through the platform helper and the
                // first one is taken; null means no match.
                var location = (await DependencyService.Get<IBaseHelpers>().InputBoxLocationFrm(LocCode, true, false, false)).FirstOrDefault();
                if (location == null)
                {
                    // Asks the page to focus the location entry; LocCode is left as typed so it
                    // can be corrected.
                    MessagingCenter.Send<string>("FunctionRelocateFocusLocation", "FunctionRelocateFocusLocation");
                    return;
                }
                var login = GlobalSetting.GetInstance().Login;
                var dto = new TinLocationInventoryDto
                {
                    NodeName = login.selectedNode,
                    DepotId = login.selectedDepot_id,
                    OwnerId = login.selectedOwner_id,
                    LocationId = location.LocReference.ToString(),
                    LocationType = location.LocType
                };
                var response = await ApiManager.GetTinItemsByLocation(dto);
                // On failure RackPosition is left unchanged, so any destination read earlier stays
                // in force.
                if (!response.IsSuccessStatusCode)
                {
                    if (await IsRefreshToken(response))
                    {
                        SearchLocation();
                        return;
                    }
                    NoSuccessApi("No se pudo obtener los datos");
                    return;
                }
                RackPosition = location;
                LocationsFounds = new ObservableCollection<TinLpnVo4Model>(await ConvertListData<TinLpnVo4Model>(response));
                // The entry is cleared only once the destination has been taken.
                LocCode = "";
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Moves the LPN read to the destination read, after a confirmation; then reads the LPN
        /// again, so its new location shows.
        /// </summary>
        async void OnRelocalizarCommand()
        {
            try
            {
                // lpnId is 0 until an LPN search returns lines.
                if (lpnId == 0)
                {
                    PageDialog.Alert("Es necesario ingresar el LPN", "Error", "Aceptar");
                    return;
                }
                // The destination must come from a successful SearchLocation; the null check also
                // covers a RackPosition set to null through the property.
                if (string.IsNullOrEmpty(RackPosition?.LocCode))
                {
                    PageDialog.Alert("Es necesario ingresar la ubicacion Destino", "Error", "Aceptar");
                    return;
                }
                // Cancel returns with nothing sent.
                if (!await PageDialog.ConfirmAsync($"Esta seguro que desea relocalizar el LPN {LpnCodeAux} a {RackPosition.LocCode}", "Confirmar", "Aceptar", "Cancelar"))
                    return;

                var login = GlobalSetting.GetInstance().Login;
                var dto = new RelocateDto
                {
                    NodeName = login.selectedNode,
                    DepotId = login.selectedDepot_id,
                    OwnerId = login.selectedOwner_id,
                    Username = login.user_name,
                    LpnId = lpnId,
                    LocationId = RackPosition.LocReference,
                    LocationType = RackPosition.LocType
                };
                var response = await ApiManager.FunctionsRelocate(dto);
                if (!response.IsSuccessStatusCode)
                {
                    // The retry re-enters this method from the top, so the checks and the
                    // confirmation run again.
                    if (await IsRefreshToken(response))
                    {
                        OnRelocalizarCommand();
                        return;
                    }
                    NoSuccessApi("No se pudo relocalizar el LPN");
                    return;
                }
                // The first string of the answer is the outcome, or "" when the list is empty. The
                // check ignores case: "Success" becomes "SUCCESS" and passes, while any other
                // text, "" included, is shown as it came.
                var result = new List<string>(await ConvertListData<string>(response)).FirstOrDefault() ?? "";
                if (!result.ToUpper().Contains("SUCCESS"))
                {
                    PageDialog.Alert(result, "Mensaje", "Aceptar");
                    return;
                }
                PageDialog.Alert("Se ha realizado la relocalización exitosamente", "Relocalización", "Aceptar");
                // The code found is put back in the entry and the LPN tab is shown, so SearchLpn
                // re-reads the same LPN and Ubication shows its new location. SearchLpn is async
                // void and is not awaited, so this method ends while the re-read still runs.
                LpnCode = LpnCodeAux;
                ShowTab(true);
                SearchLpn();
            }
            catch (Exception)
            {
                // Any exception in the checks, the request or the conversion ends here with a
                // generic alert.
                await PageDialog.AlertAsync("Ha ocurrido un error inesperado, vuelve a intentar", "Error", "Aceptar");
            }
        }
    }
}
