/*
 * Request body for a transfer. It holds a list of entries, each giving an LPN code, a unit amount,
 * a warehouse LPN id and a target location.
 */
using System.Collections.Generic;

namespace Dalvodex.Api.Entity.Common.Entity.Bound.Query.Request
{
    public partial class QueryTransferTraverseRequest
    {
        public List<QueryTransferTraverseList> QueryTransferTraverses { get; set; }
    }

    public partial class QueryTransferTraverseList
    {
        public string Lpn { get; set; }

        public double Unidad { get; set; }

        public int IdWhLpn { get; set; }

        public string Location { get; set; }
    }
}
