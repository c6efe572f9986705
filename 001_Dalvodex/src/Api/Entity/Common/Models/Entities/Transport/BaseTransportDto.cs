/*
 * Base for transport inputs: a required node plus owner and depot ids, inherited by
 * VehicleEntryStatusDto.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Transport
{
    public class BaseTransportDto
    {
        [Required]
        public string Node { get; set; }

        [Required]
        public long OwnerId { get; set; }
        [Required]
        public long DepotId { get; set; }

    }
}
