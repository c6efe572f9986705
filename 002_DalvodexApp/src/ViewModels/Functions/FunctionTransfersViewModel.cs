/*
 * Drives a two-tab transfer of a quantity from one line of an origin LPN into a destination LPN.
 * Messages from the page run SearchOrigen, SearchDestino or SelectItem on the main thread. The
 * origin search fills LpnOrigenFounds, the tapped line becomes LpnItemSelect, and the destination
 * search stores LpnCodeDestinoAux and the id in dstLpnId. OnTransferCommand checks these together
 * with the typed quantity before it posts a TransferDto. Both searches build their query in
 * LpnQuery from the session login, and after a transfer the origin is read again while the
 * destination stays as it was.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;
using Dalvodex.App.Models.Querys;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Functions
{
    /// <summary>
    /// Moves a quantity of one line of an origin LPN into a destination LPN: the origin is read on
    /// the "Origen" tab and a line chosen with its quantity, the destination on the "Destino" tab,
    /// and "Ejecutar Transacción" sends the transfer.
    /// </summary>
    public class FunctionTransfersViewModel : BaseViewModel
    {
        /// <summary>
        /// The origin tab starts selected, so these start values match ShowTab(true).
        /// </summary>
        bool isLpnVisible = true;
        bool isLocVisible;
        bool showDivider;
        bool showDividerDestino;
        /// <summary>
        /// Shows the quantity entry; it becomes true only once a line has been chosen, and each
        /// origin search resets it.
        /// </summary>
        bool isSelectedItemVisible;
        /// <summary>
        /// True when the destination LPN has no lines, which marks it as a pregenerated label.
        /// </summary>
        bool isPregeneradoVisible;
        /// <summary>
        /// The Aux strings keep the code last found, since each entry is cleared after its search.
        /// </summary>
        string lpnCodeOrigen;
        string lpnCodeOrigenAux;
        string ubicationOrigen;
        string lpnCodeDestino;
        string lpnCodeDestinoAux;
        string ubicationDestino;
        /// <summary>
        /// The typed quantity, parsed only when the transfer runs.
        /// </summary>
        string txtQtySrc;
        /// <summary>
        /// The destination id as the id request returned it; it is null after a failed destination
        /// search and is parsed to decimal when the transfer is sent.
        /// </summary>
        string dstLpnId;
        /// <summary>
        /// The chosen origin line; every origin search sets it back to null.
        /// </summary>
        TinLpnVo3WithCheckModel lpnItemSelect;
        ObservableCollection<TinLpnVo3WithCheckModel> lpnOrigenFounds = new ObservableCollection<TinLpnVo3WithCheckModel>();
        ObservableCollection<TinLpnVo3Model> lpnDestinoFounds = new ObservableCollection<TinLpnVo3Model>();
        Color colorLpnTab = Color.LightBlue;
        Color colorLocTab = Color.White;

        public bool IsLpnVisible { get => isLpnVisible; set => SetValue(ref isLpnVisible, value); }
        public bool IsLocVisible { get => isLocVisible; set => SetValue(ref isLocVisible, value); }
        public bool ShowDivider { get => showDivider; set => SetValue(ref showDivider, value); }
        public bool ShowDividerDestino { get => showDividerDestino; set => SetValue(ref showDividerDestino, value); }
        public bool IsSelectedItemVisible { get => isSelectedItemVisible; set => SetValue(ref isSelectedItemVisible, value); }
        public bool IsPregeneradoVisible { get => isPregeneradoVisible; set => SetValue(ref isPregeneradoVisible, value); }
        public string LpnCodeOrigen { get => lpnCodeOrigen; set => SetValue(ref lpnCodeOrigen, value); }
        public string LpnCodeOrigenAux { get => lpnCodeOrigenAux; set => SetValue(ref lpnCodeOrigenAux, value); }
        public string UbicationOrigen { get => ubicationOrigen; set => SetValue(ref ubicationOrigen, value); }
        public string LpnCodeDestino { get => lpnCodeDestino; set => SetValue(ref lpnCodeDestino, value); }
        public string LpnCodeDestinoAux { get => lpnCodeDestinoAux; set => SetValue(ref lpnCodeDestinoAux, value); }
        public string UbicationDestino { get => ubicationDestino; set => SetValue(ref ubicationDestino, value); }
        public string TxtQtySrc { get => txtQtySrc; set => SetValue(ref txtQtySrc, value); }
        public TinLpnVo3WithCheckModel LpnItemSelect { get => lpnItemSelect; set => SetValue(ref lpnItemSelect, value); }
        public ObservableCollection<TinLpnVo3WithCheckModel> LpnOrigenFounds { get => lpnOrigenFounds; set => SetValue(ref lpnOrigenFounds, value); }
        public ObservableCollection<TinLpnVo3Model> LpnDestinoFounds { get => lpnDestinoFounds; set => SetValue(ref lpnDestinoFounds, value); }
        public Color ColorLpnTab { get => colorLpnTab; set => SetValue(ref colorLpnTab, value); }
        public Color ColorLocTab { get => colorLocTab; set => SetValue(ref colorLocTab, value); }

        public ICommand ShowLpnTabCommand { get; }
        public ICommand ShowLocTabCommand { get; }
        public ICommand TransferCommand { get; }

        public FunctionTransfersViewModel()
        {
            ShowLpnTabCommand = new Command(() => ShowTab(true));
            ShowLocTabCommand = new Command(() => ShowTab(false));
            TransferCommand = new Command(OnTransferCommand);
            InitMessaginCenter();
        }

        void InitMessaginCenter()
        {
            // Keyed by the message name, so a new page instance replaces the previous handler.
            MessagingCenter.Unsubscribe<string>("FunctionTransferEnterOrigen", "FunctionTransferEnterOrigen");
            // The sender is ignored; the search reads LpnCodeOrigen.
            MessagingCenter.Subscribe<string>("FunctionTransferEnterOrigen", "FunctionTransferEnterOrigen", (sender) =>
            {
                Device.BeginInvokeOnMainThread(() => SearchOrigen());
            });
            MessagingCenter.Unsubscribe<string>("FunctionTransferEnterDestino", "FunctionTransferEnterDestino");
            MessagingCenter.Subscribe<string>("FunctionTransferEnterDestino", "FunctionTransferEnterDestino", (sender) =>
            {
                Device.BeginInvokeOnMainThread(() => SearchDestino());
            });
            MessagingCenter.Unsubscribe<string, TinLpnVo3WithCheckModel>("FunctionTransferSelectedItem", "FunctionTransferSelectedItem");
            // This message carries the tapped line as its argument, and SelectItem marks it.
            MessagingCenter.Subscribe<string, TinLpnVo3WithCheckModel>("FunctionTransferSelectedItem", "FunctionTransferSelectedItem", (sender, item) =>
            {
                Device.BeginInvokeOnMainThread(() => SelectItem(item));
            });
        }

        /// <summary>
        /// Exactly one tab is visible and light blue; the other is hidden and white.
        /// </summary>
        void ShowTab(bool origen)
        {
            IsLpnVisible = origen;
            IsLocVisible = !origen;
            ColorLpnTab = origen ? Color.LightBlue : Color.White;
            ColorLocTab = origen ? Color.White : Color.LightBlue;
        }

        /// <summary>
        /// The chosen line is the only one marked; its quantity is asked below it.
        /// </summary>
        void SelectItem(TinLpnVo3WithCheckModel item)
        {
            // A null item leaves the current choice as it was.
            if (item == null)
                return;
            // Every line is unmarked except the chosen one, so at most one line shows as selected.
            foreach (var line in LpnOrigenFounds)
                line.IsSelected = line == item;
            LpnItemSelect = item;
            // The quantity is cleared, so an amount typed for a previous line isn't sent for this
            // one.
            TxtQtySrc = "";
            IsSelectedItemVisible = true;
        }

        /// <summary>
        /// Shared by both searches: the code plus the depot, owner and node of the session login.
        /// </summary>
        TinInventoryDto LpnQuery(string code)
        {
            var login = GlobalSetting.GetInstance().Login;
            return new TinInventoryDto
            {
                LpnCode = code,
                DepotId = login.selectedDepot_id,
                OwnerId = login.selectedOwner_id,
                NodeName = login.selectedNode
            };
        }

        /// <summary>
        /// Reads the origin LPN: its lines (with their ids) and where it stands.
        /// </summary>
        public async void SearchOrigen()
        {
            // An empty entry does nothing.
            if (string.IsNullOrEmpty(LpnCodeOrigen))
                return;

            PageDialog.ShowLoading("Obteniendo Consulta");
            var response = await ApiManager.FunctionsGetTinLpn(LpnQuery(LpnCodeOrigen));
            PageDialog.HideLoading();

            // The choice is dropped before the answer is checked, so after any origin search,
            // failed or not, a line must be picked again.
            LpnItemSelect = null;
            IsSelectedItemVisible = false;
            if (!response.IsSuccessStatusCode)
            {
                LpnOrigenFounds = new ObservableCollection<TinLpnVo3WithCheckModel>();
                LpnCodeOrigenAux = "";
                UbicationOrigen = "";
                ShowDivider = false;
                // The retry runs before LpnCodeOrigen is cleared, so it still has the code.
                if (await IsRefreshToken(response))
                {
                    SearchOrigen();
                    return;
                }
                LpnCodeOrigen = "";
                NoSuccessApi("El código de etiqueta (LPN) no existe.");
                return;
            }

            // The lines carry their LpiId, which the transfer sends.
            LpnOrigenFounds = new ObservableCollection<TinLpnVo3WithCheckModel>(await ConvertListData<TinLpnVo3WithCheckModel>(response));
            string searched = LpnCodeOrigen;
            LpnCodeOrigen = "";
            // An LPN with no lines shows an alert and stops before its location and code are set.
            if (LpnOrigenFounds.Count == 0)
            {
                PageDialog.Alert("El código de etiqueta (LPN) se encuentra vacío.", "Vacío", "Aceptar");
                return;
            }
            // The origin location comes from the first line.
            UbicationOrigen = LpnOrigenFounds[0].Ubicacion;
            LpnCodeOrigenAux = searched;
            ShowDivider = true;
        }

        /// <summary>
        /// Reads the destination LPN, then its id. A destination with nothing in it is a
        /// pregenerated label, which has no location yet.
        /// </summary>
        public async void SearchDestino()
        {
            if (string.IsNullOrEmpty(LpnCodeDestino))
                return;

            var query = LpnQuery(LpnCodeDestino);
            PageDialog.ShowLoading("Obteniendo Consulta");
            var response = await ApiManager.GetTinLpnItems(query);
            // The id is requested only when the items request succeeded; otherwise idResponse is
            // that failed response itself. So when the items request fails, IsRefreshToken judges
            // that answer; when the items succeed and the id request fails, it judges the id
            // answer.
            var idResponse = response.IsSuccessStatusCode ? await ApiManager.GetIdByLpnCode(query) : response;
            PageDialog.HideLoading();

            // Either failure clears every destination value, dstLpnId included, so a transfer
            // can't go to a destination that is no longer shown.
            if (!response.IsSuccessStatusCode || !idResponse.IsSuccessStatusCode)
            {
                LpnDestinoFounds = new ObservableCollection<TinLpnVo3Model>();
                LpnCodeDestinoAux = "";
                UbicationDestino = "";
                dstLpnId = null;
                ShowDividerDestino = false;
                IsPregeneradoVisible = false;
                if (await IsRefreshToken(idResponse))
                {
                    SearchDestino();
                    return;
                }
                LpnCodeDestino = "";
                NoSuccessApi("El código de etiqueta (LPN) no existe.");
                return;
            }

            LpnDestinoFounds = new ObservableCollection<TinLpnVo3Model>(await ConvertListData<TinLpnVo3Model>(response));
            // The id is the first string of the answer, or null when the list is empty.
            dstLpnId = new List<string>(await ConvertListData<string>(idResponse)).FirstOrDefault();
            // No lines means a pregenerated label: the flag turns on, and UbicationDestino becomes
            // "" because there is no first line.
            IsPregeneradoVisible = LpnDestinoFounds.Count == 0;
            UbicationDestino = LpnDestinoFounds.FirstOrDefault()?.Ubicacion ?? "";
            // Copied before the entry is cleared.
            LpnCodeDestinoAux = LpnCodeDestino;
            LpnCodeDestino = "";
            ShowDividerDestino = true;
        }

        /// <summary>
        /// Sends the chosen quantity of the chosen origin line to the destination, after a
        /// confirmation; then reads the origin again, so what is left shows.
        /// </summary>
        async void OnTransferCommand()
        {
            try
            {
                // The checks run in order: a chosen line, a valid quantity, no more than the line
                // holds, then a destination.
                if (LpnItemSelect == null)
                {
                    PageDialog.Alert("Seleccione un registro del origen", "Error", "Aceptar");
                    return;
                }
                // Parsed with the invariant culture, so "2.5" is 2.5 whatever the device language.
                // A comma is read as a group separator, so "1,000" is 1000. Empty text, "0" and
                // negative values are refused.
                if (!decimal.TryParse(TxtQtySrc, NumberStyles.Number, CultureInfo.InvariantCulture, out var qty) || qty <= 0)
                {
                    PageDialog.Alert("Introduce una cantidad válida", "Error", "Aceptar");
                    return;
                }
                // With Und 10, a quantity of 12 is refused with "no puede ser mayor a 10", while
                // 10 passes.
                if (qty > LpnItemSelect.Und)
                {
                    PageDialog.Alert($"La cantidad no puede ser mayor a {LpnItemSelect.Und}", "Error", "Aceptar");
                    return;
                }
                // Both the code and the id are needed; a failed destination search clears both.
                if (string.IsNullOrWhiteSpace(LpnCodeDestinoAux) || string.IsNullOrWhiteSpace(dstLpnId))
                {
                    PageDialog.Alert("Introduce un destino", "Error", "Aceptar");
                    return;
                }
                if (!await PageDialog.ConfirmAsync("¿Está seguro que desea trasladar el registro seleccionado?", "Confirmar", "Aceptar", "Cancelar"))
                    return;

                var login = GlobalSetting.GetInstance().Login;
                // DstLpnId is parsed with decimal.Parse, which throws on a non-numeric id and
                // lands in the catch. Data joins the line id and the invariant quantity: LpiId 57
                // and quantity 2.5 give "57;2.5".
                var dto = new TransferDto
                {
                    NodeName = login.selectedNode,
                    DepotId = login.selectedDepot_id,
                    OwnerId = login.selectedOwner_id,
                    Username = login.user_name,
                    DstLpnId = decimal.Parse(dstLpnId, CultureInfo.InvariantCulture),
                    // Format: lpiId;cantidad
                    Data = $"{LpnItemSelect.LpiId};{qty.ToString(CultureInfo.InvariantCulture)}"
                };
                var response = await ApiManager.FunctionTransfer(dto);
                if (!response.IsSuccessStatusCode)
                {
                    // The retry re-enters this method from the top, so the checks and the
                    // confirmation run again.
                    if (await IsRefreshToken(response))
                    {
                        OnTransferCommand();
                        return;
                    }
                    NoSuccessApi("SIG_04020: El origen y destino son iguales. Traslado no permitido.");
                    return;
                }
                // The first string of the answer, upper-cased, must contain "SUCCESS"; any other
                // text, or "" for an empty list, is shown as it came.
                var result = new List<string>(await ConvertListData<string>(response)).FirstOrDefault() ?? "";
                if (!result.ToUpper().Contains("SUCCESS"))
                {
                    PageDialog.Alert(result, "Mensaje", "Aceptar");
                    return;
                }
                PageDialog.Alert("Se ha realizado el traslado exitosamente", "Traslado", "Aceptar");
                // The origin code is put back and the origin tab shown, so SearchOrigen re-reads
                // what is left and also clears LpnItemSelect. The destination code and id are
                // kept, so another transfer to the same destination needs no new destination
                // search.
                LpnCodeOrigen = LpnCodeOrigenAux;
                ShowTab(true);
                SearchOrigen();
            }
            catch (Exception)
            {
                // Any exception, a failed parse of the id included, ends here with a generic
                // alert.
                await PageDialog.AlertAsync("Ha ocurrido un error inesperado, vuelve a intentar", "Error", "Aceptar");
            }
        }
    }
}
