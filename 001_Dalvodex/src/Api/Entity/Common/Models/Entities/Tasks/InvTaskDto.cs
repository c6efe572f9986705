/*
 * Minimal input of node and user name, both required to be non-empty strings.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks
{
    public class InvTaskDto
    {
        [Required]
        public string NodeName { get; set; }
        [Required]
        public string UserName { get; set; }
    }
}
