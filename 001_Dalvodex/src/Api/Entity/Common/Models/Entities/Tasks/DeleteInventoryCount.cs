/*
 * Input identifying one InvcId to delete on a node for a user; both strings must be non-empty to
 * pass [Required].
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks
{
    public class DeleteInventoryCount
    {

        [Required]
        public string NodeName { get; set; }

        [Required]
        public int InvcId { get; set; }

        [Required]
        public string UserName { get; set; }

    }
}
