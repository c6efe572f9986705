/*
 * Input with a node name, a picking task id and one of its line ids; it carries no user name.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks
{
    public class SetPickingOrderLineDto
    {
        [Required]
        public string  nodeName { get; set; }
        [Required]
        public int  pickingTaskId { get; set; }
        [Required]
        public int pickinTaskLineId { get; set; }


    }
}
