namespace Dalvodex.App.ViewModels.Tasks
{
    /// <summary>
    /// View model of ChangeMaterialPage: only the search text its entry binds.
    /// </summary>
    public class ChangeMaterialViewModel : BaseViewModel
    {
        private string _user;
        public string User
        {
            get => _user;
            set
            {
                if (_user == value) return;
                _user = value;
                OnPropertyChanged();
            }
        }
    }
}
