/*
 * Paged location lookup by code within a depot and owner, optionally narrowed by LocType.
 */
using Dalvodex.Entity.Common.Parameters;
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Entity.Common.Models.Entities.Tasks
{
    public class VlyLocationsVo1Query : PagingParameter
    {
        [Required]
        public string Node { get; set; }
        [Required]
        public long LocDepotId { get; set; }
        [Required]
        public long LocOwnerId { get; set; }
        [Required]
        public string LocCode { get; set; }
        public string LocType { get; set; }
        /// <summary>
        /// Skip and Take are nullable and sit beside the inherited PageNumber and PageSize; null
        /// means the caller did not set them.
        /// </summary>
        public int? Skip { get; set; }
        public int? Take { get; set; }
    }
}
