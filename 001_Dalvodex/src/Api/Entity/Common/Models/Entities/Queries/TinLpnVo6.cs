/*
 * Row shape for TinLpnVo6. It adds LpiId, Material and a 30-character Ubicacion to the Lpn, Sku,
 * quantity, Lote and Serial columns. Like the other TinLpnVo types, every property carries
 * JsonIgnore, so Json.NET neither reads nor writes any of them.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Queries
{
    [Table("TinLpnVo6")]
    public class TinLpnVo6
    {
        [Column("No"), JsonIgnore]
        public decimal No { get; set; }

        /// <summary>
        /// LpiId is the only property whose name differs from its column, so only this Column
        /// attribute binds it to LPI_ID. Removing it would change the mapped column name.
        /// </summary>
        [Column("LPI_ID"), JsonIgnore]
        public Int64 LpiId { get; set; }

        [Column("Sku"), StringLength(32), JsonIgnore]
        public string Sku { get; set; }

        [Column("Material"), StringLength(32), JsonIgnore]
        public string Material { get; set; }

        [Column("Lpn"), StringLength(20), JsonIgnore]
        public string Lpn { get; set; }

        /// <summary>
        /// Ubicacion is limited to 30 characters here, while TinLpnVo3 puts no limit on its
        /// Ubicacion.
        /// </summary>
        [Column("Ubicacion"), StringLength(30), JsonIgnore]
        public string Ubicacion { get; set; }

        [Column("Unidades"), JsonIgnore]
        public decimal Unidades { get; set; }

        [Column("Empaque"), JsonIgnore]
        public decimal Empaque { get; set; }

        [Column("Reserva"), JsonIgnore]
        public decimal Reserva { get; set; }

        [Column("Embalaje"), JsonIgnore]
        public decimal Embalaje { get; set; }

        [Column("Estado"), JsonIgnore]
        public string Estado { get; set; }

        [Column("Dias"), JsonIgnore]
        public decimal Dias { get; set; }

        [Column("Lote"), JsonIgnore]
        public string Lote { get; set; }

        [Column("Caducidad"), StringLength(32), JsonIgnore]
        public string Caducidad { get; set; }

        [Column("Serial"), StringLength(32), JsonIgnore]
        public string Serial { get; set; }
    }
}
