/*
 * Json.NET data shapes for a form payload. FormResult wraps one Form, a Form holds an id and an
 * array of Question records, and each Question carries a list of QDetail entries. JsonProperty
 * binds each property to a snake_case JSON key, so renaming a property does not change the wire
 * format.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Forms
{
    public class FormResult
    {
        [JsonProperty("form")]
        public Form Form { get; set; }
    }

    public class Form
    {
        [JsonProperty("form_id")]
        public long Form_id { get; set; }

        [JsonProperty("questions")]
        public Question[] Questions { get; set; }
    }

    public class Question
    {
        [JsonProperty("q_id")]
        public long Q_id { get; set; }

        [JsonProperty("q_name")]
        public string Q_name { get; set; }

        [JsonProperty("q_type")]
        public TypeQDetail Q_type { get; set; }

        [JsonProperty("q_mandatory")]
        public QMandatory Q_mandatory { get; set; }

        [JsonProperty("q_principal_search")]
        public QMandatory Q_principal_search { get; set; }

        [JsonProperty("q_detail")]
        public List<QDetail> Q_detail { get; set; }

        [JsonProperty("q_answers")]
        public string Q_answers { get; set; }
    }

    public class QDetail
    {
        [JsonProperty("q_d_name")]
        public string Q_d_name { get; set; }

        /// <summary>
        /// JsonIgnore keeps Q_d_isCheck out of JSON in both directions, so after deserialization it
        /// is always false until code sets it.
        /// </summary>
        [JsonIgnore]
        public bool Q_d_isCheck { get; set; }
    }

}
