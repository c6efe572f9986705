/*
 * Node, depot and owner are Required, and sort and row values come from TinLpnItemsBase. LpnCode
 * is optional and stays null when omitted.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO
{
    public class TinInventoryDto : TinLpnItemsBase
    {
        [Required]
        public string NodeName { get; set; }
        public string LpnCode { get; set; }
        [Required]
        public int DepotId { get; set; }
        [Required]
        public int OwnerId { get; set; }

    }
}
