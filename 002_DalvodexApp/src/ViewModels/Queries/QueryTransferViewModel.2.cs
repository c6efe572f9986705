/*
 * Transfers inventory lines chosen on an earlier page to a destination label (LPN). Shell sets
 * QueryLocationsString from the "serial" query parameter, and Initialize later deserializes that
 * JSON into QueryLocations. SearchDestino checks the typed destination code with two API calls,
 * first for its contents and location and then for its id, filling LpnCodeDestinoAux,
 * UbicationDestino and DstLpnId. OnTransferCommand needs both LpnCodeDestinoAux and DstLpnId, asks
 * for confirmation, sends every line with the destination id, and on success sends
 * "QueryRefreshSerial" and navigates back.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;
using Dalvodex.App.Models.Querys;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Queries
{
    [QueryProperty(nameof(QueryLocationsString), "serial")]
    public class QueryTransferViewModel : BaseViewModel
    {
        private string _queryLocationsString;
        public string QueryLocationsString
        {
            get => _queryLocationsString;
            set
            {
                if (string.Equals(_queryLocationsString, value, StringComparison.Ordinal)) return;
                 // The incoming text is unescaped before it is stored, while the equality check
                 // above compares the still-escaped value with the stored unescaped one.
                 _queryLocationsString = Uri.UnescapeDataString(value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Raw code typed by the user; SearchDestino clears it once resolved, and the validated
        /// code stays in LpnCodeDestinoAux.
        /// </summary>
        private string lpnCodeDestino;
        public string LpnCodeDestino
        {
            get => lpnCodeDestino;
            set
            {
                if (string.Equals(lpnCodeDestino, value, StringComparison.Ordinal)) return;
                lpnCodeDestino = value;
                OnPropertyChanged();
            }
        }

        private string lpnCodeDestinoAux;

        public string LpnCodeDestinoAux
        {
            get => lpnCodeDestinoAux;
            set
            {
                if (string.Equals(lpnCodeDestinoAux, value, StringComparison.Ordinal)) return;
                lpnCodeDestinoAux = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// Destination label id as returned by the API; OnTransferCommand parses it as a decimal.
        /// </summary>
        private string dstLpnId;
        public string DstLpnId
        {
            get => dstLpnId;
            set
            {
                if (string.Equals(dstLpnId, value, StringComparison.Ordinal)) return;
                dstLpnId = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// Location of the first row found for the destination label.
        /// </summary>
        private string ubicationDestino;

        public string UbicationDestino
        {
            get => ubicationDestino;
            set
            {
                if (string.Equals(ubicationDestino, value, StringComparison.Ordinal)) return;
                ubicationDestino = value;
                OnPropertyChanged();
            }
        }

        private ObservableCollection<TinLpnVo3WithCheckModel> lpnOrigenFounds;

        public ObservableCollection<TinLpnVo3WithCheckModel> LpnOrigenFounds
        {
            get => lpnOrigenFounds;
            set
            {
                if (Equals(LpnOrigenFounds, value)) return;
                lpnOrigenFounds = value;
                OnPropertyChanged();
            }
        }

        private ObservableCollection<TinLpnVo3Model> lpnDestinoFounds;

        public ObservableCollection<TinLpnVo3Model> LpnDestinoFounds
        {
            get => lpnDestinoFounds;
            set
            {
                if (Equals(LpnDestinoFounds, value)) return;
                lpnDestinoFounds = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Lines to transfer; each one adds its LpiId and Unidades to the transfer data.
        /// </summary>
        private ObservableCollection<TinLpnVo6Model> queryLocations;

        public ObservableCollection<TinLpnVo6Model> QueryLocations
        {
            get => queryLocations;
            set
            {
                if (Equals(QueryLocations, value)) return;
                queryLocations = value;
                OnPropertyChanged();
            }
        }


        public ICommand AceptarCommand
        {
            get => aceptarCommand;
            set
            {
                if (Equals(aceptarCommand, value)) return;
                aceptarCommand = value;
                OnPropertyChanged();
            }
        }

        private ICommand aceptarCommand;

       public QueryTransferViewModel()
        {
            // Initialize is async void, so the constructor finishes and Shell can assign the query
            // property while it waits.
            Initialize();

        
            AceptarCommand = new Command(OnTransferCommand);
        }

        /// <summary>
        /// The one-second delay gives Shell time to set QueryLocationsString from the query
        /// parameter after the constructor has run. If it is still null after the delay, an
        /// empty list is loaded.
        /// </summary>
        public async void Initialize()
        {
            await Task.Delay(1000);
            //Cargamos los item consultados
            QueryLocations = new ObservableCollection<TinLpnVo6Model>(JsonConvert.DeserializeObject<List<TinLpnVo6Model>>(QueryLocationsString ?? "[]"));

        }
        

        /// <summary>
        /// A null or empty code returns without touching the current destination.
        /// </summary>
        public async void SearchDestino()
        {
            if (string.IsNullOrEmpty(LpnCodeDestino))
                return;

            // The loading indicator covers only the first lookup and is hidden before its result
            // is checked.
            PageDialog.ShowLoading("Obteniendo Consulta");

            var login = GlobalSetting.GetInstance().Login;
            var queryLpn = new TinInventoryDto
            {
                LpnCode = LpnCodeDestino,
                DepotId = login.selectedDepot_id,
                OwnerId = login.selectedOwner_id,
                NodeName = login.selectedNode
                
            };

            //Validación si la etiqueta existe
            var getLpn = await ApiManager.GetTinLpnItems(queryLpn);
            PageDialog.HideLoading();
            if (!getLpn.IsSuccessStatusCode)
            {
                // The previous destination is cleared first so OnTransferCommand cannot use values
                // from an earlier search after a failed lookup.
                LpnCodeDestinoAux = "";
                UbicationDestino = "";

                //Se valida si la API de secion expiro;
                if (await IsRefreshToken(getLpn))
                {
                    // After a token refresh the search reruns; LpnCodeDestino still holds the code
                    // because it is cleared only at the end.
                    SearchDestino();
                }
                else
                {
                    NoSuccessApi("El código de etiqueta (LPN) no existe.");
                }
                
                return;
            }
           var lpnDestino = await ConvertListData<TinLpnVo3Model>(getLpn);
          
           LpnDestinoFounds = new ObservableCollection<TinLpnVo3Model>(lpnDestino);

            // No rows means the label exists but holds nothing; the user is alerted and the id
            // lookup is skipped.
            if (LpnDestinoFounds.Count() != 0)
            {
                UbicationDestino = LpnDestinoFounds.FirstOrDefault().Ubicacion;
                LpnCodeDestinoAux = LpnCodeDestino;
            }
            else
            {
                PageDialog.Alert("El código de etiqueta (LPN) se encuentra vacío.", "Vacío", "Aceptar");
                return;
            }

            //Consumo para obtener el ID de la Etiqueta
            var response = await ApiManager.GetIdByLpnCode(queryLpn);
            
            if (!response.IsSuccessStatusCode)
            {
                //Limpiamos el destino que ya le asignamos
                LpnDestinoFounds = new ObservableCollection<TinLpnVo3Model>();
                LpnCodeDestinoAux = "";
                UbicationDestino = "";
                //Se valida si la API de secion expiro;
                if (await IsRefreshToken(response))
                {
                    SearchDestino();
                }
                else
                {
                    NoSuccessApi("El código de etiqueta (LPN) no existe.");
                }
            
                return;
            }

            var dstLpnId = new List<string>(await ConvertListData<string>(response));

            // The id is the first string returned; an empty list leaves DstLpnId null, which
            // OnTransferCommand rejects.
            DstLpnId = dstLpnId.FirstOrDefault();
            // The input is cleared only once both lookups succeeded, so a retry after a token
            // refresh still has the code.
            LpnCodeDestino = "";


        }
             
        

        public async void OnTransferCommand()
        {
            try
            {
                // Both values come from SearchDestino: the code from the first lookup and the id
                // from the second.
                if (string.IsNullOrWhiteSpace(LpnCodeDestinoAux))
                {
                    PageDialog.Alert("Introduce un destino", "Error", "Aceptar");
                    return;
                }
                if (string.IsNullOrWhiteSpace(DstLpnId))
                {
                    PageDialog.Alert("No se pudo cargar correctamente el destino", "Error", "Aceptar");
                    return;
                }

                bool confirm = await PageDialog.ConfirmAsync("¿Está seguro que desea trasladar los registros seleccionados?", "Confirmar", "Aceptar", "Cancelar");
                if (!confirm) return;



                //Formato
                //lpiid1;cantidad,lpiid2;cantidad

                string data = string.Empty;
                // Builds "id;units" pairs joined by commas, with no trailing comma because the
                // separator is added only while index has not reached count. For example lines
                // (10, 3) and (11, 5) give "10;3,11;5". Units are turned into a whole number by
                // Convert.ToInt64.
                int count = QueryLocations.Count();
                int index = 1;
                foreach (var item in QueryLocations)
                {
               
                        data += $"{item.LpiId.ToString()};{Convert.ToInt64(item.Unidades).ToString().Replace(",", ".")}";
                        if (index != count)
                            data += ",";
                        index++;
                }


                var login = GlobalSetting.GetInstance().Login;

                  // decimal.Parse throws on a non-numeric id, which the catch below reports.
                  var apiModel = new TransferDto
                {
                    DepotId = login.selectedDepot_id,
                    OwnerId = login.selectedOwner_id,
                    NodeName = login.selectedNode,
                    Username = login.user_name,
                    DstLpnId = decimal.Parse(DstLpnId),
                    Data = data
                };

                var response = await ApiManager.FunctionTransfer(apiModel);

                PageDialog.HideLoading();
                if (!response.IsSuccessStatusCode)
                {
                    //Se valida si la API de secion expiro;
                    if (await IsRefreshToken(response))
                    {
                        // The retry runs the whole method again, so the user is asked to confirm a
                        // second time.
                        OnTransferCommand();
                    }
                    else
                    {

                        // Any failure not solved by a token refresh shows this fixed message.
                        NoSuccessApi("SIG_04020: El origen y destino son iguales. Traslado no permitido.");
                    }
                    return;
                }

                // Only the first returned string is read; if the list is empty it is null and
                // ToUpper throws, which the catch reports.
                var strigResponse = new List<string>(await ConvertListData<string>(response)).FirstOrDefault();

                if (strigResponse.ToUpper().Contains("SUCCESS"))
                {
                    PageDialog.Alert("Se ha realizado el traslado exitosamente", "Relocalización", "Aceptar");

                    // Listeners of "QueryRefreshSerial" are told to reload before the page goes
                    // back one level.
                    MessagingCenter.Send("QueryRefreshSerial", "QueryRefreshSerial");

                    await Shell.Current.GoToAsync("..");
                }
                else
                {
                    PageDialog.Alert(strigResponse, "Mensaje", "Aceptar");
                }

          
               

            }
            catch (Exception ex)
            {
                // The full exception text is shown to the user.
                PageDialog.Alert($"Ha ocurrido un error mientras se estaba procesando la solicitud \n {ex}", "Error", "Aceptar");
            }
        }

    }

}
