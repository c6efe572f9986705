/*
 * Input carrying an Empty flag for one line, Intl_id, and a user. Empty is a char, so [Required]
 * accepts an omitted value, which is '\0'.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks
{
    public class SetInventoryLineEmptyDto
    {
        [Required]
        public string NodeName { get; set; }
        [Required]
        public long Intl_id { get; set; }
        [Required]
        public char Empty { get; set; }
        [Required]
        public string UserName { get; set; }

    }
}
