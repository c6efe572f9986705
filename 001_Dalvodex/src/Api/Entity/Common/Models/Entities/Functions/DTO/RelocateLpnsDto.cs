/*
 * Matches RelocateDto, except that the LPNs arrive as a single LpnIds string rather than one
 * decimal LpnId. Nothing here parses that string, and every property is Required.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO
{
    public class RelocateLpnsDto
    {
        [Required]
        public string NodeName { get; set; }
        [Required]
        public string LpnIds { get; set; }
        [Required]
        public int DepotId { get; set; }
        [Required]
        public int OwnerId { get; set; }
        [Required]
        public string LocationType { get; set; }
        [Required]
        public decimal LocationId { get; set; }
        [Required]
        public string Username { get; set; }

    }
}
