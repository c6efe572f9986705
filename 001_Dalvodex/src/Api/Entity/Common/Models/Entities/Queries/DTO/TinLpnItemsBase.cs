/*
 * Default sort and row window for the query DTOs: SortExpression "1 DESC", FirstRow 1 and LastRow
 * 19, used when the caller sets none.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO
{
    public class TinLpnItemsBase
    {
        public string SortExpression { get; set; } = "1 DESC";
        public int FirstRow { get; set; } = 1;
        public int LastRow { get; set; } = 19;
    }
}
