/*
 * Request body naming a node, a task and a user; TaskId is an int value type, so it passes
 * [Required] even when left at 0.
 */
#nullable disable

using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks
{
    /// <summary>
    /// Entity representing Tasks
    /// </summary>
    /// <class>TmtTasksCompleteDto</class>
    public class TmtTasksCompleteDto
    {
        [Required]
        public string NodeName { get; set; }
        [Required]
        public int TaskId { get; set; }
        [Required]
        public string Username { get; set; }     
    }
}
