/*
 * Login request carrying a database node code plus a username and password, each required for
 * model validation.
 */
using System.ComponentModel.DataAnnotations;
namespace Dalvodex.Api.Entity.Common.Models.Entities.Security.Access
{
    public class LoginModelQuery
    {
        [Required]
        public string dbnode { get; set; }
        [Required]
        public string username { get; set; }
        [Required]
        public string password { get; set; }
    }
}
