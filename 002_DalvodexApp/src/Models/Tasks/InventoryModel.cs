namespace Dalvodex.App.Models.Tasks
{
    /// <summary>
    /// A stock line of the location being counted (the "^" columns of the inventory task's
    /// rows): what the count form and the InventoryTemplate cards show, and what the count sends.
    /// </summary>
    public class InventoryModel
    {
        public string LpnId { get; set; }
        public string QualityStateId { get; set; }
        public string LpiId { get; set; }
        public string ItemId { get; set; }
        public string Serial { get; set; }
        public string lblSkuFrm { get; set; }
        public string lblDescripcionFrm { get; set; }
        public string txtQtyFrm { get; set; }
        public string lblLpnFrm { get; set; }
        public string lblLoteFrm { get; set; }
        public string lblFechaFabricacionFrm { get; set; }
        public string lblFechaExpedicionFrm { get; set; }
        public string lblEstadoFrm { get; set; }
        public string txtPeso { get; set; }
        public string UomHandlingId { get; set; }
        public string UomHandlingDescription { get; set; }
        public string UomInboundId { get; set; }
        public string UomInboundIdDescription { get; set; }
        public string UomPackingId { get; set; }
        public string UomPackingDescription { get; set; }
        public string strValuesFrm { get; set; }
        public long UomInboundEachValue { get; set; }
        public long UomPackingEachValue { get; set; }
        public long MaiPackaging { get; set; }
    }
}
