/*
 * Maps the TMT_QUALITY_STATES table, where each row is a quality state tied to an owner, with a
 * three-character type code, a code, a second code, a name, an enabled flag and a sequence value.
 * Audit, version and deleted columns are marked JsonIgnore, so Newtonsoft serialization shows only
 * the id, owner, codes, name, enabled flag and sequence.
 */
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks
{
    [Table("TMT_QUALITY_STATES")]
    public class TmtQualityState
    {
        /// <summary>
        /// The key is a decimal mapped to NUMBER, unlike the long ids of most other entities here;
        /// CreateInboundLineQuery.QaStateId is declared decimal as well.
        /// </summary>
        [Key]
        [Column("QST_ID", TypeName = "NUMBER")]
        public decimal QstId { get; set; }
        [Column("QST_OWNER_ID", TypeName = "NUMBER")]
        public decimal QstOwnerId { get; set; }
        [Column("QST_QA_TYPE_CODE")]
        [StringLength(3)]
        public string QstQaTypeCode { get; set; }
        [Column("QST_CODE")]
        [StringLength(8)]
        public string QstCode { get; set; }
        [Column("QST_NAME")]
        [StringLength(32)]
        public string QstName { get; set; }
        [Column("QST_ENABLED")]
        [StringLength(1)]
        public string QstEnabled { get; set; }
        [Column("QST_CREATED_BY")]
        [StringLength(32)]
        [JsonIgnore]
        public string QstCreatedBy { get; set; }
        [Column("QST_CREATED_ON", TypeName = "DATE")]
        [JsonIgnore]
        public DateTime? QstCreatedOn { get; set; }
        [Column("QST_MODIFIED_BY")]
        [StringLength(32)]
        [JsonIgnore]
        public string QstModifiedBy { get; set; }
        [Column("QST_MODIFIED_ON", TypeName = "DATE")]
        [JsonIgnore]
        public DateTime? QstModifiedOn { get; set; }
        [Column("QST_VERSION")]
        [JsonIgnore]
        public long? QstVersion { get; set; }
        /// <summary>
        /// A one-character deleted flag kept out of JSON; this class does not filter on it.
        /// </summary>
        [Column("QST_DELETED")]
        [StringLength(1)]
        [JsonIgnore]
        public string QstDeleted { get; set; }
        [Column("QST_CODE2")]
        [StringLength(8)]
        public string QstCode2 { get; set; }
        /// <summary>
        /// Nullable, so rows without a sequence read as null and any ordering by it has to handle
        /// that.
        /// </summary>
        [Column("QST_SEQUENCE")]
        public long? QstSequence { get; set; }
    }
}
