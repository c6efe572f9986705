/*
 * Node, owner, depot and item ids, plus a BatchCode string. All are Required and none has a
 * default, so every value comes from the caller.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO
{
    public class SetBatchInfoDto
    {
        [Required]
        public string NodeName { get; set; }
        [Required]
        public int OwnerId { get; set; }
        [Required]
        public int DepotId { get; set; }
        [Required]
        public int ItemId { get; set; }
        [Required]
        public  string BatchCode { get; set; }
    }
}
