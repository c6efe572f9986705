/*
 * Lookup input holding a node, a Code string and the owner and depot that scope it, all marked
 * [Required].
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks
{
    public class InvItemsDto
    {
        [Required]
        public string NodeName { get; set; }
        [Required]
        public string Code { get; set; }
        [Required]
        public long OwnerId { get; set; }
        [Required]
        public long DepotId { get; set; }

    }
}
