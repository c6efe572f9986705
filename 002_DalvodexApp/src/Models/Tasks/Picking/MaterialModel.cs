namespace Dalvodex.App.Models.Tasks.Picking
{
    /// <summary>
    /// An item row of an LPN as the picking and outbound screens list it (the "|" fields of the
    /// server's rows). Und is edited on the outbound screen and read back when the exit is saved.
    /// </summary>
    public class MaterialModel
    {
        public string No { get; set; }
        public string LpnItemId { get; set; }
        public string Lpi_Id { get; set; }
        public string Sku { get; set; }
        public string Sku2 { get; set; }
        public string Descripcion { get; set; }
        public string Und { get; set; }
        public string Cajas { get; set; }
        public string Empaque { get; set; }
        public string Reserva { get; set; }
        public string Embalaje { get; set; }
        public string Estado { get; set; }
        public string Dias { get; set; }
        public string Lote { get; set; }
        public string Caducidad { get; set; }
        public string Serial { get; set; }
    }
}
