/*
 * Runs an inventory query by serial or reference for the logged-in depot, owner and node, shows
 * the matching rows page by page, and passes the selected rows on to a relocate or transfer page.
 * SearchLpn sends the typed criterion with the location-type flags and parses the server's
 * pipe-separated rows into QueryLocations. It keeps the criterion in CodeAux so that RefreshSearch
 * and the paging commands can repeat it. QuerysSelected holds selections across pages and
 * refreshes, matched by row number (No), and TakeSelectedItems marks them again on each newly
 * loaded page. Two MessagingCenter messages trigger a search or a refresh from elsewhere in the
 * app.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Input;
using Newtonsoft.Json;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Access;
using Dalvodex.App.Models.Querys;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Queries
{
    public class QuerySerialAndReferenceViewModel : BaseViewModel
    {
        /// <summary>
        /// Rows shown in the list for the current page, possibly re-sorted by SearchBy.
        /// </summary>
        ObservableCollection<TinLpnVo6Model> queryLocations;
        /// <summary>
        /// Copy of the current page in server order, the source SearchBy sorts from and restores.
        /// </summary>
        List<TinLpnVo6Model> queryLocationsAux;
        /// <summary>
        /// Selected rows across all pages, kept to one entry per No by SelectedItem.
        /// </summary>
        List<TinLpnVo6Model> querysSelected;
        List<TinLpnVo6Model> querysSelectedAux;
        /// <summary>
        /// Holds the Y/N flags written by the last SearchLpn; the paging requests copy them from
        /// here, so toggling a checkbox affects paging only after the next search.
        /// </summary>
        TinInventoryBySerialDto check;
        bool mEntradaCheck;
        /// <summary>
        /// Starts true so a first search has at least one location type checked and passes the
        /// check in SearchLpn.
        /// </summary>
        bool ubicaciónCheck = true;
        bool mSalidaCheck;
        bool isPreviousEnabled;
        bool isNextEnabled;
        private string code;
        private string codeAux;
        private string totalItems;
        private string startItem;
        private string endItem;
        private string nameMaterial;
        /// <summary>
        /// These labels must match the case labels in SearchBy exactly; any other value leaves the
        /// list unchanged.
        /// </summary>
        List<string> listSearchs = new List<string>() { "Por defecto", "Lpn", "Sku", "Ubicación" };
        private bool isVisibleSearch;
        private long itemsCount;
        private bool haveQuerys;
        private ICommand refreshCommand;
        private ICommand menuCommand;
        private ICommand previousNavigationCommand;
        private ICommand nextNavigationCommand;

        public QuerySerialAndReferenceViewModel()
        {
            QueryLocations = new ObservableCollection<TinLpnVo6Model>();
            QueryLocationsAux = new List<TinLpnVo6Model>();
            // Must exist before SearchLpn runs, because SearchLpn writes the flags into it and the
            // paging commands read them back.
            Check = new TinInventoryBySerialDto();
            // Must be non-null from the start: SelectedItem, TakeSelectedItems and OnMenuCommand
            // use it without null checks.
            QuerysSelected = new List<TinLpnVo6Model>();
            MenuCommand = new Command(OnMenuCommand);
            RefreshCommand = new Command(RefreshSearch);
            PreviousNavigationCommand = new Command(OnPreviousNavigationCommand);
            NextNavigationCommand = new Command(OnNextNavigationCommand);
            // Runs for each new instance, so the latest instance ends up with the handlers.
            InitMessaginCenter();
        }

        private void InitMessaginCenter()
        {
            // Subscriber and message share one string key; unsubscribing under that key first
            // avoids a second handler piling up when the view model is created again.
            Xamarin.Forms.MessagingCenter.Unsubscribe<String>("QueryEnterKeySerialAndReferencia", "QueryEnterKeySerialAndReferencia");
            Xamarin.Forms.MessagingCenter.Subscribe<String>("QueryEnterKeySerialAndReferencia", "QueryEnterKeySerialAndReferencia", (sender) =>
            {
                // The handler sets bound properties and shows dialogs, so the work is moved onto
                // the UI thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    SearchLpn();
                });
            }, null);

            Xamarin.Forms.MessagingCenter.Unsubscribe<String>("QueryRefreshSerial", "QueryRefreshSerial");
            Xamarin.Forms.MessagingCenter.Subscribe<String>("QueryRefreshSerial", "QueryRefreshSerial", (sender) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Sent after the selected rows were moved: their row numbers now point at
                    // other rows, so the selection starts over.
                    QuerysSelected = new List<TinLpnVo6Model>();
                    RefreshSearch();
                });
            }, null);
        }

        /// <summary>
        /// Repeats the last successful search. With no CodeAux (no search yet, or cleared after a
        /// failure) it only stops the refresh indicator.
        /// </summary>
        public async void RefreshSearch()
        {
            IsRefreshing = false;
            if (string.IsNullOrEmpty(CodeAux))
                return;
            // Setting Code equal to CodeAux makes SearchLpn see the same criterion, so the current
            // selection is kept.
            Code = CodeAux;
            SearchLpn();
            
        }

        /// <summary>
        /// Searches with the text in Code and loads the first page. It clears the previous results
        /// first, so an empty Code, an unchecked set of options, an empty reply or a failed call
        /// all leave an empty list.
        /// </summary>
        public async void SearchLpn()
        {
            NameMaterial = "";
            IsVisibleSearch = false;
            QueryLocations = new ObservableCollection<TinLpnVo6Model>();
            QueryLocationsAux = new List<TinLpnVo6Model>();
            IsRefreshing = false;
            if (string.IsNullOrEmpty(Code))
                return;
            // A new criterion starts a new selection; a refresh (the same criterion) keeps it.
            if (Code != CodeAux)
                QuerysSelected = new List<TinLpnVo6Model>();
            PageDialog.ShowLoading("Obteniendo Consulta");
            var login = GlobalSetting.GetInstance().Login;
            // The flags are sent as the characters 'Y' and 'N'.
            Check.ChkUbication = UbicaciónCheck ? 'Y' : 'N';
            Check.ChkEntranceDock = MEntradaCheck ? 'Y' : 'N';
            Check.ChkExitDock = MSalidaCheck ? 'Y' : 'N';

            // QuerysSelected may already have been cleared above when this alert returns early.
            if (!UbicaciónCheck && !MEntradaCheck && !MSalidaCheck)
            {
                PageDialog.HideLoading();
                PageDialog.Alert("Tienes que seleccionar alguna opción", "Consultas", "Aceptar");
                return;
            }

            // FirstRow is left at its default here, unlike the paging requests, which set it.
            var queryLpn = new TinInventoryBySerialDto()
            {
                Criteria = Code,
                DepotId = login.selectedDepot_id,
                OwnerId = login.selectedOwner_id,
                NodeName = login.selectedNode,
                ChkEntranceDock = Check.ChkEntranceDock,
                ChkUbication = Check.ChkUbication,
                ChkExitDock = Check.ChkExitDock
            };

            var responseServer = await ApiManager.GetTinItemsByCriteria(queryLpn);
            PageDialog.HideLoading();
            if (responseServer.IsSuccessStatusCode)
            {
                // Reply layout as read here: entry 0 is the total row count as text, with "0"
                // meaning no matches; rows start at entry 2, and entry 1 is skipped.
                var result = new List<string>(await ConvertListData<string>(responseServer));
                if (result.Count() > 0)
                {
                    if (result[0] != "0")
                    {
                        TotalItems = result.FirstOrDefault();
                        for (int i = 2; i < result.Count(); i++)
                        {

                            // Each row has 15 pipe-separated fields in a fixed order (indices 0 to
                            // 14). The numeric fields go through decimal.Parse and long.Parse,
                            // which throw on text that is not a number.
                            string[] array = result[i].Split("|");
                            QueryLocations.Add(new TinLpnVo6Model()
                            {
                                No = decimal.Parse(array[0]),
                                LpiId = long.Parse(array[1]),
                                Sku = array[2],
                                Material = array[3],
                                Lpn = array[4],
                                Ubicacion = array[5],
                                Unidades = decimal.Parse(array[6]),
                                Empaque = decimal.Parse(array[7]),
                                Reserva = decimal.Parse(array[8]),
                                Embalaje = decimal.Parse(array[9]),
                                Estado = array[10],
                                Dias = decimal.Parse(array[11]),
                                Lote = array[12],
                                Caducidad = array[13],
                                Serial = array[14],


                            }) ;
                        }
                        // The first and last No of the page drive paging. For rows 21 to 40 they
                        // give "21" and "40".
                        StartItem = QueryLocations.FirstOrDefault().No.ToString();
                        EndItem = QueryLocations.LastOrDefault().No.ToString();
                        HaveQuerys = true;
                        NameMaterial = QueryLocations.FirstOrDefault().Material;
                        // The criterion is kept for refresh and paging, and the entry field is
                        // cleared for the next scan.
                        CodeAux = Code;
                        Code = "";
                        ItemsCount = QueryLocations.Count();
                        // Snapshot in server order for SearchBy.
                        QueryLocationsAux = QueryLocations.ToList();

                        // The sort picker appears only with more than three rows: 3 rows hide it,
                        // 4 show it.
                        IsVisibleSearch = QueryLocations.Count() > 3 ? true : false;
                        IsEnabledNavigation();
                        // Selections are kept in QuerysSelected across pages and refreshes of
                        // the same criterion, matched by No (the row number).
                        TakeSelectedItems();
                    }
                    else
                    {
                        PageDialog.Alert("No se encontro ninguna consulta", "Consultas", "Aceptar");
                        HaveQuerys = false;
                    }
                }
                else
                {
                    PageDialog.Alert("No se encontro ninguna consulta", "Consultas", "Aceptar");
                    HaveQuerys = false;
                }

            }
            else
            {
                QueryLocations = new ObservableCollection<TinLpnVo6Model>();
                QueryLocationsAux = new List<TinLpnVo6Model>();
                // Clearing CodeAux makes the retry below see a new criterion, so the selection is
                // reset there too.
                CodeAux = "";
                HaveQuerys = false;
                // After a failed call the results and CodeAux are cleared first. If the token was
                // refreshed, the search is retried (Code still holds the text).
                if (!await IsRefreshToken(responseServer))
                {
                    NoSuccessApi("No se pudo obtener los datos");
                    return;
                }
                SearchLpn();
            }

        }

        /// <summary>
        /// Offers relocate or transfer for the selected rows. With nothing selected it shows a
        /// toast and stops.
        /// </summary>
        private async void OnMenuCommand()
        {
            var itemsSelected = QuerysSelected;
            if (itemsSelected.Count == 0)
            {
                PageDialog.Toast("No hay ningún ítem seleccionado");
                return;
            }
            string[] arrayAction = new string[] { "Reubicar", "Trasladar" };
            var responseDialog = await PageDialog.ActionSheetAsync("Escoge una opción", "Cancelar", null, CancellationToken.None, arrayAction);
            // The selected items are serialized to JSON and passed URI-escaped as the "serial" query
            // value of the Shell route. The receiving page must read the same JSON shape.
            var query = Uri.EscapeDataString(JsonConvert.SerializeObject(itemsSelected, Formatting.Indented));
            // Only the two option labels navigate; any other reply, such as a cancel, does
            // nothing.
            if (!string.IsNullOrEmpty(responseDialog))
            {
                switch (responseDialog)
                {

                    case "Reubicar":

                        await Shell.Current.GoToAsync($"/QueryRelocatePage?serial={query}");
                        break;
                    case "Trasladar":
                        await Shell.Current.GoToAsync($"/QueryTransferPage?serial={query}");
                        break;
                }
            }
        }

        /// <summary>
        /// Asks for the page that starts after the current last row. For EndItem "40", FirstRow is
        /// 41.
        /// </summary>
        private void OnNextNavigationCommand()
        {
            var login = GlobalSetting.GetInstance().Login;
            var queryLpn = new TinInventoryBySerialDto()
            {
                Criteria = CodeAux,
                DepotId = login.selectedDepot_id,
                OwnerId = login.selectedOwner_id,
                NodeName = login.selectedNode,
                ChkEntranceDock = Check.ChkEntranceDock,
                ChkUbication = Check.ChkUbication,
                ChkExitDock = Check.ChkExitDock,
                FirstRow = Convert.ToInt32(EndItem) + 1,
            };
            CallApi(queryLpn);
        }

        /// <summary>
        /// Asks for the page that starts 20 rows before the current first row. For StartItem "41",
        /// FirstRow is 21; for "21", it is 1.
        /// </summary>
        private void OnPreviousNavigationCommand()
        {
            var login = GlobalSetting.GetInstance().Login;
            var queryLpn = new TinInventoryBySerialDto()
            {
                Criteria = CodeAux,
                DepotId = login.selectedDepot_id,
                OwnerId = login.selectedOwner_id,
                NodeName = login.selectedNode,
                ChkEntranceDock = Check.ChkEntranceDock,
                ChkUbication = Check.ChkUbication,
                ChkExitDock = Check.ChkExitDock,
                FirstRow = Convert.ToInt32(StartItem) - 20,
            };
            CallApi(queryLpn);
        }

        /// <summary>
        /// Loads one page for a prepared request without touching Code, NameMaterial or
        /// IsVisibleSearch. On success it refreshes the paging bounds and marks the rows that were
        /// selected before.
        /// </summary>
        private async void CallApi(TinInventoryBySerialDto queryLpn)
        {
            
            // Only the shown rows are cleared; QueryLocationsAux and TotalItems keep the previous
            // page's values until a successful reply replaces them.
            QueryLocations = new ObservableCollection<TinLpnVo6Model>();
            PageDialog.ShowLoading("Obteniendo Consulta");

            var responseServer = await ApiManager.GetTinItemsByCriteria(queryLpn);
            PageDialog.HideLoading();
            if (responseServer.IsSuccessStatusCode)
            {
                var result = new List<string>(await ConvertListData<string>(responseServer));

                if (result.Count > 0 && result[0] != "0")
                {
                    TotalItems = result.FirstOrDefault();
                    for (int i = 2; i < result.Count; i++)
                    {
                        string[] array = result[i].Split("|");
                        QueryLocations.Add(new TinLpnVo6Model()
                        {
                            No = decimal.Parse(array[0]),
                            LpiId = long.Parse(array[1]),
                            Sku = array[2],
                            Material = array[3],
                            Lpn = array[4],
                            Ubicacion = array[5],
                            Unidades = decimal.Parse(array[6]),
                            Empaque = decimal.Parse(array[7]),
                            Reserva = decimal.Parse(array[8]),
                            Embalaje = decimal.Parse(array[9]),
                            Estado = array[10],
                            Dias = decimal.Parse(array[11]),
                            Lote = array[12],
                            Caducidad = array[13],
                            Serial = array[14],


                        });
                    }
                    // New bounds for the next call to IsEnabledNavigation and the paging commands.
                    StartItem = QueryLocations.FirstOrDefault().No.ToString();
                    EndItem = QueryLocations.LastOrDefault().No.ToString();
                    HaveQuerys = true;
                    Console.WriteLine(QueryLocations);
                    ItemsCount = QueryLocations.Count();
                    QueryLocationsAux = QueryLocations.ToList();

                    IsEnabledNavigation();
                    // Marks rows on this page that were selected on earlier pages or before.
                    TakeSelectedItems();
                }
                else
                {
                    PageDialog.Alert("No se encontro ninguna consulta", "Consultas", "Aceptar");
                    HaveQuerys = false;
                }
            }
            else
            {
                QueryLocations = new ObservableCollection<TinLpnVo6Model>();
                HaveQuerys = false;
                // CodeAux is cleared only when the token could not be refreshed. Otherwise the
                // same request is sent again.
                if (!await IsRefreshToken(responseServer))
                {
                    CodeAux = "";
                    NoSuccessApi("No se pudo obtener los datos");
                    return;
                }
                CallApi(queryLpn);
            }

        }

        /// <summary>
        /// Bound to the previous button; IsEnabledNavigation sets it after each loaded page.
        /// </summary>
        public bool IsPreviousEnabled
        {
            get => isPreviousEnabled;
            set
            {
                if (isPreviousEnabled == value)
                    return;
                isPreviousEnabled = value;
                OnPropertyChanged();
            }

        }

        public bool IsNextEnabled
        {
            get => isNextEnabled;
            set
            {
                if (isNextEnabled == value)
                    return;
                isNextEnabled = value;
                OnPropertyChanged();
            }

        }

        /// <summary>
        /// Enables both buttons, then turns off Previous on the first page and Next on the last
        /// one.
        /// </summary>
        private void IsEnabledNavigation()
        {
            IsPreviousEnabled = true;
            IsNextEnabled = true;
            if (StartItem == "1")
            {
                IsPreviousEnabled = false;
            }

            // The comparison is on text, so it matches only when the row number and the server's
            // total print alike. For example, a total "45" and a last row No 45 give "45" and
            // "45", which disables Next.
            if (EndItem == TotalItems)
            {
                IsNextEnabled = false;
            }
        }

        /// <summary>
        /// Called when a row's check state changes. It keeps QuerysSelected in step with the
        /// IsSelected flag of that row.
        /// </summary>
        public void SelectedItem(TinLpnVo6Model tinLpnVo6Model)
        {
            try
            {
                // Writing the row back at its own index raises a replace notification so the list
                // redraws it. A row that is not in QueryLocations gives index -1, and the indexer
                // throws; the catch only logs it, so the selection stays as it was.
                QueryLocations[QueryLocations.IndexOf(tinLpnVo6Model)] = tinLpnVo6Model;
                if (tinLpnVo6Model.IsSelected)
                {
                    QuerysSelected.Add(tinLpnVo6Model);
                } else
                {
                    // By No: after paging or a refresh the selected row is another instance.
                    QuerysSelected.RemoveAll(q => q.No == tinLpnVo6Model.No);
                }
                // Keeps one entry per No, the first one added. A row selected twice across
                // refreshes therefore stays a single entry.
                QuerysSelected = QuerysSelected.GroupBy(q => q.No).Select(g => g.First()).ToList();
                Console.WriteLine();
            }
            catch (Exception e)
            {

                Console.WriteLine(e);
            }
            
        }

        /// <summary>
        /// Re-applies the selection after a page loads. Each selected No found on this page has its
        /// row flagged and written back to redraw it. Selected rows that are not on this page are
        /// skipped but stay in QuerysSelected.
        /// </summary>
        public async void TakeSelectedItems()
        {
           
            try
            {
                if (QuerysSelected.Count() > 0)
                {
                    List<TinLpnVo6Model> aux = new List<TinLpnVo6Model>();
                    foreach (var item in QuerysSelected)
                    {
                        
                        // Matching by No is needed because rows from a new reply are new objects.
                        var aux1 = QueryLocations.Where(q => q.No == item.No).FirstOrDefault();

                        if (aux1 != null)
                        {
                            aux.Add(aux1);
                        }
                    }
                    if (aux.Count() != 0)
                    {
                        foreach (var item in aux)
                        {
                            item.IsSelected = true;
                            QueryLocations[QueryLocations.IndexOf(item)] = item;
                        }
                    }
                }
            }
            catch (Exception e)
            {

                Console.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// The equality check compares references, so assigning a new collection always notifies
        /// the view.
        /// </summary>
        public ObservableCollection<TinLpnVo6Model> QueryLocations
        {
            get => queryLocations;
            set
            {
                if (Equals(QueryLocations, value))
                    return;
                queryLocations = value;
                OnPropertyChanged();
            }
        }
        public List<TinLpnVo6Model> QueryLocationsAux
        {
            get => queryLocationsAux;
            set
            {
                if (Equals(QueryLocationsAux, value))
                    return;
                queryLocationsAux = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// SelectedItem assigns a new list each time, so the view is notified on every change.
        /// </summary>
        public List<TinLpnVo6Model> QuerysSelected
        {
            get => querysSelected;
            set
            {
                if (Equals(QuerysSelected, value))
                    return;
                querysSelected = value;
                OnPropertyChanged();
            }
        }
        public List<TinLpnVo6Model> QuerysSelectedAux
        {
            get => querysSelectedAux;
            set
            {
                if (Equals(QuerysSelectedAux, value))
                    return;
                querysSelectedAux = value;
                OnPropertyChanged();
            }
        }
        public TinInventoryBySerialDto Check
        {
            get => check;
            set
            {
                if (Equals(check, value))
                    return;
                check = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// This flag and the two below are read only when SearchLpn starts a new search.
        /// </summary>
        public bool UbicaciónCheck
        {
            get => ubicaciónCheck;
            set
            {
                if (ubicaciónCheck == value)
                    return;

                ubicaciónCheck = value;
                OnPropertyChanged();
            }
        }

        public bool MEntradaCheck
        {
            get => mEntradaCheck;
            set
            {
                if (mEntradaCheck == value)
                    return;

                mEntradaCheck = value;
                OnPropertyChanged();
            }
        }

        public bool MSalidaCheck
        {
            get => mSalidaCheck;
            set
            {
                if (mSalidaCheck == value)
                    return;

                mSalidaCheck = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Bound to the entry field; it is emptied after a successful search.
        /// </summary>
        public string Code
        {
            get
            {
                return code;
            }
            set
            {
                if (string.Equals(code, value, StringComparison.Ordinal))
                    return;

                code = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The last searched criterion, used by refresh and paging; empty means there is nothing to
        /// repeat.
        /// </summary>
        public string CodeAux
        {
            get
            {
                return codeAux;
            }
            set
            {
                if (string.Equals(codeAux, value, StringComparison.Ordinal))
                    return;

                codeAux = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The total row count as text from the reply, compared with EndItem to end paging.
        /// </summary>
        public string TotalItems
        {
            get
            {
                return totalItems;
            }
            set
            {
                if (string.Equals(totalItems, value, StringComparison.Ordinal))
                    return;

                totalItems = value;
                OnPropertyChanged();
            }
        }


        public string StartItem
        {
            get
            {
                return startItem;
            }
            set
            {
                if (string.Equals(startItem, value, StringComparison.Ordinal))
                    return;

                startItem = value;
                OnPropertyChanged();
            }
        }
        public string EndItem
        {
            get =>  endItem;
            set
            {
                if (string.Equals(endItem, value, StringComparison.Ordinal))
                    return;

                endItem = value;
                OnPropertyChanged();
            }
        }

        public string NameMaterial
        {
            get
            {
                return nameMaterial;
            }
            set
            {
                if (string.Equals(nameMaterial, value, StringComparison.Ordinal))
                    return;

                nameMaterial = value;
                OnPropertyChanged();
            }
        }

        public List<string> ListSearchs
        {
            get => listSearchs;

            set
            {
                if (Equals(ListSearchs, value))
                    return;
                listSearchs = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Write-only: the picker's choice re-sorts the current page and stores nothing.
        /// </summary>
        public string SelectSearch
        {
            set
            {

                SearchBy(value);
            }
        }

        /// <summary>
        /// Rebuilds the shown list from QueryLocationsAux, so each choice starts from server order
        /// rather than from the previous sort.
        /// </summary>
        private void SearchBy(string value)
        {
            switch (value)
            {
                case "Por defecto":
                    QueryLocations = new ObservableCollection<TinLpnVo6Model>(QueryLocationsAux);
                    break;
                case "Lpn":
                    // OrderBy is stable, so rows with equal keys keep server order. The rows are
                    // the same objects, so IsSelected flags carry over.
                    QueryLocations = new ObservableCollection<TinLpnVo6Model>(QueryLocationsAux.OrderBy(q => q.Lpn));
                    break;
                case "Sku":
                    QueryLocations = new ObservableCollection<TinLpnVo6Model>(QueryLocationsAux.OrderBy(q => q.Sku));
                    break;
                case "Ubicación":
                    QueryLocations = new ObservableCollection<TinLpnVo6Model>(QueryLocationsAux.OrderBy(q => q.Ubicacion));
                    break;
                default:
                    break;
            }
        }



        public bool IsVisibleSearch
        {
            get => isVisibleSearch;
            set
            {
                if (isVisibleSearch == value)
                    return;

                isVisibleSearch = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The number of rows on the current page, not the server total.
        /// </summary>
        public long ItemsCount
        {
            get => itemsCount;
            set
            {
                if (itemsCount == value)
                    return;

                itemsCount = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True only while a successful search or page load has rows.
        /// </summary>
        public bool HaveQuerys
        {
            get => haveQuerys;
            set
            {
                if (haveQuerys == value)
                    return;

                haveQuerys = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The commands are assigned once in the constructor.
        /// </summary>
        public ICommand RefreshCommand
        {
            get => refreshCommand;
            set
            {
                if (Equals(refreshCommand, value))
                    return;

                refreshCommand = value;
                OnPropertyChanged();
            }
        }
        public ICommand MenuCommand
        {
            get => menuCommand;
            set
            {
                if (Equals(menuCommand, value))
                    return;

                menuCommand = value;
                OnPropertyChanged();
            }
        }

        public ICommand PreviousNavigationCommand
        {
            get => previousNavigationCommand;
            set
            {
                if (Equals(previousNavigationCommand, value))
                    return;

                previousNavigationCommand = value;
                OnPropertyChanged();
            }
        }

        public ICommand NextNavigationCommand
        {
            get => nextNavigationCommand;
            set
            {
                if (Equals(nextNavigationCommand, value))
                    return;

                nextNavigationCommand = value;
                OnPropertyChanged();
            }
        }
    }
}
