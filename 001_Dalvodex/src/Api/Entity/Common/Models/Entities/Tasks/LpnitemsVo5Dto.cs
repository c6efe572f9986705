using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks
{
    /// <summary>
    /// Extends TinInventoryDto with a SKU and business rules. Both default to an empty string,
    /// never null.
    /// </summary>
    public class LpnitemsVo5Dto:TinInventoryDto
    {
        public string Sku { get; set; } = string.Empty;

        public string BusinessRules { get; set; } = string.Empty;
    }
}
