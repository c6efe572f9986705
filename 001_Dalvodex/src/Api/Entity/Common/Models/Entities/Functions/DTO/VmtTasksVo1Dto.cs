/*
 * Node, owner, depot, task id and user name, all Required. OwnerId and DepotId are long here,
 * whereas most of the other DTOs use int for them.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO
{
    public class VmtTasksVo1Dto
    {
        [Required]
        public string NodeName { get; set; }
        [Required]
        public long OwnerId { get; set; }
        [Required]
        public long DepotId { get; set; }
        [Required]
        public int TaskId { get; set; }
        [Required]
        public string Username { get; set; }
    }
}
