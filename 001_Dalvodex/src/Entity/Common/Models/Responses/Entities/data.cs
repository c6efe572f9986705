/*
 * Generic wrapper that holds a response's rows in payload, which is null until assigned.
 */
using System.Collections.Generic;

namespace Dalvodex.Entity.Common.Models.Responses.Entities
{
    public class data<T>
    {
        public List<T> payload { get; set; }

    }
}
