/*
 * Node name and owner id, both Required, inherited by VinInboundOrderDto and VmtProvidersVo1Dto.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO
{
    public class BaseDto
    {
        [Required]
        public string NodeName { get; set; }
        [Required]
        public int OwnerId { get; set; }
    }
}
