/*
 * Adds OrderBy and Fields strings to paging; both are virtual, so subclasses can override them.
 */
using Dalvodex.Entity.Common.Parameters;

namespace  Dalvodex.Entity.Common.Parameters
{
    public class QueryParameter : PagingParameter
    {

        public virtual string OrderBy { get; set; }
        public virtual string Fields { get; set; }
    }
}
