// Stand-in for the Dalvodex API server: the certifications — a picking task's lines as box audit
// (validating what was picked) and balance picking (picking what is left, location by location)
// see them. Seeded by data.certifications.json.
using Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;

namespace Dalvodex.Stubs.Api.Store;

/// <summary>The picking part of a PK task (TskId in the task list): where the picked goods go.</summary>
public class CertPickingTaskRow
{
    public long TpkId { get; set; }
    public long TskId { get; set; }
    public long ProcessOrderId { get; set; }
    public string LocationDstType { get; set; }
    public long? LocationDstId { get; set; }
    public string CreatedBy { get; set; }
    public DateTime CreatedOn { get; set; }
}

/// <summary>A line of a picking task: an item to pick at a location; Selected picked, Validated audited.</summary>
public class CertPickingLineRow
{
    public long TplId { get; set; }
    public long TpkId { get; set; }
    public long ItemId { get; set; }
    public long LocationId { get; set; }
    public decimal Qty { get; set; }
    public decimal QtySelected { get; set; }
    public decimal QtyValidated { get; set; }
}

public class CertificationsArea : Area
{
    public List<CertPickingTaskRow> PickingTasks { get; set; } = new List<CertPickingTaskRow>();
    public List<CertPickingLineRow> PickingLines { get; set; } = new List<CertPickingLineRow>();

    TaskRow TaskOf(CertPickingTaskRow tpk) => Store.Tasks.Rows.FirstOrDefault(t => t.TskId == tpk.TskId);

    List<CertPickingLineRow> LinesOf(long tpkId) => PickingLines.Where(l => l.TpkId == tpkId).OrderBy(l => l.TplId).ToList();

    /// <summary>The picking task of that number on the node, with its task (null when there is none).</summary>
    (CertPickingTaskRow tpk, TaskRow task) Find(long tpkId, string node)
    {
        var tpk = PickingTasks.FirstOrDefault(p => p.TpkId == tpkId);
        var task = tpk == null ? null : TaskOf(tpk);
        return task != null && Same(task.Node, node) ? (tpk, task) : (null, null);
    }

    /// <summary>GetPickingTasksById: the picking tasks of the task with that number on the node.</summary>
    public List<PickingTasksVo1> TasksById(long tskId, string node)
    {
        var rows = new List<PickingTasksVo1>();
        foreach (var tpk in PickingTasks.Where(p => p.TskId == tskId))
        {
            var task = TaskOf(tpk);
            if (task == null || !Same(task.Node, node))
                continue;
            var lines = LinesOf(tpk.TpkId);
            decimal qty = lines.Sum(l => l.Qty), selected = lines.Sum(l => l.QtySelected);
            var dst = tpk.LocationDstId == null ? null : Store.Warehouse.Location(tpk.LocationDstId.Value);
            rows.Add(new PickingTasksVo1
            {
                TpkId = tpk.TpkId, TpkProcessOrderId = tpk.ProcessOrderId, TpkLocationdstType = tpk.LocationDstType,
                TpkLocationdstId = tpk.LocationDstId, TpkLocationdst = dst?.Code, TskId = task.TskId,
                TskEnabledDate = task.TskEnabledDate, TskState = task.TskState, TskPriority = task.TskPriority,
                UsrName = task.TskUsername, TskName = task.TskName, TttCode = task.TskTaskType,
                TobPktasklinesCount = lines.Count, TplQty = qty, TplQtySelected = selected,
                TplTaskProgress = qty == 0 ? 0 : Math.Round(selected / qty, 4),
                TpkCreatedBy = tpk.CreatedBy, TpkCreatedOn = tpk.CreatedOn, TpkModifiedBy = tpk.CreatedBy, TpkModifiedOn = tpk.CreatedOn,
            });
        }
        return rows;
    }

    PickingTasklinesVo4 ToVo(CertPickingLineRow l)
    {
        var item = Store.Warehouse.Item(l.ItemId);
        return new PickingTasklinesVo4
        {
            TpkId = l.TpkId, MaiSku = item?.Sku, MaiSku2 = item?.Sku2, MaiDescription = item?.Description,
            TplQty = l.Qty, TplQtySelected = l.QtySelected, TplQtyValidated = l.QtyValidated,
        };
    }

    /// <summary>GetPickingTaskLinesById: every line of the picking task.</summary>
    public List<PickingTasklinesVo4> LinesById(long tpkId, string node)
    {
        var (tpk, _) = Find(tpkId, node);
        return tpk == null ? new List<PickingTasklinesVo4>() : LinesOf(tpk.TpkId).Select(ToVo).ToList();
    }

