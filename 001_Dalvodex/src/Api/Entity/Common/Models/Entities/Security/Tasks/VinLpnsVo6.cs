/*
 * Receives rows describing an LPN with its owner, depot, code, type and state with their
 * descriptions, a location given by type, id and text, an interface code and a child count.
 * Keyless tells Entity Framework Core these rows have no primary key, so they are read without
 * identity tracking and cannot be inserted or updated through the context. StringLength values
 * bound the text columns, from one character for the location type up to 64 for the location.
 */
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks
{
    [Keyless]
    public class VinLpnsVo6
    {
        [Column("LPN_ID")]
        public long LpnId { get; set; }
        [Column("LPN_OWNER_ID")]
        public long LpnOwnerId { get; set; }
        [Column("LPN_DEPOT_ID")]
        public long LpnDepotId { get; set; }
        [Column("LPN_CODE")]
        [StringLength(32)]
        public string LpnCode { get; set; }
        [Column("LPN_TYPE")]
        [StringLength(2)]
        public string LpnType { get; set; }
        [Column("LPT_DESCRIPTION")]
        [StringLength(32)]
        public string LptDescription { get; set; }
        [Column("LPN_STATE")]
        [StringLength(2)]
        public string LpnState { get; set; }
        [Column("LPS_DESCRIPTION")]
        [StringLength(32)]
        public string LpsDescription { get; set; }
        /// <summary>
        /// One character for the location type, while the id below is nullable, so an LPN may carry
        /// no location id.
        /// </summary>
        [Column("LPN_LOCATION_TYPE")]
        [StringLength(1)]
        public string LpnLocationType { get; set; }
        [Column("LPN_LOCATION_ID")]
        public long? LpnLocationId { get; set; }
        [Column("LPN_LOCATION")]
        [StringLength(64)]
        public string LpnLocation { get; set; }
        [Column("LPN_INTERFACE")]
        [StringLength(2)]
        public string LpnInterface { get; set; }
        /// <summary>
        /// Plain NUMBER mapped to a nullable decimal, so a row with no child count reads as null.
        /// </summary>
        [Column("LPN_CHILDS", TypeName = "NUMBER")]
        public decimal? LpnChilds { get; set; }
    }
}
