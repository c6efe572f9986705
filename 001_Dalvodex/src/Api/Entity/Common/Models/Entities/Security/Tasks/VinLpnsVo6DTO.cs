/*
 * Mirrors VinLpnsVo6 property for property, with the same types and nullability, but without the
 * Column, StringLength or Keyless attributes.
 */
using Newtonsoft.Json;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks
{
    public class VinLpnsVo6DTO
    {
        public long LpnId { get; set; }
        public long LpnOwnerId { get; set; }
        public long LpnDepotId { get; set; }
        public string LpnCode { get; set; }
        public string LpnType { get; set; }
        public string LptDescription { get; set; }
        public string LpnState { get; set; }
        public string LpsDescription { get; set; }
        public string LpnLocationType { get; set; }
        /// <summary>
        /// Nullable as in VinLpnsVo6, so a missing location id passes through as null.
        /// </summary>
        public long? LpnLocationId { get; set; }
        public string LpnLocation { get; set; }
        public string LpnInterface { get; set; }
        public decimal? LpnChilds { get; set; }
    }
}