    /// <summary>GetPickingTaskLinesByLocation: the lines to pick at that location (none when the code is unknown).</summary>
    public List<PickingTasklinesVo4> LinesByLocation(TobPickingTasklinesDto q)
    {
        var (tpk, task) = Find(q.TpkId, q.NodeName);
        var loc = task == null ? null : Store.Warehouse.LocationByCode(task.Node, task.TskDepotId, q.Location);
        return loc == null ? new List<PickingTasklinesVo4>()
            : LinesOf(tpk.TpkId).Where(l => l.LocationId == loc.LocId).Select(ToVo).ToList();
    }

    /// <summary>The task a picking call works on, or the reason it can't be worked.</summary>
    string Workable(ProcessPickingLineDto q, out CertPickingTaskRow tpk, out TaskRow task)
    {
        (tpk, task) = Find((long)q.TpkId, q.NodeName);
        if (tpk == null)
            return $"La tarea de picking {q.TpkId} no existe en el nodo {q.NodeName}";
        if (task.TskDepotId != q.DepotId || task.TskOwnerId != q.OwnerId)
            return $"La tarea {task.TskId} no pertenece al almacén y cliente seleccionados";
        if (task.TskState == TasksArea.Cancelled)
            return $"La tarea {task.TskId} está anulada";
        return null;
    }

    /// <summary>The task's lines whose item has that code (SKU or second SKU).</summary>
    List<CertPickingLineRow> LinesOfCode(CertPickingTaskRow tpk, string code) =>
        LinesOf(tpk.TpkId).Where(l => Store.Warehouse.Item(l.ItemId) is { } i && (Same(i.Sku, code) || Same(i.Sku2, code))).ToList();

    /// <summary>
    /// ProcessPickingLine3 (box audit): validates Qty units of the code against what was picked
    /// and not yet validated. Answers "SUCCESS" or the reason it was refused.
    /// </summary>
    public string Validate(ProcessPickingLineDto q)
    {
        var refused = Workable(q, out var tpk, out var task);
        if (refused != null)
            return refused;
        var lines = LinesOfCode(tpk, q.Sku);
        if (lines.Count == 0)
            return $"El código {q.Sku} no pertenece a la tarea {task.TskId}";
        if (q.Qty <= 0)
            return "La cantidad debe ser mayor a cero";
        var open = lines.Sum(l => l.QtySelected - l.QtyValidated);
        if (q.Qty > open)
            return $"La cantidad {q.Qty} supera la cantidad seleccionada sin validar ({open:0.##}) del código {q.Sku}";
        decimal left = q.Qty;
        foreach (var line in lines)
        {
            var take = Math.Min(left, line.QtySelected - line.QtyValidated);
            line.QtyValidated += take;
            left -= take;
        }
        return "SUCCESS";
    }

    /// <summary>
    /// ProcessPickingLine4 (balance picking): picks Qty units (one by default) of the code at the
    /// location; the last unit of the task completes it. Answers "SUCCESS" or the reason it was refused.
    /// </summary>
    public string PickBalance(ProcessPickingLineBalancesDto q)
    {
        var refused = Workable(q, out var tpk, out var task);
        if (refused != null)
            return refused;
        var lines = LinesOfCode(tpk, q.Sku);
        if (lines.Count == 0)
            return $"El código {q.Sku} no pertenece a la tarea {task.TskId}";
        if (!string.IsNullOrWhiteSpace(q.LocationCode))
        {
            var loc = Store.Warehouse.LocationByCode(task.Node, task.TskDepotId, q.LocationCode);
            if (loc == null)
                return $"La ubicación {q.LocationCode} no existe";
            lines = lines.Where(l => l.LocationId == loc.LocId).ToList();
            if (lines.Count == 0)
                return $"El código {q.Sku} no se alista en la ubicación {q.LocationCode}";
        }
        var line = lines.FirstOrDefault(l => l.QtySelected + q.Qty <= l.Qty);
        if (line == null)
            return $"El código {q.Sku} no tiene saldo pendiente por alistar";
        line.QtySelected += q.Qty;
        if (LinesOf(tpk.TpkId).All(l => l.QtySelected >= l.Qty))
            Store.Tasks.Move(task, TasksArea.Complete);
        return "SUCCESS";
    }
}
