/*
 * Identifies a node, a depot and an owner for a settings request; each field is marked Required.
 */
using System.ComponentModel.DataAnnotations;
namespace Dalvodex.Api.Entity.Common.Models.Entities.Settings.DTO
{
    public class TmtSettingsDto
    {
        [Required]
        public string NodeName { get; set; }

        [Required]
        public int DepotId { get; set; }
        [Required]
        public int OwnerId { get; set; }
    }
}
