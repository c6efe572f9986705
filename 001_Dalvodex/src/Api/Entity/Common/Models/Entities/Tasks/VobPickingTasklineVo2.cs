/*
 * Describes one fully joined picking-task line. It has the line's own ids, location, quantities,
 * dates and prev/next ids, plus its LPN item and the LPN with state, type and location
 * descriptions. It also has the item with two unit codes, five labelled extra fields, and row and
 * completion counters. IsCompleted is the only property without a Column attribute.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks
{
    public class VobPickingTasklineVo2
    {
        [Column("TPL_ID")] public long TplId { get; set; }
        /// <summary>
        /// The picking task id and the LPN id are non-nullable, as is TplId, while the LPN item id
        /// may be null.
        /// </summary>
        [Column("TPL_PICKINGTASK_ID")] public long TplPickingtaskId { get; set; }
        [Column("TPL_LPN_ID")] public long TplLpnId { get; set; }
        [Column("TPL_LPNITEM_ID")] public long? TplLpnitemId { get; set; }
        [Column("TPL_LOCATION_TYPE")] public string TplLocationType { get; set; }
        [Column("TPL_LOCATION_ID")] public long TplLocationId { get; set; }
        [Column("TPL_QTY")] public decimal TplQty { get; set; }
        [Column("TPL_QTY_SELECTED")] public decimal TplQtySelected { get; set; }
        [Column("TPL_PROCESS_DATE")] public DateTime? TplProcessDate { get; set; }
        /// <summary>
        /// These are nullable decimal, unlike the long TplId, so comparing a prev or next id with
        /// TplId needs a conversion.
        /// </summary>
        [Column("TPL_PREV_ID")] public decimal? TplPrevId { get; set; }
        [Column("TPL_NEXT_ID")] public decimal? TplNextId { get; set; }
        [Column("TPL_SEQUENCE")] public long? TplSequence { get; set; }
        [Column("LPI_ID")] public long LpiId { get; set; }
        [Column("LPN_ID")] public long LpnId { get; set; }
        [Column("MAI_ID")] public long MaiId { get; set; }
        [Column("MAI_SKU")] public string MaiSku { get; set; }
        [Column("MAI_DESCRIPTION")] public string MaiDescription { get; set; }
        [Column("MAI_PACKAGING")] public decimal? MaiPackaging { get; set; }
        /// <summary>
        /// The PR unit id is non-nullable, while the SC unit id, code and description may be null,
        /// so code reading SC values must handle null.
        /// </summary>
        [Column("MAI_UOM_PR_ID")] public long MaiUomPrId { get; set; }
        [Column("UOM_PR_CODE")] public string UomPrCode { get; set; }
        [Column("UOM_PR_DESCRIPTION")] public string UomPrDescription { get; set; }
        [Column("MAI_UOM_SC_ID")] public long? MaiUomScId { get; set; }
        [Column("UOM_SC_CODE")] public string UomScCode { get; set; }
        [Column("UOM_SC_DESCRIPTION")] public string UomScDescription { get; set; }
        [Column("LPN_OWNER_ID")] public long LpnOwnerId { get; set; }
        [Column("LPN_DEPOT_ID")] public long LpnDepotId { get; set; }
        [Column("LPN_CODE")] public string LpnCode { get; set; }
        [Column("LPN_STATE")] public string LpnState { get; set; }
        [Column("LPS_DESCRIPTION")] public string LpsDescription { get; set; }
        [Column("LPT_CODE")] public string LptCode { get; set; }
        [Column("LPT_DESCRIPTION")] public string LptDescription { get; set; }
        [Column("LPN_LOCATION_TYPE")] public string LpnLocationType { get; set; }
        [Column("LPN_LOCATION_ID")] public long? LpnLocationId { get; set; }
        [Column("LPN_LOCATION")] public string LpnLocation { get; set; }
        [Column("LST_CODE")] public string LstCode { get; set; }
        [Column("LST_DESCRIPTION")] public string LstDescription { get; set; }
        /// <summary>
        /// LpiQty is non-nullable but QtyRemaining is nullable, so a row can carry a quantity
        /// without a remaining figure.
        /// </summary>
        [Column("LPI_QTY")] public decimal LpiQty { get; set; }
        [Column("QTY_REMAINING")] public decimal? QtyRemaining { get; set; }
        [Column("LPI_LOT")] public string LpiLot { get; set; }
        [Column("LPI_SERIAL")] public string LpiSerial { get; set; }
        [Column("LPI_CREATED_DATE")] public DateTime? LpiCreatedDate { get; set; }
        [Column("LPI_EXPIRY_DATE")] public DateTime? LpiExpiryDate { get; set; }
        [Column("LPI_WEIGHT")] public decimal? LpiWeight { get; set; }
        [Column("ITEM_OUTBOUND_SERIAL")] public string ItemOutboundSerial { get; set; }
        /// <summary>
        /// Each MAI_FIELDn_LABEL pairs with the LPI_FIELDn of the same n, from 1 to 5, giving a
        /// label and its value.
        /// </summary>
        [Column("MAI_FIELD1_LABEL")] public string MaiField1Label { get; set; }
        [Column("LPI_FIELD1")] public string LpiField1 { get; set; }
        [Column("MAI_FIELD2_LABEL")] public string MaiField2Label { get; set; }
        [Column("LPI_FIELD2")] public string LpiField2 { get; set; }
        [Column("MAI_FIELD3_LABEL")] public string MaiField3Label { get; set; }
        [Column("LPI_FIELD3")] public string LpiField3 { get; set; }
        [Column("MAI_FIELD4_LABEL")] public string MaiField4Label { get; set; }
        [Column("LPI_FIELD4")] public string LpiField4 { get; set; }
        [Column("MAI_FIELD5_LABEL")] public string MaiField5Label { get; set; }
        [Column("LPI_FIELD5")] public string LpiField5 { get; set; }
        /// <summary>
        /// ROW_NUM and ROW_COUNT are NUMBER columns read as nullable decimal, so they must be
        /// converted before use as int indexes.
        /// </summary>
        [Column("ROW_NUM", TypeName = "NUMBER")] public decimal? RowNum { get; set; }
        [Column("ROW_COUNT", TypeName = "NUMBER")] public decimal? RowCount { get; set; }
        /// <summary>
        /// Completion markers arrive as nullable NUMBER values, not booleans, so callers must test
        /// the number themselves.
        /// </summary>
        [Column("LINE_COMPLETE", TypeName = "NUMBER")] public decimal? LineComplete { get; set; }
        [Column("TASK_COMPLETE", TypeName = "NUMBER")] public decimal? TaskComplete { get; set; }
        [Column("TPK_CURRENTLINE_ID")] public long? TpkCurrentlineId { get; set; }
        [Column("TPK_CURRENTLINE")] public string TpkCurrentline { get; set; }
        /// <summary>
        /// Has no Column attribute, so unlike every other property here it names no database
        /// column.
        /// </summary>
        public bool IsCompleted { get; set; }
        /// <summary>
        /// Task quantities are nullable NUMBER values and may be null even when the line quantities
        /// are set.
        /// </summary>
        [Column("CURRENT_TASK_QTYEA", TypeName = "NUMBER")] public decimal? CurrentTaskQtyea { get; set; }
        [Column("TASK_QTYEA", TypeName = "NUMBER")] public decimal? TaskQtyea { get; set; }

    }
}
