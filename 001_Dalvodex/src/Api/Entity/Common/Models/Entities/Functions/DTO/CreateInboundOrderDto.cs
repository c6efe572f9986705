/*
 * Input for creating an inbound order, checked with DataAnnotations. Node, owner, depot, order,
 * both dates, provider, inbound type, state and user name are Required. Date and ServiceDate
 * arrive as strings, not parsed dates.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO
{
    public class CreateInboundOrderDto
    {
        [Required]
        public string NodeName { get; set; }
        [Required]
        public int OwnerId { get; set; }
        [Required]
        public int DepotId { get; set; }
        /// <summary>
        /// IboId is not Required, so an omitted value binds as 0.
        /// </summary>
        public int IboId { get; set; }
        [Required]
        public string Order { get; set; }
        /// <summary>
        /// The optional text fields start as string.Empty rather than null, so code reading them
        /// does not need a null check when the caller leaves them out.
        /// </summary>
        public string Order2 { get; set; } = string.Empty;
        public string PurchaseOrder { get; set; } = string.Empty;
        [Required]
        public string Date { get; set; }
        [Required]
        public string ServiceDate { get; set; }
        [Required]
        public int ProviderId { get; set; }
        [Required]
        public int InboundTypeId { get; set; }
        public string Invoice { get; set; } = string.Empty;
        public string Notes { get; set; } = string.Empty;
        [Required]
        public string State { get; set; }
        [Required]
        public string UserName { get; set; }
        public string Lines { get; set; } = string.Empty;
    }
}
