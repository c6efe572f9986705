/*
 * Input setting task TskId to the state TskNewState on a node for a user; all its strings must be
 * non-empty.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Entity.Common.Models.Entities.Tasks
{
    public class VmtUpdateTaskQuery
    {
        [Required]
        public string Node { get; set; }
        [Required]
        public long TskId { get; set; }
        [Required]
        public string TskUsername { get; set; }
        [Required]
        public string TskNewState { get; set; }
    }
}
