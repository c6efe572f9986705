/*
 * Carries one row of a query result that combines TPK_ header columns with task state, priority,
 * assigned user, a line count, quantity totals, progress and audit fields. Each property is bound
 * to its result column by a Column attribute, so the column strings must match the query's output
 * names exactly, while property names can change. No key or relationships are declared here.
 */
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Queries
{
    public class PickingTasksVo1
    {
        [Column("TPK_ID")]
        public long TpkId { get; set; }

        [Column("TPK_PROCESS_ORDER_ID")]
        public long TpkProcessOrderId { get; set; }

        /// <summary>
        /// Nullable, so a task with no current line reads as null instead of failing when the row
        /// is materialized.
        /// </summary>
        [Column("TPK_CURRENTLINE_ID")]
        public long? TpkCurrentlineId { get; set; }

        [Column("TPK_LOCATIONDST_TYPE")]
        public string TpkLocationdstType { get; set; }
        
        [Column("TPK_LOCATIONDST_ID")]
        public long? TpkLocationdstId { get; set; }
        
        [Column("TPK_LOCATIONDST")]
        public string TpkLocationdst { get; set; }
        
        [Column("TSK_ID")]
        public long TskId { get; set; }

        [Column("TSK_ENABLED_DATE")]
        public DateTime? TskEnabledDate { get; set; }

        [Column("TSK_STATE")]
        public string TskState { get; set; }

        [Column("TSK_PRIORITY")]
        public long TskPriority { get; set; }

        /// <summary>
        /// Nullable because a task need not have a user; UsrName then reads as null too if the
        /// query supplies it that way.
        /// </summary>
        [Column("TSK_USER_ID")]
        public long? TskUserId { get; set; }

        [Column("TST_DESCRIPTION")]
        public string TstDescription { get; set; }

        [Column("USR_NAME")]
        public string UsrName { get; set; }

        [Column("TOB_PKTASKLINES_COUNT")]
        public decimal? TobPktasklinesCount { get; set; }

        /// <summary>
        /// Only this quantity states TypeName NUMBER; the other decimal columns leave the store
        /// type to the provider default.
        /// </summary>
        [Column("TPL_QTY", TypeName = "NUMBER")]
        public decimal? TplQty { get; set; }

        [Column("TPL_QTY_SELECTED")]
        public decimal? TplQtySelected { get; set; }

        [Column("TPL_TASK_PROGRESS")]
        public decimal? TplTaskProgress { get; set; }

        [Column("TPK_CREATED_BY")]
        public string TpkCreatedBy { get; set; }

        /// <summary>
        /// TpkCreatedOn and TpkModifiedOn are non-nullable, so a null in either column cannot be
        /// read into this type.
        /// </summary>
        [Column("TPK_CREATED_ON")]
        public DateTime TpkCreatedOn { get; set; }

        [Column("TPK_MODIFIED_BY")]
        public string TpkModifiedBy { get; set; }

        [Column("TPK_MODIFIED_ON")]
        public DateTime TpkModifiedOn { get; set; }

        [Column("TPK_VERSION")]
        public long TpkVersion { get; set; }
        
        [Column("TTT_CODE")]
        public string TttCode { get; set; }

        [Column("TSK_NAME")]
        public string TskName { get; set; }
    }
}
