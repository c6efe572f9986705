/*
 * Input for recording a quantity against one picking task line, into a destination LPN, with
 * optional serials and the user name.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks
{
    public class CreatePickingOrderLineDto
    {
        [Required]
        public string NodeName { get; set; }
        [Required]
        public long PickingTaskId { get; set; }
        [Required]
        public long PickingTaskLineId { get; set; }
        [Required]
        public long LpnDstId { get; set; }
        [Required]
        public decimal Qty { get; set; }
        /// <summary>
        /// Serials has neither a default nor [Required], so an omitted value is null, unlike the ""
        /// defaults used in nearby inputs.
        /// </summary>
        public string Serials { get; set; }
        [Required]
        public string UserName { get; set; }

    }
}
