/*
 * Request to close an inbound task, naming the node, owner and depot, the task id, an LPN code, a
 * location given by type and id, and the acting user. Every field is marked Required.
 */
using System.ComponentModel.DataAnnotations;
namespace Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks
{
    public class CloseInboundTaskQuery
    {
        [Required]
        public string Node { get; set; }
        [Required]
        public long OwnerId { get; set; }
        [Required]
        public long DepotId { get; set; }

        [Required]
        public long TskId { get; set; }

        [Required]
        public string LpnCode { get; set; }
        
        [Required]
        public string LocationType { get; set; }
        [Required]
        public long LocationId { get; set; }
        [Required]
        public string UserName { get; set; }
    }
}
