/*
 * Read model for an inbound order row. It combines IBO_ columns with PRV_NAME, IBT_DESCRIPTION and
 * IOS_DESCRIPTION, so descriptive text sits beside the provider id, inbound type id and state
 * code. No Table attribute is given, and each property binds through its Column name. Without JSON
 * attributes, Json.NET writes the C# property names.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Queries
{
    public class VinInboundOrder 
    {
        [Column("IBO_ID")]
        public Int64 IboId { get; set; }

        [Column("IBO_OWNER_ID")]
        public Int64 IboOwnerId { get; set; }

        [Column("IBO_DEPOT_ID")]
        public Int64 IboDepotId { get; set; }

        /// <summary>
        /// The order, order2, purchase order, invoice and description columns are limited to 128
        /// characters. IBO_NOTE allows 1024, the created-by and modified-by names 32, and IBO_STATE
        /// 2.
        /// </summary>
        [Column("IBO_ORDER"), StringLength(128)]
        public string IboOrder { get; set; }

        [Column("IBO_ORDER2"), StringLength(128)]
        public string IboOrder2 { get; set; }

        [Column("IBO_PURCHASE_ORDER"), StringLength(128)]
        public string IboPurchaseOrder { get; set; }

        [Column("IBO_INVOICE"), StringLength(128)]
        public string IboInvoice { get; set; }

        /// <summary>
        /// Order and service dates are nullable, so rows without them load as null. IboCreatedOn
        /// and IboModifiedOn are non-nullable and need a value in every row.
        /// </summary>
        [Column("IBO_ORDER_DATE")]
        public DateTime? IboOrderDate { get; set; }

        [Column("IBO_PROVIDER_ID")]
        public Int64 IboProviderId { get; set; }

        [Column("PRV_NAME"), StringLength(128)]
        public string PrvName { get; set; }

        [Column("IBO_INBOUNDTYPE_ID")]
        public Int64 IboInboundtypeId { get; set; }

        [Column("IBT_DESCRIPTION"), StringLength(128)]
        public string IbtDescription { get; set; }

        [Column("IBO_SERVICE_DATE")]
        public DateTime? IboServiceDate { get; set; }

        [Column("IBO_NOTE"), StringLength(1024)]
        public string IboNote { get; set; }

        [Column("IBO_STATE"), StringLength(2)]
        public string IboState { get; set; }

        [Column("IOS_DESCRIPTION"), StringLength(128)]
        public string IosDescription { get; set; }

        [Column("IBO_CREATED_BY"), StringLength(32)]
        public string IboCreatedBy { get; set; }

        [Column("IBO_CREATED_ON")]
        public DateTime IboCreatedOn { get; set; }

        [Column("IBO_MODIFIED_BY"), StringLength(32)]
        public string IboModifiedBy { get; set; }

        [Column("IBO_MODIFIED_ON")]
        public DateTime IboModifiedOn { get; set; }

        /// <summary>
        /// IboQty and IboQtyReceived are non-nullable decimals, while their _CS counterparts are
        /// nullable and may be null for a row.
        /// </summary>
        [Column("IBO_QTY")]
        public decimal IboQty { get; set; }

        [Column("IBO_QTY_CS")]
        public decimal? IboQtyCs { get; set; }

        [Column("IBO_QTY_RECEIVED")]
        public decimal IboQtyReceived { get; set; }

        [Column("IBO_QTY_RECEIVED_CS")]
        public decimal? IboQtyReceivedCs { get; set; }

        [Column("IBO_LINES")]
        public Int64 IboLines { get; set; }

    }
}
