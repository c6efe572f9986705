/*
 * Input naming a task Id and a LineToGo on a node for a user; the two ints pass [Required] even
 * when left at 0.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks
{
    public class SetCurrentTaskLineDto
    {
        [Required]
        public string NodeName { get; set; }
        [Required]
        public int Id { get; set; }
        [Required]
        public int LineToGo { get; set; }
        [Required]
        public string UserName { get; set; }

    }
}
