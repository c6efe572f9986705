/*
 * Input for a login that, beyond a node name and credentials, also fixes a depot id and an owner
 * id; every field carries Required for model validation.
 */
using System.ComponentModel.DataAnnotations;
namespace Dalvodex.Api.Entity.Common.Models.Entities.Security.Access
{
    public class LoginAdminModelQuery
    {
        [Required]
        public string NodeName { get; set; }
        [Required]
        public string Username { get; set; }
        [Required]
        public string Password { get; set; }
        [Required]
        public int DepotId { get; set; }
        [Required]
        public int OwnerId { get; set; }
    }
}
