namespace Dalvodex.App.Models.Querys
{
    /// <summary>
    /// A line of the stock at a location (the API's TinLpnVo4 row), with the LPN that holds it.
    /// </summary>
    public class TinLpnVo4Model
    {
        public decimal No { get; set; }
        public string Lpn { get; set; }
        public string Sku { get; set; }
        public string Descripcion { get; set; }
        public decimal Reserva { get; set; }
        public decimal Unidades { get; set; }
        public string Estado { get; set; }
        public string Lote { get; set; }
        public string Sku2 { get; set; }
        public decimal Empaque { get; set; }
        public decimal Embalaje { get; set; }
        public decimal Dias { get; set; }
        public string Caducidad { get; set; }
        public string Serial { get; set; }
    }
}
