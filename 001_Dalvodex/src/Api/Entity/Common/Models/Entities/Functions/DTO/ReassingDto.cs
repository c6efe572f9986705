/*
 * Reuses TinInventoryDto's fields and its TinLpnItemsBase sort and row defaults, and adds a
 * required Username.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO
{
    public class ReassingDto : TinInventoryDto
    {
        [Required]
        public string Username { get; set; }
    }
}
