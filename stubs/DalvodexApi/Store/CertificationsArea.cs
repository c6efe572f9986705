// Stand-in for the Dalvodex API server: the certifications — box audit (validating what was
// picked) and balance picking (picking what is left, location by location) over the picking
// orders of PickingArea. Seeded by data.certifications.json.
using Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;

namespace Dalvodex.Stubs.Api.Store;

public class CertificationsArea : Area
{
    /// <summary>What the box audit has validated of each picking line (by TplId).</summary>
    public Dictionary<long, decimal> Validated { get; set; } = new Dictionary<long, decimal>();

    WarehouseArea W => Store.Warehouse;

    static List<PickingLineRow> LinesOf(PickingTaskRow tpk) => tpk.Lines.OrderBy(l => l.TplSequence).ThenBy(l => l.TplId).ToList();

    /// <summary>The LPN line a picking line takes from.</summary>
    LpnItemRow Stock(PickingLineRow l) => W.LpnItems.First(i => i.LpiId == l.LpiId);

    /// <summary>The location a picking line takes from: where its LPN stands.</summary>
    long? At(PickingLineRow l) => W.Lpn(Stock(l).LpnId)?.LocationId;

    /// <summary>The picking order of that number on the node, with its task (null when there is none).</summary>
    (PickingTaskRow tpk, TaskRow task) Find(long tpkId, string node)
    {
        var tpk = Store.Picking.Find(node, tpkId);
        return tpk == null ? (null, null) : (tpk, Store.Tasks.Find(node, tpk.TpkTaskId));
    }

    /// <summary>GetPickingTasksById: the picking orders of the task with that number on the node.</summary>
    public List<PickingTasksVo1> TasksById(long tskId, string node)
    {
        var task = Store.Tasks.Find(node, tskId);
        return task == null ? new List<PickingTasksVo1>() : Store.Picking.Tasks.Where(p => p.TpkTaskId == tskId).Select(tpk =>
        {
            decimal qty = tpk.Lines.Sum(l => l.Qty), selected = tpk.Lines.Sum(l => l.QtySelected);
            return new PickingTasksVo1
            {
                TpkId = tpk.TpkId, TpkProcessOrderId = tpk.TpkProcessOrderId, TpkCurrentlineId = tpk.TpkCurrentlineId,
                TpkLocationdstType = tpk.TpkLocationdstType, TpkLocationdstId = tpk.TpkLocationdstId, TpkLocationdst = tpk.TpkLocationdst,
                TskId = task.TskId, TskEnabledDate = task.TskEnabledDate, TskState = task.TskState, TskPriority = task.TskPriority,
                UsrName = task.TskUsername, TskName = task.TskName, TttCode = task.TskTaskType,
                TobPktasklinesCount = tpk.Lines.Count, TplQty = qty, TplQtySelected = selected,
                TplTaskProgress = qty == 0 ? 0 : Math.Round(selected / qty, 4),
            };
        }).ToList();
    }

    PickingTasklinesVo4 ToVo(PickingTaskRow tpk, PickingLineRow l)
    {
        var item = W.Item(Stock(l).ItemId);
        return new PickingTasklinesVo4
        {
            TpkId = tpk.TpkId, MaiSku = item?.Sku, MaiSku2 = item?.Sku2, MaiDescription = item?.Description,
            TplQty = l.Qty, TplQtySelected = l.QtySelected, TplQtyValidated = Validated.GetValueOrDefault(l.TplId),
        };
    }

    /// <summary>GetPickingTaskLinesById: every line of the picking order.</summary>
    public List<PickingTasklinesVo4> LinesById(long tpkId, string node)
    {
        var (tpk, _) = Find(tpkId, node);
        return tpk == null ? new List<PickingTasklinesVo4>() : LinesOf(tpk).Select(l => ToVo(tpk, l)).ToList();
    }

