/*
 * Request body for adding a line under a TibId. Item, LPN code, quantity, weight, quality state,
 * owner, depot and user are required, while lot, both dates, extra fields and serial numbers are
 * optional.
 */
using System.ComponentModel.DataAnnotations;
namespace Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks
{
    public class CreateInboundLineQuery
    {
        [Required]
        public string Node { get; set; }
        [Required]
        public long TibId { get; set; }
        [Required]
        public long ItemId { get; set; }
        [Required]
        public string LpnCode { get; set; }
        [Required]
        public long Qty { get; set; }
        public string Lot { get; set; }
        /// <summary>
        /// Both dates arrive as strings and this class does no parsing, so any format check falls
        /// to the code that reads them.
        /// </summary>
        public string CreatedDate { get; set; }
        public string ExpDate { get; set; }
        [Required]
        public long Wheigh { get; set; }
        public string Fields { get; set; }
        public string SerialNumbers { get; set; }
        [Required]
        public decimal QaStateId { get; set; }
        [Required]
        public long OwnerId { get; set; }
        [Required]
        public long DepotId { get; set; }
        [Required]
        public string User { get; set; }
    }
}
