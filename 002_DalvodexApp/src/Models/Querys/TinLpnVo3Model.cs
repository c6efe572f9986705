namespace Dalvodex.App.Models.Querys
{
    /// <summary>
    /// A line of what an LPN holds (the API's TinLpnVo3 row): the LPN lookups and the LpnTemplate
    /// and LocationTemplate cards.
    /// </summary>
    public class TinLpnVo3Model
    {
        public decimal No { get; set; }
        public string Sku { get; set; }
        public string Descripcion { get; set; }
        public decimal Reserva { get; set; }
        public string Estado { get; set; }
        public string Lote { get; set; }
        public decimal Und { get; set; }
        public decimal Cajas { get; set; }
        public decimal Embalaje { get; set; }
        public string Sku2 { get; set; }
        public decimal Dias { get; set; }
        public string Caducidad { get; set; }
        public string Serial { get; set; }
        public long LpnId { get; set; }
        public string Ubicacion { get; set; }
    }
}
