/*
 * Page number and size, defaulting to page 1 of 10 rows; nothing here limits either value.
 */
namespace Dalvodex.Entity.Common.Parameters
{
    public class PagingParameter
    {
        public int PageNumber { get; set; } = 1;
        public int PageSize { get; set; } = 10;
    }
}
