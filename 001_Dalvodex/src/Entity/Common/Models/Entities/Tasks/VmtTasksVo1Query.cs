/*
 * Input listing tasks for one user within an owner and depot on a node; TskTaskType is optional
 * and null when omitted.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Entity.Common.Models.Entities.Tasks
{
    public class VmtTasksVo1Query
    {
        [Required]
        public string Node { get; set; }
        [Required]
        public long TskOwnerId { get; set; }
        [Required]
        public long TskDepotId { get; set; }
        [Required]
        public string TskUsername { get; set; }
        public string TskTaskType { get; set; }
    }
}
