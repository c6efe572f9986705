/*
 * Request body for closing a container on a picking task: node, task, LPN, case type, weight,
 * location and user, checked by data-annotation validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks
{
    public class ClosePickingTaskContainerDto
    {
        [Required]
        public string NodeName { get; set; }
        [Required]
        public int PickingTaskId { get; set; }
        [Required]
        public int LpnId { get; set; }
        [Required]
        public int CasetypeId { get; set; }
        /// <summary>
        /// Weight is the only member without [Required]; if it is omitted it stays 0.
        /// </summary>
        public decimal Weight { get; set; }
        [Required]
        public string LocationType { get; set; }
        [Required]
        public int LocationId { get; set; }
        [Required]
        public string Username { get; set; }

    }
}
