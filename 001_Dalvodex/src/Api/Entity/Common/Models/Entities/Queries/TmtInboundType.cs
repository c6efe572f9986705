/*
 * Inbound-type row bound by upper-case IBT_ column names. It has no Table attribute and no JSON
 * attributes, so Json.NET uses the property names.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Queries
{
    public class TmtInboundType
    {
        [Column("IBT_ID")]
        public Int64 IbtId { get; set; }

        /// <summary>
        /// StringLength caps IbtCode at 8, IbtDescription at 128 and IbtState at 2 characters. Only
        /// the length is constrained, not the content.
        /// </summary>
        [Column("IBT_CODE"), StringLength(8)]
        public string IbtCode { get; set; }

        [Column("IBT_DESCRIPTION"), StringLength(128)]
        public string IbtDescription { get; set; }

        [Column("IBT_OWNER_ID")]
        public Int64 IbtOwnerId { get; set; }

        [Column("IBT_DEPOT_ID")]
        public Int64 IbtDepotId { get; set; }

        [Column("IBT_STATE"), StringLength(2)]
        public string IbtState { get; set; }

    }
}
