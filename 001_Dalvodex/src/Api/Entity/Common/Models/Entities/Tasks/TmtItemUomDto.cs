/*
 * Request body with a node name and an int ItemId, narrower than the long item ids on the
 * entities.
 */
#nullable disable

using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks
{
    /// <summary>
    /// Entity representing TMT_ITEM_UOM
    /// </summary>
    /// <class>TmtItemUomDto</class>
    public class TmtItemUomDto
    {
        [Required]
        public string NodeName { get; set; }
        [Required]
        public int ItemId { get; set; }
    }
}
