/*
 * Maps rows of the TMTN_DATABASE_NODES table, each a database node with a code and a description.
 * The key, audit, version and enabled columns are marked JsonIgnore, so serializing with
 * Newtonsoft exposes only dbnode and dbnode_description.
 */
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Security.Access
{
    [Table("TMTN_DATABASE_NODES")]
    public class TmtnDatabaseNode
    {
        [Key]
        [Column("DBN_ID")]
        [JsonIgnore]
        public long DbnId { get; set; }
        [Column("DBN_CREATED_BY")]
        [StringLength(32)]
        [JsonIgnore]
        public string DbnCreatedBy { get; set; }
        [Column("DBN_CREATED_ON", TypeName = "DATE")]
        [JsonIgnore]
        public DateTime DbnCreatedOn { get; set; }
        [Column("DBN_VERSION")]
        [JsonIgnore]
        public long DbnVersion { get; set; }
        [Column("DBN_MODIFIED_BY")]
        [StringLength(32)]
        [JsonIgnore]
        public string DbnModifiedBy { get; set; }
        [Column("DBN_MODIFIED_ON", TypeName = "DATE")]
        [JsonIgnore]
        public DateTime DbnModifiedOn { get; set; }
        /// <summary>
        /// Serialized under the name dbnode, the same name LoginModelQuery uses for the node code
        /// it sends; StringLength caps it at 128 characters.
        /// </summary>
        [Column("DBN_CODE")]
        [StringLength(128)]
        public string dbnode { get; set; }
        [Column("DBN_DESCRIPTION")]
        [StringLength(512)]
        public string dbnode_description { get; set; }
        /// <summary>
        /// Held as a one-character string rather than a bool, and kept out of JSON output.
        /// </summary>
        [Column("DBN_ENABLED")]
        [StringLength(1)]
        [JsonIgnore]
        public string DbnEnabled { get; set; }
    }
}
