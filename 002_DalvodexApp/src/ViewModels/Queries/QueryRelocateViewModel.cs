/*
 * Relocates a set of LPN rows to a destination location picked by the user. Shell supplies the
 * rows as a JSON list, and Initialize joins the LpiId values of the selected rows into LpiIds.
 * SearchLocation asks for a location, loads the items stored there and records it in RackPosition.
 * The confirm command then sends RackPosition and LpiIds in a relocate request, so it only goes
 * ahead after a successful search, and it returns to the previous page on success.
 */
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;
using Dalvodex.App.Models.Querys;
using Dalvodex.App.Services;
using Dalvodex.App.ViewModels.Base;
using Dalvodex.Entity.Common.Models.Entities.Tasks;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Queries
{
    /// <summary>
    /// When the page is reached through Shell navigation, the "serial" query value is assigned to
    /// QueryLocationsString, which Initialize later deserializes.
    /// </summary>
    [QueryProperty(nameof(QueryLocationsString), "serial")]
    public class QueryRelocateViewModel : BaseViewModel
    {
        private string _queryLocationsString;
        public string QueryLocationsString
        {
            get => _queryLocationsString;
            set
            {
                // The check compares the incoming, still-escaped value with the stored value,
                // which has already been unescaped.
                if (string.Equals(_queryLocationsString, value, StringComparison.Ordinal)) return;

                _queryLocationsString = Uri.UnescapeDataString(value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Comma-separated LpiId values of the selected rows, built by Initialize and sent as
        /// LpnIds when relocating; for example, selected ids 5 and 9 give "5,9".
        /// </summary>
        private string _lpiIds;
        public string LpiIds
        {
            get => _lpiIds;
            set
            {
                if (string.Equals(_lpiIds, value, StringComparison.Ordinal)) return;

                _lpiIds = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Text entered for the destination; SearchLocation passes it to the input box and, after a
        /// successful lookup, copies it to LocCodeAux and clears it.
        /// </summary>
        private string _locCode;
        public string LocCode
        {
            get => _locCode;
            set
            {
                if (string.Equals(_locCode, value, StringComparison.Ordinal)) return;

                _locCode = value;
                OnPropertyChanged();
            }
        }

        private string _locCodeAux;
        public string LocCodeAux
        {
            get => _locCodeAux;
            set
            {
                if (string.Equals(_locCodeAux, value, StringComparison.Ordinal)) return;

                _locCodeAux = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Replaced with a new collection after each successful search rather than being updated
        /// item by item.
        /// </summary>
        private ObservableCollection<TinLpnVo4Model> _locationsFounds = new ObservableCollection<TinLpnVo4Model>();

        public ObservableCollection<TinLpnVo4Model> LocationsFounds
        {
            set
            {
                if (Equals(LocationsFounds, value)) return;
                _locationsFounds = value;
                OnPropertyChanged();
            }
            get => _locationsFounds;
        }

        /// <summary>
        /// Starts as an empty instance rather than null, so MitConfirm_Click can read
        /// RackPosition.LocCode before any search has run.
        /// </summary>
        private VlyLocationsVo1 _rackPosition = new VlyLocationsVo1();
        public VlyLocationsVo1 RackPosition
        {
            set
            {
                if (Equals(_rackPosition, value)) return;
                _rackPosition = value;
                OnPropertyChanged();
            }
            get => _rackPosition;
        }

        private Label _txtLocation = new Label();
        public Label TxtLocation
        {
            set
            {
                if (Equals(TxtLocation, value)) return;
                _txtLocation = value;
                OnPropertyChanged();
            }
            get => _txtLocation;
        }

        /// <summary>
        /// Filled once by Initialize from the JSON passed in QueryLocationsString.
        /// </summary>
        private ObservableCollection<TinLpnVo6Model> _queryLocations = new ObservableCollection<TinLpnVo6Model>();

        public ObservableCollection<TinLpnVo6Model> QueryLocations
        {
            set
            {
                if (Equals(QueryLocations, value)) return;
                _queryLocations = value;
                OnPropertyChanged();
            }
            get => _queryLocations;
        }

        private ObservableCollection<TinLpnVo4Model> _locations = new ObservableCollection<TinLpnVo4Model>();

        public ObservableCollection<TinLpnVo4Model> Locations
        {
            set
            {
                if (Equals(Locations, value)) return;
                _locations = value;
                OnPropertyChanged();
            }
            get => _locations;
        }

        /// <summary>
        /// Assigned in the constructor to a command that runs MitConfirm_Click.
        /// </summary>
        private ICommand _aceptarCommand;
        public ICommand AceptarCommand
        {
            set
            {
                if (Equals(_aceptarCommand, value)) return;
                _aceptarCommand = value;
                OnPropertyChanged();
            }
            get => _aceptarCommand;
        }

        public QueryRelocateViewModel()
        {
            // Initialize is async void and is not awaited, so the constructor returns at once and
            // the command exists before the list is loaded.
            Initialize();
            AceptarCommand = new Command(MitConfirm_Click);
        }
        
        public async void Initialize()
        {
            // The one-second wait lets Shell set QueryLocationsString before it is parsed, since
            // this runs from the constructor before navigation applies the query. If the value is
            // still null when the wait ends, an empty list is loaded.
            await Task.Delay(1000);
            // The "[]" fallback yields an empty collection, which leaves LpiIds empty.
            QueryLocations = new ObservableCollection<TinLpnVo6Model>(JsonConvert.DeserializeObject<List<TinLpnVo6Model>>(QueryLocationsString ?? "[]"));
            LpiIds = string.Empty;
            // A comma is added only when LpiIds already holds an id, so there is no leading comma,
            // and unselected rows are skipped; rows 3 (selected), 4 (not) and 7 (selected) give
            // "3,7".
            foreach (var item in QueryLocations)
            {
                if (item.IsSelected)
                {
                    if (LpiIds != string.Empty)
                    {
                        LpiIds = LpiIds + ",";
                    }
                    LpiIds = LpiIds + item.LpiId;
                }
            }
            Console.WriteLine(LpiIds);
        }

        /// <summary>
        /// Looks up a destination location and lists what is stored there; IsBusy stays set while
        /// it runs.
        /// </summary>
        public async void SearchLocation()
        {
            IsBusy = true;
            try
            {
                var location = await DependencyService.Get<IBaseHelpers>().InputBoxLocationFrm(LocCode, true, false, false);
                // Only the first location returned by the input box is used.
                var rackPosition = location.FirstOrDefault();
                if (rackPosition != null)
                {
                    var session = GlobalSetting.GetInstance().Login;
                    // The query combines the session's node, depot and owner with the chosen
                    // location's reference, sent as a string, and its type.
                    var dto = new TinLocationInventoryDto()
                    {
                        NodeName = session.selectedNode,
                        DepotId = session.selectedDepot_id,
                        OwnerId = session.selectedOwner_id,
                        LocationId = rackPosition.LocReference.ToString(),
                        LocationType = rackPosition.LocType,
                    };
                    var apiLocationResult = await ApiManager.GetTinItemsByLocation(dto);
                    // The loading indicator is hidden whether or not the call succeeded.
                    PageDialog.HideLoading();
                    if (!apiLocationResult.IsSuccessStatusCode)
                    {
                        // When IsRefreshToken returns true, SearchLocation is started again
                        // without being awaited, which opens the input box again with the current
                        // LocCode.
                        var isRefreshToken = await IsRefreshToken(apiLocationResult);
                        if (!isRefreshToken)
                        {
                            NoSuccessApi("No se pudo obtener los datos");
                            return;
                        }
                        else
                        {
                            SearchLocation();
                        }
                    }
                    else
                    {
                        // RackPosition changes only on a successful response, which is what lets
                        // MitConfirm_Click go past its destination check.
                        RackPosition = rackPosition;
                        var locationsList = await this.ConvertListData<TinLpnVo4Model>(apiLocationResult);
                        LocationsFounds = new ObservableCollection<TinLpnVo4Model>(locationsList);
                        LocCodeAux = LocCode;
                        LocCode = "";
                    }
                }
                else
                {
                    // Sends the QueryRelocateFocus message instead of querying when the input box
                    // returns no location.
                    MessagingCenter.Send<string>("QueryRelocateFocus", "QueryRelocateFocus");
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs on every path, including the early return after a failed API call.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Asks for confirmation and sends the relocate request for the selected LPNs to the
        /// location found by SearchLocation.
        /// </summary>
        private async void MitConfirm_Click()
        {
            try
            {
                // An empty LocCode means no search has succeeded yet, so no destination exists.
                if (string.IsNullOrEmpty(RackPosition.LocCode))
                {
                    PageDialog.Alert("Es necesario ingresar la ubicacion Destino", "Error", "Aceptar");
                    return;
                }
                else
                {
                    var isRelocate = await PageDialog.ConfirmAsync("Esta seguro que desea reubicar los LPNS seleccionados", "Confirmar", "Aceptar", "Cancelar");
                    if (isRelocate == false)
                    {
                        return;
                    }
                }
                var session = GlobalSetting.GetInstance().Login;
                // LocReference is cast to decimal for this request, whereas SearchLocation sends
                // it as a string.
                var dto = new RelocateLpnsDto()
                {
                    NodeName = session.selectedNode,
                    DepotId = session.selectedDepot_id,
                    OwnerId = session.selectedOwner_id,
                    Username = session.user_name,
                    LocationId = (decimal)RackPosition.LocReference,
                    LocationType = RackPosition.LocType,
                    LpnIds = LpiIds
                };
                var apiRelocate = await ApiManager.QueryFunctionsRelocate(dto);
                if (!apiRelocate.IsSuccessStatusCode)
                {
                    // After a token refresh, the method calls itself again, which shows the
                    // confirmation dialog once more; the return ends the current call.
                    var isRefreshToken = await IsRefreshToken(apiRelocate);
                    if (!isRefreshToken)
                    {
                        // Any other non-success status shows this fixed location-type message.
                        NoSuccessApi("SIG_04009: Tipo de localización no permitido");
                        return;
                    }
                    else
                    {
                        MitConfirm_Click();
                        return;
                    }
                }
                // Only the first string of the response is examined; an empty list makes it null,
                // so ToUpper throws and the catch shows the generic error.
                var listResult = new List<string>(await this.ConvertListData<string>(apiRelocate));
                var resultResponse = listResult.FirstOrDefault();
                // The match ignores case because the text is upper-cased first, so "Success: 2
                // moved" counts as success; any other text is shown to the user as it stands.
                if (resultResponse.ToUpper().Contains("SUCCESS"))
                {
                    PageDialog.Alert("Se ha realizado la relocalización exitosamente", "Relocalización", "Aceptar");
                    // The QueryRefreshSerial message is sent before navigating back with "..".
                    MessagingCenter.Send<string>("QueryRefreshSerial", "QueryRefreshSerial");
                    await Shell.Current.GoToAsync("..");
                }
                else
                {
                    PageDialog.Alert(resultResponse, "Mensaje", "Aceptar");
                }
            }
            catch (Exception)
            {
                // Any exception in this method ends with this prompt to try again.
                await PageDialog.AlertAsync("Ha ocurrido un error inesperado, vuelve a intentar", "Error", "Aceptar");
            }
        }
    }
}
