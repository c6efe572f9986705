/*
 * Receives rows with an id, a feature id, a name column, a one-character Value and an Odp_Id, plus
 * a ValueBool flag.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;


namespace Dalvodex.Api.Entity.Common.Models.Entities.Settings
{
    public class VmtmFeatureOwnerDepot
    {
        [Column("FOD_ID")]
        public long Fod_Id { get; set; }

        [Column("FOD_FTE_ID")]
        public long? Fte_Id { get; set; }

        /// <summary>
        /// Bound to the FOD_FTE_NAME column even though the property is called UserName.
        /// </summary>
        [Column("FOD_FTE_NAME")]
        [StringLength(128)]
        public string UserName { get; set; }

        [Column("FOD_VALUE")]
        [StringLength(1)]
        public string Value { get; set; }

        [Column("FOD_ODP_ID")]
        public long Odp_Id { get; set; }
        /// <summary>
        /// Has no Column attribute, and nothing in this class derives it from Value.
        /// </summary>
        public bool ValueBool { get; set; }
    }
}
