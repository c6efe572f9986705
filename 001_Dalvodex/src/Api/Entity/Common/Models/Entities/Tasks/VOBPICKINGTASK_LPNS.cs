/*
 * Pairs two shapes. The first is a request carrying a node name, task id, depot, owner and an
 * optional LPN code. The second is the row returned for each LPN of a picking task, with its
 * location type, location, LPS description, interface code and child count.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks
{

    public class VobPickingTaskLpnsDto
    {
        [Required] public string NodeName { get; set; }

        [Required] public long TskId { get; set; }

        [Required] public int DepotId { get; set; }

        [Required] public int OwnerId { get; set; }

        /// <summary>
        /// Not Required and defaults to empty, so an omitted code arrives as an empty string rather
        /// than null.
        /// </summary>
        public string LpnCode { get; set; } = string.Empty;

    }

    public class VobPikingtaskLpn
    {
        [Column("TPL_PICKINGTASK_ID")] public long TplPickingtaskId { get; set; }

        [Column("LPN_OWNER_ID")] public long LpnOwnerId { get; set; }

        [Column("LPN_DEPOT_ID")] public long LpnDepotId { get; set; }

        [Column("LPN_CODE")]
        [StringLength(32)]
        public string LpnCode { get; set; }

        [Column("LPN_LOCATION_TYPE")]
        [StringLength(1)]
        public string LpnLocationType { get; set; }

        /// <summary>
        /// Nullable, so a row with no location id still maps.
        /// </summary>
        [Column("LPN_LOCATION_ID")] public long? LpnLocationId { get; set; }

        [Column("LPS_DESCRIPTION")]
        [StringLength(32)]
        public string LpsDescription { get; set; }

        [Column("LPN_LOCATION")]
        [StringLength(64)]
        public string LpnLocation { get; set; }

        [Column("LPN_INTERFACE")]
        [StringLength(2)]
        public string LpnInterface { get; set; }

        [Column("LPN_CHILDS", TypeName = "NUMBER")]
        public decimal? LpnChilds { get; set; }
    }
}
