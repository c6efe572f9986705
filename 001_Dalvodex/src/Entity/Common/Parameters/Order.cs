/*
 * One sort instruction: a column given as an int and a direction string.
 */
namespace Dalvodex.Entity.Common.Parameters
{
    public class Order
    {
        public int Column { get; set; }

        public string Dir { get; set; }

    }

   
}
