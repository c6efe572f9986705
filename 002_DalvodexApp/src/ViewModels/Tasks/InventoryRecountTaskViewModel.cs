/*
 * Drives the recount screen for one inventory task. On construction it loads the current task's
 * recount record from the API and fills the exposed Xamarin.Forms controls, showing the lot, date,
 * serial and weight panels only when that data is present. It also stores the unit-of-measure ids
 * and factors from the record. An Enter-key message runs the save handler, which merges the main
 * and optional alternative quantities into one amount, asks for confirmation, posts it, then
 * navigates back and broadcasts a state update. Util supplies parsing helpers that return a
 * fallback value instead of throwing.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Dalvodex.App.ViewModels.Tasks.Templates;
using System.Collections.Generic;
using System.Windows.Input;
using System.Linq;

namespace Dalvodex.App.ViewModels.Tasks
{
    /// <summary>
    /// Conversion helpers that catch every exception and return a fallback value, so callers test
    /// the result instead of handling errors.
    /// </summary>
    class Util
    {
        /// <summary>
        /// Compares the day only against the month's length from DateTime.DaysInMonth. A month
        /// outside 1–12 or a year outside 1–9999 makes that call throw, and the catch returns
        /// false, so Mes = 13 gives false.
        /// </summary>
        public static bool ValidarFecha(int Dia, int Mes, int Anio)
        {
            try
            {
                var DiasMes = DateTime.DaysInMonth(Anio, Mes);

                if (Dia <= DiasMes)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Parses with the exact pattern and the invariant culture, so the device language has no
        /// effect. Any mismatch yields DateTime.MinValue rather than an exception.
        /// </summary>
        public static DateTime CTypeDate(string o, string format)
        {
            try
            {
                return DateTime.ParseExact(o, format, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Convert.ToDecimal on a string uses the current culture, returns 0 for a null string and
        /// throws for an empty one. Both cases come back as zero, and a parsed value is rounded to
        /// six decimals.
        /// </summary>
        public static decimal CTypeDecimal(string o)
        {
            try
            {
                return Math.Round(Convert.ToDecimal(o), 6);
            }
            catch (Exception)
            {
                return decimal.Zero;
            }
        }

        /// <summary>
        /// Same parsing and rounding as CTypeDecimal, but an unparsable string gives null so the
        /// caller can tell failure from a real zero. A null string still converts to 0, not null.
        /// </summary>
        public static decimal? CTypeNDecimal(string o)
        {
            try
            {
                return Math.Round(Convert.ToDecimal(o), 6);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// State filled by Initialice: the unit fields hold the record's handling, inbound and packing
    /// units. BtnSave_Click and GetFormatQty compare the ids as strings and use the each-values as
    /// multipliers.
    /// </summary>
    public class InventoryRecountTaskViewModel : BaseViewModel
    {
        const string vbLf = "\n";
        private string UomHandlingId { get; set; } = string.Empty;
        private string UomHandlingDescription { get; set; } = string.Empty;

        private string UomInboundId { get; set; } = string.Empty;
        private string UomInboundDescription { get; set; } = string.Empty;
        private decimal UomInboundEachValue { get; set; }

        private string UomPackingId { get; set; } = string.Empty;
        private string UomPackingDescription { get; set; } = string.Empty;
        private decimal UomPackingEachValue { get; set; }

        private VinInventoryTasksRcVo1 InventoryTasRc { get; set; } = new VinInventoryTasksRcVo1();
        
        public Label LblCurrentUser { get; set; } = new Label();
        public Label LblTitle { get; set; } = new Label();
        public Entry TxtLocationCodeValue { get; set; } = new Entry();
        public Entry TxtLpnCodeValue { get; set; } = new Entry();
        public Entry TxtItemCodeValue { get; set; } = new Entry();
        public Entry TxtDescriptionValue { get; set; } = new Entry();
        public Entry txtQty { get; set; } = new Entry();
        public Entry txtAltQty { get; set; } = new Entry();
        private bool _IsTxtAltQtyVisible = false;
        public bool IsTxtAltQtyVisible { get => _IsTxtAltQtyVisible; set => SetValue(ref _IsTxtAltQtyVisible, value); }
        public Entry TxtLote { get; set; } = new Entry();
        public Entry TxtFechaFabricacion { get; set; } = new Entry();
        public Entry TxtFechaCaducidad { get; set; } = new Entry();
        public Entry TxtSerial { get; set; } = new Entry();

        public Entry txtPeso { get; set; } = new Entry();

        public Label LblUom { get; set; } = new Label();
        public Label LblAltUom { get; set; } = new Label();

        public StackLayout PnlLote { get; set; } = new StackLayout();
        public StackLayout PnlFechaFabricacion { get; set; } = new StackLayout();
        public StackLayout PnlFechaCaducidad { get; set; } = new StackLayout();
        public StackLayout PnlSerial { get; set; } = new StackLayout();
        public StackLayout pnlPeso { get; set; } = new StackLayout();
        public StackLayout pnlAltQty { get; set; } = new StackLayout();
        
        public ICommand CompleteTaskCommand { get; set; }
        public ICommand ShowAltQtyCommand { get; set; }

        /// <summary>
        /// Initialice is async void, so the constructor returns before the record arrives. The
        /// controls and unit fields stay at their defaults until the API call finishes.
        /// </summary>
        public InventoryRecountTaskViewModel()
        {
            Initialice();
            InitMessaginCenter();
            ShowAltQtyCommand = new Command(OnShowAltQtyCommand);
        }

        /// <summary>
        /// The subscriber key is the same string literal for every instance. Unsubscribing first
        /// removes the handler of an earlier view model, so one Enter key triggers only this
        /// instance's save. The handler is marshalled to the main thread because BtnSave_Click
        /// reads and changes UI elements.
        /// </summary>
        private void InitMessaginCenter()
        {
            MessagingCenter.Unsubscribe<string>("TaskEnterKeyInvRecount", "TaskEnterKeyInvRecount");
            MessagingCenter.Subscribe<string>("TaskEnterKeyInvRecount", "TaskEnterKeyInvRecount", (sender) =>
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    this.BtnSave_Click();
                });
            });
        }

        /// <summary>
        /// Returns the first record for the id, or null when the call fails or the list is empty.
        /// After a refreshed token it returns null silently, without the "not found" message or a
        /// retry.
        /// </summary>
        public async Task<VinInventoryTasksRcVo1> FindVinInventoryTaskRcVo1(int id, string nodeName)
        {
            PageDialog.ShowLoading();
            var response = await ApiManager.GetVinInventoryTaskRcVo1ById(id, nodeName);
            PageDialog.HideLoading();

            if (!response.IsSuccessStatusCode)
            {
                if (!await IsRefreshToken(response))
                {
                    NoSuccessApi("La tarea no fue encontrada");
                }
                return await Task.FromResult<VinInventoryTasksRcVo1>(null);
            }

            var inventoryTaskRcList = new List<VinInventoryTasksRcVo1>(
                await ConvertListData<VinInventoryTasksRcVo1>(response));

            if (inventoryTaskRcList == null)
            {
                return await Task.FromResult<VinInventoryTasksRcVo1>(null);
            }

            return await Task.FromResult<VinInventoryTasksRcVo1>(inventoryTaskRcList.FirstOrDefault());
        }

        /// <summary>
        /// Builds the quantity text for the confirmation prompt. When handling and inbound units
        /// match it prints the amount with the handling description. Otherwise it splits the amount
        /// by the packing factor. Example: 29 with a packing factor of 12 gives floor(29/12) = 2
        /// packing units and 29 % 12 = 5 handling units, each on its own line. The remainder line
        /// is left out when it is zero.
        /// </summary>
        private object GetFormatQty(decimal Cantidad)
        {
            object Data;

            if (UomHandlingId == UomInboundId)
            {
                Data = Cantidad.ToString() + " " + UomHandlingDescription;
            }
            else
            {
                decimal unit = Math.Floor(Cantidad / UomPackingEachValue);
                decimal fraction = Cantidad % UomPackingEachValue;
                Data = vbLf + unit.ToString() + " " + UomPackingDescription.Trim();
                if (fraction > decimal.Zero)
                {
                    Data = Data + vbLf + fraction.ToString() + " " + UomHandlingDescription;
                }
            }
            return Data;
        }

        /// <summary>
        /// Returns true only when the API accepts the completion. After a refreshed token it calls
        /// itself again with the same query. Otherwise a failure shows a message and returns false.
        /// </summary>
        private async Task<bool> CompleteInventoryTaskRc(CreateInventoryTaskRcQuery query)
        {
            try
            {
                PageDialog.ShowLoading("Cargando...");
                var response = await ApiManager.CreateTinInvTaskRcComplete(query);
                PageDialog.HideLoading();
                if (!response.IsSuccessStatusCode)
                {
                    if (!await IsRefreshToken(response))
                    {
                        NoSuccessApi("La tarea no fue encontrada");
                        return false;
                    }
                    return await CompleteInventoryTaskRc(query);
                }

                // The first message must contain "SUCCESS"; otherwise it is the reason shown.
                var messages = await ConvertListData<string>(response);
                if (!messages[0].ToUpper().Contains("SUCCESS"))
                {
                    await PageDialog.AlertAsync(messages[0] ?? "", "Ha ocurrido un error", "Aceptar");
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                // An exception can occur between ShowLoading and HideLoading, so the indicator is
                // hidden here too before the alert.
                PageDialog.HideLoading();
                PageDialog.Alert(e.Message, "Error:", "Aceptar");
                return false;
            }
        }

        /// <summary>
        /// Reads the current user and task from GlobalSetting. If the lookup returns null, the
        /// first property access throws and the catch shows the message as an alert, leaving the
        /// fields empty.
        /// </summary>
        public async void Initialice()
        {
            try
            {
                this.LblCurrentUser.Text = GlobalSetting.GetInstance().Login.user_name;
                TaskTemplateViewModel CurrentTask = GlobalSetting.GetInstance().Task;
                this.LblTitle.Text = "Inventario [" + CurrentTask.TskId + "]";
                // The new instance is replaced straight away by the awaited result, which may be
                // null.
                InventoryTasRc = new VinInventoryTasksRcVo1();
                InventoryTasRc = await FindVinInventoryTaskRcVo1(Convert.ToInt32(CurrentTask.TskId), GlobalSetting.GetInstance().Login.selectedNode);
                TxtLocationCodeValue.Text = InventoryTasRc.ItrcLocation;
                TxtLpnCodeValue.Text = InventoryTasRc.ItrcLpnCode;
                TxtItemCodeValue.Text = InventoryTasRc.ItrcItemSku;
                TxtDescriptionValue.Text = InventoryTasRc.ItrcItemDescription;
                txtQty.Text = string.Empty;
                txtAltQty.Text = string.Empty;

                // Each optional attribute both fills its entry and toggles its panel, so the
                // screen shows only the data the record carries.
                if (!string.IsNullOrEmpty(InventoryTasRc.ItrcItemLot))
                {
                    TxtLote.Text = InventoryTasRc.ItrcItemLot;
                    PnlLote.IsVisible = true;
                }
                else
                {
                    PnlLote.IsVisible = false;
                }

                if (InventoryTasRc.ItrcItemCreatedDate != null)
                {
                    // The dates are shown through the default ToString, so their format follows
                    // the device culture.
                    TxtFechaFabricacion.Text = InventoryTasRc.ItrcItemCreatedDate.ToString();
                    PnlFechaFabricacion.IsVisible = true;
                }
                else
                {
                    PnlFechaFabricacion.IsVisible = false;
                }

                if (InventoryTasRc.ItrcItemExpiryDate != null)
                {
                    TxtFechaCaducidad.Text = InventoryTasRc.ItrcItemExpiryDate.ToString();
                    PnlFechaCaducidad.IsVisible = true;
                }
                else
                {
                    PnlFechaCaducidad.IsVisible = false;
                }

                if (InventoryTasRc.ItrcItemSerial != null)
                {
                    TxtSerial.Text = InventoryTasRc.ItrcItemSerial;
                    PnlSerial.IsVisible = true;
                }
                else
                {
                    PnlSerial.IsVisible = false;
                }

                if (InventoryTasRc.ItrcItemWeight != null)
                {
                    txtPeso.Text = InventoryTasRc.ItrcItemWeight.ToString();
                    pnlPeso.IsVisible = true;
                }
                else
                {
                    pnlPeso.IsVisible = false;
                }

                UomHandlingId = InventoryTasRc.ItrcUomId.ToString();
                UomHandlingDescription = InventoryTasRc.ItrcUomDescription;
                UomInboundId = InventoryTasRc.UomInboundId.ToString();
                UomInboundDescription = InventoryTasRc.UomInboundDescription;
                // The inbound cast throws if the server returned null for it; the packing unit is
                // optional and counts as 0 when absent. Both values feed the quantity conversion
                // in BtnSave_Click.
                UomInboundEachValue = (decimal)InventoryTasRc.UomInboundEachValue;
                UomPackingId = InventoryTasRc.UomPackingId.ToString();
                UomPackingDescription = InventoryTasRc.UomPackingDescription;
                UomPackingEachValue = InventoryTasRc.UomPackingEachValue ?? 0;

                // Chooses the label for the alternative quantity, matching the branch
                // BtnSave_Click uses to add it. It shows the handling unit when it differs from
                // the inbound unit, otherwise the packing unit when that differs. When all three
                // ids match the label keeps no text, and OnShowAltQtyCommand never shows the
                // field.
                pnlAltQty.IsVisible = false;
                LblUom.Text = UomInboundDescription;
                if (UomHandlingId != UomInboundId)
                {
                    LblAltUom.Text = UomHandlingDescription;
                }
                else
                {
                    if (UomInboundId != UomPackingId)
                    {
                        LblAltUom.Text = UomPackingDescription;
                    }
                }
            }
            catch (Exception exc)
            {
                PageDialog.Alert(exc.Message, "Error", "Acepar");
            }
        }

        /// <summary>
        /// Also reached through the TaskEnterKeyInvRecount message. Only an input where both
        /// quantities are empty is rejected up front; an unparsable value counts as zero.
        /// </summary>
        private async void BtnSave_Click()
        {
            try
            {
                decimal quantity = new decimal();
                decimal quantityAlt = new decimal();

                if (string.IsNullOrEmpty(txtQty.Text) && string.IsNullOrEmpty(txtAltQty.Text))
                {
                    await PageDialog.AlertAsync("Es necesario ingresar la cantidad", "Error", "Aceptar");
                    return;
                }

                // The main quantity is in inbound units and is scaled to handling units. Example:
                // inbound factor 12 with 2 entered and 5 in the alternative field, handling unit
                // differing, gives 2*12 + 5 = 29. With handling equal to inbound (factor 1),
                // packing factor 10, 3 and 2 entered give 3 + 2*10 = 23.
                quantity = Util.CTypeDecimal(txtQty.Text) * UomInboundEachValue;
                quantityAlt = Util.CTypeDecimal(txtAltQty.Text);

                if (UomHandlingId != UomInboundId)
                {
                    quantity += quantityAlt;
                }
                else
                {
                    if (UomInboundId != UomPackingId)
                    {
                        quantity += quantityAlt * UomPackingEachValue;
                    }
                }

                // The total goes back through a string parse, which rounds it to six decimals. A
                // null result stops the save with the same message as empty input.
                decimal? QtyValue = Util.CTypeNDecimal(quantity.ToString());

                if (QtyValue == null)
                {
                    await PageDialog.AlertAsync("Es necesario ingresar la cantidad", "Error", "Aceptar");
                    return;
                }

                string message = "Confirmar " + GetFormatQty((decimal)QtyValue) + "!";

                var messageBox = await PageDialog.ConfirmAsync(message, "Confirmar", "Aceptar", "Cancelar");

                if (!messageBox)
                {
                    return;
                }
                CreateInventoryTaskRcQuery invTaskRcQuery = new CreateInventoryTaskRcQuery()
                {
                    NodeName = GlobalSetting.GetInstance().Login.selectedNode,
                    InventoryTaskRcId = Convert.ToInt32(this.InventoryTasRc.ItrcId),
                    Qty = (decimal)QtyValue,
                    UserName = GlobalSetting.GetInstance().Login.user_name
                };

                // A refused or failed save is reported by that method, and the page stays open.
                if (!await CompleteInventoryTaskRc(invTaskRcQuery))
                {
                    return;
                }

                await PageDialog.AlertAsync("Tarea confirmada correctamente!", "Mensaje", "Aceptar");

                // The navigation is awaited first, and only then is UpdateStateTask sent so
                // subscribers can react to the finished task.
                await Shell.Current.GoToAsync("..");
                MessagingCenter.Send<string>("UpdateStateTask", "UpdateStateTask");
            }
            catch (Exception e)
            {
                await PageDialog.AlertAsync(e.Message, "Error", "Aceptar");
            }
        }

        /// <summary>
        /// The toggle is ignored while the alternative unit label has no text, so there is never a
        /// field for a unit that does not exist.
        /// </summary>
        private void OnShowAltQtyCommand()
        {
            if (string.IsNullOrWhiteSpace(LblAltUom.Text))
            {
                return;
            }

            IsTxtAltQtyVisible = !IsTxtAltQtyVisible;
        }
    }
}
