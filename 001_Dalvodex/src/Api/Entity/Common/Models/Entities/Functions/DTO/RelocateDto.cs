/*
 * Every property is Required. The node, depot, owner and user, a decimal LpnId, and a target
 * location given as LocationType plus a decimal LocationId.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO
{
    public class RelocateDto
    {
        [Required]
        public string NodeName { get; set; }
        [Required]
        public decimal LpnId { get; set; }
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
