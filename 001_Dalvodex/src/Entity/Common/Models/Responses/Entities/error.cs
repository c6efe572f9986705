/*
 * Error detail of a response: a code string and a message.
 */
namespace Dalvodex.Entity.Common.Models.Responses.Entities
{
    public class error
    {
        public string error_code { get; set; }
        public string error_msg { get; set; }

    }
}
