/*
 * Drives the detail screen of an inbound receiving task: it loads the task's order lines and
 * quality states, reads the configuration of a scanned or chosen item code, validates the receipt
 * form and posts each received line into an LPN, then closes the LPN at a scanned location and can
 * mark the whole task finished. The constructor starts two unawaited loads and registers
 * MessagingCenter handlers; those handlers, the bound commands and the location entry then drive
 * LoadTaskConfiguration, Guardar, ValidateEnter and OnFinishTaskCommand. Login, current task,
 * selected order line and serial list are shared with other pages through the GlobalSetting
 * singleton. Every API call follows the same pattern: on a non-success status, IsRefreshToken
 * decides whether to retry the same method or report failure through NoSuccessApi. Form state is
 * kept partly in plain properties and partly in Label, Button and Panel objects whose Text and
 * visibility the code sets directly.
 */
using Acr.UserDialogs;
using Refit;
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Access;
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks;
using Dalvodex.Api.Entity.Common.Models.Entities.Settings;
using Dalvodex.App.Services;
using Dalvodex.App.ViewModels.Queries;
using Dalvodex.App.ViewModels.Tasks.Templates;
using Dalvodex.App.Views.Tasks;
using Dalvodex.Entity.Common.Models.Entities.Tasks;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Tasks
{
	/// <summary>
	/// Lets Shell navigation set SelectedInboundTask from a query parameter of the same name; the
	/// constructor also assigns it from GlobalSetting, so a query value would replace that initial
	/// one.
	/// </summary>
	[QueryProperty(nameof(SelectedInboundTask), nameof(SelectedInboundTask))]
	public class InboudTaskDetailViewModel : BaseViewModel
    {
		AdmTasksService _tasksService;
		/// <summary>
		/// Replaced by a fresh list on each LoadTaskConfiguration, or by the list from
		/// GlobalSetting when "ListSerialsTask" arrives; Guardar joins its DisplayName values. It
		/// stays null until one of those runs.
		/// </summary>
		List<SerialNumber> SerialNumbers;

		#region itemTask

		/// <summary>
		/// Holds every "|"-separated column of the last data row read by LoadTaskConfiguration.
		/// </summary>
		string[] _itemLine;
		public string[] ItemLine
		{
			get { return _itemLine; }
			set
			{
				if (Object.Equals(ItemLine, value))  return;
				_itemLine = value;
				OnPropertyChanged(nameof(ItemLine));
			}
		}

		/// <summary>
		/// Taken from column 1 of the detail row; the "EnterCodeInbound" handler matches order
		/// lines on it and Guardar sends it as the item of the new line.
		/// </summary>
		long _itemId;
		public long ItemId
		{
			get { return _itemId; }
			set
			{
				if (_itemId == value) return;
				_itemId = value;
				OnPropertyChanged(nameof(ItemId));
			}
		}

		string _Code;
		public string Code
		{
			get { return _Code; }
			set
			{
				if (String.Equals(_Code, value, StringComparison.Ordinal)) return;
				_Code = value;
				OnPropertyChanged(nameof(Code));
			}
		}


		string _LocationInbound;
		public string LocationInbound
		{
			get { return _LocationInbound; }
			set
			{
				if (String.Equals(_LocationInbound, value, StringComparison.Ordinal)) return;
				_LocationInbound = value;
				OnPropertyChanged(nameof(LocationInbound));
			}
		}

		bool _IsDetailVisible;
		public bool IsDetailVisible
		{
			get { return _IsDetailVisible; }
			set
			{
				if (_IsDetailVisible == value) return;
				_IsDetailVisible = value;
				OnPropertyChanged(nameof(IsDetailVisible));
			}
		}

		bool _IsLocationVisible;
		public bool IsLocationVisible
		{
			get { return _IsLocationVisible; }
			set
			{
				if (_IsLocationVisible == value) return;
				_IsLocationVisible = value;
				OnPropertyChanged(nameof(IsLocationVisible));
			}
		}

		/// <summary>
		/// Sum of IolQty over all order lines, recomputed from zero on each LoadInboundOrderlines.
		/// </summary>
		decimal _PorcentQty;
		public decimal PorcentQty
		{
			get { return _PorcentQty; }
			set
			{
				if (decimal.Equals(_PorcentQty, value)) return;
				_PorcentQty = value;
				OnPropertyChanged(nameof(PorcentQty));
			}
		}

		/// <summary>
		/// Sum of IolQtyReceived over all order lines; divided by PorcentQty to get the progress
		/// values.
		/// </summary>
		decimal _PorcentQtyReceived;
		public decimal PorcentQtyReceived
		{
			get { return _PorcentQtyReceived; }
			set
			{
				if (decimal.Equals(_PorcentQtyReceived, value)) return;
				_PorcentQtyReceived = value;
				OnPropertyChanged(nameof(PorcentQtyReceived));
			}
		}

		/// <summary>
		/// Received-to-ordered ratio rounded to one decimal, so it lies between 0 and 1 while
		/// received does not exceed ordered.
		/// </summary>
		decimal _Progress;
		public decimal Progress
		{
			get { return _Progress; }
			set
			{
				if (decimal.Equals(_Progress, value)) return;
				_Progress = value;
				OnPropertyChanged(nameof(Progress));
			}
		}

		/// <summary>
		/// The same ratio as a percentage, rounded to one decimal.
		/// </summary>
		decimal _ProgressNumber;
		public decimal ProgressNumber
		{
			get { return _ProgressNumber; }
			set
			{
				if (decimal.Equals(_ProgressNumber, value)) return;
				_ProgressNumber = value;
				OnPropertyChanged(nameof(ProgressNumber));
			}
		}

		/// <summary>
		/// The handling, inbound and packing unit ids (columns 6, 8 and 26) together choose how a
		/// secondary quantity is shown and how Guardar folds it into the total.
		/// </summary>
		string _UomHandlingId;
		public string UomHandlingId
		{
			get { return _UomHandlingId; }
			set
			{
				if (String.Equals(_UomHandlingId, value, StringComparison.Ordinal)) return;
				_UomHandlingId = value;
				OnPropertyChanged(nameof(UomHandlingId));
			}
		}

		string _UomHandlingDescription;
		public string UomHandlingDescription
		{
			get { return _UomHandlingDescription; }
			set
			{
				if (String.Equals(_UomHandlingDescription, value, StringComparison.Ordinal)) return;
				_UomHandlingDescription = value;
				OnPropertyChanged(nameof(UomHandlingDescription));
			}
		}

		/// <summary>
		/// Inbound unit id and description come from columns 8 and 9; column 9, trimmed, is also
		/// what LblUoM shows.
		/// </summary>
		string _UomInboundId;
		public string UomInboundId
		{
			get { return _UomInboundId; }
			set
			{
				if (String.Equals(_UomInboundId, value, StringComparison.Ordinal)) return;
				_UomInboundId = value;
				OnPropertyChanged(nameof(UomInboundId));
			}
		}

		string _UomInboundDescription;
		public string UomInboundDescription
		{
			get { return _UomInboundDescription; }
			set
			{
				if (String.Equals(_UomInboundDescription, value, StringComparison.Ordinal)) return;
				_UomInboundDescription = value;
				OnPropertyChanged(nameof(UomInboundDescription));
			}
		}

		string _UomPackingId;
		public string UomPackingId
		{
			get { return _UomPackingId; }
			set
			{
				if (String.Equals(_UomPackingId, value, StringComparison.Ordinal)) return;
				_UomPackingId = value;
				OnPropertyChanged(nameof(UomPackingId));
			}
		}

		string _UomPackingDescription;
		public string UomPackingDescription
		{
			get { return _UomPackingDescription; }
			set
			{
				if (String.Equals(_UomPackingDescription, value, StringComparison.Ordinal)) return;
				_UomPackingDescription = value;
				OnPropertyChanged(nameof(UomPackingDescription));
			}
		}

		/// <summary>
		/// Holds the raw column 21 flag; only the value equal to Yes switches the form into
		/// serial-number mode.
		/// </summary>
		string _MaiSerialNumber;
		public string MaiSerialNumber
		{
			get { return _MaiSerialNumber; }
			set
			{
				if (String.Equals(_MaiSerialNumber, value, StringComparison.Ordinal)) return;
				_MaiSerialNumber = value;
				OnPropertyChanged(nameof(MaiSerialNumber));
			}
		}

		/// <summary>
		/// These four flags (columns 13, 15, 17 and 19) are compared with Yes to show the lot,
		/// manufacture date, expiry date and weight panels.
		/// </summary>
		string _MaiLot;
		public string MaiLot
		{
			get { return _MaiLot; }
			set
			{
				if (String.Equals(_MaiLot, value, StringComparison.Ordinal)) return;
				_MaiLot = value;
				OnPropertyChanged(nameof(MaiLot));
			}
		}

		string _MaiCreatedDate;
		public string MaiCreatedDate
		{
			get { return _MaiCreatedDate; }
			set
			{
				if (String.Equals(_MaiCreatedDate, value, StringComparison.Ordinal)) return;
				_MaiCreatedDate = value;
				OnPropertyChanged(nameof(MaiCreatedDate));
			}
		}

		string _MaiExpiryDate;
		public string MaiExpiryDate
		{
			get { return _MaiExpiryDate; }
			set
			{
				if (String.Equals(_MaiExpiryDate, value, StringComparison.Ordinal)) return;
				_MaiExpiryDate = value;
				OnPropertyChanged(nameof(MaiExpiryDate));
			}
		}

		string _MaiWeighing;
		public string MaiWeighing
		{
			get { return _MaiWeighing; }
			set
			{
				if (String.Equals(_MaiWeighing, value, StringComparison.Ordinal)) return;
				_MaiWeighing = value;
				OnPropertyChanged(nameof(MaiWeighing));
			}
		}

		string _EanCode;
		public string EanCode
		{
			get { return _EanCode; }
			set
			{
				if (String.Equals(_EanCode, value, StringComparison.Ordinal)) return;
				_EanCode = value;
				OnPropertyChanged(nameof(EanCode));
			}
		}

		/// <summary>
		/// Not assigned anywhere in this class.
		/// </summary>
		string _strOrderId;
		public string strOrderId
		{
			get { return _strOrderId; }
			set
			{
				if (String.Equals(_strOrderId, value, StringComparison.Ordinal)) return;
				_strOrderId = value;
				OnPropertyChanged(nameof(strOrderId));
			}
		}

		string _ItemSku2;
		public string ItemSku2
		{
			get { return _ItemSku2; }
			set
			{
				if (String.Equals(_ItemSku2, value, StringComparison.Ordinal)) return;
				_ItemSku2 = value;
				OnPropertyChanged(nameof(ItemSku2));
			}
		}

		/// <summary>
		/// Set by Guardar to the typed quantity times UomInboundEachValue, then increased by the
		/// secondary quantity before it is sent as Qty.
		/// </summary>
		decimal _numInboundQty;
		public decimal numInboundQty
		{
			get { return _numInboundQty; }
			set
			{
				if (decimal.Equals(_numInboundQty, value)) return;
				_numInboundQty = value;
				OnPropertyChanged(nameof(numInboundQty));
			}
		}

		/// <summary>
		/// Secondary quantity parsed from txtAltQty in Guardar, or 0 when that field is empty.
		/// </summary>
		decimal _numAltQty;
		public decimal numAltQty
		{
			get { return _numAltQty; }
			set
			{
				if (decimal.Equals(_numAltQty, value)) return;
				_numAltQty = value;
				OnPropertyChanged(nameof(numAltQty));
			}
		}

		/// <summary>
		/// Guardar copies MaiPackaging into this before GetFormatQty divides by it.
		/// </summary>
		decimal _UomPackingEachValue;
		public decimal UomPackingEachValue
		{
			get { return _UomPackingEachValue; }
			set
			{
				if (decimal.Equals(_UomPackingEachValue, value)) return;
				_UomPackingEachValue = value;
				OnPropertyChanged(nameof(UomPackingEachValue));
			}
		}

		/// <summary>
		/// Multiplier from column 10 that turns a typed inbound quantity into the quantity Guardar
		/// sends.
		/// </summary>
		decimal _UomInboundEachValue;
		public decimal UomInboundEachValue
		{
			get { return _UomInboundEachValue; }
			set
			{
				if (decimal.Equals(_UomInboundEachValue, value)) return;
				_UomInboundEachValue = value;
				OnPropertyChanged(nameof(UomInboundEachValue));
			}
		}

		/// <summary>
		/// Column 28; used as the units-per-package divisor in TxtCantidad_TextChanged and as the
		/// multiplier for secondary quantities in Guardar.
		/// </summary>
		decimal _MaiPackaging;
		public decimal MaiPackaging
		{
			get { return _MaiPackaging; }
			set
			{
				if (decimal.Equals(_MaiPackaging, value)) return;
				_MaiPackaging = value;
				OnPropertyChanged(nameof(MaiPackaging));
			}
		}

		/// <summary>
		/// Flag value that the item configuration columns are compared with.
		/// </summary>
		private const string Yes = "Y";
		private const string No = "N";
		#endregion

		#region Designer

		/// <summary>
		/// The Label, Button and Panel objects below are owned by the view model and created here,
		/// so LoadTaskConfiguration, ClearForm and Guardar can set and read their Text and
		/// visibility even before any view replaces them.
		/// </summary>
		Label _lblSku = new Label();
		public Label LblSku
		{
			get { return _lblSku; }
			set
			{
				if (Equals(_lblSku, value)) return;
				_lblSku = value;
				OnPropertyChanged(nameof(LblSku));
			}
		}

		Label _txtDescripcion = new Label();
		public Label TxtDescripcion
		{
			get { return _txtDescripcion; }
			set
			{
				if (Equals(_txtDescripcion, value)) return;
				_txtDescripcion = value;
				OnPropertyChanged(nameof(TxtDescripcion));
			}
		}

		/// <summary>
		/// Main quantity entry; in serial mode it is disabled and holds the count of serial
		/// numbers, and Guardar parses it with decimal.Parse.
		/// </summary>
		Label _txtInboundQty = new Label();
		public Label txtInboundQty
		{
			get { return _txtInboundQty; }
			set
			{
				if (Equals(_txtInboundQty, value)) return;
				_txtInboundQty = value;
				OnPropertyChanged(nameof(txtInboundQty));
			}
		}

		Label _lblUoM = new Label();
		public Label LblUoM
		{
			get { return _lblUoM; }
			set
			{
				if (Equals(_lblUoM, value)) return;
				_lblUoM = value;
				OnPropertyChanged(nameof(LblUoM));
			}
		}

		Label _txtLote = new Label();
		public Label TxtLote
		{
			get { return _txtLote; }
			set
			{
				if (Equals(_txtLote, value)) return;
				_txtLote = value;
				OnPropertyChanged(nameof(TxtLote));
			}
		}

		Label _txtFechaFabricacion = new Label();
		public Label TxtFechaFabricacion
		{
			get { return _txtFechaFabricacion; }
			set
			{
				if (Equals(_txtFechaFabricacion, value)) return;
				_txtFechaFabricacion = value;
				OnPropertyChanged(nameof(TxtFechaFabricacion));
			}
		}

		Label _txtFechaVencimiento = new Label();
		public Label TxtFechaVencimiento
		{
			get { return _txtFechaVencimiento; }
			set
			{
				if (Equals(_txtFechaVencimiento, value)) return;
				_txtFechaVencimiento = value;
				OnPropertyChanged(nameof(TxtFechaVencimiento));
			}
		}

		Label _TxtPeso = new Label();
		public Label TxtPeso
		{
			get { return _TxtPeso; }
			set
			{
				if (Equals(_TxtPeso, value)) return;
				_TxtPeso = value;
				OnPropertyChanged(nameof(TxtPeso));
			}
		}

		/// <summary>
		/// Left null at declaration; the constructor assigns it through the property so its setter
		/// runs once at start-up.
		/// </summary>
		public Label _lblAltUom;
		public Label LblAltUom
		{
			get { return _lblAltUom; }
			set
			{
				if (Equals(_lblAltUom, value)) return;
				if (value == null) return;
				_lblAltUom = value;
				OnPropertyChanged(nameof(LblAltUom));
				TxtCantidad_TextChanged();
			}
		}

		Label _lnkCantidad = new Label();
		public Label LnkCantidad
		{
			get { return _lnkCantidad; }
			set
			{
				if (Equals(_lnkCantidad, value)) return;
				_lnkCantidad = value;
				OnPropertyChanged(nameof(LnkCantidad));
			}
		}

		Label _lblCantidad = new Label();
		public Label LblCantidad
		{
			get { return _lblCantidad; }
			set
			{
				if (Equals(_lblCantidad, value)) return;
				_lblCantidad = value;
				OnPropertyChanged(nameof(LblCantidad));
			}
		}

		/// <summary>
		/// Secondary quantity entry; its visibility is toggled by OnShowLblCantidad and reset to
		/// hidden by ClearForm.
		/// </summary>
		Label _txtAltQty = new Label();
		public Label txtAltQty
		{
			get { return _txtAltQty; }
			set
			{
				if (Equals(_txtAltQty, value)) return;
				_txtAltQty = value;
				OnPropertyChanged(nameof(txtAltQty));
			}
		}

		Button _btnPanelAltQty = new Button();
		public Button btnPanelAltQty
		{
			get { return _btnPanelAltQty; }
			set
			{
				if (Equals(_btnPanelAltQty, value)) return;
				_btnPanelAltQty = value;
				OnPropertyChanged(nameof(btnPanelAltQty));
			}
		}

		/// <summary>
		/// Shown only by LoadTaskConfiguration or TxtCantidad_TextChanged when a secondary unit
		/// applies; ClearForm does not hide it.
		/// </summary>
		Panel _pnlUnidadSecundaria = new Panel();
		public Panel PnlUnidadSecundaria
		{
			get { return _pnlUnidadSecundaria; }
			set
			{
				if (Equals(_pnlUnidadSecundaria, value)) return;
				_pnlUnidadSecundaria = value;
				OnPropertyChanged(nameof(PnlUnidadSecundaria));
			}
		}

		Panel _pnlAltQty = new Panel();
		public Panel pnlAltQty
		{
			get { return _pnlAltQty; }
			set
			{
				if (Equals(_pnlAltQty, value)) return;
				_pnlAltQty = value;
				OnPropertyChanged(nameof(pnlAltQty));
			}
		}


		Panel _pnlEstado = new Panel();
		public Panel pnlEstado
		{
			get { return _pnlEstado; }
			set
			{
				if (Equals(_pnlEstado, value)) return;
				_pnlEstado = value;
				OnPropertyChanged(nameof(pnlEstado));
			}
		}

		/// <summary>
		/// Guardar uses the visibility of these four panels to decide which fields are required, so
		/// their state must come from the last loaded item.
		/// </summary>
		Panel _pnlLote = new Panel();
		public Panel PnlLote
		{
			get { return _pnlLote; }
			set
			{
				if (Equals(_pnlLote, value)) return;
				_pnlLote = value;
				OnPropertyChanged(nameof(PnlLote));
			}
		}

		Panel _pnlFabricacion = new Panel();
		public Panel PnlFabricacion
		{
			get { return _pnlFabricacion; }
			set
			{
				if (Equals(_pnlFabricacion, value)) return;
				_pnlFabricacion = value;
				OnPropertyChanged(nameof(PnlFabricacion));
			}
		}

		Panel _pnlVencimiento = new Panel();
		public Panel PnlVencimiento
		{
			get { return _pnlVencimiento; }
			set
			{
				if (Equals(_pnlVencimiento, value)) return;
				_pnlVencimiento = value;
				OnPropertyChanged(nameof(PnlVencimiento));
			}
		}

		Panel _pnlPeso = new Panel();
		public Panel PnlPeso
		{
			get { return _pnlPeso; }
			set
			{
				if (Equals(_pnlPeso, value)) return;
				_pnlPeso = value;
				OnPropertyChanged(nameof(PnlPeso));
			}
		}
		#endregion

		#region UserControl
		/// <summary>
		/// Working reference to the field most recently built from the header row; cleared at the
		/// start of each configuration parse.
		/// </summary>
		ComboBoxControl _cmbLista;
		public ComboBoxControl CmbLista
		{
			get { return _cmbLista; }
			set
			{
				if (Equals(_cmbLista, value)) return;
				_cmbLista = value;
				OnPropertyChanged(nameof(CmbLista));
			}
		}

		/// <summary>
		/// Additional fields described by header columns 30 onwards, rebuilt each time the header
		/// row is parsed.
		/// </summary>
		List<ComboBoxControl> _ListadoDatosAdicionales;
		public List<ComboBoxControl> ListadoDatosAdicionales
		{
			get { return _ListadoDatosAdicionales; }
			set
			{
				if (Equals(_ListadoDatosAdicionales, value)) return;
				_ListadoDatosAdicionales = value;
				OnPropertyChanged(nameof(ListadoDatosAdicionales));
			}
		}
		#endregion

		#region Inbound Output properties

		/// <summary>
		/// Required by Guardar before any line can be posted; filled by GenerateLpnNextCode or the
		/// view, cleared by OnDeleteLpnCommand and by a successful CloseLpn.
		/// </summary>
		string _LPNCode;
		public string LPNCode
		{
			get { return _LPNCode; }
			set
			{
				if (String.Equals(_LPNCode, value, StringComparison.Ordinal)) return;
				_LPNCode = value;
				OnPropertyChanged(nameof(LPNCode));
			}
		}

		ObservableCollection<TmtQualityState> _QualityStatesList;
		public ObservableCollection<TmtQualityState> QualityStatesList
		{
			get { return _QualityStatesList; }
			set
			{
				if (Object.Equals(_QualityStatesList, value))  return;
				_QualityStatesList = value;
				OnPropertyChanged(nameof(QualityStatesList));
			}
		}

		/// <summary>
		/// Starts as an empty instance, so Guardar's null check only fails after ClearForm has set
		/// it to null and no state was matched from the item row.
		/// </summary>
		TmtQualityState _QualityState = new TmtQualityState();
		public TmtQualityState QualityState
		{
			get { return _QualityState; }
			set
			{
				if (Object.Equals(_QualityState, value))  return;
				_QualityState = value;
				OnPropertyChanged(nameof(QualityState));
			}
		}


		ObservableCollection<VibInboundOrderlinesVo1> _InboundOrderlinesList;
		public ObservableCollection<VibInboundOrderlinesVo1> InboundOrderlinesList
		{
			get { return _InboundOrderlinesList; }
			set
			{
				if (Object.Equals(_InboundOrderlinesList, value))  return;
				_InboundOrderlinesList = value;
				OnPropertyChanged(nameof(InboundOrderlinesList));
			}
		}

		/// <summary>
		/// Its TskRefId is sent as the TibId of each created inbound line.
		/// </summary>
		VmtTasksVo1 _SelectedInboundTask;
		public VmtTasksVo1 SelectedInboundTask
		{
			get { return _SelectedInboundTask; }
			set
			{
				if (Object.Equals(_SelectedInboundTask, value))  return;
				_SelectedInboundTask = value;
				OnPropertyChanged(nameof(SelectedInboundTask));
			}
		}

		/// <summary>
		/// Rows returned for the current code: row 0 is the header and later rows are "|"-separated
		/// item data. A failed reload leaves the previous rows in place.
		/// </summary>
		string[] _InboundOrderlineDetail;
		public string[] InboundOrderlineDetail
		{
			get { return _InboundOrderlineDetail; }
			set
			{
				if (Object.Equals(_InboundOrderlineDetail, value))  return;
				_InboundOrderlineDetail = value;
				OnPropertyChanged(nameof(InboundOrderlineDetail));
			}
		}
		#endregion

		#region Inbound Commands
		/// <summary>
		/// Every command below is created once in the constructor and bound to a private or public
		/// handler of this class.
		/// </summary>
		ICommand _GenerateLpnCommand;
		public ICommand GenerateLpnCommand
		{
			get { return _GenerateLpnCommand; }
			set
			{
				if (Object.Equals(_GenerateLpnCommand, value))  return;
				_GenerateLpnCommand = value;
				OnPropertyChanged(nameof(GenerateLpnCommand));
			}
		}

		ICommand _DeleteLpnCommand;
		public ICommand DeleteLpnCommand
		{
			get { return _DeleteLpnCommand; }
			set
			{
				if (Object.Equals(_DeleteLpnCommand, value))  return;
				_DeleteLpnCommand = value;
				OnPropertyChanged(nameof(DeleteLpnCommand));
			}
		}

		ICommand _GenerateCodeCommand;
		public ICommand GenerateCodeCommand
		{
			get { return _GenerateCodeCommand; }
			set
			{
				if (Object.Equals(_GenerateCodeCommand, value))  return;
				_GenerateCodeCommand = value;
				OnPropertyChanged(nameof(GenerateCodeCommand));
			}
		}

		ICommand _DeleteCodeCommand;
		public ICommand DeleteCodeCommand
		{
			get { return _DeleteCodeCommand; }
			set
			{
				if (Object.Equals(_DeleteCodeCommand, value))  return;
				_DeleteCodeCommand = value;
				OnPropertyChanged(nameof(DeleteCodeCommand));
			}
		}

		ICommand _ShowLblCantidad;
		public ICommand ShowLblCantidad
		{
			get { return _ShowLblCantidad; }
			set
			{
				if (Object.Equals(_ShowLblCantidad, value))  return;
				_ShowLblCantidad = value;
				OnPropertyChanged(nameof(ShowLblCantidad));
			}
		}

		ICommand _AceptarCommand;
		public ICommand AceptarCommand
		{
			get { return _AceptarCommand; }
			set
			{
				if (Object.Equals(_AceptarCommand, value))  return;
				_AceptarCommand = value;
				OnPropertyChanged(nameof(AceptarCommand));
			}
		}

		ICommand _SerialPageCommand;
		public ICommand SerialPageCommand
		{
			get { return _SerialPageCommand; }
			set
			{
				if (Object.Equals(_SerialPageCommand, value))  return;
				_SerialPageCommand = value;
				OnPropertyChanged(nameof(SerialPageCommand));
			}
		}

		ICommand _FinishTaskCommand;
		public ICommand FinishTaskCommand
		{
			get { return _FinishTaskCommand; }
			set
			{
				if (Object.Equals(_FinishTaskCommand, value))  return;
				_FinishTaskCommand = value;
				OnPropertyChanged(nameof(FinishTaskCommand));
			}
		}

		ICommand _CloseLpnCommand;
		public ICommand CloseLpnCommand
		{
			get { return _CloseLpnCommand; }
			set
			{
				if (Object.Equals(_CloseLpnCommand, value))  return;
				_CloseLpnCommand = value;
				OnPropertyChanged(nameof(CloseLpnCommand));
			}
		}

		ICommand _CodeReadingCommand;
		public ICommand CodeReadingCommand
		{
			get { return _CodeReadingCommand; }
			set
			{
				if (Object.Equals(_CodeReadingCommand, value))  return;
				_CodeReadingCommand = value;
				OnPropertyChanged(nameof(CodeReadingCommand));
			}
		}
		#endregion


		/// <summary>
		/// Set to true for the duration of Guardar and reset in its finally block.
		/// </summary>
		bool boolValidandoFechas = false;

		/// <summary>
		/// Setup order: LblAltUom is assigned through its setter, the commands are wired, the task
		/// is read from GlobalSetting, and then the two loads start without being awaited, so order
		/// lines and quality states arrive later and in either order, both toggling the shared
		/// IsBusy.
		/// </summary>
		public InboudTaskDetailViewModel()
		{
			Title = "Inbound Task";
			_tasksService = new AdmTasksService(new TasksService(), new SecurityService());
			// Runs the LblAltUom setter, which calls TxtCantidad_TextChanged; unless IsBusy is
			// already set, that call only sets IsBusy to false.
			LblAltUom = new Label();
			LPNCode = string.Empty;
			GenerateLpnCommand = new Command(GenerateLpnNextCode);
			DeleteLpnCommand = new Command(OnDeleteLpnCommand);
			GenerateCodeCommand = new Command(OnGenerateCodeCommand);
			DeleteCodeCommand = new Command(OnDeleteCodeCommand);
			ShowLblCantidad = new Command(OnShowLblCantidad);
			AceptarCommand = new Command(Guardar);
			SerialPageCommand = new Command(OnSerialPageCommand);
			FinishTaskCommand = new Command(OnFinishTaskCommand);
			CloseLpnCommand = new Command(OnCloseLpnCommand);
			CodeReadingCommand = new Command(OnCodeReadingCommand);
			IsDetailVisible = false;
			SelectedInboundTask = GlobalSetting.GetInstance().Task;
			LoadInboundOrderlines();
			LoadQualityStates();
			InitMessaginCenter();
		}

		/// <summary>
		/// Each subscription is removed before being added so that re-creating the handler does not
		/// stack duplicates. Where the subscriber key is a string literal, this also drops the
		/// handler left by an earlier instance of this view model; "EnterCodeInbound" is keyed by
		/// this instance, so only its own earlier subscription is removed.
		/// </summary>
		private void InitMessaginCenter()
		{
			MessagingCenter.Unsubscribe<string, VibInboundOrderlinesVo1>("SelectInboundCode", "SelectInboundCode");
			// Handles an order line chosen from the list: its MaiSku becomes the code, the item
			// configuration is loaded, the line is published to GlobalSetting, and its IolLot then
			// overrides the lot text the configuration set from column 14.
			MessagingCenter.Subscribe<string, VibInboundOrderlinesVo1>("SelectInboundCode", "SelectInboundCode", (sender, arg) =>
			{
				// Handlers marshal to the main thread because they change bound properties and UI
				// objects.
				Device.BeginInvokeOnMainThread(async () =>
				{
					Code = arg.MaiSku;
					IsDetailVisible = true;
					ClearForm();
					await LoadTaskConfiguration();
					GlobalSetting.GetInstance().InboundOrderlines = arg;
					TxtLote.Text = !String.IsNullOrEmpty(arg.IolLot) ? arg.IolLot : String.Empty;
				});
			});

			MessagingCenter.Unsubscribe<string>("ListSerialsTask", "ListSerialsTask");
			// Replaces the local serial list with the one stored in GlobalSetting and shows its
			// count as the received quantity.
			MessagingCenter.Subscribe<string>("ListSerialsTask", "ListSerialsTask", (sender) =>
			{
				Device.BeginInvokeOnMainThread(async () =>
				{
					SerialNumbers = GlobalSetting.GetInstance().TaskSerialNumbers;
					txtInboundQty.Text = SerialNumbers.Count.ToString();
				});
			});

			MessagingCenter.Unsubscribe<InboundTaskDetailPage, string>(this, "EnterCodeInbound");
			// Handles a code typed on the detail page; after the configuration load sets ItemId,
			// the order line with that item id is published, or an empty order line when none
			// matches or the list is not loaded.
			MessagingCenter.Subscribe<InboundTaskDetailPage, string>(this, "EnterCodeInbound", (sender, arg) =>
			{
				Device.BeginInvokeOnMainThread(async () =>
				{
					Code = arg;
					ClearForm();
					await LoadTaskConfiguration();
					GlobalSetting.GetInstance().InboundOrderlines = InboundOrderlinesList?.FirstOrDefault(l => l.IolItemId == ItemId) ?? new VibInboundOrderlinesVo1();
				});
			});

			MessagingCenter.Unsubscribe<string, string>("ParamCodeReadingInbound", "ParamCodeReadingInbound");
			// Puts the received text straight into the quantity entry.
			MessagingCenter.Subscribe<string, string>("ParamCodeReadingInbound", "ParamCodeReadingInbound", (sender, arg) =>
			{
				Device.BeginInvokeOnMainThread(async () =>
				{
					txtInboundQty.Text = arg;
				});
			});

			MessagingCenter.Unsubscribe<string>("LpnEnterKeyLocationInb", "LpnEnterKeyLocationInb");
			// Location entry confirmed: ValidateEnter decides between a direct lookup and the
			// two-scan rack position flow.
			MessagingCenter.Subscribe<string>("LpnEnterKeyLocationInb", "LpnEnterKeyLocationInb", (sender) =>
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					ValidateEnter();
				});
			});
		}

		/// <summary>
		/// Fetches the order lines of the task's TskOrderId for the selected node and recomputes
		/// the ordered and received totals and the progress values.
		/// </summary>
		private async void LoadInboundOrderlines()
		{
			IsBusy = true;
			try
			{

				// The loading dialog is hidden both after the response and in the catch block, so
				// it does not stay open on an exception.
				PageDialog.ShowLoading("Obteniendo Sku");
				LoginModel login = GlobalSetting.GetInstance().Login;
				TaskTemplateViewModel task = GlobalSetting.GetInstance().Task;

				HttpResponseMessage request = await ApiManager.GetInboundOrderlines(Convert.ToInt64(task.TskOrderId), login.selectedNode);

				PageDialog.HideLoading();
				if (!request.IsSuccessStatusCode)
				{
					if (!await IsRefreshToken(request))
					{
						NoSuccessApi("No se pudo obtener los datos");
						return;
					}

					// After a token refresh the load is retried. Each retry is another
					// fire-and-forget async call, as are the other calls' retries below.
					LoadInboundOrderlines();
					return;
				}

				var result = await ConvertListData<VibInboundOrderlinesVo1>(request);
				InboundOrderlinesList = new ObservableCollection<VibInboundOrderlinesVo1>(result);

				// Totals restart from zero so a reload, such as the one after each successful
				// Guardar, does not add onto the previous sums.
				PorcentQty = 0;
				PorcentQtyReceived = 0;
				Progress = 0;
				ProgressNumber = 0;

				foreach (VibInboundOrderlinesVo1 item in InboundOrderlinesList)
				{
					PorcentQty += item.IolQty;
					PorcentQtyReceived += item.IolQtyReceived;
				}

				// With nothing ordered the progress values stay at 0 and no division by zero takes
				// place.
				if (PorcentQty == 0)
				{
					return;
				}

				// Example: 30 received of 120 ordered gives Progress 0.2 (Decimal.Round takes 0.25
				// to the even digit) and ProgressNumber 25.0.
				decimal porcentaje = PorcentQtyReceived / PorcentQty;
				decimal decPogressNumber = porcentaje * 100;
				Progress = Decimal.Round(porcentaje, 1);
				ProgressNumber = Decimal.Round(decPogressNumber, 1);
			}
			catch (Exception)
			{
				PageDialog.HideLoading();
				NoSuccessApi("No se pudo obtener los datos");
			}
			finally
			{
				IsBusy = false;
			}
		}

		/// <summary>
		/// Copies the loaded order lines into GlobalSetting for the SKU page and navigates there;
		/// with no lines an alert is shown instead. It relies on InboundOrderlinesList having been
		/// loaded.
		/// </summary>
		public async void OnGenerateCodeCommand()
		{

			if (InboundOrderlinesList.Count != 0)
			{
				GlobalSetting.GetInstance().InboundOrderlinesList = InboundOrderlinesList.ToList();
				await Shell.Current.GoToAsync("/TaskSkuPage");
			}
			else
			{
				await PageDialog.AlertAsync("Ops, no se han encontrado codigos para mostrar", "Codigo", "Aceptar");
			}
		}

		/// <summary>
		/// Queries the detail rows for the current Code within the logged-in depot, owner and node
		/// and the task's TskRefId. Unlike the other loaders, it awaits its own retry after a token
		/// refresh. Exceptions are swallowed, leaving InboundOrderlineDetail as it was.
		/// </summary>
		private async Task LoadInboundOrderlineDetail()
		{
			IsBusy = true;
			try
			{
				LoginModel login = GlobalSetting.GetInstance().Login;

				InboundOrderlineDetailQuery Query = new InboundOrderlineDetailQuery();

				Query.PDepotId = (long)login.selectedDepot_id;
				Query.Node = GlobalSetting.GetInstance().Login.selectedNode;
				Query.POwnerId = (long)login.selectedOwner_id;
				Query.PTibId = Convert.ToInt64(GlobalSetting.GetInstance().Task.TskRefId);
				Query.PTextCode = Code;

				HttpResponseMessage request = await ApiManager.GetInboundOrderlineDetail(Query);
				if (!request.IsSuccessStatusCode)
				{
					if (!await IsRefreshToken(request))
					{
						NoSuccessApi("No se pudo obtener los datos");
						return;
					}

					await LoadInboundOrderlineDetail();
					return;
				}

				var result = await ConvertListData<string>(request);

				// The response strings are copied in order into a new array of the same length, so
				// row 0 stays the header.
				InboundOrderlineDetail = new string[result.Count];
				int index = 0;

				foreach (string item in result)
				{
					InboundOrderlineDetail[index] = item;
					index++;
				}
			}
			catch (Exception)
			{
				//ignore
			}
			finally
			{
				IsBusy = false;
			}
		}

		/// <summary>
		/// Asks the API for the next LPN code on the selected node and takes the first returned
		/// string; an empty reply sets LPNCode to null.
		/// </summary>
		public async void GenerateLpnNextCode()
		{
			IsBusy = true;
			try
			{
				LoginModel login = GlobalSetting.GetInstance().Login;

				HttpResponseMessage request = await ApiManager.GetLpnNextCode(login.selectedNode);
				if (!request.IsSuccessStatusCode)
				{
					if (!await IsRefreshToken(request))
					{
						NoSuccessApi("No se pudo obtener los datos");
						return;
					}

					GenerateLpnNextCode();
					return;
				}

				var result = await ConvertListData<string>(request);
				LPNCode = result.FirstOrDefault();
			}
			catch (Exception)
			{
				//ignore
			}
			finally
			{
				IsBusy = false;
			}
		}


		/// <summary>
		/// Loads the quality states for the selected owner; LoadTaskConfiguration later picks the
		/// item's state out of this list by QstId.
		/// </summary>
		private async void LoadQualityStates()
		{
			IsBusy = true;

			try
			{
				LoginModel login = GlobalSetting.GetInstance().Login;

				HttpResponseMessage request = await ApiManager.GetQAStatesByOwner(login.selectedOwner_id, login.selectedNode);
				if (!request.IsSuccessStatusCode)
				{
					if (!await IsRefreshToken(request))
					{
						NoSuccessApi("No se pudo obtener los datos");
						return;
					}

					LoadQualityStates();
					return;
				}

				var result = await ConvertListData<TmtQualityState>(request);
				QualityStatesList = new ObservableCollection<TmtQualityState>(result);
			}
			catch (Exception)
			{
				//ignore
			}
			finally
			{
				IsBusy = false;
			}
		}

		/// <summary>
		/// Parses the detail rows of the current code into the form. The header row's columns from
		/// 30 onwards name additional fields whose settings sit in the same columns of row 1; every
		/// data row then fills the item properties, labels, panel visibility and serial list.
		/// Callers run ClearForm first, because this method only ever shows panels. Any exception
		/// ends the parse silently with the form partly filled.
		/// </summary>
		private async Task LoadTaskConfiguration()
		{
			try
			{
				string Spliter = "|";
				string SpliterSerial = ",";
				string SpliterCampoAdicional = "~";

				await LoadInboundOrderlineDetail();
				var Datos = InboundOrderlineDetail;

				// The first row is always the header, so a one-row result means no item matched
				// the code. The array is not cleared between calls.
				if (Datos != null && Datos.Count() == 1)
				{
					PageDialog.Toast("No se ha encontrado codigo");
					OnDeleteCodeCommand();
					return;
				}

				IsDetailVisible = true;
				bool HasSerialNumbers = false;
				SerialNumbers = new List<SerialNumber>();

				if (Datos != null)
				{
					CmbLista = null;
					// Every data row overwrites the same item properties, so the last row wins,
					// while serial numbers from all rows accumulate in one list.
					for (int y = 0; y <= Datos.Length - 1; y++)
					{
						if (y == 0)
						{
							ListadoDatosAdicionales = new List<ComboBoxControl>();
							try
							{
								// Each additional-field cell of row 1 is split on "~" into six
								// parts: id, list id, tag value, default value, read-only and
								// required; the first four become "0" when empty. A cell with
								// fewer parts throws, and the inner catch keeps the fields built
								// so far.
								for (int AddtionalIndex = 30; AddtionalIndex <= Datos[y].Split(Spliter).Length - 1; AddtionalIndex++)
								{
									CmbLista = new ComboBoxControl();
									CmbLista.Nombre = Datos[y].Split(Spliter)[AddtionalIndex];
									CmbLista.Text = Datos[y].Split(Spliter)[AddtionalIndex] + ":";
									CmbLista.Id = string.IsNullOrEmpty(Datos[1].Split(Spliter)[AddtionalIndex].Split(SpliterCampoAdicional)[0]) ? "0" : Datos[1].Split(Spliter)[AddtionalIndex].Split(SpliterCampoAdicional)[0];
									CmbLista.IdLista = string.IsNullOrEmpty(Datos[1].Split(Spliter)[AddtionalIndex].Split(SpliterCampoAdicional)[1]) ? "0" : Datos[1].Split(Spliter)[AddtionalIndex].Split(SpliterCampoAdicional)[1];
									CmbLista.ValorEtiqueta = string.IsNullOrEmpty(Datos[1].Split(Spliter)[AddtionalIndex].Split(SpliterCampoAdicional)[2]) ? "0" : Datos[1].Split(Spliter)[AddtionalIndex].Split(SpliterCampoAdicional)[2];
									CmbLista.ValorPorDefecto = string.IsNullOrEmpty(Datos[1].Split(Spliter)[AddtionalIndex].Split(SpliterCampoAdicional)[3]) ? "0" : Datos[1].Split(Spliter)[AddtionalIndex].Split(SpliterCampoAdicional)[3];
									CmbLista.SoloLectura = Datos[1].Split(Spliter)[AddtionalIndex].Split(SpliterCampoAdicional)[4];
									CmbLista.Requerido = Datos[1].Split(Spliter)[AddtionalIndex].Split(SpliterCampoAdicional)[5];
									ListadoDatosAdicionales.Add(CmbLista);
								}
							}
							catch (Exception)
							{
								//ignore
							}
						}
						else
						{
							// Column layout used below: 1 item id, 2 SKU, 4 description, 6 to 10
							// units and inbound multiplier, 11 quality state id, 13 to 20 the four
							// flag/value pairs, 21 and 22 serial flag and list, 25 quantity, 26 to
							// 28 packing, 29 EAN.
							ItemLine = Datos[y].Split(Spliter);
							ItemId = Convert.ToInt64(Datos[y].Split(Spliter)[1]);
							UomHandlingId = Datos[y].Split(Spliter)[6];
							UomHandlingDescription = Datos[y].Split(Spliter)[7];
							UomInboundId = Datos[y].Split(Spliter)[8];
							UomInboundDescription = Datos[y].Split(Spliter)[9];
							// Convert.ToDecimal uses the current culture; a non-numeric cell
							// throws into the outer catch.
							UomInboundEachValue = Convert.ToDecimal(Datos[y].Split(Spliter)[10]);
							UomPackingId = Datos[y].Split(Spliter)[26];
							UomPackingDescription = Datos[y].Split(Spliter)[27];
							MaiPackaging = Convert.ToDecimal(Datos[y].Split(Spliter)[28]);
							LblSku.Text = Datos[y].Split(Spliter)[2];
							// The SKU2 column index is taken from a GlobalSetting constant rather
							// than a fixed number.
							ItemSku2 = Datos[y].Split(Spliter)[GlobalSetting.InventoryStructure_MAI_SKU2];
							TxtDescripcion.Text = Datos[y].Split(Spliter)[4];
							txtInboundQty.Text = Datos[y].Split(Spliter)[25];
							LblUoM.Text = Datos[y].Split(Spliter)[9].Trim();
							TxtLote.Text = Datos[y].Split(Spliter)[14];
							TxtFechaFabricacion.Text = Datos[y].Split(Spliter)[16];
							TxtFechaVencimiento.Text = Datos[y].Split(Spliter)[18];
							TxtPeso.Text = Datos[y].Split(Spliter)[20];

							// Three cases: handling differs from inbound, so the label shows the
							// handling unit and the panels stay as they are; handling equals
							// inbound but inbound differs from packing, so the secondary unit
							// panel, label and quantity panel are shown; all three equal, so the
							// secondary quantity button is hidden.
							if (UomHandlingId != UomInboundId)
							{
								LblAltUom.Text = UomHandlingDescription;
							}
							else if (UomInboundId != UomPackingId)
							{
								LblAltUom.Text = UomPackingDescription;
								PnlUnidadSecundaria.Visible = true;
								LblAltUom.IsVisible = true;
								pnlAltQty.Visible = true;
							}
							else
							{
								btnPanelAltQty.IsVisible = false;
							}

							// The quality state panel is shown for every item that has a data row.
							pnlEstado.Visible = true;
							MaiLot = Datos[y].Split(Spliter)[13];
							MaiCreatedDate = Datos[y].Split(Spliter)[15];
							MaiExpiryDate = Datos[y].Split(Spliter)[17];
							MaiWeighing = Datos[y].Split(Spliter)[19];
							EanCode = Datos[y].Split(Spliter)[29];

							if (MaiLot == Yes)
							{
								PnlLote.Visible = true;
							}

							if (MaiCreatedDate == Yes)
							{
								PnlFabricacion.Visible = true;
							}

							if (MaiExpiryDate == Yes)
							{
								PnlVencimiento.Visible = true;
							}

							if (MaiWeighing == Yes)
							{
								PnlPeso.Visible = true;
							}

							// An empty column 11 leaves QualityState as ClearForm left it,
							// normally null, so Guardar will ask for a state.
							if (Datos[y].Split(Spliter)[11] != string.Empty)
							{
								long? QualityStateId = Convert.ToInt64(Datos[y].Split(Spliter)[11]);
								// This only finds a match if QualityStatesList has already loaded.
								// That list is filled by an async call started from the
								// constructor, which does not wait for it; until then the state
								// stays unset.
								QualityState = QualityStatesList?.Where(q => q.QstId == QualityStateId).FirstOrDefault();
							}

							MaiSerialNumber = Datos[y].Split(Spliter)[21].ToString();
							// Serial mode: the quantity entry is disabled and its value becomes
							// the number of serials collected, so Guardar receives the count
							// rather than a typed amount.
							if (MaiSerialNumber == Yes)
							{
								HasSerialNumbers = true;
								txtInboundQty.IsEnabled = false;
								LnkCantidad.IsVisible = true;
								LblCantidad.IsVisible = false;
								txtInboundQty.Text = "";
								txtAltQty.Text = "";

								// Column 22 is split on ","; empty entries are skipped. For
								// example "S1,,S2" gives two serials and the quantity "2".
								// Duplicate removal depends on how SerialNumber defines equality.
								var data = Datos[y].Split(Spliter)[22].ToString().Split(SpliterSerial);
								if (data.Length > 0)
								{
									foreach (var item in data)
									{
										if (!string.IsNullOrEmpty(item))
										{
											if (!SerialNumbers.Contains(new SerialNumber { DisplayName = item }))
											{
												SerialNumbers.Add(new SerialNumber { DisplayName = item });
											}
										}
									}
									txtInboundQty.Text = SerialNumbers.Count.ToString();
								}
							}
							else
							{
								txtInboundQty.IsEnabled = true;
								LblCantidad.IsVisible = true;
								LnkCantidad.IsVisible = false;
							}
						}
					}
					// Serial items publish the list and open the serial page; other items ask the
					// view to focus the quantity entry.
					if (HasSerialNumbers)
					{
						GlobalSetting.GetInstance().TaskSerialNumbers = SerialNumbers;
						OnSerialPageCommand();
					}
					else
					{
						MessagingCenter.Send("SetFocusInbTsk", "SetFocusInbTsk", "txtInboundQty");
					}
				}
				else
				{
					// Reached when the detail rows were never loaded.
					await Shell.Current.DisplayAlert("Error", "El código ingresado no existe", "OK");

				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Refreshes the secondary-unit label from the typed quantity, but only while IsBusy is
		/// set, and always leaves IsBusy false. Parse or arithmetic failures, including a zero
		/// MaiPackaging, are swallowed with the label unchanged.
		/// </summary>
		private void TxtCantidad_TextChanged()
		{
			if (IsBusy)
			{
				IsBusy = true;
				try
				{
					if (!string.IsNullOrEmpty(txtInboundQty.Text))
					{
						decimal inboundQty = Convert.ToDecimal(txtInboundQty.Text);
						int MultipleVarInt = 0;
						int SimpleVarInt = 0;

						if (UomHandlingId != UomInboundId)
						{
							LblAltUom.Text = UomHandlingDescription;
							PnlUnidadSecundaria.Visible = true;
						}
						else if (UomInboundId != UomPackingId)
						{
							// Packing split example: quantity 25 with MaiPackaging 12 gives 2
							// packages and remainder 1. Convert.ToInt32 rounds the remainder to
							// the nearest integer, ties to even, so 25.5 gives a remainder of 1.5
							// that shows as 2.
							MultipleVarInt = (int)Math.Floor(inboundQty / MaiPackaging);
							SimpleVarInt = Convert.ToInt32(inboundQty % MaiPackaging);
							LblAltUom.Text = MultipleVarInt + " " + UomPackingDescription.Trim() + "  " + SimpleVarInt + " " + UomHandlingDescription;
							PnlUnidadSecundaria.Visible = true;
						}
					}
				}
				catch (Exception)
				{
					//ignore
				}
			}
			IsBusy = false;
		}

		/// <summary>
		/// Validates the receipt in a fixed order (LPN, code, quantity, lot, quality state, dates,
		/// weight). Each failure shows an alert, sends "SetFocusInbTsk" with the name of the field
		/// to focus, and stops. Then two confirmations are asked, the quantities are combined, and
		/// the line is posted. Any exception, including parse errors in the quantities or dates,
		/// ends in the catch alert.
		/// </summary>
		private async void Guardar()
		{

			try
			{
				boolValidandoFechas = true;

				decimal Peso = 0;
				string JsonAdicionales = string.Empty;

				int dayFab = 0;
				int monthFab = 0;
				int yearFab = 0;

				int dayVen = 0;
				int monthVen = 0;
				int yearVen = 0;


				if (string.IsNullOrEmpty(LPNCode))
				{
					await Shell.Current.DisplayAlert("Alert", "Es necesario ingresar el Lpn", "OK");
					MessagingCenter.Send("SetFocusInbTsk", "SetFocusInbTsk", "TxtLpn");
					return;
				}

				if (string.IsNullOrEmpty(Code.ToString()))
				{
					await Shell.Current.DisplayAlert("Alert", "Es necesario ingresar el código", "OK");
					MessagingCenter.Send("SetFocusInbTsk", "SetFocusInbTsk", "TxtCodigo");
					return;
				}

				// At least one of the two quantity entries must hold text; an empty main entry is
				// then treated as "0".
				if (string.IsNullOrEmpty(txtInboundQty.Text) && string.IsNullOrEmpty(txtAltQty.Text))
				{
					await Shell.Current.DisplayAlert("Alert", "Es necesario ingresar la cantidad", "OK");
					MessagingCenter.Send("SetFocusInbTsk", "SetFocusInbTsk", "txtInboundQty");
					return;
				}

				if (string.IsNullOrEmpty(txtInboundQty.Text))
					txtInboundQty.Text = "0";

				// Example: text "3" with UomInboundEachValue 12 gives 36. decimal.Parse uses the
				// current culture and throws on non-numeric text.
				numInboundQty = decimal.Parse(txtInboundQty.Text) * UomInboundEachValue;

				if (!string.IsNullOrEmpty(txtAltQty.Text))
					numAltQty = decimal.Parse(txtAltQty.Text);
				else
					numAltQty = 0;

				// The combined quantity must be positive; the secondary quantity is added here
				// without unit conversion, only for this check.
				if (numAltQty + numInboundQty <= 0)
				{
					await Shell.Current.DisplayAlert("Alert", "La cantidad ingresada no es permitida", "OK");
					MessagingCenter.Send("SetFocusInbTsk", "SetFocusInbTsk", "txtInboundQty");
					return;
				}

				// Optional fields are required only when LoadTaskConfiguration showed their panels
				// from Yes flags.
				if (PnlLote.Visible)
				{
					if (string.IsNullOrEmpty(TxtLote.Text))
					{
						await Shell.Current.DisplayAlert("Alert", "Es necesario ingresar el lote", "OK");
						MessagingCenter.Send("SetFocusInbTsk", "SetFocusInbTsk", "TxtLote");
						return;
					}
				}

				if (QualityState == null)
				{
					await Shell.Current.DisplayAlert("Alert", "Es necesario seleccionar el estado de calidad", "OK");
					MessagingCenter.Send("SetFocusInbTsk", "SetFocusInbTsk", "CmbQualityStates");
					return;
				}

				if (PnlFabricacion.Visible)
				{
					if (string.IsNullOrEmpty(TxtFechaFabricacion.Text))
					{
						await Shell.Current.DisplayAlert("Alert", "Es necesario ingresar la fecha de fabricación", "OK");
						MessagingCenter.Send("SetFocusInbTsk", "SetFocusInbTsk", "TxtFechaFabricacion");
						return;
					}

					// Dates are checked as three "/"-separated numeric parts taken as day, month
					// and year. Text with fewer than three parts throws an IndexOutOfRange, and the
					// outer catch alerts the user.
					if (!IsNumeric(TxtFechaFabricacion.Text.Split('/')[0]))
					{
						await Shell.Current.DisplayAlert("Alert", "Es necesario ingresar una fecha de fabricación valida", "OK");
						MessagingCenter.Send("SetFocusInbTsk", "SetFocusInbTsk", "TxtFechaFabricacion");
						return;
					}

					if (!IsNumeric(TxtFechaFabricacion.Text.Split("/")[1]))
					{
						await Shell.Current.DisplayAlert("Alert", "Es necesario ingresar una fecha de fabricación valida", "OK");
						MessagingCenter.Send("SetFocusInbTsk", "SetFocusInbTsk", "TxtFechaFabricacion");
						return;
					}

					if (!IsNumeric(TxtFechaFabricacion.Text.Split("/")[2]))
					{
						await Shell.Current.DisplayAlert("Alert", "Es necesario ingresar una fecha de fabricación valida", "OK");
						MessagingCenter.Send("SetFocusInbTsk", "SetFocusInbTsk", "TxtFechaFabricacion");
						return;
					}

					dayFab = Convert.ToInt32(TxtFechaFabricacion.Text.Split("/")[0]);
					monthFab = Convert.ToInt32(TxtFechaFabricacion.Text.Split("/")[1]);
					yearFab = Convert.ToInt32(TxtFechaFabricacion.Text.Split("/")[2]);

					// Util.ValidarFecha decides whether the day, month and year form a valid date;
					// only then does the DateTime constructor below run, so it does not throw for
					// an invalid day or month.
					if (Util.ValidarFecha(dayFab, monthFab, yearFab))
					{
						Util.CTypeDate(TxtFechaFabricacion.Text, "dd/MM/yyyy");
					}
					else
					{
						await Shell.Current.DisplayAlert("Alert", "Es necesario ingresar una fecha de fabricación valida", "OK");
						MessagingCenter.Send("SetFocusInbTsk", "SetFocusInbTsk", "TxtFechaFabricacion");
						return;
					}

					// The date is built from its day, month and year and compared with today,
					// whatever the device culture.
					if (new DateTime(yearFab, monthFab, dayFab) > DateTime.Today)
					{
						await Shell.Current.DisplayAlert("Alert", "La fecha de fabricación no puede ser mayor a la fecha actual", "OK");
						MessagingCenter.Send("SetFocusInbTsk", "SetFocusInbTsk", "TxtFechaFabricacion");
						return;
					}
				}

				if (PnlVencimiento.Visible)
				{
					if (string.IsNullOrEmpty(TxtFechaVencimiento.Text))
					{
						await Shell.Current.DisplayAlert("Alert", "Es necesario ingresar la fecha de vencimiento", "OK");
						MessagingCenter.Send("SetFocusInbTsk", "SetFocusInbTsk", "TxtFechaVencimiento");
						return;
					}

					// The expiry date goes through the same three-part numeric check as the
					// manufacture date.
					if (!IsNumeric(TxtFechaVencimiento.Text.Split("/")[0]))
					{
						await Shell.Current.DisplayAlert("Alert", "Es necesario ingresar una fecha de vencimiento valida", "OK");
						MessagingCenter.Send("SetFocusInbTsk", "SetFocusInbTsk", "TxtFechaVencimiento");
						return;
					}

					if (!IsNumeric(TxtFechaVencimiento.Text.Split("/")[1]))
					{
						await Shell.Current.DisplayAlert("Alert", "Es necesario ingresar una fecha de vencimiento valida", "OK");
						MessagingCenter.Send("SetFocusInbTsk", "SetFocusInbTsk", "TxtFechaVencimiento");
						return;
					}

					if (!IsNumeric(TxtFechaVencimiento.Text.Split("/")[2]))
					{
						await Shell.Current.DisplayAlert("Alert", "Es necesario ingresar una fecha de vencimiento valida", "OK");
						MessagingCenter.Send("SetFocusInbTsk", "SetFocusInbTsk", "TxtFechaVencimiento");
						return;
					}

					dayVen = Convert.ToInt32(TxtFechaVencimiento.Text.Split("/")[0]);
					monthVen = Convert.ToInt32(TxtFechaVencimiento.Text.Split("/")[1]);
					yearVen = Convert.ToInt32(TxtFechaVencimiento.Text.Split("/")[2]);

					if (Util.ValidarFecha(dayVen, monthVen, yearVen))
					{
						Util.CTypeDate(TxtFechaVencimiento.Text, "dd/MM/yyyy");
					}
					else
					{
						await Shell.Current.DisplayAlert("Alert", "Es necesario ingresar una fecha de vencimiento valida", "OK");
						MessagingCenter.Send("SetFocusInbTsk", "SetFocusInbTsk", "TxtFechaVencimiento");
						return;
					}
				}

				// Checked only when both dates were required; equal dates pass, as only an expiry
				// strictly before manufacture is rejected.
				if (PnlFabricacion.Visible && PnlVencimiento.Visible)
				{
					if (new DateTime(yearVen, monthVen, dayVen) < new DateTime(yearFab, monthFab, dayFab))
					{
						await Shell.Current.DisplayAlert("Alert", "La fecha de vencimiento debe ser mayor a la de fabricación", "OK");
						MessagingCenter.Send("SetFocusInbTsk", "SetFocusInbTsk", "TxtFechaVencimiento");
						return;
					}
				}

				if (PnlPeso.Visible)
				{
					if (string.IsNullOrEmpty(TxtPeso.Text))
					{
						await Shell.Current.DisplayAlert("Alert", "Es necesario ingresar el peso", "OK");
						MessagingCenter.Send("SetFocusInbTsk", "SetFocusInbTsk", "TxtPeso");
						return;
					}
					else
					{
						// Peso stays 0 when the weight panel is hidden.
						Peso = Util.CTypeDecimal(TxtPeso.Text);
					}
				}

				// First confirmation. Cancelling either dialog leaves the form untouched, so the
				// user can edit and save again.
				if (await PageDialog.ConfirmAsync("Esta seguro que desea confirmar el LPN", "Alert", "Aceptar", "Cancelar"))
				{
					// Serials are joined with "^"; for example S1, S2 and S3 become "S1^S2^S3". An
					// empty list gives an empty string.
					string SerialNumbersString = string.Empty;
					foreach (SerialNumber serialNumber in SerialNumbers)
					{
						if (!string.IsNullOrEmpty(SerialNumbersString))
						{
							SerialNumbersString += "^";
						}
						SerialNumbersString += serialNumber.DisplayName;
					}

					// The secondary quantity is folded into the total in the same three cases as
					// the label: as-is when handling differs from inbound, times MaiPackaging when
					// only inbound differs from packing, and ignored otherwise. Example: 2 typed
					// with multiplier 1, 3 secondary, MaiPackaging 12 gives 2 + 36 = 38.
					if (UomHandlingId != UomInboundId)
					{
						numInboundQty = numInboundQty + numAltQty;
					}
					else if (UomInboundId != UomPackingId)
					{
						numInboundQty = numInboundQty + (numAltQty * MaiPackaging);
					}

					// The total goes through a string round-trip with Util.CTypeNDecimal; an empty
					// result stops the save with an alert.
					decimal? Cantidad_Real = Util.CTypeNDecimal(numInboundQty.ToString());

					if (!Cantidad_Real.HasValue)
					{
						await Shell.Current.DisplayAlert("Acción no permitida", "Ingrese la Cantidad", "OK");
						return;
					}
					UomPackingDescription = UomPackingDescription;
					// GetFormatQty divides by UomPackingEachValue, so it must hold the package
					// size before the message is built.
					UomPackingEachValue = MaiPackaging;
					string message = $"Confirmar {GetFormatQty(Cantidad_Real)}!";
					if (await PageDialog.ConfirmAsync(message, "Confirmar", "Aceptar", "Cancelar"))
					{
						LoginModel login = GlobalSetting.GetInstance().Login;
						// Qty and Wheigh are sent as whole numbers through Convert.ToInt64, which
						// rounds to the nearest integer with ties to even, so 2.5 becomes 2 and
						// 3.5 becomes 4. Blank date texts are sent as empty strings.
						CreateInboundLineQuery Query = new CreateInboundLineQuery()
						{
							Node = login.selectedNode,
							User = login.user_name,
							OwnerId = (long)login.selectedOwner_id,
							DepotId = (long)login.selectedDepot_id,
							TibId = Convert.ToInt64(SelectedInboundTask.TskRefId),
							ItemId = ItemId,
							LpnCode = LPNCode,
							Qty = Convert.ToInt64(numInboundQty),
							Lot = TxtLote.Text.Trim(),
							CreatedDate = TxtFechaFabricacion.Text.Trim() == string.Empty ? string.Empty : TxtFechaFabricacion.Text,
							ExpDate = TxtFechaVencimiento.Text.Trim() == string.Empty ? string.Empty : TxtFechaVencimiento.Text,
							Wheigh = Convert.ToInt64(Peso),
							SerialNumbers = SerialNumbersString,
							QaStateId = Convert.ToInt64(QualityState.QstId),
							Fields = JsonAdicionales,
						};

						HttpResponseMessage request = await ApiManager.CreateInboundLine(Query);
						if (!request.IsSuccessStatusCode)
						{
							if (!await IsRefreshToken(request))
							{
								NoSuccessApi("No se pudo obtener los datos");
								return;
							}

							// The retry calls Guardar again from the start, so all checks and both
							// confirmation dialogs run again.
							Guardar();
							return;
						}

						var resultPack = await ConvertListData<string>(request);
						// Only the first reply string is read; the save counts as done when its
						// upper-cased text contains "SUCCESS", otherwise that text is shown as the
						// error.
						string MSG = resultPack[0].ToUpper();
						if (!MSG.Contains("SUCCESS"))
						{
							await Shell.Current.DisplayAlert("Ha ocurrido un error", MSG, "OK");
							return;
						}
						else
						{
							// After success the progress is reloaded and the item section is
							// cleared; LPNCode is kept, so further items go into the same LPN
							// until it is closed.
							LoadInboundOrderlines();
							OnDeleteCodeCommand();
							PageDialog.Toast("Guardado exitosamente");
						}
					}
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
				await PageDialog.AlertAsync(ex.Message, "Alerta", "Aceptar");
			}
			finally
			{
				boolValidandoFechas = false;
			}
		}

		/// <summary>
		/// Resets the item entries and hides the optional panels so that the next configuration
		/// load starts clean. Code, LPNCode, the unit ids and the serial list are left as they are.
		/// </summary>
		private void ClearForm()
		{
			txtInboundQty.Text = "";
			txtAltQty.Text = "";
			LblSku.Text = "";
			LblAltUom.Text = "";
			LblUoM.Text = "";
			QualityState = null;
			TxtLote.Text = "";
			TxtFechaFabricacion.Text = "";
			TxtFechaVencimiento.Text = "";
			TxtPeso.Text = "";
			btnPanelAltQty.IsVisible = true;
			pnlAltQty.Visible = false;
			txtAltQty.IsVisible = false;
			pnlEstado.Visible = false;
			PnlLote.Visible = false;
			PnlFabricacion.Visible = false;
			PnlVencimiento.Visible = false;
			PnlPeso.Visible = false;
		}

		/// <summary>
		/// Builds the quantity text for the confirmation. With equal handling and inbound units it
		/// is the amount and the handling unit. Otherwise it is split into packages and single
		/// units: 38 with a package size of 12 gives "\n3 &lt;packing&gt;\n2 &lt;handling&gt;". The
		/// second line is omitted when the remainder is 0.
		/// </summary>
		private string GetFormatQty(decimal? Cantidad)
		{
			string Valor = string.Empty;
			if (UomHandlingId == UomInboundId)
			{
				Valor = Cantidad + " " + UomHandlingDescription;
			}
			else
			{
				decimal PackageQty = (int)Math.Floor(Convert.ToDecimal(Cantidad / UomPackingEachValue));
				decimal SingleQty = Convert.ToInt32(Cantidad % UomPackingEachValue);
				Valor = "\n" + PackageQty + " " + UomPackingDescription.Trim();

				if (SingleQty > 0)
				{
					Valor = Valor + "\n" + SingleQty + " " + UomHandlingDescription;
				}
			}
			return Valor;
		}

		/// <summary>
		/// Every character must satisfy char.IsNumber, so an empty part, as between two adjacent
		/// slashes, passes here and then fails in Convert.ToInt32 inside Guardar's catch. Non-ASCII
		/// numeric characters also pass this check.
		/// </summary>
		private bool IsNumeric(string value)
		{
			return value.All(char.IsNumber);
		}

		/// <summary>
		/// The ConfigsAdmin entry with Fod_Id 1 chooses between the IMEI page and the plain serial
		/// page; the plain serial page is used when no such entry exists.
		/// </summary>
		private async void OnSerialPageCommand()
		{
			VmtmFeatureOwnerDepot Config = GlobalSetting.GetInstance().ConfigsAdmin.Where(c => c.Fod_Id == 1).FirstOrDefault();
			if (Config != null)
			{
				string route = Config.ValueBool ? nameof(SerialImeiNumbersPage) : nameof(SerialNumbersPage);
				await Shell.Current.GoToAsync($"/{route}");
			}
			else
			{
				await Shell.Current.GoToAsync($"/{nameof(SerialNumbersPage)}");
			}
		}

		/// <summary>
		/// Toggles the location entry used to close the LPN and asks the view to focus it.
		/// </summary>
		private async void OnCloseLpnCommand()
		{
			IsLocationVisible = !IsLocationVisible;
			MessagingCenter.Send("SetFocusInbTsk", "SetFocusInbTsk", "LocationInbound");
		}

		/// <summary>
		/// Blank input is ignored. Rack-style codes go through the two-scan flow in
		/// QueryRackPosition; other codes go straight to SearchLocation.
		/// </summary>
		private void ValidateEnter()
		{
			if (string.IsNullOrWhiteSpace(LocationInbound))
			{
				return;
			}

			// Codes that look like rack positions are built from two scans before the lookup.
			// Other codes go straight to the location lookup.
			if (!IsRackPositionCode(LocationInbound))
			{
				SearchLocation();
			}
			else
			{
				QueryRackPosition(LocationInbound);
			}
		}

		/// <summary>
		/// True for codes starting with "(91)" or matching the pattern anchored only at the start:
		/// alphanumerics, hyphens, digits, hyphens, then a digit from 1 to 9. "AB-12-3" and
		/// "AB-12-3X" match; "AB-12" and "AB-12-0" do not.
		/// </summary>
		public static bool IsRackPositionCode(string Code)
		{
			if (Code.StartsWith("(91)"))
			{
				return true;
			}
			else
			{
				string RegexPattern = "^[A-Z0-9a-z]+[-]+[0-9]+[-]+[1-9]";
				return Regex.Matches(Code, RegexPattern, RegexOptions.IgnorePatternWhitespace).Count > 0;
			}
		}

		/// <summary>
		/// The first and second scans of a rack position pair, kept across calls to
		/// QueryRackPosition.
		/// </summary>
		string _Lectura1, _Lectura2;
		string Lectura1
		{
			get { return _Lectura1; }
			set
			{
				if (_Lectura1 == value) return;
				_Lectura1 = value;
				OnPropertyChanged(nameof(Lectura1));
			}
		}
		string Lectura2
		{
			get { return _Lectura2; }
			set
			{
				if (_Lectura2 == value) return;
				_Lectura2 = value;
				OnPropertyChanged(nameof(Lectura2));
			}
		}

		ObservableCollection<VlyLocationsVo1> _VlyLocationsVo1List;
		public ObservableCollection<VlyLocationsVo1> VlyLocationsVo1List
		{
			get { return _VlyLocationsVo1List; }
			set
			{
				if (Equals(_VlyLocationsVo1List, value)) return;
				_VlyLocationsVo1List = value;
				OnPropertyChanged(nameof(VlyLocationsVo1List));
			}
		}

		ObservableCollection<VlyLocationsVo1> _VlyLocationResult;
		public ObservableCollection<VlyLocationsVo1> VlyLocationResult
		{
			get { return _VlyLocationResult; }
			set
			{
				if (Equals(_VlyLocationResult, value)) return;
				_VlyLocationResult = value;
				OnPropertyChanged(nameof(VlyLocationResult));
			}
		}

		/// <summary>
		/// Never set in this class, so it keeps its default of false and QueryRackPosition builds
		/// the position.
		/// </summary>
		public bool WorkOffline;
		private LocationTypes LocationType;

		/// <summary>
		/// Location reference and type chosen by SearchLocation; CloseLpn sends both.
		/// </summary>
		long _lnLocationId;
		private long lnLocationId
		{
			get { return _lnLocationId; }
			set
			{
				if (_lnLocationId == value) return;
				_lnLocationId = value;
				OnPropertyChanged(nameof(lnLocationId));
			}
		}

		string _strLoactionType;
		private string strLoactionType
		{
			get { return _strLoactionType; }
			set
			{
				if (String.Equals(_strLoactionType, value, StringComparison.Ordinal)) return;
				_strLoactionType = value;
				OnPropertyChanged(nameof(strLoactionType));
			}
		}

		/// <summary>
		/// Combines two scans into one location code. The first scan is stored and the method
		/// returns. When the entry then contains that first scan, the rest of the text is taken as
		/// the second scan; anything else restarts the pair with the current text as the first
		/// scan. A scan containing ")" is the position label and one containing "-" is the height
		/// label.
		/// </summary>
		private void QueryRackPosition(string Code)
		{

			try
			{
				if (string.IsNullOrEmpty(Lectura1))
				{
					Lectura1 = LocationInbound;
					return;
				}

				if (string.IsNullOrEmpty(Lectura2) && LocationInbound.Contains(Lectura1))
				{
					Lectura2 = LocationInbound.Replace(Lectura1, "");
					LocationInbound = string.Empty;
				}
				else
				{
					Lectura1 = LocationInbound;
					Lectura2 = string.Empty;
					VlyLocationsVo1List = null;
					VlyLocationResult = null;
					return;
				}

				// Two identical reads are rejected and the entry is cleared, keeping Lectura1 so
				// the next read can complete the pair.
				if (Lectura1 == Lectura2)
				{
					Shell.Current.DisplayAlert("Alerta", "Lectura duplicada de la etiqueta", "OK");
					LocationInbound = string.Empty;
					return;
				}
				VlyLocationsVo1List = null;
				VlyLocationResult = null;

				int iPosAlt, iPosPosition;
				string strCodeAltura, strCodigoPosicion;
				strCodeAltura = "";
				strCodigoPosicion = "";
				iPosPosition = Lectura1.ToLower().IndexOf(")");
				iPosAlt = Lectura1.ToLower().IndexOf("-");
				if (iPosPosition >= 0)
				{
					strCodigoPosicion = Lectura1;
				}
				else if (iPosAlt >= 0)
				{
					strCodeAltura = Lectura1;
				}
				else
				{
					Shell.Current.DisplayAlert("Alerta", "La primera lectura no corresponde a una etiqueta de posicion o de altura", "OK");
					LocationInbound = string.Empty;
					return;
				}
				iPosPosition = Lectura2.ToLower().IndexOf(")");
				iPosAlt = Lectura2.ToLower().IndexOf("-");

				if (iPosPosition >= 0)
				{
					strCodigoPosicion = Lectura2;
				}
				else if (iPosAlt >= 0)
				{
					strCodeAltura = Lectura2;

				}
				else
				{
					Shell.Current.DisplayAlert("Alerta", "La segunda lectura no corresponde a una etiqueta de posicion o de altura", "OK");
					LocationInbound = string.Empty;
					return;
				}

				// Example: height label "A-3-2" and position label "(91)15" give rack "A", rack
				// number 3, position 15 and height 2, so "A-3-15-2"; with height 1 the suffix is
				// dropped, giving "A-3-15". If both scans are the same kind, one of the labels
				// stays empty, the parse throws and the catch only logs it.
				if (!WorkOffline)
				{
					string strRack = strCodeAltura.Split("-")[0];
					long lnRack = long.Parse(strCodeAltura.Split("-")[1]);
					long lnPosition = long.Parse(strCodigoPosicion.Remove(0, strCodigoPosicion.IndexOf(")") + 1));
					long lnHeight = long.Parse(strCodeAltura.Split("-")[2]);
					string strPosition = strRack + "-" + lnRack.ToString() + "-" + lnPosition.ToString();
					if (lnHeight > 1)
					{
						strPosition = strPosition + "-" + lnHeight.ToString();
					}

					LocationInbound = strPosition;
					SearchLocation();

				}
			}
			catch (Exception ex)
			{
				System.Console.WriteLine(ex.ToString());
			}
		}


		/// <summary>
		/// Looks up one location by LocationInbound in the selected depot and owner. An empty
		/// result alerts and clears the entry; otherwise the first result's code, reference and
		/// type are stored and the LPN is closed there.
		/// </summary>
		public async void SearchLocation()
		{
			IsBusy = true;
			try
			{
				LoginModel login = GlobalSetting.GetInstance().Login;

				var Query = new VlyLocationsVo1Query
				{
					Node = login.selectedNode,
					LocDepotId = (long)login.selectedDepot_id,
					LocOwnerId = (long)login.selectedOwner_id,
					LocCode = LocationInbound,
					LocType = "",
					PageNumber = 1,
					PageSize = 1,
					Skip = 1,
					Take = 1,
				};

				HttpResponseMessage request = await ApiManager.GetVlyLocations(Query);
				PageDialog.HideLoading();
				if (!request.IsSuccessStatusCode)
				{
					if (!await IsRefreshToken(request))
					{
						NoSuccessApi("No se pudo obtener los datos");
						return;
					}

					SearchLocation();
					return;
				}

				var result = await ConvertListData<VlyLocationsVo1>(request);
				VlyLocationResult = new ObservableCollection<VlyLocationsVo1>(result);

				if (VlyLocationResult.Count == 0)
				{
					await PageDialog.AlertAsync("La localizacion seleccionada no existe", "Alert", "OK");
					LocationInbound = string.Empty;
					LocationType = LocationTypes.Undefined;
				}
				else
				{
					// Clearing first makes the next assignment raise a change notification even
					// when the returned code equals the scanned text.
					LocationInbound = string.Empty;
					LocationType = LocationTypes.TlyPlatforms;
					LocationInbound = VlyLocationResult.FirstOrDefault().LocCode;
					lnLocationId = VlyLocationResult.FirstOrDefault().LocReference;
					strLoactionType = VlyLocationResult.FirstOrDefault().LocType;
					CloseLpn();
				}
			}
			catch (Exception)
			{
				//ignore
			}
			finally
			{
				IsBusy = false;
			}
		}

		/// <summary>
		/// Closes LPNCode at the location chosen by SearchLocation for the current task. The reply
		/// counts as a success when its first string, upper-cased, contains "SUCCESS"; then the LPN
		/// and location are cleared so a new LPN can be started.
		/// </summary>
		public async void CloseLpn()
		{
			IsBusy = true;
			try
			{
				PageDialog.ShowLoading("Cerrando Lpn...");
				LoginModel login = GlobalSetting.GetInstance().Login;
				TaskTemplateViewModel task = GlobalSetting.GetInstance().Task;
				var Query = new CloseInboundTaskQuery
				{
					UserName = login.user_name,
					Node = login.selectedNode,
					LpnCode = LPNCode,
					DepotId = (long)login.selectedDepot_id,
					OwnerId = (long)login.selectedOwner_id,
					TskId = task.TskId,
					LocationId = lnLocationId,
					LocationType = strLoactionType,
				};

				HttpResponseMessage request = await ApiManager.CloseInboundTask(Query);
				PageDialog.HideLoading();
				if (!request.IsSuccessStatusCode)
				{
					if (!await IsRefreshToken(request))
					{
						NoSuccessApi("No se pudo obtener los datos");
						return;
					}

					CloseLpn();
					return;
				}

				var result = await ConvertListData<string>(request);
				List<string> ResultV = new List<string>(result);
				string MSG = ResultV[0].ToUpper();
				if (!MSG.Contains("SUCCESS"))
				{
					await Shell.Current.DisplayAlert("Error", MSG, "OK");
					return;
				}

				PageDialog.Toast("Lpn cerrado exitosamente.");
				LPNCode = "";
				LocationInbound = "";
			}
			catch (Exception)
			{
				PageDialog.HideLoading();
				NoSuccessApi("No se pudo obtener los datos");
			}
			finally
			{
				IsBusy = false;
			}
		}

		/// <summary>
		/// Opens the code reading page with the current code and quantity text as query parameters.
		/// </summary>
		private async void OnCodeReadingCommand()
		{
			await Shell.Current.GoToAsync($"/CodeReadingInboundPage?code={Code}&countValue={txtInboundQty.Text}");
		}

		/// <summary>
		/// After confirmation, sends the task state "CP" for the current task with the user name,
		/// and checks the first reply string for "SUCCESS". A retry after a token refresh calls
		/// this method again, which asks for confirmation again.
		/// </summary>
		private async void OnFinishTaskCommand()
		{
			IsBusy = true;
			try
			{
				if (!await PageDialog.ConfirmAsync("Estás seguro de que deseas finalizar la tarea", "Finalizar", "Aceptar", "Cancelar"))
				{
					return;
				}

				LoginModel login = GlobalSetting.GetInstance().Login;

				VmtUpdateTaskQuery pAttributes = new VmtUpdateTaskQuery()
				{
					Node = login.selectedNode,
					TskId = GlobalSetting.GetInstance().Task.TskId,
					TskNewState = "CP",
					TskUsername = login.user_name,
				};

				HttpResponseMessage request = await ApiManager.SetTaskState(pAttributes);

				if (!request.IsSuccessStatusCode)
				{
					if (!await IsRefreshToken(request))
					{
						NoSuccessApi("No se pudo obtener los datos");
						return;
					}

					OnFinishTaskCommand();
					return;
				}

				var result = await ConvertListData<string>(request);
				List<string> resultV = new List<string>(result);
				string MSG = resultV[0].ToUpper();
				if (!MSG.Contains("SUCCESS"))
				{
					await Shell.Current.DisplayAlert("Error", MSG, "OK");
					return;
				}

			}
			catch (Exception)
			{
				//ignore
			}
			finally
			{
				IsBusy = false;
			}

			// Navigation back and the state-update message run after the finally block. They also
			// run after an exception, which the catch swallows. They are skipped on the early
			// returns: cancel, the non-success status code paths, or a non-SUCCESS reply.
			await Shell.Current.GoToAsync("..");
			MessagingCenter.Send("UpdateStateTask", "UpdateStateTask");
		}

		/// <summary>
		/// Clears the code and hides the item section; also used after a successful save and when a
		/// code is not found.
		/// </summary>
		private void OnDeleteCodeCommand()
		{
			Code = "";
			IsDetailVisible = false;
			ClearForm();
		}

		/// <summary>
		/// Clears the LPN and returns focus to the LPN entry so a new one can be entered.
		/// </summary>
		private void OnDeleteLpnCommand()
		{
			LPNCode = "";
			MessagingCenter.Send("SetFocusInbTsk", "SetFocusInbTsk", "TxtLpn");
		}

		/// <summary>
		/// Toggles the secondary quantity entry, focusing it only when it becomes visible.
		/// </summary>
		private void OnShowLblCantidad()
		{
			txtAltQty.IsVisible = !txtAltQty.IsVisible;
			if (txtAltQty.IsVisible)
			{
				MessagingCenter.Send("SetFocusInbTsk", "SetFocusInbTsk", "txtAltQty");
			}
		}
	}
}
