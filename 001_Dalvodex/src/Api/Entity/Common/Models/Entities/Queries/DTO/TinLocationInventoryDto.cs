/*
 * Query input naming a location by LocationType and a string LocationId within a depot and owner.
 * All of its own fields are Required, and sort and row values come from TinLpnItemsBase.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO
{
    public class TinLocationInventoryDto : TinLpnItemsBase
    {
        [Required]
        public string NodeName { get; set; }
        [Required]
        public string LocationType { get; set; }
        [Required]
        public string LocationId { get; set; }
        [Required]
        public int DepotId { get; set; }
        [Required]
        public int OwnerId { get; set; }
    }
}
