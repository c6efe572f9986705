/*
 * Request to change one feature setting, naming the node, Odp_id and Fte_id, the acting user and a
 * one-character Value.
 */
using System.ComponentModel.DataAnnotations;
namespace Dalvodex.Api.Entity.Common.Models.Entities.Settings.DTO
{
    public class UpdateFeatureDto
    {
        [Required]
        public string NodeName { get; set; }
        [Required]
        public int Odp_id { get; set; }
        [Required]
        public int Fte_id { get; set; }
        [Required]
        public string UserName { get; set; }

        /// <summary>
        /// StringLength(1) makes model validation reject any Value longer than one character.
        /// </summary>
        [Required]
        [StringLength(1)]
        public string Value { get; set; }
    }
}
