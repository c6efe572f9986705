/*
 * Pairs a token string with its expiry time, bound to two columns; LoginModel carries two of them.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Security.Access
{
    public class AccessToken
    {
        [Column("UST_TOKEN")]
        public string token { get; set; }
        [Column("UST_TOKEN_EXPIRE_ON")]
        public DateTime expires { get; set; }
    }
}
