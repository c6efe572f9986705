/*
 * Describes one item row read from the database, each property tied to its column by the Column
 * attribute. The row has item ids and codes, a joined item-type description, handling and packing
 * unit codes, packaging, a default QA state and a tolerance. VmtItemVo5Dto carries three required
 * inputs: a node name, an owner id and a criteria string.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks;

public class VmtItemVo5
{
    [Column("MAI_ID")] public long MaiId { get; set; }

    [Column("MAI_OWNER_ID")] public long MaiOwnerId { get; set; }

    [Column("MAI_SKU")]
    [StringLength(128)]
    public string MaiSku { get; set; }

    [Column("MAI_SKU2")]
    [StringLength(128)]
    public string MaiSku2 { get; set; }

    [Column("MAI_DESCRIPTION")]
    [StringLength(512)]
    public string MaiDescription { get; set; }

    [Column("MAI_ITEMTYPE_ID")] public long MaiItemtypeId { get; set; }

    [Column("ITT_DESCRIPTION")]
    [StringLength(128)]
    public string IttDescription { get; set; }

    [Column("MAI_UOM_HANDLING_ID")] public long MaiUomHandlingId { get; set; }

    [Column("UOM_HANDLING_CODE")]
    [StringLength(4)]
    public string UomHandlingCode { get; set; }

    [Column("MAI_UOM_PACKING_ID")] public long? MaiUomPackingId { get; set; }

    [Column("UOM_PACKING_CODE")]
    [StringLength(4)]
    public string UomPackingCode { get; set; }

    /// <summary>
    /// Nullable, so a missing packaging value stays null rather than becoming 0.
    /// </summary>
    [Column("MAI_PACKAGING", TypeName = "NUMBER")] public decimal? MaiPackaging { get; set; }

    [Column("MAI_LOT")]
    [StringLength(1)]
    public string MaiLot { get; set; }

    /// <summary>
    /// Despite its name, this holds a string of at most one character, not a date; the same holds
    /// for MaiExpiryDate below.
    /// </summary>
    [Column("MAI_CREATED_DATE")]
    [StringLength(1)]
    public string MaiCreatedDate { get; set; }

    [Column("MAI_EXPIRY_DATE")]
    [StringLength(1)]
    public string MaiExpiryDate { get; set; }

    [Column("MAI_SERIAL_NUMBER")]
    [StringLength(1)]
    public string MaiSerialNumber { get; set; }

    [Column("MAI_QA_STATE_DEFAULT")] public long MaiQaStateDefault { get; set; }

    [Column("EAN_HANDLING")]
    [StringLength(128)]
    public string EanHandling { get; set; }

    /// <summary>
    /// A new instance starts at 0, so the value is null only when null is assigned.
    /// </summary>
    [Column("MAI_TOLERANCE")] public float? MaiTolerance { get; set; } = 0;
}

public class VmtItemVo5Dto
{
    [Required] public string NodeName { get; set; }

    /// <summary>
    /// As a non-nullable long, this always has a value, so Required accepts 0.
    /// </summary>
    [Required] public long OwnerId { get; set; }

    [Required] public string Criteria { get; set; }

}
