/*
 * Holds one LPN item row as read from the database. It has the LPN's ids, owner and depot, and the
 * item id with its lot, serial, dates, weight, quantity and booked quantity. It also has joined
 * unit, type and item descriptions, plus five numbered extra fields, each given as a type, an ILS
 * name and a value.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;


namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks
{

    public class VlyLpnsVo4
    {
        /// <summary>
        /// The property is named LpiId but reads the LPN_ID column; the Column attribute, not the
        /// property name, decides the mapping.
        /// </summary>
        [Column("LPN_ID")] public long? LpiId { get; set; }

        [Column("LPI_LPN_ID")] public long? LpiLpnId { get; set; }

        /// <summary>
        /// Every property here is nullable, so a row with missing joined values still maps without
        /// a default being forced in.
        /// </summary>
        [Column("LPN_OWNER_ID")] public long? LpnOwnerId { get; set; }

        [Column("LPN_DEPOT_ID")] public long? LpnDepotId { get; set; }

        [Column("LPI_ITEM_ID")] public long? LpiItemId { get; set; }

        [Column("LPI_LOT")] public string LpiLot { get; set; }

        [Column("LPI_EXPIRY_DATE")] public DateTime? LpiExpiryDate { get; set; }

        [Column("LPI_CREATED_DATE")] public DateTime? LpiCreatedDate { get; set; }

        [Column("LPI_WEIGHT")] public decimal? LpiWeight { get; set; }

        [Column("LPI_SERIAL")] public string LpiSerial { get; set; }

        /// <summary>
        /// Quantities are decimal, so fractional amounts are kept exactly.
        /// </summary>
        [Column("LPI_QTY")] public decimal? LpiQty { get; set; }

        [Column("LPI_QTY_BOOKING")] public decimal? LpiQtyBooking { get; set; }

        [Column("LPI_UOM_ID")] public long? LpiUomId { get; set; }

        [Column("UOM_DESCRIPTION")] public string UomDescription { get; set; }

        [Column("ITT_DESCRIPTION")] public string IttDescription { get; set; }

        [Column("MAI_SKU")] public string MaiSku { get; set; }

        [Column("MAI_DESCRIPTION")] public string MaiDescription { get; set; }

        /// <summary>
        /// Field slots 1 to 5 repeat one pattern: LPI_FIELDn_TYPE, ILS_NAMEn and LPI_FIELDn_VALUE
        /// belong together by their shared number n.
        /// </summary>
        [Column("LPI_FIELD1_TYPE")] public string LpiField1Type { get; set; }

        [Column("ILS_NAME1")] public string IlsName1 { get; set; }

        [Column("LPI_FIELD1_VALUE")] public string LpiField1Value { get; set; }

        [Column("LPI_FIELD2_TYPE")] public string LpiField2Type { get; set; }

        [Column("ILS_NAME2")] public string IlsName2 { get; set; }

        [Column("LPI_FIELD2_VALUE")] public string LpiField2Value { get; set; }

        [Column("LPI_FIELD3_TYPE")] public string LpiField3Type { get; set; }

        [Column("ILS_NAME3")] public string IlsName3 { get; set; }

        [Column("LPI_FIELD3_VALUE")] public string LpiField3Value { get; set; }

        [Column("LPI_FIELD4_TYPE")] public string LpiField4Type { get; set; }

        [Column("ILS_NAME4")] public string IlsName4 { get; set; }

        [Column("LPI_FIELD4_VALUE")] public string LpiField4Value { get; set; }

        [Column("LPI_FIELD5_TYPE")] public string LpiField5Type { get; set; }

        [Column("ILS_NAME5")] public string IlsName5 { get; set; }

        [Column("LPI_FIELD5_VALUE")] public string LpiField5Value { get; set; }

        [Column("LPN_CODE")] public string LpnCode { get; set; }
    }
}
