/*
 * Read model for a row that combines ITU_ columns, which pair an item id with a UOM id, and the
 * UOM_ columns of that unit. [Column] maps each property to its database column by name.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks
{
    public class ListItemsUom
    {
        [Column("ITU_ID")]
        public long ItuId { get; set; }
        [Column("ITU_ITEM_ID")]
        public long ItuItemId { get; set; }
        [Column("ITU_UOM_ID")]
        public long ItuUomId { get; set; }
        /// <summary>
        /// TypeName NUMBER sets the database column type; it is read into a decimal, so fractional
        /// values are kept.
        /// </summary>
        [Column("ITU_EACH_VALUE", TypeName = "NUMBER")]
        public decimal ItuEachValue { get; set; }
        [Column("ITU_EAN_CODE"), StringLength(128)]
        public string ItuEanCode { get; set; }
        [Column("UOM_CODE"), StringLength(4)]
        public string UomCode { get; set; }
        [Column("UOM_DESCRIPTION"), StringLength(32)]
        public string UomDescription { get; set; }
        /// <summary>
        /// A one-character text flag, capped by StringLength(1).
        /// </summary>
        [Column("UOM_DEFAULT"), StringLength(1)]
        public string UomDefault { get; set; }
    }
}
