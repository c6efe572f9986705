/*
 * Drives the transfer screen. It holds the LPNs gathered for transfer, resolves where the
 * destination LPN is, and posts the transfer. The list starts from QyeryTransferHelper.Listado and
 * is replaced whenever that helper raises its event from a QueryTransferPage. A destination is
 * resolved by first asking the transfer API for a location, then falling back to the receipt API's
 * LPN details. Aceptar resolves the location if it is still unknown, asks for confirmation and
 * sends one request. On success it remembers the destination in ConfigHelper.Lpn, empties the list
 * and navigates back.
 */
using Dalvodex.Api.Entity.Common.Entity.Bound.Config.Response.Computed;
using Dalvodex.Api.Entity.Common.Entity.Bound.Query.Request;
using Dalvodex.App.Helpers.ApiHelper.InterfaceAPI;
using Dalvodex.App.Views.Configurations;
using Dalvodex.App.Views.Queries;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Queries
{
    public class QueryTransferViewModel : BaseViewModel
    {
        IQueryTransferAPI queryTransferAPI;
        IConfigurationAPI warehouseAPI;
        IQueryReceiptAPI queryReceiptAPI;
        IQueryCommandAPI queryCommandAPI;

        ObservableCollection<QueryTransferTraverse> queryLocations;
        public ObservableCollection<QueryTransferTraverse> QueryLocations { get { return queryLocations; } set { queryLocations = value; OnPropertyChanged(); } }

        string lpnCodeDestino;
        /// <summary>
        /// A changed code clears UbicationDestino, so a location found for the previous code is
        /// never sent with the new one. Re-setting the same code keeps it. LpnCodeDestinoAux keeps
        /// the last non-empty code, so clearing the entry does not wipe it.
        /// </summary>
        public string LpnCodeDestino { get { return lpnCodeDestino; } set { if (lpnCodeDestino != value) UbicationDestino = null; lpnCodeDestino = value; if (!string.IsNullOrEmpty(lpnCodeDestino)) LpnCodeDestinoAux = lpnCodeDestino; OnPropertyChanged(); } }

        string lpnCodeDestinoAux;
        public string LpnCodeDestinoAux { get { return lpnCodeDestinoAux; } set { lpnCodeDestinoAux = value; OnPropertyChanged(); } }

        string ubicationDestino;
        public string UbicationDestino { get { return ubicationDestino; } set { ubicationDestino = value; OnPropertyChanged(); } }

        bool isKeyboardAppear;
        public bool IsKeyboardAppear { get { return isKeyboardAppear; } set { isKeyboardAppear = value; OnPropertyChanged(); } }

        public Command AceptarCommand { get; }
        public Command ChangeKeyboardVisibleCommand { get; }

        public QueryTransferViewModel()
        {
            queryTransferAPI = DependencyService.Resolve<IQueryTransferAPI>();
            warehouseAPI = DependencyService.Resolve<IConfigurationAPI>();
            queryReceiptAPI = DependencyService.Resolve<IQueryReceiptAPI>();
            queryCommandAPI = DependencyService.Resolve<IQueryCommandAPI>();

            AceptarCommand = new Command(Aceptar);
            ChangeKeyboardVisibleCommand = new Command(ChangeKeyboardVisible);

            // Going through the property also sets LpnCodeDestinoAux and leaves UbicationDestino
            // null. The default is the last destination saved after a successful transfer.
            LpnCodeDestino = ConfigHelper.Lpn;

            QueryLocations = new ObservableCollection<QueryTransferTraverse>(QyeryTransferHelper.Listado);

            // From here on, QueryLocations is replaced each time the helper raises
            // QueryTransferEvent.
            QyeryTransferHelper.QueryTransferEvent += OnQyeryTransferHelperEvent;
        }

        private void OnQyeryTransferHelperEvent(object sender, List<QueryTransferTraverse> e)
        {
            // The exact type is compared, so events with a null sender, another sender type or a
            // subclass of the page leave the list untouched.
            if (sender?.GetType() == typeof(QueryTransferPage))
                QueryLocations = new ObservableCollection<QueryTransferTraverse>(e);
        }

        /// <summary>
        /// Called when the destination entry is completed. Exceptions are swallowed, so a failed
        /// call leaves UbicationDestino as it was.
        /// </summary>
        public async void SearchDestino()
        {
            try
            {
                if (string.IsNullOrEmpty(LpnCodeDestino)) return;

                ComputedLocationResponse location = await queryTransferAPI.GetInfoLocationTransferAsync(LpnCodeDestino);

                // A non-empty location from the transfer API wins. Otherwise the code is treated
                // as an LPN, and that LPN's location name is used when the LPN number comes back
                // non-empty.
                if (location is not null && !string.IsNullOrEmpty(location.Location))
                    UbicationDestino = location.Location;
                else
                {
                    ComputedLpnResponse lpnDestino = await queryReceiptAPI.GetInfoLpnAsync(LpnCodeDestino);

                    if (lpnDestino is not null && !string.IsNullOrEmpty(lpnDestino.LpnNumber))
                        UbicationDestino = lpnDestino.LpnLocationName;
                    else
                        await App.Current.MainPage.DisplayAlert("Información", $"No se encontro información del Lpn {LpnCodeDestino}", "Aceptar");
                }
            }
            catch { }
        }

        /// <summary>
        /// Runs from AceptarCommand and does nothing when no destination code has been entered.
        /// </summary>
        public async void Aceptar()
        {
            try
            {
                if (string.IsNullOrEmpty(LpnCodeDestino)) return;

                // The lookup repeats only when SearchDestino has not already filled
                // UbicationDestino. If both lookups find nothing, the alert is shown and nothing
                // is sent.
                if (string.IsNullOrEmpty(UbicationDestino))
                {
                    ComputedLocationResponse location = await queryTransferAPI.GetInfoLocationTransferAsync(LpnCodeDestino);

                    if (location is not null && !string.IsNullOrEmpty(location.Location))
                        UbicationDestino = location.Location;
                    else
                    {
                        ComputedLpnResponse lpnDestino = await queryReceiptAPI.GetInfoLpnAsync(LpnCodeDestino);

                        if (lpnDestino is not null && !string.IsNullOrEmpty(lpnDestino.LpnNumber))
                            UbicationDestino = lpnDestino.LpnLocationName;
                        else
                        {
                            await App.Current.MainPage.DisplayAlert("Información", $"No se encontro información del Lpn {LpnCodeDestino}", "Aceptar");
                            return;
                        }
                    }
                }

                // Count covers only the gathered LPNs. With 3 gathered, the prompt says 3, but the
                // request carries 4 entries because of the destination entry added below.
                if (await App.Current.MainPage.DisplayAlert("Confirmación", $"¿Confirmas trasladar los {QueryLocations.Count} LPN's al destino {LpnCodeDestino}?", "Aceptar", "Cancelar"))
                {
                    // The first entry is the destination LPN itself, with IdWhLpn and Unidad both
                    // zero, placed at the resolved location.
                    QueryTransferTraverseRequest request = new QueryTransferTraverseRequest()
                    {
                        QueryTransferTraverses = new List<QueryTransferTraverseList>
                        {
                            new QueryTransferTraverseList
                            {
                                Location = UbicationDestino,
                                IdWhLpn = 0,
                                Unidad = 0,
                                Lpn = LpnCodeDestino,
                            }
                        }
                    };

                    // Every gathered LPN keeps its own Unidad and Id but gets the destination's
                    // location.
                    foreach (QueryTransferTraverse s in QueryLocations)
                        request.QueryTransferTraverses.Add(new QueryTransferTraverseList
                        {
                            Lpn = s.Lpn,
                            Unidad = s.Unidad,
                            IdWhLpn = s.Id,
                            Location = UbicationDestino,
                        });

                    // On a false result the list is kept, so the user can retry from the same
                    // screen.
                    bool send = await queryTransferAPI.SendTransferLpnAsync(request);

                    if (send)
                    {
                        await App.Current.MainPage.DisplayAlert("Información", $"Se realizo la transferencia al Lpn {LpnCodeDestino}", "Aceptar");
                        // The saved code becomes the default destination the next time this view
                        // model is built.
                        ConfigHelper.Lpn = LpnCodeDestino;
                        QueryLocations = new ObservableCollection<QueryTransferTraverse>();
                        await Shell.Current.GoToAsync("..");
                    }
                    else
                        await App.Current.MainPage.DisplayAlert($"Problema", "No se pudo realizar el traslado", "Aceptar");
                }
            }
            catch
            {
                // Any exception from the lookups, the confirmation, the send or the navigation
                // ends here. A failure after the send may mean the transfer already happened,
                // which is why the user is asked to check before retrying.
                await App.Current.MainPage.DisplayAlert("Problema", "No se pudo confirmar el traslado, verifique su estado antes de reintentar", "Aceptar");
            }
        }

        public void ChangeKeyboardVisible()
        {
            // Each call flips the flag that the view binds to show or hide the keyboard.
            IsKeyboardAppear = !IsKeyboardAppear;
        }
    }
}
