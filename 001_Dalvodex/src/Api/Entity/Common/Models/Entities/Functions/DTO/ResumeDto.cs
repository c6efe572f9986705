/*
 * Three required inputs: node name, user name and an integer TaskId.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO
{
    public class ResumeDto
    {
        [Required]
        public string NodeName { get; set; }
        [Required]
        public string Username { get; set; }
        [Required]
        public int TaskId { get; set; }
    }
}
