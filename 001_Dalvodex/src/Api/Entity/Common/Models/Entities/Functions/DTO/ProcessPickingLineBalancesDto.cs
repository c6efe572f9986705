/*
 * The ProcessPickingLineDto fields plus an optional LocationCode string, which is null when
 * omitted.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO
{
    public class ProcessPickingLineBalancesDto : ProcessPickingLineDto
    {
        public string LocationCode { get; set; }
    }
}
