/*
 * Extends BaseDto with an optional Criteria, empty by default, and FirstRow 1 and LastRow 19 row
 * defaults, the same values as in TinLpnItemsBase.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO
{
    public class VmtProvidersVo1Dto : BaseDto
    {
        public string Criteria { get; set; } = string.Empty;
        public int FirstRow { get; set; } = 1;
        public int LastRow { get; set; } = 19;
    }
}
