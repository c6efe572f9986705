/*
 * Three required inputs: a node name, a Location string and an integer TpkId.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO
{
    public class TobPickingTasklinesDto
    {
        [Required]
        public string NodeName { get; set; }
        [Required]
        public string Location { get; set; }
        [Required]
        public int TpkId { get; set; }
    }
}
