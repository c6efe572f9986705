/*
 * Maps a case record to properties named after its columns: code, type, dimensions, volume, owner,
 * depot and sequence, plus audit and soft-delete fields. Ids, version and sequence use decimal
 * rather than the long used by most entities in this namespace.
 */
#nullable disable
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Tasks;

/// <summary>
/// Entity representing TMT_CASES
/// </summary>
/// <class>TmtCasesEo</class>
public class TmtCasesEo
{
    [Column("CSE_ID")]
    public decimal CseId { get; set; }
    [Column("CSE_CODE")]
    [StringLength(32)]
    public string CseCode { get; set; }
    [Column("CSE_DESCRIPTION")]
    [StringLength(128)]
    public string CseDescription { get; set; }
    [Column("CSE_TYPE")]
    [StringLength(8)]
    public string CseType { get; set; }
    /// <summary>
    /// Width, height and depth are nullable and carry no unit of their own; CseUomId, also
    /// nullable, is the only unit reference.
    /// </summary>
    [Column("CSE_WIDTH")]
    public decimal? CseWidth { get; set; }
    [Column("CSE_HEIGHT")]
    public decimal? CseHeight { get; set; }
    [Column("CSE_DEPTH")]
    public decimal? CseDepth { get; set; }
    [Column("CSE_UOM_ID")]
    public decimal? CseUomId { get; set; }
    [Column("CSE_CREATED_BY")]
    [StringLength(32)]
    public string CseCreatedBy { get; set; }
    [Column("CSE_CREATED_ON")]
    public DateTime CseCreatedOn { get; set; }
    [Column("CSE_MODIFIED_BY")]
    [StringLength(32)]
    public string CseModifiedBy { get; set; }
    [Column("CSE_MODIFIED_ON")]
    public DateTime CseModifiedOn { get; set; }
    [Column("CSE_VERSION")]
    public decimal CseVersion { get; set; }
    [Column("CSE_DELETED")]
    [StringLength(1)]
    public string CseDeleted { get; set; }
    /// <summary>
    /// Volume is its own column, not computed here from the three dimensions, and nothing in this
    /// class keeps it in step with them.
    /// </summary>
    [Column("CSE_VOLUME")]
    public decimal? CseVolume { get; set; }
    [Column("CSE_OWNER_ID")]
    public decimal? CseOwnerId { get; set; }
    [Column("CSE_DEPOT_ID")]
    public decimal? CseDepotId { get; set; }
    [Column("CSE_SEQUENCE")]
    public decimal? CseSequence { get; set; }
}
