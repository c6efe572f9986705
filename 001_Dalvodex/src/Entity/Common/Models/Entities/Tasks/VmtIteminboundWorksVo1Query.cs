/*
 * Input selecting IWK_ records for one item, IiwItemId, within an owner and depot on a node; all
 * four members are [Required].
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Entity.Common.Models.Entities.Tasks
{
    public class VmtIteminboundWorksVo1Query
    {
        [Required]
        public string Node { get; set; }
        [Required]
        public long IwkOwnerId { get; set; }
        [Required]
        public long IwkDepotId { get; set; }
        [Required]
        public long IiwItemId { get; set; }
    }
}
