/*
 * Adds a required Data string to the TransferBase fields.
 */
using System.ComponentModel.DataAnnotations;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO
{
    public class TransferDto: TransferBase
    {
        [Required]
        public string Data { get; set; }
    }
}
