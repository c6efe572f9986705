/*
 * Loads the current picking line for the active task from the global settings, fetches the item's
 * units of measure from the API, and fills the page's labels, panels, combo and navigation
 * buttons. The pending quantity is split into whole packages: GetComplexFormatQty repeatedly asks
 * GetTheBestSugestUom for the package that fits the fewest times and carries the remainder into
 * the next round, giving one text line per package. Initialize runs from the constructor and
 * restarts itself when a token refresh succeeds. The first package chosen in that split also picks
 * the combo's initial text.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;
using Dalvodex.App.Models.Tasks.Picking;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Tasks
{
    /// <summary>
    /// Every control and field written here, such as the labels, panels, CmbUoms and _PickingLine,
    /// is inherited from PickingModel or its ancestors.
    /// </summary>
    public class CurrentLinePickingTaskViewModel : PickingModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CurrentLinePickingTaskViewModel"/> class.
        /// </summary>
        public CurrentLinePickingTaskViewModel()
        {
            // Not awaited, so the constructor returns while the unit-of-measure request is still
            // running; errors surface only through the alert inside Initialize.
            Initialize();
        }



        /// <summary>
        /// Gets the best sugest uom.
        /// </summary>
        /// <param name="Qty">The qty.</param>
        /// <param name="TypePackages">The type packages.</param>
        /// <param name="Reciduo">The reciduo.</param>
        /// <param name="Cociente">The cociente.</param>
        /// <param name="DescriptionUom">The description UOM.</param>
        private string GetTheBestSugestUom(decimal Qty, List<TmtItemUom> TypePackages, ref int Reciduo, ref int Cociente, ref string DescriptionUom)
        {
            // Only the count of this dictionary is used below; a duplicate UomDescription makes
            // Add throw, the catch shows an alert, and the ref values keep what the caller passed
            // in.
            Dictionary<string, int> Results = new Dictionary<string, int>();

            try
            {
                object[,] obj;
                int index;
                int tempCociente;
                int cocienteMenor;

                foreach (TmtItemUom itemUom in TypePackages)
                {
                    Results.Add(itemUom.UomDescription, (int)itemUom.ItuEachValue);
                }

                index = 0;
                obj = new object[0, 0];
                // One row per package: column 0 each-value, 1 whole quotient, 2 description, 3
                // remainder; rows are filled from index 0, so packages that do not fit leave null
                // rows at the end.
                obj = new object[Results.Count + 1, 4];
                foreach (TmtItemUom itemUom in TypePackages)
                {
                    // Only packages that fit at least once are recorded; an each-value of zero
                    // throws DivideByZeroException, which the catch reports.
                    if (Math.Floor(Qty / itemUom.ItuEachValue) > 0)
                    {
                        obj[index, 0] = itemUom.ItuEachValue;
                        obj[index, 1] = Math.Floor(Qty / itemUom.ItuEachValue);
                        obj[index, 2] = itemUom.UomDescription;
                        obj[index, 3] = Math.Floor(Qty % itemUom.ItuEachValue);
                        index = index + 1;
                    }
                }
                tempCociente = 0;
                cocienteMenor = 0;
                // Keeps the recorded row with the smallest quotient, that is the largest package
                // that fits; the strict comparison lets the first row win a tie. Example: Qty 25
                // with each-values 1 and 12 gives rows (25, rem 0) and (2, rem 1), so Cociente 2,
                // Reciduo 1 and the 12 package's description.
                for (int i = 0; i <= TypePackages.Count - 1; i++)
                {
                    if (obj[i, 1] != null)
                    {
                        // tempCociente starts at 0 and every recorded quotient is at least 1, so
                        // the first non-null row always seeds the result.
                        if (tempCociente == 0)
                        {
                            tempCociente = (int)Math.Floor(Convert.ToDecimal(obj[i, 1]));
                            Reciduo = (int)Math.Floor(Convert.ToDecimal(obj[i, 3]));
                            Cociente = tempCociente;
                            DescriptionUom = obj[i, 2].ToString();
                        }
                        else
                        {
                            cocienteMenor = (int)Math.Floor(Convert.ToDecimal(obj[i, 1]));
                            if (cocienteMenor < tempCociente)
                            {
                                tempCociente = cocienteMenor;
                                Reciduo = (int)Math.Floor(Convert.ToDecimal(obj[i, 3]));
                                Cociente = tempCociente;
                                DescriptionUom = obj[i, 2].ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PageDialog.Alert(ex.Message, "Error:", "Aceptar");
            }
            // When no package fits, the ref values are left unchanged, so the returned text uses
            // whatever Cociente and DescriptionUom held before the call.
            return (string.Format("{0} {1} ", Cociente, DescriptionUom));
        }

        /// <summary>
        /// Gets the complex format qty.
        /// </summary>
        /// <param name="qty">The qty.</param>
        /// <param name="typePackages">The type packages.</param>
        /// <param name="DefaultDescriptionUom">The default description UOM.</param>
        private string GetComplexFormatQty(decimal qty, List<TmtItemUom> typePackages, ref string DefaultDescriptionUom)
        {
            List<string> Linea = new List<string>();
            int Reciduo = 0;
            int Cocient = 0;
            // The cast truncates any fraction, so a quantity of 25.7 is split as 25.
            int QtyTemporal = (int)qty;
            int IndexDescription = 0;
            string DescriptionUom = string.Empty;

            // Continuing the example above, 25 yields the 12 package twice with remainder 1, then
            // 1 yields the each-1 package with remainder 0, and the loop ends with two lines.
            while (QtyTemporal > 0)
            {
                string UomSelected = GetTheBestSugestUom(QtyTemporal, typePackages, ref Reciduo, ref Cocient, ref DescriptionUom);
                // Nothing fits when the remainder equals the input: stop, or the loop never ends.
                if (Reciduo == QtyTemporal)
                    break;
                QtyTemporal = Reciduo;
                Linea.Add(UomSelected);

                // Only the first, largest package's description goes back to the caller;
                // Initialize uses it to preselect the combo.
                if (IndexDescription == 0)
                    DefaultDescriptionUom = DescriptionUom;

                IndexDescription++;
            }

            StringBuilder sb = new StringBuilder();

            foreach (string itemLinea in Linea)
            {
                // Each line is followed by vbCrLf, so the result ends with it too; when no line is
                // added the result is empty.
                sb.Append(itemLinea.ToString() + vbCrLf);
            }

            return string.Format("{0}", sb.ToString());
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public async void Initialize()
        {

            // Row numbers start at 1; Previous is enabled only for rows after this one.
            int firstRow = 1;

            try
            {
                List<TmtItemUom> GetItemsUom = new List<TmtItemUom>();
                var ValueSelectedtoShow = string.Empty;
                var UomsDefaultDescription = string.Empty;

                // The confirm inputs are cleared on every run, including the rerun after a token
                // refresh.
                txtLpnConfirm.Text = "";
                txtSkuConfirm.Text = "";
                txtLocationConfirm.Text = "";

                LblCurrentUser.Text = GlobalSetting.GetInstance().Login.user_name;
                LnkCantidad.IsVisible = false;

                #region Get Values
                _Task = GlobalSetting.GetInstance().Task;
                _PickingTask = GlobalSetting.GetInstance().Vo3bPickingTaskHelper.FirstOrDefault();

                // The line shown is the helper line with the lowest MaiId; an empty helper list
                // gives null here and the first member access throws into the catch.
                _PickingLine = GlobalSetting.GetInstance().Vo2bPickingTaskHelper.OrderBy(o => o.MaiId).FirstOrDefault();

                // Each confirmation is required only for the exact value "Y"; any other value,
                // null included, turns it off.
                boolConfirmLpn = _PickingTask.TpkValidateLpn == "Y";
                boolConfirmSku = _PickingTask.TpkValidateSku == "Y";
                boolConfirmLocation = _PickingTask.TpkValidateLocation == "Y";
                _LpnId = Convert.ToInt32((GlobalSetting.GetInstance().PlId.FirstOrDefault()));
                TxtQtyPack.Text = string.Empty;
                #endregion
                #region Set Default Values
                LblTitle.Text = $"Recoger material [" + _Task.TskId + "]";

                if (GlobalSetting.GetInstance().State)
                {
                    Counter = 0;
                }

                LblLpnValue.Text = _PickingLine.LpnCode;
                LblLocationValue.Text = _PickingLine.LpnLocation;
                LblSkuValue.Text = _PickingLine.MaiSku;
                LblDescriptionValue.Text = _PickingLine.MaiDescription;
                decimal TplQtySelectedValue = default;
                
                if (_PickingLine.TplQtySelected != 0)
                {
                    TplQtySelectedValue = _PickingLine.TplQtySelected;
                }

                LblQtyPickedValue.Text = string.Empty;

                #endregion
                #region Configurar de Vunidad De Medida
                TmtItemUomDto itemUomDto = new TmtItemUomDto()
                {
                    NodeName = GlobalSetting.GetInstance().Login.selectedNode,
                    ItemId = Convert.ToInt32(_PickingLine.MaiId)
                };

                // The request is keyed by the logged-in user's selected node and the line's item
                // id.
                var result = await ApiManager.GetItemUom(itemUomDto);
                if (!result.IsSuccessStatusCode)
                {
                    // If the token can be refreshed, the whole method starts over and sets every
                    // control again; otherwise loading stops with the "Error 1" message and the
                    // controls keep what was set so far.
                    if (!await IsRefreshToken(result))
                    {
                        NoSuccessApi("Error 1");
                        return;
                    }
                    else
                    {
                        this.Initialize();
                        return;
                    }
                }

                var TypePackages = new List<TmtItemUom>(await ConvertListData<TmtItemUom>(result));
                foreach (TmtItemUom itemUom in TypePackages)
                {
                    // This changes the same objects TypePackages holds, so the split text below
                    // shows the suffixed descriptions and the prefix match after it compares
                    // strings built the same way.
                    itemUom.UomDescription = itemUom.UomDescription + " - (" + itemUom.ItuEachValue.ToString() + ")";
                    GetItemsUom.Add(itemUom);
                }

                // The combo displays the suffixed description while its value is the package's
                // each-value.
                CmbUoms.DisplayMember = nameof(TmtItemUom.UomDescription);
                CmbUoms.ValueMember = nameof(TmtItemUom.ItuEachValue);

                CmbUoms.DataSource = GetItemsUom.ToList();

                #endregion

                LblQtyOrderValue.Text = _PickingLine.TplQty + " " + _PickingLine.UomPrDescription;

                decimal decQtyOrder = decimal.Parse(_PickingLine.TplQty.ToString());
                decimal decCurrentQtyPicked = decimal.Parse(_PickingLine.TplQtySelected.ToString());
                // Pending is ordered minus already picked; for example 25 ordered and 0 picked
                // gives 25, which is then split into package lines.
                decimal CurrentQtyPending = decQtyOrder - decCurrentQtyPicked;
                LblQtyPickedValue.Text = TplQtySelectedValue.ToString() + " " + _PickingLine.UomPrDescription;
                LblQtyPendigValue.Text = GetComplexFormatQty(CurrentQtyPending, TypePackages.ToList(), ref UomsDefaultDescription);
                // Remaining starts out equal to pending.
                LblQtyRemainingValue.Text = LblQtyPendigValue.Text;
                var DescriptionUomQtyLength = UomsDefaultDescription.Length;

                // The first item whose description starts with the split's first package wins and
                // stops the loop; failing that, the last item flagged UomDefault "Y" is kept. The
                // length check keeps Substring from throwing on a shorter description, and with no
                // match the combo text stays empty.
                foreach (TmtItemUom Item in GetItemsUom)
                {
                    if (Item.UomDescription.Length >= DescriptionUomQtyLength)
                    {
                        if (Item.UomDescription.Substring(0, DescriptionUomQtyLength) == UomsDefaultDescription)
                        {
                            ValueSelectedtoShow = Item.UomDescription;
                            break;
                        }
                        else if (Item.UomDefault == "Y")
                        {
                            ValueSelectedtoShow = Item.UomDescription;
                        }
                    }
                    else if (Item.UomDefault == "Y")
                    {
                        ValueSelectedtoShow = Item.UomDescription;
                    }
                }


                CmbUoms.Text = ValueSelectedtoShow;

                // The quantity entry and pending panels show only while the picked quantity is
                // below the ordered one.
                PnlQtyPicking.IsVisible = TplQtySelectedValue < _PickingLine.TplQty;
                PnlQtyPending.IsVisible = TplQtySelectedValue < _PickingLine.TplQty;
                
                LblUomPack.Text = _PickingLine.UomPrDescription;

                UomHandlingId = _PickingLine.MaiUomPrId.ToString();
                UomHandlingDescription = _PickingLine.UomPrDescription;

                // Packaging values are set only when the line has a secondary UOM id; otherwise
                // the earlier values stay.
                if (_PickingLine.MaiUomScId != 0)
                {
                    UomPackingId = _PickingLine.MaiUomScId.ToString();
                    UomPackingDescription = _PickingLine.UomScDescription;
                    UomPackingEachValue = _PickingLine.MaiPackaging.Value;
                }

                // Each optional attribute panel shows only when the line has a value for it; its
                // label is written only then, so a hidden panel may keep older text.
                if (!string.IsNullOrEmpty(_PickingLine.LpiLot))
                    LblLotValue.Text = _PickingLine.LpiLot;
                PnlLot.IsVisible = !string.IsNullOrEmpty(_PickingLine.LpiLot);


                if (!string.IsNullOrEmpty(_PickingLine.LpiSerial))
                    LblSerialValue.Text = _PickingLine.LpiSerial;
                PnlSerial.IsVisible = !string.IsNullOrEmpty(_PickingLine.LpiSerial);

                if (_PickingLine.LpiExpiryDate != null)
                    LblExpiryDateValue.Text = _PickingLine.LpiExpiryDate.ToString();
                PnlExpiryDate.IsVisible = _PickingLine.LpiExpiryDate != null;


                if (_PickingLine.LpiCreatedDate != null)
                    LblCreatedDateValue.Text = _PickingLine.LpiCreatedDate.ToString();
                PnlCreatedDate.IsVisible = _PickingLine.LpiCreatedDate != null;

                if(_PickingLine.LpiWeight != null)
                {
                    LblWeightValue.Text = _PickingLine.LpiWeight.ToString();
                }
                PnlWieght.IsVisible = _PickingLine.LpiWeight != null;

                // Custom field captions come from the item's MaiField labels, the values from the
                // line's LpiField values.
                if (!string.IsNullOrEmpty(_PickingLine.LpiField1))
                {
                    LblField1.Text = _PickingLine.MaiField1Label;
                    LblField1Value.Text = _PickingLine.LpiField1;
                }
                PnlField1.IsVisible = !string.IsNullOrEmpty(_PickingLine.LpiField1);

                if (!string.IsNullOrEmpty(_PickingLine.LpiField2))
                {
                    LblField2.Text = _PickingLine.MaiField2Label;
                    LblField2Value.Text = _PickingLine.LpiField2;
                }
                PnlField2.IsVisible = !string.IsNullOrEmpty(_PickingLine.LpiField2);


                if (!string.IsNullOrEmpty(_PickingLine.LpiField3))
                {
                    LblField3.Text = _PickingLine.MaiField3Label;
                    LblField3Value.Text = _PickingLine.LpiField3;
                }
                PnlField3.IsVisible = !string.IsNullOrEmpty(_PickingLine.LpiField3);

                if (!string.IsNullOrEmpty(_PickingLine.LpiField4))
                {
                    LblField4.Text = _PickingLine.MaiField4Label;
                    LblField4Value.Text = _PickingLine.LpiField4;
                }
                PnlField4.IsVisible = !string.IsNullOrEmpty(_PickingLine.LpiField4);


                if (!string.IsNullOrEmpty(_PickingLine.LpiField5))
                {
                    LblField5.Text = _PickingLine.MaiField5Label;
                    LblField5Value.Text = _PickingLine.LpiField5;
                }
                PnlField5.IsVisible = !string.IsNullOrEmpty(_PickingLine.LpiField5);

                this.SerialNumbers = new List<SerialNumber>();
                // For outbound serial items, quantity typing is disabled and LnkCantidad is shown;
                // SerialNumbers starts empty on each load.
                if (_PickingLine.ItemOutboundSerial == "Y")
                {
                    this.LnkCantidad.IsVisible = true;
                    this.TxtQtyPack.IsEnabled = false;
                }

                LblCurrentLineNav.Text = _PickingLine.RowNum + " de " + _PickingLine.RowCount;
                // With RowNum 1 of 3, Previous is off and Next is on; on row 3 of 3 Next is off.
                BtnPrevious.IsEnabled = (_PickingLine.RowNum > firstRow && _PickingLine.RowNum != null);
                BtnNext.IsEnabled = (_PickingLine.RowNum < _PickingLine.RowCount && _PickingLine.RowNum != null && _PickingLine.RowCount != null);

                LblTaskQtyEa.Text = _PickingLine.CurrentTaskQtyea + " / " + _PickingLine.TaskQtyea;
                // TaskComplete is multiplied by 100 and rounded to two places, so 0.4567 shows as
                // "45.67 %".
                LblTaskPercent.Text = (Math.Round((decimal)_PickingLine.TaskComplete * 100, 2)) + " %";


                // The LPN panel hides only when State is set and LPN confirmation is off, while
                // the SKU and location panels hide whenever their flag is off.
                if (GlobalSetting.GetInstance().State && !boolConfirmLpn)
                    PnlLpnConfirm.IsVisible = false;

                if (!boolConfirmSku)
                    PnlSkuConfirm.IsVisible = false;

                if (!boolConfirmLocation)
                    PnlLocationConfirm.IsVisible = false;

            }
            catch (Exception ex)
            {
                // Initialize is async void, so this catch is the only place its exceptions are
                // reported; nothing reaches the constructor.
                PageDialog.Alert(ex.Message, "Error:", "Aceptar");
            }
        }
    }
}
