/*
 * Maps one provider query row to a plain object, binding each property to its database column by
 * name and capping text lengths with StringLength; the class holds no logic.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using JsonIgnoreAttribute = Newtonsoft.Json.JsonIgnoreAttribute;
using Microsoft.EntityFrameworkCore;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Queries;

///<Summary>
///基础信息-服务提供者
///</Summary>
public class VmtProvidersVo1
{
        [Column("PRV_ID")]
        public long PrvId { get; set; }

        [Column("PRV_UID")]
        [StringLength(32)]
        public string PrvUid { get; set; }

        [Column("PRV_NAME")]
        [StringLength(128)]
        public string PrvName { get; set; }

        [Column("PRV_ADDRESS")]
        [StringLength(128)]
        public string PrvAddress { get; set; }

        /// <summary>
        /// StringLength(1) limits the state to a single character.
        /// </summary>
        [Column("PRV_STATE")]
        [StringLength(1)]
        public string PrvState { get; set; }

        /// <summary>
        /// CIT_NAME is mapped here alongside the PRV_ columns.
        /// </summary>
        [Column("CIT_NAME")]
        [StringLength(64)]
        public string CitName { get; set; }
}
