/*
 * Read model of a location row: id, depot, a one-character type, reference, code, description and
 * a two-character state, each bound by [Column] to its database column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dalvodex.Entity.Common.Models.Entities.Tasks
{
    public class VlyLocationsVo1
    {
        [Column("LOC_ID")]
        public long LocId { get; set; }
        [Column("LOC_DEPOT_ID")]
        public long LocDepotId { get; set; }
        /// <summary>
        /// The StringLength caps follow the column sizes: 1 for type, 64 for code, 128 for
        /// description and 2 for state.
        /// </summary>
        [Column("LOC_TYPE"), StringLength(1)]
        public string LocType { get; set; }
        [Column("LOC_REFERENCE")]
        public long LocReference { get; set; }
        [Column("LOC_CODE"), StringLength(64)]
        public string LocCode { get; set; }
        [Column("LOC_DESCRIPTION"), StringLength(128)]
        public string LocDescription { get; set; }
        [Column("LOC_STATE"), StringLength(2)]
        public string LocState { get; set; }
    }
}
