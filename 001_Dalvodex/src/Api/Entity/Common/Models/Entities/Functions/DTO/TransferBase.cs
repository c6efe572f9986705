/*
 * Shared Required fields for TransferDto and TransferAndLocateLpnDto: node, depot, owner, a
 * decimal DstLpnId and the user name.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO
{
    public class TransferBase
    {
        [Required]
        public string NodeName { get; set; }
        [Required]
        public int DepotId { get; set; }
        [Required]
        public int OwnerId { get; set; }
        [Required]
        public decimal DstLpnId { get; set; }
        [Required]
        public string Username { get; set; }
    }
}
