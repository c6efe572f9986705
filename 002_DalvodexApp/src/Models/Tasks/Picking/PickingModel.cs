/*
 * Bundles state for the picking line screens as one object: Xamarin.Forms controls owned by the
 * model rather than by a page, three confirm flags, and protected fields that only subclasses can
 * set. The model loads nothing and holds no logic, so every value shown or sent comes from what a
 * derived view model writes into these members.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;
using Dalvodex.App.ViewModels;
using Dalvodex.App.ViewModels.Tasks;
using Dalvodex.App.ViewModels.Tasks.Templates;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Dalvodex.App.Models.Tasks.Picking
{
    /// <summary>
    /// State of the picking line screens: the controls the view models fill (labels, confirm
    /// entries, buttons and panels, bound by their Text / IsVisible / IsEnabled), the current task
    /// and line, and the units of the line's item.
    /// </summary>
    public class PickingModel : BaseViewModel
    {
        /// <summary>
        /// Holds Environment.NewLine, so text joined with it breaks lines by the platform's own
        /// newline, "\n" on Android and iOS.
        /// </summary>
        protected static readonly string vbCrLf = Environment.NewLine;

        /// <summary>
        /// The current task, its picking task and its line stay null until a subclass assigns them,
        /// so code that reads them needs them set first; _LpnId and Counter start at 0.
        /// </summary>
        protected TaskTemplateViewModel _Task;
        protected TobPickingTask _PickingTask;
        protected VobPickingTasklineVo2 _PickingLine;
        protected int _LpnId;
        protected int Counter;

        /// <summary>
        /// Unit data of the line's item: the ids and descriptions start null and
        /// UomPackingEachValue starts at 0, so any arithmetic with it needs the value filled first.
        /// </summary>
        protected string UomHandlingId;
        protected string UomHandlingDescription;
        protected string UomPackingId;
        protected string UomPackingDescription;
        protected decimal UomPackingEachValue;

        /// <summary>
        /// Starts empty rather than null, so serials can be added without a null check.
        /// </summary>
        protected List<SerialNumber> SerialNumbers = new List<SerialNumber>();

        /// <summary>
        /// The three confirm flags are the only members here written through BaseViewModel's
        /// SetValue; each starts false.
        /// </summary>
        bool confirmLpn, confirmSku, confirmLocation;
        public bool boolConfirmLpn { get => confirmLpn; set => SetValue(ref confirmLpn, value); }
        public bool boolConfirmSku { get => confirmSku; set => SetValue(ref confirmSku, value); }
        public bool boolConfirmLocation { get => confirmLocation; set => SetValue(ref confirmLocation, value); }

        /// <summary>
        /// Every control is created with the model and has no setter, so the instance never
        /// changes: code updates its Text, IsVisible or IsEnabled, and a view must show these same
        /// instances to reflect those changes.
        /// </summary>
        public Label LblTitle { get; } = new Label();
        public Label LblCurrentUser { get; } = new Label();
        public Label LblLpnValue { get; } = new Label();
        public Label LblLocationValue { get; } = new Label();
        public Label LblSkuValue { get; } = new Label();
        public Label LblDescriptionValue { get; } = new Label();
        public Label LblQtyOrderValue { get; } = new Label();
        public Label LblQtyPickedValue { get; } = new Label();
        public Label LblQtyPendigValue { get; } = new Label();
        public Label LblQtyRemainingValue { get; } = new Label();
        public Label LblUomPack { get; } = new Label();
        public Label LblLotValue { get; } = new Label();
        public Label LblSerialValue { get; } = new Label();
        public Label LblExpiryDateValue { get; } = new Label();
        public Label LblCreatedDateValue { get; } = new Label();
        public Label LblWeightValue { get; } = new Label();
        public Label LblField1 { get; } = new Label();
        public Label LblField2 { get; } = new Label();
        public Label LblField3 { get; } = new Label();
        public Label LblField4 { get; } = new Label();
        public Label LblField5 { get; } = new Label();
        public Label LblField1Value { get; } = new Label();
        public Label LblField2Value { get; } = new Label();
        public Label LblField3Value { get; } = new Label();
        public Label LblField4Value { get; } = new Label();
        public Label LblField5Value { get; } = new Label();
        public Label LblCurrentLineNav { get; } = new Label();
        public Label LblTaskQtyEa { get; } = new Label();
        public Label LblTaskPercent { get; } = new Label();
        public Label LnkCantidad { get; } = new Label();

        public Entry txtLpnConfirm { get; } = new Entry();
        public Entry txtSkuConfirm { get; } = new Entry();
        public Entry txtLocationConfirm { get; } = new Entry();
        public Entry TxtQtyPack { get; } = new Entry();

        public Button BtnPrevious { get; } = new Button();
        public Button BtnNext { get; } = new Button();

        public StackLayout PnlQtyPicking { get; } = new StackLayout();
        public StackLayout PnlQtyPending { get; } = new StackLayout();
        public StackLayout PnlLot { get; } = new StackLayout();
        public StackLayout PnlSerial { get; } = new StackLayout();
        public StackLayout PnlExpiryDate { get; } = new StackLayout();
        public StackLayout PnlCreatedDate { get; } = new StackLayout();
        public StackLayout PnlWieght { get; } = new StackLayout();
        public StackLayout PnlField1 { get; } = new StackLayout();
        public StackLayout PnlField2 { get; } = new StackLayout();
        public StackLayout PnlField3 { get; } = new StackLayout();
        public StackLayout PnlField4 { get; } = new StackLayout();
        public StackLayout PnlField5 { get; } = new StackLayout();
        public StackLayout PnlLpnConfirm { get; } = new StackLayout();
        public StackLayout PnlSkuConfirm { get; } = new StackLayout();
        public StackLayout PnlLocationConfirm { get; } = new StackLayout();

        /// <summary>
        /// The units combo box is built the same way and has no setter, so it is never replaced.
        /// </summary>
        public GenericComboBoxControl<TmtItemUom> CmbUoms { get; } = new GenericComboBoxControl<TmtItemUom>();
    }
}
