using System.ComponentModel;

namespace Dalvodex.App.Models.Querys
{
    /// <summary>
    /// A line of the origin LPN of a transfer (with the id of the LPN line it is, which the
    /// transfer sends), and whether it is the line chosen to move.
    /// </summary>
    public class TinLpnVo3WithCheckModel : TinLpnVo3Model, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public long LpiId { get; set; }

        bool isSelected;
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                if (isSelected == value)
                    return;
                isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }
    }
}
