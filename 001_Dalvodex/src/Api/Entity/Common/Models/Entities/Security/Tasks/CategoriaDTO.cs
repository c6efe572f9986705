/*
 * Pairs a decimal Id with a Nombre string, with no mapping or validation attributes.
 */
namespace Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks
{
    public class CategoriaDTO
    {
        public decimal Id { get; set; }

        public string Nombre { get; set; }
    }
}
