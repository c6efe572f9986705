using System.ComponentModel;

namespace Dalvodex.App.Models.Querys
{
    /// <summary>
    /// A row of the search by serial, reference or SKU (the API's TinLpnVo6 columns), and whether
    /// the operator selected it; the selection travels as JSON to the relocate and transfer pages.
    /// </summary>
    public class TinLpnVo6Model : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public decimal No { get; set; }
        public long LpiId { get; set; }
        public string Sku { get; set; }
        public string Material { get; set; }
        public string Lpn { get; set; }
        public string Ubicacion { get; set; }
        public decimal Unidades { get; set; }
        public decimal Empaque { get; set; }
        public decimal Reserva { get; set; }
        public decimal Embalaje { get; set; }
        public string Estado { get; set; }
        public decimal Dias { get; set; }
        public string Lote { get; set; }
        public string Caducidad { get; set; }
        public string Serial { get; set; }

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
