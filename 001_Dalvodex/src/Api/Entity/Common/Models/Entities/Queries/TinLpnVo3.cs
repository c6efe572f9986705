/*
 * Row shape for TinLpnVo3: Table and Column bind the class and each property to database names.
 * Every property carries JsonIgnore, so Json.NET neither reads nor writes any of them and a
 * serialized instance has no properties.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Queries
{
    /// <summary>
    /// Each Column name here equals its property name, so renaming a property alone leaves the
    /// mapped column unchanged.
    /// </summary>
    [Table("TinLpnVo3")]
    public class TinLpnVo3
    {
        [Column("No"), JsonIgnore]
        public decimal No { get; set; }

        /// <summary>
        /// StringLength(32) applies only to Sku, Descripcion, Sku2, Caducidad and Serial. Estado,
        /// Lote and Ubicacion carry no length limit.
        /// </summary>
        [Column("Sku"), StringLength(32), JsonIgnore]
        public string Sku { get; set; }

        [Column("Descripcion"), StringLength(32), JsonIgnore]
        public string Descripcion { get; set; }

        [Column("Reserva"), JsonIgnore]
        public decimal Reserva { get; set; }

        [Column("Estado"), JsonIgnore]
        public string Estado { get; set; }

        [Column("Lote"), JsonIgnore]
        public string Lote { get; set; }

        [Column("Und"), JsonIgnore]
        public decimal Und { get; set; }

        [Column("Cajas"), JsonIgnore]
        public decimal Cajas { get; set; }

        [Column("Embalaje"), JsonIgnore]
        public decimal Embalaje { get; set; }

        [Column("Sku2"), StringLength(32), JsonIgnore]
        public string Sku2 { get; set; }

        [Column("Dias"), JsonIgnore]
        public decimal Dias { get; set; }

        /// <summary>
        /// Caducidad is a string, not a date type, so its text is kept as read.
        /// </summary>
        [Column("Caducidad"), StringLength(32), JsonIgnore]
        public string Caducidad { get; set; }

        [Column("Serial"), StringLength(32), JsonIgnore]
        public string Serial { get; set; }

        /// <summary>
        /// LpnId is Int64, while the other numeric columns here are decimal.
        /// </summary>
        [Column("LpnId"), JsonIgnore]
        public Int64 LpnId { get; set; }

        [Column("Ubicacion"), JsonIgnore]
        public string Ubicacion { get; set; }
    }
}
