/*
 * Input for adding outbound order lines to a task, scoped by node, depot, owner and user, with any
 * further content passed as one string.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks
{
    public class CreateOutBoundOrderLine2Dto
    {
        [Required]
        public string NodeName { get; set; }
        [Required]
        public int TaskId { get; set; }
        [Required]
        public int DepotId { get; set; }
        [Required]
        public int OwnerId { get; set; }
        [Required]
        public string UserName { get; set; }
        /// <summary>
        /// Data is optional and defaults to "", so an omitted value is empty, not null.
        /// </summary>
        public string Data { get; set; } = "";

    }
}
