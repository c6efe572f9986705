/*
 * Holds a visibility flag that starts hidden and raises PropertyChanged only when the flag
 * actually changes, so bound views can react.
 */
using System.ComponentModel;

namespace Dalvodex.App.ViewModels.Tasks
{
    public class Panel : INotifyPropertyChanged
    {
        private bool _visible = false;

        public bool Visible
        {
            get => _visible;
            set
            {
                // Skipping equal values means that setting false on a panel that is already hidden
                // raises no event.
                if (_visible == value) return;
                _visible = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Visible)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
