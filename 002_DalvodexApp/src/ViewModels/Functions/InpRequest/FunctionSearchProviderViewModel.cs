/*
 * Backs a provider search page that pages through results twenty rows at a time. The constructor
 * starts GetData at once with an empty criteria. Each later search sends the text in Code; after
 * rows come back, GetData moves that text to CodeAux, so the paging commands keep the same
 * criteria while the entry is cleared. GetData and CallApi parse the same reply format into
 * Providers and record the first and last row numbers, and IsEnabledNavigation then decides which
 * paging buttons are active. SetProvider hands the chosen row to the page that opened the search
 * and navigates back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Windows.Input;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;
using Dalvodex.App.Models.Functions;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Functions.InpRequest;

public class FunctionSearchProviderViewModel : BaseViewModel
{
    private ObservableCollection<VmtProvidersVo1> providers = new ObservableCollection<VmtProvidersVo1>();

    private string totalProviders;

    /// <summary>
    /// Row number of the first provider on the current page, kept as the text of that row's No
    /// field; the paging commands convert it back to an integer.
    /// </summary>
    private string start_item;

    /// <summary>
    /// Row number of the last provider on the current page, as text; it is compared with
    /// TotalProviders and is the base for the next page's range.
    /// </summary>
    private string end_item;

    private string code;

    /// <summary>
    /// Criteria of the last search that returned rows; the next and previous commands send this
    /// value, not Code, because GetData empties Code after each such search.
    /// </summary>
    private string code_aux;

    /// <summary>
    /// Set to true by GetData when the total reaches 20; nothing in this class sets it back to
    /// false.
    /// </summary>
    private bool haveOrders;

    private long items_count;

    private bool isPreviousEnabled;

    private bool isNextEnabled;

    private ICommand previousNavigationCommand;

    private ICommand nextNavigationCommand;

    public ObservableCollection<VmtProvidersVo1> Providers
    {
        get
        {
            return providers;
        }
        set
        {
            if (!object.Equals(Providers, value))
            {
                providers = value;
                OnPropertyChanged("Providers");
            }
        }
    }

    public string TotalProviders
    {
        get
        {
            return totalProviders;
        }
        set
        {
            if (!string.Equals(totalProviders, value, StringComparison.Ordinal))
            {
                totalProviders = value;
                OnPropertyChanged("TotalProviders");
            }
        }
    }

    public string StartItem
    {
        get
        {
            return start_item;
        }
        set
        {
            if (!string.Equals(start_item, value, StringComparison.Ordinal))
            {
                start_item = value;
                OnPropertyChanged("StartItem");
            }
        }
    }

    public string EndItem
    {
        get
        {
            return end_item;
        }
        set
        {
            if (!string.Equals(end_item, value, StringComparison.Ordinal))
            {
                end_item = value;
                OnPropertyChanged("EndItem");
            }
        }
    }

    public string Code
    {
        get
        {
            return code;
        }
        set
        {
            if (!string.Equals(code, value, StringComparison.Ordinal))
            {
                code = value;
                OnPropertyChanged("Code");
            }
        }
    }

    public string CodeAux
    {
        get
        {
            return code_aux;
        }
        set
        {
            if (!string.Equals(code_aux, value, StringComparison.Ordinal))
            {
                code_aux = value;
                OnPropertyChanged("CodeAux");
            }
        }
    }

    public bool HaveOrders
    {
        get
        {
            return haveOrders;
        }
        set
        {
            if (haveOrders != value)
            {
                haveOrders = value;
                OnPropertyChanged("HaveOrders");
            }
        }
    }

    public long ItemsCount
    {
        get
        {
            return items_count;
        }
        set
        {
            if (items_count != value)
            {
                items_count = value;
                OnPropertyChanged("ItemsCount");
            }
        }
    }

    public bool IsPreviousEnabled
    {
        get
        {
            return isPreviousEnabled;
        }
        set
        {
            if (isPreviousEnabled != value)
            {
                isPreviousEnabled = value;
                OnPropertyChanged("IsPreviousEnabled");
            }
        }
    }

    public bool IsNextEnabled
    {
        get
        {
            return isNextEnabled;
        }
        set
        {
            if (isNextEnabled != value)
            {
                isNextEnabled = value;
                OnPropertyChanged("IsNextEnabled");
            }
        }
    }

    public ICommand PreviousNavigationCommand
    {
        get
        {
            return previousNavigationCommand;
        }
        set
        {
            if (!object.Equals(previousNavigationCommand, value))
            {
                previousNavigationCommand = value;
                OnPropertyChanged("PreviousNavigationCommand");
            }
        }
    }

    public ICommand NextNavigationCommand
    {
        get
        {
            return nextNavigationCommand;
        }
        set
        {
            if (!object.Equals(nextNavigationCommand, value))
            {
                nextNavigationCommand = value;
                OnPropertyChanged("NextNavigationCommand");
            }
        }
    }

    /// <summary>
    /// The commands are created before the first search, which starts immediately and is not
    /// awaited, so construction finishes while the results load.
    /// </summary>
    public FunctionSearchProviderViewModel()
    {
        PreviousNavigationCommand = new Command(OnPreviousNavigationCommand);
        NextNavigationCommand = new Command(OnNextNavigationCommand);
        GetData();
    }

    public async void GetData()
    {
        try
        {
            var session_data = GlobalSetting.GetInstance().Login;
            PageDialog.ShowLoading("Cargando información...");
            // A null or blank entry is sent as an empty criteria.
            if (string.IsNullOrWhiteSpace(Code))
            {
                Code = string.Empty;
            }
            VmtProvidersVo1Dto procedureObject = new VmtProvidersVo1Dto
            {
                NodeName = session_data.selectedNode,
                OwnerId = session_data.selectedOwner_id,
                Criteria = Code
            };
            HttpResponseMessage resp = await ApiManager.GetProviderCriteria(procedureObject);
            PageDialog.HideLoading();
            if (!resp.IsSuccessStatusCode)
            {
                // When the token is refreshed, the search is started again.
                if (!await IsRefreshToken(resp))
                {
                    NoSuccessApi("No se pudo obtener los datos");
                    return;
                }
                else
                {
                    GetData();
                    return;
                }
            }

            // The reply is a list of strings: entry 0 holds the total number of matching
            // providers, entry 1 is not read, and each entry from index 2 on is one provider row.
            var listData = new List<string>(await this.ConvertListData<string>(resp));
            Console.WriteLine(listData);
            if (listData.Count > 0)
            {
                // A total of "0" means no match; the current Providers page is left as it was and
                // an alert is shown.
                if (listData[0] != "0")
                {
                    TotalProviders = listData.FirstOrDefault();
                    Providers = new ObservableCollection<VmtProvidersVo1>();
                    for (int i = 2; i < listData.Count(); i++)
                    {
                        // Each row holds seven fields separated by "|": row number, two numeric
                        // ids, name, address, state and city. A shorter row or a non-numeric id
                        // throws, and the catch below handles it.
                        var item = listData[i].Split("|");
                        Providers.Add(new VmtProvidersVo1
                        {
                            No = int.Parse(item[0]),
                            PrvId = long.Parse(item[1]),
                            PrvUid = long.Parse(item[2]),
                            PrvName = item[3],
                            PrvAddress = item[4],
                            PrvState = item[5],
                            CitName = item[6],
                        });
                    }

                    StartItem = Providers.FirstOrDefault().No.ToString();
                    EndItem = Providers.LastOrDefault().No.ToString();
                    Console.WriteLine(Providers);
                    // The criteria is saved for paging before the entry is cleared; swapping these
                    // two lines would store an empty criteria.
                    CodeAux = Code;
                    Code = "";
                    ItemsCount = Providers.Count();
                    IsEnabledNavigation();
                     // TotalProviders is parsed again as an integer, and twenty or more matches
                     // set HaveOrders.
                     if (int.Parse(TotalProviders) >= 20)
                        HaveOrders = true;
                }
                else
                {
                    PageDialog.Alert("No se encontro ninguna consulta", "Consultas", "Aceptar");
                }
            }
            else
            {
                PageDialog.Alert("No se encontro ninguna consulta", "Consultas", "Aceptar");
            }

        }
        catch (Exception e)
        {
            // Any exception, including a failed row parse, hides the loading dialog, which may
            // still be open, and then shows the generic failure message.
            PageDialog.HideLoading();
            Console.WriteLine();
            NoSuccessApi("No se pudo obtener los datos");
        }
    }

    /// <summary>
    /// This is the paging variant of GetData. It sends a caller-built row range and keeps CodeAux
    /// as it is. A refreshed token sends the same range again.
    /// </summary>
    private async void CallApi(VmtProvidersVo1Dto vinInboundOrder)
    {
        try
        {
            PageDialog.ShowLoading("Cargando información...");
            HttpResponseMessage resp = await ApiManager.GetProviderCriteria(vinInboundOrder);
            PageDialog.HideLoading();
            if (!resp.IsSuccessStatusCode)
            {
                if (!await IsRefreshToken(resp))
                {
                    NoSuccessApi("No se pudo obtener los datos");
                    return;
                }
                else
                {
                    CallApi(vinInboundOrder);
                    return;
                }
            }

            var listData = new List<string>(await this.ConvertListData<string>(resp));
            Console.WriteLine(listData);
            if (listData.Count > 0)
            {
                if (listData[0] != "0")
                {
                    // The total is read again from each page reply, so IsEnabledNavigation
                    // compares the page's end with the latest count.
                    TotalProviders = listData.FirstOrDefault();
                    Providers = new ObservableCollection<VmtProvidersVo1>();
                    for (int i = 2; i < listData.Count(); i++)
                    {
                        var item = listData[i].Split("|");
                        Providers.Add(new VmtProvidersVo1
                        {
                            No = int.Parse(item[0]),
                            PrvId = long.Parse(item[1]),
                            PrvUid = long.Parse(item[2]),
                            PrvName = item[3],
                            PrvAddress = item[4],
                            PrvState = item[5],
                            CitName = item[6],
                        });
                    }

                    StartItem = Providers.FirstOrDefault().No.ToString();
                    EndItem = Providers.LastOrDefault().No.ToString();
                    // HaveOrders is left as GetData set it; only the page contents, bounds and
                    // count change here.
                    ItemsCount = Providers.Count();
                    IsEnabledNavigation();
                }
                else
                {
                    PageDialog.Alert("No se encontro ninguna consulta", "Consultas", "Aceptar");
                }
            }
            else
            {
                PageDialog.Alert("No se encontro ninguna consulta", "Consultas", "Aceptar");
            }

        }
        catch (Exception e)
        {
            PageDialog.HideLoading();
            Console.WriteLine();
            NoSuccessApi("No se pudo obtener los datos");
        }
    }

    /// <summary>
    /// Works on the text values: Previous is disabled when the page starts at row "1", and Next
    /// when the page's last row number equals the total. With a total of "45" and a page of rows 41
    /// to 45, only Previous stays enabled.
    /// </summary>
    private void IsEnabledNavigation()
    {
        IsPreviousEnabled = true;
        IsNextEnabled = true;
        if (StartItem == "1")
        {
            IsPreviousEnabled = false;
        }
        if (EndItem == TotalProviders)
        {
            IsNextEnabled = false;
        }
    }

    /// <summary>
    /// Sends the chosen provider under this message name to any subscriber, then navigates back to
    /// the previous page.
    /// </summary>
    public async void SetProvider(VmtProvidersVo1 provider)
    {
        MessagingCenter.Send("FunctionInpRquestProvider", "FunctionInpRquestProvider", provider);
        await Shell.Current.GoToAsync("..");
    }

    /// <summary>
    /// Requests the twenty rows after the current page; with rows 1 to 20 shown, it asks for 21 to
    /// 40.
    /// </summary>
    private void OnNextNavigationCommand()
    {
        var session_data = GlobalSetting.GetInstance().Login;
        var procedureObject = new VmtProvidersVo1Dto
        {
            NodeName = session_data.selectedNode,
            OwnerId = session_data.selectedOwner_id,
            Criteria = CodeAux,
            FirstRow = Convert.ToInt32(EndItem) + 1 ,
            LastRow = Convert.ToInt32(EndItem) + 20,
        };
        // CallApi is async void, so the command returns before the new page arrives.
        CallApi(procedureObject);

    }

    /// <summary>
    /// Builds the request for the twenty-row page before the current one. FirstRow is the current
    /// start minus 20, and LastRow is the row just before the current start, found from the
    /// difference between the page's last and first row numbers.
    /// </summary>
    private void OnPreviousNavigationCommand()
    {
        var session_data = GlobalSetting.GetInstance().Login;
        var last = Convert.ToInt32(EndItem);
        var first = Convert.ToInt32(StartItem);
        var diff = last - first;
        // A full page of 20 rows has a difference of 19 and takes the else branch: rows 21 to 40
        // give a last row of 20 and a first row of 1, a request for 1 to 20. A short final page
        // such as rows 41 to 45 has a difference of 4, so last becomes 45 - 4 - 1 = 40 and the
        // request is 21 to 40.
        if(diff <= 18)
        {
            last = (last - diff) -1;
        }
        else
        {
            last -= 20;
        }
        var procedureObject = new VmtProvidersVo1Dto
        {
            NodeName = session_data.selectedNode,
            OwnerId = session_data.selectedOwner_id,
            Criteria = CodeAux,
            FirstRow = first - 20,
            LastRow = last
        };
        CallApi(procedureObject);

    }

}
