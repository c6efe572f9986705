/*
 * Request to set a location on a putaway row, whose PwtId, LocationType and LocationId share names
 * with TinPutway's id and location fields, scoped by node, owner and depot and naming the acting
 * user.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks
{
    public class UpdateTaskLocationQuery
    {
        [Required]
        public string NodeName { get; set; }

        [Required]
        public long PwtId { get; set; }
        [Required]
        public long  OwnerId { get; set; }
        [Required]
        public long  DepotId { get; set; }
        [Required]
        public string  LocationType { get; set; }
        [Required]
        public long  LocationId { get; set; }
        [Required]
        public string  User { get; set; }
    }
}
