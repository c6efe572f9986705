/*
 * LPN lookup input scoped by node, owner and depot, with an optional user name and SKU.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Entity.Common.Models.Entities.Tasks
{
    public class VlyLpnsVo4Query
    {
       [Required]
       public string NodeName { get; set; }
        /// <summary>
        /// The ids start at 0, the long default, so [Required] passes even when they are omitted.
        /// </summary>
        [Required]
        public long TskOwnerId { get; set; } = 0;
        [Required]
        public long TskDepotId { get; set; } = 0;
        [Required]
        public string TaskLpnCode { get; set; }
        public string TskUsername { get; set; }
        public string TskSku { get; set; }
    }
}
