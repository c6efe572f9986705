/*
 * Carries one row of a query result keyed by TPK_ID: two item SKU codes, an item description and
 * three nullable quantities. Each property is bound to its result column by a Column attribute.
 */
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Queries
{
    public class PickingTasklinesVo4
    {
        [Column("TPK_ID")]
        public long TpkId { get; set; }
        [Column("MAI_SKU")]
        public string MaiSku { get; set; }
        [Column("MAI_SKU2")]
        public string MaiSku2 { get; set; }
        [Column("MAI_DESCRIPTION")]
        public string MaiDescription { get; set; }
        /// <summary>
        /// All three quantities are nullable decimals, so a row with no quantity yet reads as null
        /// rather than zero.
        /// </summary>
        [Column("TPL_QTY")]
        public decimal? TplQty { get; set; }
        [Column("TPL_QTY_SELECTED")]
        public decimal? TplQtySelected { get; set; }
        [Column("TPL_QTY_VALIDATED")]
        public decimal? TplQtyValidated { get; set; }
    }
}
