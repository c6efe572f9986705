/*
 * Input naming a node, one InventoryTaskRcId, a decimal quantity and the user; all four members
 * are [Required].
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks
{
    public class CreateInventoryTaskRcQuery
    {

        [Required]
        public string NodeName { get; set; }

        [Required]
        public int InventoryTaskRcId { get; set; }

        [Required]
        public decimal Qty { get; set; }


        [Required]
        public string UserName { get; set; }
    }
}
