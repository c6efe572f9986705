/*
 * Read model of a task row: owner, depot, assigned user, name, type, priority, state, dates,
 * elapsed time, order and reference ids, description and notes, mapped column by column.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dalvodex.Entity.Common.Models.Entities.Tasks
{
    /// <summary>
    /// [Keyless] tells EF Core the type has no primary key, so its results are never tracked and
    /// cannot be saved back through the context.
    /// </summary>
    [Keyless]
    public class VmtTasksVo1
    {
        [Column("TSK_ID")]
        public long TskId { get; set; }
        [Column("TSK_OWNER_ID")]
        public long TskOwnerId { get; set; }
        [Column("TSK_DEPOT_ID")]
        public long TskDepotId { get; set; }
        [Column("TSK_USERNAME"), StringLength(32)]
        public string TskUsername { get; set; }
        [Column("TSK_NAME"), StringLength(128)]
        public string TskName { get; set; }
        [Column("TSK_TASK_TYPE"), StringLength(8)]
        public string TskTaskType { get; set; }
        [Column("TSK_PRIORITY")]
        public long TskPriority { get; set; }
        [Column("TSK_STATE"), StringLength(2)]
        public string TskState { get; set; }
        /// <summary>
        /// TskCreatedOn is non-nullable, so a NULL in TSK_CREATED_ON fails materialisation;
        /// TskEnabledDate, TskOrderId and TskRefId are nullable and read NULL as null.
        /// </summary>
        [Column("TSK_CREATED_ON", TypeName = "DATE")]
        public DateTime TskCreatedOn { get; set; }
        [Column("TSK_ENABLED_DATE", TypeName = "DATE")]
        public DateTime? TskEnabledDate { get; set; }
        [Column("TSK_ELAPSED_TIME"), StringLength(11)]
        public string TskElapsedTime { get; set; }
        [Column("TSK_ORDER_ID", TypeName = "NUMBER")]
        public decimal? TskOrderId { get; set; }
        [Column("TSK_REF_ID", TypeName = "NUMBER")]
        public decimal? TskRefId { get; set; }
        [Column("TSK_DESCRIPTION")]
        public string TskDescription { get; set; }
        [Column("TSK_NOTES")]
        public string TskNotes { get; set; }
    }
}
