/*
 * Carries three required request inputs: node name, depot id and owner id.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks
{
    public class VobOutboundDto
    {
        [Required] public string NodeName { get; set; }

        [Required] public int DepotId { get; set; }

        [Required] public int OwnerId { get; set; }
    }

}
