/*
 * Input naming one picking line by node, depot, owner, a decimal TpkId and a Sku, plus the acting
 * user.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO
{
    public class ProcessPickingLineDto
    {
        [Required]
        public string NodeName { get; set; }
        [Required]
        public int DepotId { get; set; }
        [Required]
        public int OwnerId { get; set; }
        [Required]
        public decimal TpkId { get; set; }
        [Required]
        public string Sku { get; set; }
        /// <summary>
        /// Qty is not Required and defaults to 1 when the caller omits it.
        /// </summary>
        public long Qty { get; set; } = 1;
        [Required]
        public string UserName { get; set; }
    }
}
