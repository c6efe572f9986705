/*
 * Adds a required depot id to BaseDto, and an optional Criteria that defaults to an empty string.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO
{
    public class VinInboundOrderDto : BaseDto
    {
        [Required]
        public int DepotId { get; set; }
        public string Criteria { get; set; } = string.Empty;
    }
}
