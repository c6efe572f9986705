namespace Dalvodex.App.ViewModels.Functions
{
    /// <summary>
    /// The enlistment page: only its LPN field; the page has no action yet.
    /// </summary>
    public class FunctionEnlistmentViewModel : BaseViewModel
    {
        string lpnCode;
        public string LpnCode { get => lpnCode; set => SetValue(ref lpnCode, value); }
    }
}
