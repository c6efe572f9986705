/*
 * Maps one unit of measure for an item, combining the item-unit link (id, item, unit, each value,
 * EAN code) with the unit's code, description and default flag.
 */
#nullable disable
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks;

/// <summary>
/// Entity representing TMT_ITEM_UOM
/// </summary>
/// <class>TmtItemUom</class>
public class TmtItemUom
{
    [Column("ITU_ID")]
    public long ItuId { get; set; }
    [Column("ITU_ITEM_ID")]
    public long ItuItemId { get; set; }
    [Column("ITU_UOM_ID")]
    public long ItuUomId { get; set; }
    /// <summary>
    /// NUMBER with no precision or scale, read into a non-nullable decimal, so a null value cannot
    /// be loaded.
    /// </summary>
    [Column("ITU_EACH_VALUE", TypeName = "NUMBER")]
    public decimal ItuEachValue { get; set; }
    [Column("ITU_EAN_CODE")]
    [StringLength(128)]
    public string ItuEanCode { get; set; }
    [Column("UOM_CODE")]
    [StringLength(4)]
    public string UomCode { get; set; }
    [Column("UOM_DESCRIPTION")]
    [StringLength(32)]
    public string UomDescription { get; set; }
    [Column("UOM_DEFAULT")]
    [StringLength(1)]
    public string UomDefault { get; set; }
}
