/*
 * Holds one outbound task row. It has ids for the outbound record, task, user, owner and depot,
 * and packing slips and orders as free strings. It also has the task-type and user names,
 * priority, state, audit columns, a version and four progress figures.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks;

public class VobOutboundTasksVo1
{
    [Column("TOB_ID")] public long TobId { get; set; }

    [Column("TSK_ID")] public long TskId { get; set; }

    /// <summary>
    /// Nullable, unlike the other ids in this class.
    /// </summary>
    [Column("TSK_USER_ID")] public long? TskUserId { get; set; }

    [Column("OTP_PACKINGSLIPS")] public string OtpPackingslips { get; set; }

    [Column("TPS_ORDERS")] public string TpsOrders { get; set; }

    [Column("TTT_NAME")]
    [StringLength(128)]
    public string TttName { get; set; }

    [Column("TSK_OWNER_ID")] public long TskOwnerId { get; set; }

    [Column("TSK_DEPOT_ID")] public long TskDepotId { get; set; }

    [Column("USR_NAME")]
    [StringLength(32)]
    public string UsrName { get; set; }

    [Column("TSK_PRIORITY")] public long TskPriority { get; set; }

    [Column("TSK_ENABLED_DATE", TypeName = "DATE")]
    public DateTime? TskEnabledDate { get; set; }

    /// <summary>
    /// Elapsed time arrives as text of up to 48 characters, not as a TimeSpan, so callers must
    /// parse it before doing arithmetic.
    /// </summary>
    [Column("TSK_ELAPSED_TIME")]
    [StringLength(48)]
    public string TskElapsedTime { get; set; }

    [Column("TSK_STATE")]
    [StringLength(2)]
    public string TskState { get; set; }

    [Column("TSK_CREATED_BY")]
    [StringLength(32)]
    public string TskCreatedBy { get; set; }

    /// <summary>
    /// Non-nullable, unlike TskEnabledDate, so this and TskModifiedOn always hold a value.
    /// </summary>
    [Column("TSK_CREATED_ON", TypeName = "DATE")]
    public DateTime TskCreatedOn { get; set; }

    [Column("TSK_MODIFIED_BY")]
    [StringLength(32)]
    public string TskModifiedBy { get; set; }

    [Column("TSK_MODIFIED_ON", TypeName = "DATE")]
    public DateTime TskModifiedOn { get; set; }

    [Column("TSK_VERSION")] public long TskVersion { get; set; }

    /// <summary>
    /// All four progress figures are nullable NUMBER columns read into decimal, so a missing figure
    /// stays null instead of 0.
    /// </summary>
    [Column("TSK_PROGRESS", TypeName = "NUMBER")]
    public decimal? TskProgress { get; set; }

    [Column("TSK_REMAINING", TypeName = "NUMBER")]
    public decimal? TskRemaining { get; set; }

    [Column("TSK_TOTAL", TypeName = "NUMBER")]
    public decimal? TskTotal { get; set; }

    [Column("TSK_PERCENT", TypeName = "NUMBER")]
    public decimal? TskPercent { get; set; }
}
