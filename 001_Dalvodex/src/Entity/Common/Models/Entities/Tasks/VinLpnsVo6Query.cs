/*
 * Paged LPN lookup by code within an owner and depot. NodeName starts as string.Empty, which
 * [Required] rejects, so it must still be sent. Paging defaults to page 1 of 10.
 */
using Dalvodex.Entity.Common.Parameters;
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Entity.Common.Models.Entities.Tasks
{
    public class VinLpnsVo6Query : PagingParameter
    {
        [Required]
        public long LpnOwnerId { get; set; }
        [Required]
        public long LpnDepotId { get; set; }
        [Required]
        public string LpnCode { get; set; }
        [Required]
        public string NodeName { get; set; } = string.Empty;
    }
}
