/*
 * Request to renew a session: the current access token, its refresh token and the node, all
 * required.
 */
using System.ComponentModel.DataAnnotations;
namespace Dalvodex.Api.Entity.Common.Models.Entities.Security.Access
{
    public class RefreshTokenQuery
    {
        [Required]
        public string accessToken { get; set; }
        [Required]
        public string refreshToken { get; set; }
        [Required]
        public string node { get; set; }
    }
}
