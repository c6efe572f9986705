/*
 * Describes one picking-task line row. It has ids, sequence, LPN and container codes, item SKUs,
 * description and EAN codes, a location, and a line quantity with its selected quantity.
 */
namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class VobPickingTaskLineVo1
    {
        [Column("TPL_ID")] public long TplId { get; set; }

        [Column("TPK_ID")] public long TpkId { get; set; }

        [Column("TPL_SEQUENCE")] public long? TplSequence { get; set; }

        [Column("LPN_CODE")]
        [StringLength(32)]
        public string LpnCode { get; set; }

        [Column("CONTAINER_CODE")]
        [StringLength(32)]
        public string ContainerCode { get; set; }

        [Column("MAI_SKU")]
        [StringLength(128)]
        public string MaiSku { get; set; }

        [Column("MAI_DESCRIPTION")]
        [StringLength(512)]
        public string MaiDescription { get; set; }

        /// <summary>
        /// NUMBER(18,6) keeps six decimal places and leaves 12 digits before the point; for
        /// example, 12.5 is stored as 12.500000.
        /// </summary>
        [Column("TPL_QTY", TypeName = "NUMBER(18,6)")]
        public decimal TplQty { get; set; }

        [Column("TPL_QTY_SELECTED", TypeName = "NUMBER(18,6)")]
        public decimal TplQtySelected { get; set; }

        /// <summary>
        /// The location and both EAN columns declare no length limit, unlike the codes above.
        /// </summary>
        [Column("TPL_LOCATION")] public string TplLocation { get; set; }

        [Column("MAI_SKU2")]
        [StringLength(128)]
        public string MaiSku2 { get; set; }

        [Column("MAI_EAN13")] public string MaiEan13 { get; set; }

        [Column("MAI_EAN14")] public string MaiEan14 { get; set; }
    }
}
