/*
 * A search text and a flag saying whether it is a regular expression.
 */
namespace  Dalvodex.Entity.Common.Parameters
{
    public class Search
    {
        public string Value { get; set; }

        public bool Regex { get; set; }


    }

   
}
