/*
 * Parameters for a detail lookup: a node plus a TibId, an owner, a depot and a text code, all
 * marked Required.
 */
using System.ComponentModel.DataAnnotations;
namespace Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks
{
    public  class InboundOrderlineDetailQuery
    {
        [Required]
        public string Node { get; set; }

        [Required]
        public long PTibId { get; set; }
       
        [Required]
        public long POwnerId { get; set; }

        [Required]
        public long PDepotId { get; set; }

        [Required]
        public string PTextCode { get; set; }
    }
}
