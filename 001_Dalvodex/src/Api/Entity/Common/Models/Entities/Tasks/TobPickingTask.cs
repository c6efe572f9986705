#nullable disable
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks;

#if !(ADMIN)
/// <summary>
/// Entity representing task picking
/// </summary>
/// <class>TobPickingTask</class>
public class TobPickingTask
{
    [Column("TPK_ID")]
    public long TpkId { get; set; }
    [Column("TPK_TASK_ID")]
    public long TpkTaskId { get; set; }
    [Column("TPK_PROCESS_ORDER_ID")]
    public long TpkProcessOrderId { get; set; }
    [Column("TPK_CURRENTLINE_ID")]
    public long? TpkCurrentlineId { get; set; }
    [Column("TPK_LOCATIONDST_TYPE")]
    [StringLength(1)]
    public string TpkLocationdstType { get; set; }
    [Column("TPK_LOCATIONDST_ID")]
    public long? TpkLocationdstId { get; set; }
    [Column("TPK_LOCATIONDST")]
    [StringLength(32)]
    public string TpkLocationdst { get; set; }
    [Column("TOB_PKTASKLINES_COUNT", TypeName = "NUMBER")]
    public decimal? TobPktasklinesCount { get; set; }
    [Column("TPL_QTY", TypeName = "NUMBER")]
    public decimal? TplQty { get; set; }
    [Column("TPL_QTY_SELECTED", TypeName = "NUMBER")]
    public decimal? TplQtySelected { get; set; }
    [Column("TPL_TASK_PROGRESS", TypeName = "NUMBER")]
    public decimal? TplTaskProgress { get; set; }
    [Column("PRO_TYPE")]
    [StringLength(1)]
    public string ProType { get; set; }
    [Column("POT_PACKING")]
    [StringLength(1)]
    public string PotPacking { get; set; }
    [Column("TPK_VALIDATE_LPN")]
    [StringLength(1)]
    public string TpkValidateLpn { get; set; }
    [Column("TPK_VALIDATE_SKU")]
    [StringLength(1)]
    public string TpkValidateSku { get; set; }
    [Column("TPK_VALIDATE_LOCATION")]
    [StringLength(1)]
    public string TpkValidateLocation { get; set; }
    [Column("TPK_PALLET_COMPLETE")]
    [StringLength(1)]
    public string TpkPalletComplete { get; set; }
}
#endif
