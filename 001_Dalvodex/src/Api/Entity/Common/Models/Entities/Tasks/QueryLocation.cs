/*
 * Entity mapped to the QueryLocation table: a long key, string columns capped at 32 characters,
 * and numeric columns such as Reserva, Unidades, Empaque and Dias. Every property carries
 * [JsonIgnore], so Newtonsoft.Json writes an instance as an object with no properties and ignores
 * these names when reading.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks
{
    [Table("QueryLocation")]
    public class QueryLocation
    {
        /// <summary>
        /// Id is the primary key through [Key]; as a long, an unsaved instance holds 0.
        /// </summary>
        [Key]
        [Column("Id")]
        [JsonIgnore]
        public long Id { get; set; }

        [StringLength(32)]
        [Column("Lpn")]
        [JsonIgnore]
        public string Lpn { get; set; }

        [StringLength(32)]
        [Column("Sku")]
        [JsonIgnore]
        public string Sku { get; set; }

        [StringLength(32)]
        [Column("Descripcion")]
        [JsonIgnore]
        public string Descripcion { get; set; }


        [Column("Reserva")]
        [JsonIgnore]
        public long Reserva { get; set; }


        [Column("Unidades")]
        [JsonIgnore]
        public long Unidades { get; set; }

        [StringLength(32)]
        [Column("Estado")]
        [JsonIgnore]
        public string Estado { get; set; }

        [StringLength(32)]
        [Column("Lote")]
        [JsonIgnore]
        public string Lote { get; set; }

        [StringLength(32)]
        [Column("Sku2")]
        [JsonIgnore]
        public string Sku2 { get; set; }


        /// <summary>
        /// Empaque is a decimal while the neighbouring Reserva, Unidades and Embalaje are longs, so
        /// only Empaque and Dias keep fractional values.
        /// </summary>
        [Column("Empaque")]
        [JsonIgnore]
        public decimal Empaque { get; set; }


        [Column("Embalaje")]
        [JsonIgnore]
        public long Embalaje { get; set; }


        [Column("Dias")]
        [JsonIgnore]
        public decimal Dias { get; set; }

        [StringLength(32)]
        [Column("Caducidad")]
        [JsonIgnore]
        public string Caducidad { get; set; }

        [StringLength(32)]
        [Column("Serial")]
        [JsonIgnore]
        public string Serial { get; set; }

        [Column("IsCheckItem")]
        [JsonIgnore]
        public bool IsCheckItem { get; set; }


    }
}
