/*
 * Row shape for TinLpnVo4. Compared with TinLpnVo3 it adds Lpn, Unidades and Empaque and drops
 * Und, Cajas, LpnId and Ubicacion. As there, every property carries JsonIgnore, so Json.NET
 * neither reads nor writes any of them.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Queries
{
    [Table("TinLpnVo4")]
    public class TinLpnVo4
    {
        [Column("No"), JsonIgnore]
        public decimal No { get; set; }

        /// <summary>
        /// Lpn is capped at 20 characters, and Sku, Descripcion, Sku2, Caducidad and Serial at 32.
        /// Estado and Lote have no limit.
        /// </summary>
        [Column("Lpn"), StringLength(20), JsonIgnore]
        public string Lpn { get; set; }

        [Column("Sku"), StringLength(32), JsonIgnore]
        public string Sku { get; set; }

        [Column("Descripcion"), StringLength(32), JsonIgnore]
        public string Descripcion { get; set; }

        [Column("Reserva"), JsonIgnore]
        public decimal Reserva { get; set; }

        [Column("Unidades"), JsonIgnore]
        public decimal Unidades { get; set; }

        [Column("Estado"), JsonIgnore]
        public string Estado { get; set; }

        [Column("Lote"), JsonIgnore]
        public string Lote { get; set; }

        [Column("Sku2"), StringLength(32), JsonIgnore]
        public string Sku2 { get; set; }

        [Column("Empaque"), JsonIgnore]
        public decimal Empaque { get; set; }

        [Column("Embalaje"), JsonIgnore]
        public decimal Embalaje { get; set; }

        [Column("Dias"), JsonIgnore]
        public decimal Dias { get; set; }

        /// <summary>
        /// Caducidad is a string, not a date type, so its text is kept as read.
        /// </summary>
        [Column("Caducidad"), StringLength(32), JsonIgnore]
        public string Caducidad { get; set; }

        [Column("Serial"), StringLength(32), JsonIgnore]
        public string Serial { get; set; }
    }
}
