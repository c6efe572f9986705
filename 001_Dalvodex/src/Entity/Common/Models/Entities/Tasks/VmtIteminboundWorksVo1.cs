/*
 * Read model of a row that pairs an item (IIW_ columns) with an IWK_ record belonging to an owner
 * and depot. The IWK_ record has a name and a one-character enabled flag, each mapped by [Column].
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dalvodex.Entity.Common.Models.Entities.Tasks
{
    public class VmtIteminboundWorksVo1
    {
        [Column("IIW_ID")]
        public long IiwId { get; set; }
        [Column("IIW_ITEM_ID")]
        public long IiwItemId { get; set; }
        [Column("IWK_ID")]
        public long IwkId { get; set; }
        [Column("IWK_OWNER_ID")]
        public long IwkOwnerId { get; set; }
        [Column("IWK_DEPOT_ID")]
        public long IwkDepotId { get; set; }
        [Column("IWK_NAME"), StringLength(128)]
        public string IwkName { get; set; }
        [Column("IWK_ENABLED"), StringLength(1)]
        public string IwkEnabled { get; set; }
    }
}