    /// <summary>GetPickingTaskLinesByLocation: the lines to pick at that location (none when the code is unknown).</summary>
    public List<PickingTasklinesVo4> LinesByLocation(TobPickingTasklinesDto q)
    {
        var (tpk, task) = Find(q.TpkId, q.NodeName);
        var loc = task == null ? null : W.LocationByCode(task.Node, task.TskDepotId, q.Location);
        return loc == null ? new List<PickingTasklinesVo4>()
            : LinesOf(tpk).Where(l => At(l) == loc.LocId).Select(l => ToVo(tpk, l)).ToList();
    }

    /// <summary>The order a picking call works on, or the reason it can't be worked.</summary>
    string Workable(ProcessPickingLineDto q, out PickingTaskRow tpk, out TaskRow task)
    {
        (tpk, task) = Find((long)q.TpkId, q.NodeName);
        if (task == null)
            return $"La tarea de picking {q.TpkId} no existe en el nodo {q.NodeName}";
        if (task.TskDepotId != q.DepotId || task.TskOwnerId != q.OwnerId)
            return $"La tarea {task.TskId} no pertenece al almacén y cliente seleccionados";
        if (task.TskState == TasksArea.Cancelled)
            return $"La tarea {task.TskId} está anulada";
        return null;
    }

    /// <summary>The order's lines whose item has that code (SKU or second SKU).</summary>
    List<PickingLineRow> LinesOfCode(PickingTaskRow tpk, string code) =>
        LinesOf(tpk).Where(l => W.Item(Stock(l).ItemId) is { } i && (Same(i.Sku, code) || Same(i.Sku2, code))).ToList();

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
        var open = lines.Sum(l => l.QtySelected - Validated.GetValueOrDefault(l.TplId));
        if (q.Qty > open)
            return $"La cantidad {q.Qty} supera la cantidad seleccionada sin validar ({open:0.##}) del código {q.Sku}";
        decimal left = q.Qty;
        foreach (var line in lines)
        {
            var take = Math.Min(left, line.QtySelected - Validated.GetValueOrDefault(line.TplId));
            Validated[line.TplId] = Validated.GetValueOrDefault(line.TplId) + take;
            left -= take;
        }
        return "SUCCESS";
    }

    /// <summary>
    /// ProcessPickingLine4 (balance picking): picks Qty units (one by default) of the code at the
    /// location into the order's open container, as the picking screen does; the last unit of the
    /// order completes its task. Answers "SUCCESS" or the reason it was refused.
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
            var loc = W.LocationByCode(task.Node, task.TskDepotId, q.LocationCode);
            if (loc == null)
                return $"La ubicación {q.LocationCode} no existe";
            lines = lines.Where(l => At(l) == loc.LocId).ToList();
            if (lines.Count == 0)
                return $"El código {q.Sku} no se alista en la ubicación {q.LocationCode}";
        }
        var line = lines.FirstOrDefault(l => l.QtySelected + q.Qty <= l.Qty);
        if (line == null)
            return $"El código {q.Sku} no tiene saldo pendiente por alistar";
        var box = tpk.Containers.Select(W.Lpn).FirstOrDefault(l => l != null && l.State != PickingArea.Closed);
        if (box == null)
            return $"La orden de picking {tpk.TpkId} no tiene un contenedor abierto";
        // A serial item takes the next serial left in the line's LPN.
        var stock = Stock(line);
        var serial = W.Item(stock.ItemId)?.TrackSerial == true
            ? W.LpnItems.FirstOrDefault(i => i.LpnId == stock.LpnId && i.ItemId == stock.ItemId && i.Qty > 0)?.Serial : null;
        var picked = Store.Picking.Pick(new CreatePickingOrderLineDto
        {
            NodeName = q.NodeName, PickingTaskId = tpk.TpkId, PickingTaskLineId = line.TplId, LpnDstId = box.LpnId,
            Qty = q.Qty, Serials = serial, UserName = q.UserName,
        });
        if (picked != "SUCCESS")
            return picked;
        if (tpk.Lines.All(l => l.QtySelected >= l.Qty))
            Store.Tasks.Move(task, TasksArea.Complete);
        return "SUCCESS";
    }
}
