/*
 * Drives a putaway screen: the user enters a pallet (LPN) code, and the view model loads that
 * pallet, its item lines and the putaway task from the API. It then lets the user confirm or
 * change the destination location and finally confirm the putaway. Labels and buttons are held as
 * Xamarin.Forms control instances whose Text, colors and visibility are changed directly, so the
 * view binds to those objects rather than to plain values. MessagingCenter messages from the page
 * start the pallet search, the location entry and the item detail navigation. SearchPallet must
 * run first, because the location and putaway commands read Lpn and PutawayTask, which in this
 * class only it sets; OnPutawayCommand also needs RackPosition, which either location command
 * sets.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Access;
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks;
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;
using Dalvodex.App.Views.Tasks;
using Dalvodex.App.ViewModels.Base;
using Dalvodex.App.ViewModels.Tasks.Templates;
using Dalvodex.Entity.Common.Models.Entities.Tasks;
using Dalvodex.Entity.Common.Models.Responses;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Tasks
{
    public class PutawayTaskViewModel : BaseViewModel
    {

        #region Atributos

        /// <summary>
        /// Pallet header from the first query in SearchPallet; null until a search finds a record,
        /// and OnPutawayCommand does nothing while it is null.
        /// </summary>
        private VinLpnsVo6 lpn;
        /// <summary>
        /// Item lines of the loaded pallet, replaced as a whole on each search.
        /// </summary>
        private ObservableCollection<VlyLpnsVo4> lpnItems;
        /// <summary>
        /// Control instances exposed through the properties below; the methods change their
        /// properties in place instead of replacing them.
        /// </summary>
        private Label lblTaskDescription = new Label();
        private Label lblLpnSelected = new Label();
        private Label lblStatus = new Label();
        private Label lblLocationValue = new Label();
        private Label lblRangeLpn = new Label();
        private Label lblConfirmLocationDstValue = new Label();
        private Button btnPreviousRangeLpn = new Button();
        private Button btnNextRangeLpn = new Button();
        private Button btnSelectLocation = new Button();
        private Button btnPutaway = new Button();
        private Button btnInterface = new Button();

        /// <summary>
        /// Set to true once a pallet is loaded; nothing in this class sets it back to false.
        /// </summary>
        private bool pnlConfirm;
        private TaskTemplateViewModel task;
        private StackLayout groupConfirmUbication = new StackLayout();
        /// <summary>
        /// Which location flow has the confirmation panel open: 0 none, 1 confirm the task
        /// location, 2 change the task location. The SelectLocationPutAway message uses it to pick
        /// the command to rerun.
        /// </summary>
        private int indexHelper;
        /// <summary>
        /// Destination accepted by either location command; OnPutawayCommand needs it, together
        /// with Lpn, before it proceeds.
        /// </summary>
        private VlyLocationsVo1 rackPosition;
        /// <summary>
        /// Taken from the response metadata (meta.total_rows), not from the length of the returned
        /// list.
        /// </summary>
        private int lpnItemsCount;
        private string skuValue;
        /// <summary>
        /// Pallet code typed or scanned; key for every lookup in SearchPallet and cleared once a
        /// pallet has been shown.
        /// </summary>
        private string lPNCode;
        private bool isTaskVisible;
        /// <summary>
        /// Location text handed to the location input box; while it is non-empty, ShowLocation only
        /// refocuses the entry, and it is cleared once a location is accepted.
        /// </summary>
        private string rcpCode;
        /// <summary>
        /// Putaway task record; supplies the expected location id for the check and the ids sent
        /// with the confirmation.
        /// </summary>
        private TinPutway putawayTask;
        private ICommand selectLocationCommand;
        private ICommand putawayCommand;
        private ICommand mitSetTaskLocationCommand;

        #endregion

        #region Propiedades

        /// <summary>
        /// Each setter returns early on an equal value, so OnPropertyChanged fires only on real
        /// changes; reference types compare with Equals, strings with ordinal comparison.
        /// </summary>
        public VinLpnsVo6 Lpn { get => lpn; set { if (Equals(lpn, value)) return; lpn = value; OnPropertyChanged(); } }
        public ObservableCollection<VlyLpnsVo4> LpnItems { get => lpnItems; set { if (Equals(LpnItems, value)) return; lpnItems = value; OnPropertyChanged(); } }
        public Label LblTaskDescription { get => lblTaskDescription; set { if (Equals(lblTaskDescription, value)) return; lblTaskDescription = value; OnPropertyChanged(); } }
        public Label LblLpnSelected { get => lblLpnSelected; set { if (Equals(lblLpnSelected, value)) return; lblLpnSelected = value; OnPropertyChanged(); } }
        public Label LblStatus { get => lblStatus; set { if (Equals(lblStatus, value)) return; lblStatus = value; OnPropertyChanged(); } }
        public Label LblLocationValue { get => lblLocationValue; set { if (Equals(lblLocationValue, value)) return; lblLocationValue = value; OnPropertyChanged(); } }
        public Label LblRangeLpn { get => lblRangeLpn; set { if (Equals(lblRangeLpn, value)) return; lblRangeLpn = value; OnPropertyChanged(); } }
        public Label LblConfirmLocationDstValue { get => lblConfirmLocationDstValue; set { if (Equals(lblConfirmLocationDstValue, value)) return; lblConfirmLocationDstValue = value; OnPropertyChanged(); } }
        public Button BtnPreviousRangeLpn { get => btnPreviousRangeLpn; set { if (Equals(btnPreviousRangeLpn, value)) return; btnPreviousRangeLpn = value; OnPropertyChanged(); } }
        public Button BtnNextRangeLpn { get => btnNextRangeLpn; set { if (Equals(btnNextRangeLpn, value)) return; btnNextRangeLpn = value; OnPropertyChanged(); } }
        public Button BtnSelectLocation { get => btnSelectLocation; set { if (Equals(btnSelectLocation, value)) return; btnSelectLocation = value; OnPropertyChanged(); } }
        public Button BtnPutaway { get => btnPutaway; set { if (Equals(btnPutaway, value)) return; btnPutaway = value; OnPropertyChanged(); } }
        public Button BtnInterface { get => btnInterface; set { if (Equals(btnInterface, value)) return; btnInterface = value; OnPropertyChanged(); } }
        public bool PnlConfirm { get => pnlConfirm; set { if (pnlConfirm == value) return; pnlConfirm = value; OnPropertyChanged(); } }
        public TaskTemplateViewModel Task { get => task; set { if (Equals(task, value)) return; task = value; OnPropertyChanged(); } }
        public StackLayout GroupConfirmUbication { get => groupConfirmUbication; set { if (Equals(GroupConfirmUbication, value)) return; groupConfirmUbication = value; OnPropertyChanged(); } }
        public int IndexHelper { get => indexHelper; set { if (indexHelper == value) return; indexHelper = value; OnPropertyChanged(); } }
        public VlyLocationsVo1 RackPosition { get => rackPosition; set { if (Equals(rackPosition, value)) return; rackPosition = value; OnPropertyChanged(); } }
        /// <summary>
        /// Private, yet it still raises change notification through the same pattern.
        /// </summary>
        private int LpnItemsCount { get => lpnItemsCount; set { if (lpnItemsCount == value) return; lpnItemsCount = value; OnPropertyChanged(); } }
        private string SkuValue { get => skuValue; set { if (string.Equals(skuValue, value, StringComparison.Ordinal)) return; skuValue = value; OnPropertyChanged(); } }
        public string LPNCode { get => lPNCode; set { if (string.Equals(lPNCode, value, StringComparison.Ordinal)) return; lPNCode = value; OnPropertyChanged(); } }
        public bool IsTaskVisible { get => isTaskVisible; set { if (isTaskVisible == value) return; isTaskVisible = value; OnPropertyChanged(); } }
        public string RcpCode { get => rcpCode; set { if (string.Equals(rcpCode, value, StringComparison.Ordinal)) return; rcpCode = value; OnPropertyChanged(); } }
        public TinPutway PutawayTask { get => putawayTask; set { if (Equals(putawayTask, value)) return; putawayTask = value; OnPropertyChanged(); } }
        public ICommand SelectLocationCommand { get => selectLocationCommand; set { if (Equals(selectLocationCommand, value)) return; selectLocationCommand = value; OnPropertyChanged(); } }
        public ICommand PutawayCommand { get => putawayCommand; set { if (Equals(putawayCommand, value)) return; putawayCommand = value; OnPropertyChanged(); } }
        public ICommand MitSetTaskLocationCommand { get => mitSetTaskLocationCommand; set { if (Equals(mitSetTaskLocationCommand, value)) return; mitSetTaskLocationCommand = value; OnPropertyChanged(); } }

        #endregion

        #region Constructor
        //Init data
        public PutawayTaskViewModel()
        {
            // Commands are created once here and exposed for the page to bind.
            SelectLocationCommand = new Command(OnSelectLocationCommand);
            PutawayCommand = new Command(OnPutawayCommand);
            MitSetTaskLocationCommand = new Command(OnMitSetTaskLocationCommand);
            LpnItems = new ObservableCollection<VlyLpnsVo4>();
            // The task picked elsewhere is read from the shared GlobalSetting instance; it must be
            // non-null here, because TskNotes is read at once.
            Task = GlobalSetting.GetInstance().Task;
            RcpCode = "";
            BtnInterface.IsVisible = false;
            GroupConfirmUbication.IsVisible = false;
            // TskNotes holds the destination, and removing it from the description leaves the
            // rest. Example: description 'Move P7 to A-01' with notes 'A-01' gives 'Move P7 to '.
            if (Task.TskNotes != null)
            {
                LblTaskDescription.Text = Task.TskDescription.Replace(Task.TskNotes, "");
            }
            else { LblTaskDescription.Text = "Ubicación no definida"; }
            // The destination starts red and turns black once either location command accepts a
            // location.
            LblConfirmLocationDstValue.Text = Task.TskNotes;
            LblConfirmLocationDstValue.TextColor = Color.Red;
            InitMessaginCenter();
        }

        //Subscribe refresh list data
        private void InitMessaginCenter()
        {
            // The subscriber is the string literal, the same interned object in every instance, so
            // unsubscribing first removes any handler left by an earlier view model and keeps only
            // the newest one registered.
            MessagingCenter.Unsubscribe<string>("LpnEnterPalletPut", "LpnEnterPalletPut");
            MessagingCenter.Subscribe<string>("LpnEnterPalletPut", "LpnEnterPalletPut", (sender) =>
            {
                // Handlers switch to the UI thread because they touch controls and start
                // navigation.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    SearchPallet();
                });
            });

            MessagingCenter.Unsubscribe<string>("SelectLocationPutAway", "SelectLocationPutAway");
            MessagingCenter.Subscribe<string>("SelectLocationPutAway", "SelectLocationPutAway", (sender) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Entering a location reruns whichever flow opened the panel; with IndexHelper
                    // at 0 the message is ignored.
                    if (IndexHelper == 1)
                    {
                        OnSelectLocationCommand();
                    }
                    else if (IndexHelper == 2)
                    {
                        OnMitSetTaskLocationCommand();
                    }

                });
            });
            MessagingCenter.Unsubscribe<string, VlyLpnsVo4>("SelectLpnPutAway", "SelectLpnPutAway");
            MessagingCenter.Subscribe<string, VlyLpnsVo4>("SelectLpnPutAway", "SelectLpnPutAway", (sender, arg) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Opens the detail page through a relative Shell route; the selected item is
                    // not part of the route.
                    OnDetailSkuCommand(arg);

                });
            });
        }

        #endregion

        #region Funciones

        private async void OnDetailSkuCommand(VlyLpnsVo4 lpn)
        {
            await Shell.Current.GoToAsync($"/{nameof(DetailPutawayTaskPage)}");
        }
        
        //Calls a Web API controller to try to get an inventory
        public async void SearchPallet()
        {
            // Runs three requests in order (pallet header, pallet item lines, then the putaway
            // task) and fills Lpn, LpnItems, LpnItemsCount and PutawayTask before updating the
            // screen.
            try
            {
                
                //Show Loading...
                PageDialog.ShowLoading("Obteniendo Tareas");
                //Get inventory
                var login = GlobalSetting.GetInstance().Login;
                VinLpnsVo6Query query = new VinLpnsVo6Query
                {
                    LpnCode = LPNCode,
                    LpnDepotId = login.selectedDepot_id,
                    LpnOwnerId = login.selectedOwner_id,
                    NodeName = login.selectedNode
                };

                // On a failed status, a successful token refresh restarts the whole search from
                // the first request; otherwise an error is shown and the search stops without
                // setting IsTaskVisible.
                var getCountResponse = await ApiManager.GetVinLpnsVo6(query);
                
                //Hide Loading...
                PageDialog.HideLoading();
                if (!getCountResponse.IsSuccessStatusCode)
                {
                    //Check token expired
                    if (!(await IsRefreshToken(getCountResponse)))
                    {
                        NoSuccessApi("No se pudo obtener los datos");
                        return;
                    }
                    SearchPallet();
                    return;
                }
                var inventory = await ConvertListData<VinLpnsVo6>(getCountResponse);

                // Only the first header is kept; an empty result leaves Lpn null, and
                // mBW_RunWorkerCompleted then returns without changing the screen.
                Lpn = new List<VinLpnsVo6>(inventory).FirstOrDefault();

                VlyLpnsVo4Query queryPallet = new VlyLpnsVo4Query
                {
                    TaskLpnCode = LPNCode,
                    TskDepotId = login.selectedDepot_id,
                    TskOwnerId = login.selectedOwner_id,
                    NodeName = login.selectedNode
                };

                var getInventory = await ApiManager.GetVinLpnsVo4(queryPallet);

                //Hide Loading...
                PageDialog.HideLoading();

                if (!getInventory.IsSuccessStatusCode)
                {
                    //Check token expired
                    if (!(await IsRefreshToken(getInventory)))
                    {
                        NoSuccessApi("No se pudo obtener los datos");
                        return;
                    }

                    SearchPallet();
                    return;
                }
                // This response is read as raw JSON and deserialized into ServiceResponse, so both
                // the payload rows and meta.total_rows can be read.
                var jsonNameResponse = await getInventory.Content.ReadAsStringAsync();

                // Fully qualified because the Task property hides the Task type inside this class;
                // deserialization runs off the UI thread.
                var result = await System.Threading.Tasks.Task.Run(() =>
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<ServiceResponse<VlyLpnsVo4>>(jsonNameResponse);
                });

                LpnItems = new ObservableCollection<VlyLpnsVo4>(result.data.payload);
                LpnItemsCount = result.meta.total_rows;


                //Checking received
                var scanTask = GlobalSetting.GetInstance().Task;

                //Get putaway task
                var getScan = await ApiManager.GetPutawayById(Convert.ToInt32(scanTask.TskOrderId), login.selectedNode);

                //Hide Loading...
                PageDialog.HideLoading();

                // The putaway lookup is keyed by the shared task's TskOrderId, and a failure is
                // handled like the two earlier requests.
                if (!getScan.IsSuccessStatusCode)
                {
                    //Check token expired
                    if (!(await IsRefreshToken(getScan)))
                    {
                        NoSuccessApi("No se pudo obtener los datos");
                        return;
                    }
                    SearchPallet();
                    return;
                }

                var puData = await ConvertListData<TinPutway>(getScan);
                // Lpn and PutawayTask are already set when the empty-items check returns, so the
                // location commands can still run, but the screen is not updated and IsTaskVisible
                // is left as it was.
                PutawayTask = new List<TinPutway>(puData).FirstOrDefault();

                //If no records
                if (LpnItems.Count == 0) { 
                    PageDialog.Toast("No hay productos con ese pallet");
                    return; 
                }
                
                mBW_RunWorkerCompleted();
            }
            catch (Exception)
            {
                PageDialog.HideLoading();
                NoSuccessApi("No se pudo obtener los datos");
            }
            // Reached after a finished screen update or after an exception, but not after any
            // early return above.
            IsTaskVisible = true;
        }

        void mBW_RunWorkerCompleted()
        {
            try
            {
                // Needs a pallet header; without one nothing on screen changes.
                if (Lpn == null) { return; }
                if (Task.TskNotes != null)
                {
                    //If the is tasks destinity is not equals to LPN code
                    String[] InputTaskDescription = LblTaskDescription.Text.Split(" ");

                    // The second space-separated word of the description is taken as the required
                    // pallet. Example: 'Move P7 to ' splits into Move, P7, to and an empty word,
                    // and P7 is compared with Lpn.LpnCode. A mismatch only warns and loading
                    // continues; a text with fewer than two words throws, and the catch logs it
                    // without updating the rest of the screen.
                    if (InputTaskDescription[1] != Lpn.LpnCode)
                    {
                        PageDialog.AlertAsync("El Pallet ingresado no corresponde con el requerido por la tarea", "Alerta", "Aceptar");
                    }
                }
                else { PageDialog.AlertAsync("No se ha establecido ubicación de almacenamiento.", "Alerta", "Aceptar"); }


                LblLpnSelected.Text = Lpn.LpnCode;
                // Shows the interface badge, enables putaway and opens the confirmation panel.
                BtnInterface.IsVisible = true;
                BtnPutaway.IsEnabled = true;
                PnlConfirm = true;
                BtnSelectLocation.IsVisible = true;
                // An interface value of 'CI' is shown in blue, any other value in red.
                if (Lpn.LpnInterface == "CI")
                {
                    BtnInterface.BackgroundColor = Color.DodgerBlue;
                }
                else { BtnInterface.BackgroundColor = Color.Red; }
                BtnInterface.Text = Lpn.LpnInterface;
                LblStatus.Text = Lpn.LpsDescription;
                LblLocationValue.Text = Lpn.LpnLocation;
                // Clears the entry for the next scan.
                LPNCode = "";
            }
            catch (Exception err)
            {
                Console.WriteLine(err);
            }
        }
        //Function to change label visibility

        private void ShowLocation(int index)
        {
            //If a QR is found in the entry
            if (!string.IsNullOrWhiteSpace(RcpCode))
            {
                // With a location already typed, only the focus message is sent and the panel
                // state stays as it is.
                MessagingCenter.Send<string>("LocationPutAwayFocus", "LocationPutAwayFocus");
                return;
            }

            // Pressing the same flow twice closes the panel and resets IndexHelper to 0; the first
            // press, or a different flow, opens it, focuses the entry and records the flow.
            // Example: with IndexHelper 1, ShowLocation(2) keeps the panel open and switches to 2.
            if (IndexHelper == index)
            {
                GroupConfirmUbication.IsVisible = false;
                IndexHelper = 0;
            }
            else 
            {
                MessagingCenter.Send<string>("LocationPutAwayFocus", "LocationPutAwayFocus");
                GroupConfirmUbication.IsVisible = true;
                IndexHelper = index;
            }
        }

        //Executes "selectLocation" Command Buttom
        private async void OnSelectLocationCommand()
        {
            // Checks the entered location against the task's location; a match sets RackPosition,
            // which OnPutawayCommand requires.
            try
            {
                if (Task.TskNotes != null)
                {
                    // The input box receives the current RcpCode, and the panel toggle runs only
                    // after the box returns.
                    var getLocations = await DependencyService.Get<IBaseHelpers>().InputBoxLocationFrm(RcpCode);

                    //Function to expand N grid
                    ShowLocation(1);

                    // This local hides the field of the same name; the field is set only after the
                    // check passes.
                    var rackPosition = getLocations.FirstOrDefault();
                    
                    //If you want position
                    if (rackPosition != null)
                    {
                        // LocReference must equal the task's PwtLocationId; a mismatch alerts and
                        // leaves RcpCode and IndexHelper unchanged. If PutawayTask is still null
                        // this line throws, and the catch below logs it.
                        if(rackPosition.LocReference != PutawayTask.PwtLocationId)
                        {
                            PageDialog.Alert("La ubicación ingresada no coincide con la de la tarea.", "Alerta", "Aceptar");
                            return;
                        }
                        
                        RackPosition = rackPosition;

                        LblConfirmLocationDstValue.Text = rackPosition.LocCode;
                        LblConfirmLocationDstValue.TextColor = Color.Black;
                        // With IndexHelper back at 0, later SelectLocationPutAway messages are
                        // ignored until a flow reopens the panel; the panel's visibility is not
                        // changed here.
                        RcpCode = "";
                        IndexHelper = 0;
                    }
                }
                else { PageDialog.Alert("No se ha establecido ubicación de almacenamiento.", "Alerta", "Aceptar"); }

            }
            catch (Exception err)
            {
                Console.WriteLine(err);
            }
        }
        //Executes "putaway" Command Buttom
        private async void OnPutawayCommand()
        {
            // A loaded pallet and an accepted location are both required; otherwise the command
            // returns without any message.
            if (Lpn == null | RackPosition == null)
            {
                return;
            }
            try
            {
                var is_select = await PageDialog.ConfirmAsync("Confirma el almacenamiento del pallet?", "Confirmar", "Aceptar", "Cancelar");
                if (!is_select)
                {
                    return;
                }
                var login = GlobalSetting.GetInstance().Login;
                // The task and pallet ids come from the putaway task, the rest from the login;
                // owner and depot are converted to long for this query.
                ConfirmPutawayQuery queryItem = new ConfirmPutawayQuery
                {
                    NodeName = login.selectedNode,
                    PwtTaskId = PutawayTask.PwtId,
                    LpnId = PutawayTask.PwtLpnId,
                    OwnerId = Convert.ToInt64(login.selectedOwner_id),
                    DepotId = Convert.ToInt64(login.selectedDepot_id),
                    User = login.user_name
                };

                var getresponse = await ApiManager.ConfirmPutaway(queryItem);
                //Hide Loading...
                PageDialog.HideLoading();

                if (!getresponse.IsSuccessStatusCode)
                {
                    //Check token expired
                    if (!(await IsRefreshToken(getresponse)))
                    {
                        NoSuccessApi("No se pudo obtener los datos");
                        return;
                    }
                    // After a token refresh, the confirm runs again (the prompt shows once more).
                    OnPutawayCommand();
                    return;
                }

                // Only the first string of the response is read; an empty list throws, and the
                // catch logs it.
                var jsonList = await ConvertListData<string>(getresponse);

                List<string> lst = new List<string>(jsonList);

                var e = lst[0];

                var message = string.Empty;
                // The text is uppercased before the check, so any casing passes. Example:
                // 'Success' becomes 'SUCCESS' and passes; any other text is shown, uppercased, as
                // the error.
                if (!(message = e.ToUpper()).Contains("SUCCESS"))
                {
                    await Shell.Current.DisplayAlert("Error", message, "OK");
                    return;
                }
                // Returns to the previous page, then sends a message that tells listeners to
                // refresh the task state.
                await Shell.Current.GoToAsync("..");
                MessagingCenter.Send<string>("UpdateStateTask", "UpdateStateTask");
            }
            catch (Exception err)
            {
                Console.WriteLine(err);
            }
        }
        //Executes "mitSetTaskLocation" Command Buttom
        private async void OnMitSetTaskLocationCommand()
        {
            try
            {
                // Needs the putaway task loaded by SearchPallet, because its location is
                // overwritten below.
                if (PutawayTask == null)
                {
                    return;
                }
                var getLocations = await DependencyService.Get<IBaseHelpers>().InputBoxLocationFrm(RcpCode);
                //Function to expand N grid
                ShowLocation(2);

                // An empty result ends the flow after the panel toggle, without calling the API.
                if (getLocations.Count() == 0)
                {
                    return;
                }

                var rackPosition = getLocations.FirstOrDefault();
                //Get item location
                if (rackPosition != null)
                {
                    var login = GlobalSetting.GetInstance().Login;
                    // Sets the task destination to the entered location with location type 'U';
                    // the shared task's TskOrderId is sent as the putaway id.
                    UpdateTaskLocationQuery query = new UpdateTaskLocationQuery
                    {
                        NodeName = login.selectedNode,
                        OwnerId = login.selectedOwner_id,
                        DepotId = login.selectedDepot_id,
                        User = login.user_name,
                        LocationId = rackPosition.LocReference,
                        LocationType = "U",
                        PwtId = Convert.ToInt64( GlobalSetting.GetInstance().Task.TskOrderId)
                    };

                    var getresponse = await ApiManager.PutawayTaskLocation(query);

                    //Hide Loading...
                    PageDialog.HideLoading();

                    if (!getresponse.IsSuccessStatusCode)
                    {
                        //Check token expired
                        if (!(await IsRefreshToken(getresponse)))
                        {
                            NoSuccessApi("No se pudo obtener los datos");
                            return;
                        }
                        // After a token refresh the whole flow reruns, including the location
                        // input box.
                        OnMitSetTaskLocationCommand();
                        return;
                    }

                    // The local copy is brought into line with the server, so a later
                    // OnSelectLocationCommand compares against the new location; RackPosition is
                    // set too, so putaway can proceed without a separate confirm.
                    PutawayTask.PwtLocationType = "U";
                    PutawayTask.PwtLocationId = rackPosition.LocReference;
                    RackPosition = rackPosition;

                    var changeLocation = $"{RackPosition.LocCode}";

                    // The 'Relocate <code> to <location>' form puts the pallet code in the second
                    // word, which is the word mBW_RunWorkerCompleted checks on the next search.
                    LblTaskDescription.Text = "Relocate " + LPNCode + " to " + changeLocation;

                    LblConfirmLocationDstValue.Text = changeLocation;
                    LblConfirmLocationDstValue.TextColor = Color.Black;
                    RcpCode = "";
                    IndexHelper = 0;
                }
            }
            catch (Exception)
            {
                // Any failure in this flow shows the same generic support message.
                PageDialog.Alert("Contactar con soporte si el error sigue sucediendo", "Error", "Aceptar");
            }
        }

        public async void Test()
        {
            // Shows the panel without setting IndexHelper, so ShowLocation still treats no flow as
            // open.
            GroupConfirmUbication.IsVisible = true;
        }

        #endregion
    }
}
