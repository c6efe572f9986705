/*
 * Query input with a required Criteria string and node, depot and owner ids. It inherits sort and
 * row defaults from TinLpnItemsBase.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO
{
    public class TinInventoryBySerialDto : TinLpnItemsBase
    {
        [Required]
        public string NodeName { get; set; }
        [Required]
        public string Criteria { get; set; }
        [Required]
        public int DepotId { get; set; }
        [Required]
        public int OwnerId { get; set; }
        /// <summary>
        /// Each of the three char flags is 'N' unless the caller sets it.
        /// </summary>
        public char ChkUbication { get; set; } = 'N';
        public char ChkExitDock { get; set; } = 'N';
        public char ChkEntranceDock { get; set; } = 'N';
    }
}
