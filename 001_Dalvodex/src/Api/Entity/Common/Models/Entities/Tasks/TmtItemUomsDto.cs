/*
 * Request body naming a node, an item, a unit and a code; ItemId and UomId are int, so ids above
 * 2,147,483,647 cannot be sent.
 */
#nullable disable

using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks
{
    /// <summary>
    /// Entity representing TMT_ITEM_UOM
    /// </summary>
    /// <class>TmtItemUomsDto</class>
    public class TmtItemUomsDto
    {
        [Required]
        public string NodeName { get; set; }
        [Required]
        public int ItemId { get; set; }
        [Required]
        public int UomId { get; set; }
        [Required]
        public string Code { get; set; }
    }
}
