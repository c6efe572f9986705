/*
 * Defines the data shapes that Entity Framework Core maps to putaway rows, inventory task results,
 * inventory counts and count lines, plus an outbound request body that carries a task id. Each
 * property is bound to an upper-case column by its Column attribute, and StringLength and TypeName
 * set text lengths and numeric or date column types. VinInventoryTasksRcVo1 is marked keyless, so
 * it can be read through queries but never tracked for inserts, updates or deletes. The classes
 * hold no logic and share no state, and with nullable annotations disabled every string property
 * may hold null.
 */
#nullable disable
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks
{
    /// <summary>
    /// Entity representing PUTAWAY
    /// </summary>
    /// <class>TinPutway</class>
    public class TinPutway
    {
        [Column("PWT_ID")]
        public long PwtId { get; set; }
        [Column("PWT_TASK_ID")]
        public long PwtTaskId { get; set; }
        [Column("PWT_LPN_ID")]
        public long PwtLpnId { get; set; }
        [Column("PWT_LOCATION_TYPE")]
        public string PwtLocationType { get; set; }
        /// <summary>
        /// Nullable, unlike the task and LPN ids, so a putaway row may carry no location id and
        /// readers must handle null.
        /// </summary>
        [Column("PWT_LOCATION_ID")]
        public long? PwtLocationId { get; set; }
        [Column("PWT_CREATED_BY")]
        public string PwtCreatedBy { get; set; }
        /// <summary>
        /// Non-nullable DateTime: a null in the column cannot be materialized, and a new object
        /// left unset holds DateTime.MinValue.
        /// </summary>
        [Column("PWT_CREATED_ON")]
        public DateTime PwtCreatedOn { get; set; }
        [Column("PWT_MODIFIED_BY")]
        public string PwtModifiedBy { get; set; }
        [Column("PWT_MODIFIED_ON")]
        public DateTime PwtModifiedOn { get; set; }
        /// <summary>
        /// Carries no concurrency attribute, so nothing in this class makes EF Core check the
        /// version when saving.
        /// </summary>
        [Column("PWT_VERSION")]
        public long PwtVersion { get; set; }  
        /// <summary>
        /// Deletion is a string flag rather than a bool, so queries filter by comparing text.
        /// </summary>
        [Column("PWT_DELETED")]
        public string PwtDeleted { get; set; }
    }

    /// <summary>
    /// Entity representing INVENTORY
    /// </summary>
    /// <class>VINInventoryTasksRc</class>
    [Keyless]

    public class VinInventoryTasksRcVo1
    {
        [Column("ITRC_ID")]
        public long ItrcId { get; set; }
        [Column("ITRC_INVENTORY_ID")]
        public long ItrcInventoryId { get; set; }
        [Column("ITRC_TASK_ID")]
        public long ItrcTaskId { get; set; }
        [Column("TSK_STATE")]
        [StringLength(2)]
        public string TskState { get; set; }
        [Column("TST_NAME")]
        [StringLength(32)]
        public string TstName { get; set; }
        [Column("TSK_PRIORITY")]
        public long TskPriority { get; set; }
        /// <summary>
        /// Elapsed time arrives already formatted as text of at most 11 characters, so sorting or
        /// summing it needs parsing first.
        /// </summary>
        [Column("ELAPSED_TIME")]
        [StringLength(11)]
        public string ElapsedTime { get; set; }
        [Column("TSK_USER_ID")]
        public long? TskUserId { get; set; }
        [Column("USR_NAME")]
        [StringLength(32)]
        public string UsrName { get; set; }
        /// <summary>
        /// Held as short, so counts must fall between -32,768 and 32,767.
        /// </summary>
        [Column("ITRC_COUNT")]
        public short ItrcCount { get; set; }
        [Column("ITRC_LOCATION_TYPE")]
        [StringLength(1)]
        public string ItrcLocationType { get; set; }
        [Column("ITRC_LOCATION_ID")]
        public long ItrcLocationId { get; set; }
        [Column("ITRC_LOCATION")]
        [StringLength(64)]
        public string ItrcLocation { get; set; }
        [Column("ITRC_LPN_ID")]
        public long ItrcLpnId { get; set; }
        [Column("ITRC_LPN_CODE")]
        [StringLength(32)]
        public string ItrcLpnCode { get; set; }
        [Column("ITRC_ITEM_ID")]
        public long ItrcItemId { get; set; }
        [Column("ITRC_ITEM_SKU")]
        [StringLength(32)]
        public string ItrcItemSku { get; set; }
        [Column("ITRC_ITEM_DESCRIPTION")]
        [StringLength(256)]
        public string ItrcItemDescription { get; set; }
        [Column("ITRC_ITEM_LOT")]
        [StringLength(32)]
        public string ItrcItemLot { get; set; }
        /// <summary>
        /// Both item dates use the DATE column type and are nullable, so rows without them load as
        /// null.
        /// </summary>
        [Column("ITRC_ITEM_CREATED_DATE", TypeName = "DATE")]
        public DateTime? ItrcItemCreatedDate { get; set; }
        [Column("ITRC_ITEM_EXPIRY_DATE", TypeName = "DATE")]
        public DateTime? ItrcItemExpiryDate { get; set; }
        [Column("ITRC_ITEM_SERIAL")]
        [StringLength(128)]
        public string ItrcItemSerial { get; set; }
        /// <summary>
        /// NUMBER(18,6) keeps 18 digits with 6 after the point, so at most 12 digits come before
        /// it; 12.5 is stored as 12.500000.
        /// </summary>
        [Column("ITRC_ITEM_WEIGHT", TypeName = "NUMBER(18,6)")]
        public decimal? ItrcItemWeight { get; set; }
        [Column("ITRC_ITEM_QA_STATE_ID")]
        public long ItrcItemQaStateId { get; set; }
        [Column("ITRC_ITEM_QA_STATE_NAME")]
        [StringLength(32)]
        public string ItrcItemQaStateName { get; set; }
        /// <summary>
        /// Nullable here, while the counted quantity in TinInventoryCount is a non-nullable
        /// decimal.
        /// </summary>
        [Column("ITRC_QTY", TypeName = "NUMBER(18,6)")]
        public decimal? ItrcQty { get; set; }
        [Column("ITRC_UOM_ID")]
        public long ItrcUomId { get; set; }
        [Column("ITRC_UOM_DESCRIPTION")]
        [StringLength(32)]
        public string ItrcUomDescription { get; set; }
        /// <summary>
        /// One-character flag; its values are not spelled out in this class.
        /// </summary>
        [Column("PREVIEW_COUNTS")]
        [StringLength(1)]
        public string PreviewCounts { get; set; }
        [Column("UOM_INBOUND_ID")]
        public long UomInboundId { get; set; }
        [Column("UOM_INBOUND_EACH_VALUE", TypeName = "NUMBER")]
        public decimal? UomInboundEachValue { get; set; }
        [Column("UOM_INBOUND_DESCRIPTION")]
        [StringLength(32)]
        public string UomInboundDescription { get; set; }
        /// <summary>
        /// The packing unit id is nullable but the inbound one is not, so a row may lack packing
        /// unit data.
        /// </summary>
        [Column("UOM_PACKING_ID")]
        public long? UomPackingId { get; set; }
        [Column("UOM_PACKING_EACH_VALUE", TypeName = "NUMBER")]
        public decimal? UomPackingEachValue { get; set; }
        [Column("UOM_PACKING_DESCRIPTION")]
        [StringLength(32)]
        public string UomPackingDescription { get; set; }
        [Column("ITRC_LPI_ID")]
        public long? ItrcLpiId { get; set; }
    }

    /// <summary>
    /// Entity representing INVENTORY COUNT
    /// </summary>
    /// <class>TINInventoryCount</class>
    public class TinInventoryCount
    {
        [Column("INVC_ID")]
        public long InvcId { get; set; }
        [Column("INVC_INVENTORY_ID")]
        public long InvcInventoryId { get; set; }
        [Column("INVC_INVENTORYTASKLINE_ID")]
        public long InvcInventorytasklineId { get; set; }
        [Column("INVC_INVENTORYTASK_ID")]
        public long InvcInventorytaskId { get; set; }
        [Column("INVC_LPN_ID")]
        public long InvcLpnId { get; set; }
        /// <summary>
        /// Non-nullable, so a null quantity in the result cannot be loaded into this shape.
        /// </summary>
        [Column("INVC_QTY", TypeName = "NUMBER(18,6)")]
        public decimal InvcQty { get; set; }
        [Column("MAI_SKU")]
        [StringLength(32)]
        public string MaiSku { get; set; }
        [Column("MAI_DESCRIPTION")]
        [StringLength(256)]
        public string MaiDescription { get; set; }
        [Column("INVC_ITEM_LOT")]
        [StringLength(32)]
        public string InvcItemLot { get; set; }
        /// <summary>
        /// Created and expiry dates are strings of at most 10 characters here, not DATE columns, so
        /// date arithmetic needs parsing first.
        /// </summary>
        [Column("INVC_ITEM_CREATED_DATE")]
        [StringLength(10)]
        public string InvcItemCreatedDate { get; set; }
        [Column("INVC_ITEM_EXPIRY_DATE")]
        [StringLength(10)]
        public string InvcItemExpiryDate { get; set; }
        [Column("INVC_ITEM_SERIAL")]
        [StringLength(128)]
        public string InvcItemSerial { get; set; }
        [Column("INVC_ITEM_WEIGHT", TypeName = "NUMBER(18,6)")]
        public decimal? InvcItemWeight { get; set; }
        [Column("INVC_ITEM_QA_STATE_NAME")]
        [StringLength(32)]
        public string InvcItemQaStateName { get; set; }
        [Column("INVC_LOCATION_ID")]
        public long InvcLocationId { get; set; }
    }

    /// <summary>
    /// Entity representing INVENTORY LINES
    /// </summary>
    /// <class>TinInventoryLines</class>
    public class TinInventoryLines
    {
        [Column("INTL_ID")]
        public long IntlId { get; set; }
        [Column("INVT_TASK_ID")]
        public long InvtTaskId { get; set; }
        [Column("INTL_LOCATION_ID")]
        public long IntlLocationId { get; set; }
        [Column("LOCATION_CODE")]
        [StringLength(64)]
        public string LocationCode { get; set; }
        [Column("QTY_COUNT", TypeName = "NUMBER")]
        public decimal? QtyCount { get; set; }
        /// <summary>
        /// Carries no Column attribute, unlike its neighbours, so it gets no explicit column name.
        /// </summary>
        public bool IsQtyNull { get; set; }
        [Column("EMPTY")]
        [StringLength(1)]
        public string Empty { get; set; }
    }
    /// <summary>
    /// Adds a required task id to the members inherited from TinInventoryDto.
    /// </summary>
    public class TinOutBoundDto : TinInventoryDto
    {
        public TinOutBoundDto()
        {

        }

        /// <summary>
        /// long is a value type, so [Required] cannot detect an absent TaskId; it binds as 0 and
        /// passes.
        /// </summary>
        [Required]
        public long TaskId { get; set; }
    }
}
