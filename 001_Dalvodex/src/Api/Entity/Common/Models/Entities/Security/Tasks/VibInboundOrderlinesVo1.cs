/*
 * Receives one row of an order line query, combining the line's own IOL_ columns with item SKUs
 * and description, the quality state name, the unit of measure description and the
 * ITU_UNITS_PALLET_VALUE figure. Quantities, prices, taxes and values use NUMBER(18,6): eighteen
 * digits in all, six of them after the decimal point, so 123456789012.123456 fits but a thirteenth
 * integer digit does not. Each property is bound to its result column by a Column attribute.
 */
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks
{
    public class VibInboundOrderlinesVo1
    {
        [Column("IOL_ID")]
        public long IolId { get; set; }
        [Column("IOL_INORDER_ID")]
        public long IolInorderId { get; set; }
        [Column("IOL_ITEM_ID")]
        public long IolItemId { get; set; }
        [Column("MAI_SKU")]
        [StringLength(128)]
        public string MaiSku { get; set; }
        [Column("MAI_DESCRIPTION")]
        [StringLength(512)]
        public string MaiDescription { get; set; }
        [Column("IOL_LOT")]
        [StringLength(32)]
        public string IolLot { get; set; }
        /// <summary>
        /// Both dates are nullable and typed DATE, so a line without a created or expiry date reads
        /// as null.
        /// </summary>
        [Column("IOL_CREATED_DATE", TypeName = "DATE")]
        public DateTime? IolCreatedDate { get; set; }
        [Column("IOL_EXPIRY_DATE", TypeName = "DATE")]
        public DateTime? IolExpiryDate { get; set; }
        [Column("IOL_SERIAL")]
        [StringLength(32)]
        public string IolSerial { get; set; }
        /// <summary>
        /// Weight is loaded but marked JsonIgnore, so it stays out of serialized responses while
        /// remaining available in code.
        /// </summary>
        [Column("IOL_WEIGHT", TypeName = "NUMBER(18,6)")]
        [JsonIgnore]
        public decimal? IolWeight { get; set; }
        [Column("IOL_QA_STATE_ID")]
        public long? IolQaStateId { get; set; }
        [Column("QST_NAME")]
        [StringLength(32)]
        public string QstName { get; set; }
        [Column("IOL_UOM_ID")]
        public long IolUomId { get; set; }
        [Column("UOM_DESCRIPTION")]
        [StringLength(32)]
        public string UomDescription { get; set; }
        /// <summary>
        /// IolQty and IolQtyReceived are non-nullable while their _CS counterparts are nullable, so
        /// a null in either base column cannot be read into this type.
        /// </summary>
        [Column("IOL_QTY", TypeName = "NUMBER(18,6)")]
        public decimal IolQty { get; set; }
        [Column("IOL_QTY_CS", TypeName = "NUMBER(18,6)")]
        public decimal? IolQtyCs { get; set; }
        [Column("IOL_QTY_RECEIVED", TypeName = "NUMBER(18,6)")]
        public decimal IolQtyReceived { get; set; }
        [Column("IOL_QTY_RECEIVED_CS", TypeName = "NUMBER(18,6)")]
        public decimal? IolQtyReceivedCs { get; set; }
        [Column("IOL_PRICE", TypeName = "NUMBER(18,6)")]
        public decimal? IolPrice { get; set; }
        [Column("IOL_TAXES", TypeName = "NUMBER(18,6)")]
        public decimal? IolTaxes { get; set; }
        /// <summary>
        /// Packaging is plain NUMBER with no stated precision, unlike the neighbouring decimal
        /// columns.
        /// </summary>
        [Column("IOL_PACKAGING", TypeName = "NUMBER")]
        public decimal? IolPackaging { get; set; }
        [Column("IOL_PRICETAX", TypeName = "NUMBER(18,6)")]
        public decimal? IolPricetax { get; set; }
        [Column("IOL_VALUE", TypeName = "NUMBER(18,6)")]
        public decimal? IolValue { get; set; }
        [Column("IOL_REFERENCE")]
        [StringLength(32)]
        public string IolReference { get; set; }
        /// <summary>
        /// Holds up to 128 characters, while VinLpnsVo6 limits its LPN_CODE to 32.
        /// </summary>
        [Column("IOL_LPN_CODE")]
        [StringLength(128)]
        public string IolLpnCode { get; set; }
        [Column("MAI_SKU2")]
        [StringLength(128)]
        public string MaiSku2 { get; set; }
        /// <summary>
        /// Nullable, so a row without this joined value reads as null rather than zero.
        /// </summary>
        [Column("ITU_UNITS_PALLET_VALUE", TypeName = "NUMBER(18,6)")]
        public decimal? ItuUnitsPalletValue { get; set; }
    }
}
