/*
 * Two row counts: one after filtering and one in total.
 */
namespace Dalvodex.Entity.Common.Parameters
{
    public class RecordsCount
    {
        public int RecordsFiltered { get; set; }

        public int RecordsTotal { get; set; }
    }
}
