/*
 * Input for recording one inventory count entry: where it was counted, which LPN and item, the
 * quantity, lot and date strings, weight, quality state, serials, owner, depot and the user who
 * counted.
 */
using System.ComponentModel.DataAnnotations;

namespace  Dalvodex.Api.Entity.Common.Models.Entities.Tasks
{
    public class CreateInvCountQuery
    {
        [Required]
        public string NodeName { get; set; }

        [Required]
        public long TaskId { get; set; }

        [Required]
        public string LocationType { get; set; }

        [Required]
        public long LocationId { get; set; }

        /// <summary>
        /// Unlike the long ids beside it, this is a decimal. An omitted value binds as 0 and still
        /// passes [Required], and LpnCode below covers the case where no id is known.
        /// </summary>
        [Required]
        public decimal LpnId { get; set; }
        /// <summary>
        /// The LPN's code when its id is not known (a count added by hand, the LPN typed or
        /// generated).
        /// </summary>
        public string LpnCode { get; set; } = "";

        [Required]
        public long LpiId { get; set; }

        [Required]
        public long ItemId { get; set; }

        [Required]
        public decimal Qty { get; set; }

        /// <summary>
        /// The optional text fields Lot, CreatedDate, ExpDate, Fields and SerialNumbers start as
        /// "", so a client that omits them sends empty strings rather than null.
        /// </summary>
        public string Lot { get; set; } = "";

        public string CreatedDate { get; set; } = "";

        public string ExpDate { get; set; } = "";

        [Required]
        public decimal Wheigh { get; set; }

        [Required]
        public long QualityStateId { get; set; }

        public string Fields { get; set; } = "";

        public string SerialNumbers { get; set; } = "";

        [Required]
        public decimal OwnerId { get; set; }

        [Required]
        public decimal DepotId { get; set; }

        [Required]
        public string UserName { get; set; }

    }
}
