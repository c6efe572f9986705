/*
 * Extends TransferBase with a source LPN and item, a decimal quantity in Qyt, and a target
 * location.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO
{
    public class TransferAndLocateLpnDto : TransferBase
    {
        [Required]
        public int SrcLpnId { get; set; }
        [Required]
        public int SrcLpnItemId { get; set; }
        [Required]
        public decimal Qyt { get; set; }
        [Required]
        public string LocationId { get; set; }
        /// <summary>
        /// The "U" default is non-empty, so a caller that omits LocationType still passes Required
        /// validation.
        /// </summary>
        [Required]
        public string LocationType { get; set; } = "U";
    }
}
