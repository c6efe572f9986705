/*
 * Request body for swapping faulty material on an outbound task, naming the source item, its
 * quantity and the target.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks
{
    public class SwapFaultyMaterialDto
    {
        [Required]
        public string NodeName { get; set; }
        [Required]
        public long OwnerId { get; set; }
        [Required]
        public long DepotId { get; set; }
        [Required]
        public long OutBoundTaskId { get; set; }
        [Required]
        public long SourceLpnItem { get; set; }
        [Required]
        public long SourceQty { get; set; }
        [Required]
        public string UserName { get; set; }
        /// <summary>
        /// [Required] rejects empty strings by default, so this string.Empty default fails
        /// validation until a caller sets text.
        /// </summary>
        [Required]
        public string TargetData { get; set; } = string.Empty;
    }

}
