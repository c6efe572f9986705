/*
 * Input that carries a PwtTaskId, an LPN, an owner, a depot and a user. Every member is
 * [Required], so NodeName and User must be non-empty, non-blank strings.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks
{
    public class ConfirmPutawayQuery
    {
        [Required]
        public string NodeName { get; set; }

        [Required]
        public long PwtTaskId { get; set; }

        [Required]
        public long LpnId { get; set; }

        [Required]
        public long OwnerId { get; set; }

        [Required]
        public long DepotId { get; set; }

        [Required]
        public string User { get; set; }
    }
}
