// Stand-in for the Dalvodex API server: inventory counts and recounts. A count (WC) task's
// TskRefId names its inventory task (InvtId), whose lines are the locations to count, walked one
// at a time by each user; the counts are recorded against the inventory task. A recount (WR)
// task's rows (ItrcTaskId = TskId) are the stock lines to count again; completing the last one
// completes the task. Counts record what was found; they move no stock.
using System.Globalization;
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;

namespace Dalvodex.Stubs.Api.Store;

/// <summary>An inventory task (INVT): the inventory (InventoryId) it counts and its WC task (TaskId).</summary>
public class InvTaskRow
{
    public long InvtId { get; set; }
    public long TaskId { get; set; }
    public string Node { get; set; }
    public long InventoryId { get; set; }
    /// <summary>Each user's place in the task: the 0-based index of the location being counted.</summary>
    public Dictionary<string, int> Positions { get; set; } = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
}

/// <summary>A location of an inventory task; Empty "Y" when the counter marked it empty.</summary>
public class InvLineRow
{
    public long IntlId { get; set; }
    public long InvtId { get; set; }
    public long LocationId { get; set; }
    public string Empty { get; set; } = "N";
}

/// <summary>A count: what was found of an item in an LPN at a location, in the item's base unit.</summary>
public class InvCountRow
{
    public long InvcId { get; set; }
    public long InvtId { get; set; }
    public long IntlId { get; set; }
    public long LocationId { get; set; }
    public long LpnId { get; set; }
    public long LpiId { get; set; }
    public long ItemId { get; set; }
    public decimal Qty { get; set; }
    public string Lot { get; set; }
    public string CreatedDate { get; set; }
    public string ExpDate { get; set; }
    public string Serials { get; set; }
    public decimal? Weight { get; set; }
    public long QaStateId { get; set; }
    public string UserName { get; set; }
    public DateTime CountedOn { get; set; }
}

/// <summary>A stock line a recount (WR) task counts again; Qty stays null until it is recounted.</summary>
public class RecountRow
{
    public long ItrcId { get; set; }
    public long TaskId { get; set; }
    public long InventoryId { get; set; }
    public short Count { get; set; } = 2;
    public long LocationId { get; set; }
    public long LpnId { get; set; }
    public long LpiId { get; set; }
    public decimal? Qty { get; set; }
    public string CountedBy { get; set; }
}

public class InventoryArea : Area
{
    public List<InvTaskRow> InvTasks { get; set; } = new List<InvTaskRow>();
    public List<InvLineRow> Lines { get; set; } = new List<InvLineRow>();
    public List<InvCountRow> Counts { get; set; } = new List<InvCountRow>();
    public List<RecountRow> Recounts { get; set; } = new List<RecountRow>();

    WarehouseArea W => Store.Warehouse;

    InvTaskRow InvTask(long invtId, string node)
    {
        CheckNode(node);
        return InvTasks.FirstOrDefault(t => t.InvtId == invtId && Same(t.Node, node))
            ?? throw new Refusal(404, $"La tarea de inventario {invtId} no existe");
    }

    List<InvLineRow> LinesOf(InvTaskRow t) => Lines.Where(l => l.InvtId == t.InvtId).OrderBy(l => l.IntlId).ToList();

    /// <summary>The units a count shows: handling (the base unit), inbound (the largest) and packing (the one holding Packaging).</summary>
    static (ItemUomRow handling, ItemUomRow inbound, ItemUomRow packing) UnitsOf(ItemRow item)
    {
        var handling = item.Uoms.FirstOrDefault() ?? new ItemUomRow { UomId = 0, Description = "UND" };
        var inbound = item.Uoms.OrderByDescending(u => u.Factor).FirstOrDefault() ?? handling;
        var packing = item.Uoms.FirstOrDefault(u => u.Factor == item.Packaging) ?? inbound;
        return (handling, inbound, packing);
    }

    static string Num(decimal? n) => n?.ToString("0.######", CultureInfo.InvariantCulture) ?? "";
    static string Day(DateTime? d) => d?.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) ?? "";

    /// <summary>The columns of a location's stock lines (the app copies them by position).</summary>
    const string Headers = "LPN_ID,0^MAI_ID,1^QA_STATE_ID,2^SKU,3^DESCRIPCION,4^CANTIDAD,5^UOM_HANDLING_ID,6^UOM_HANDLING,7^UOM_INBOUND_ID,8^UOM_INBOUND,9^UOM_INBOUND_EACH_VALUE,10^UOM_PACKING_ID,11^UOM_PACKING,12^UOM_PACKING_EACH_VALUE,13^LPN,14^LOTE,15^F_FABRICACION,16^F_VENCIMIENTO,17^SERIAL,18^PESO,19^ESTADO,20^LPI_ID,21";

    /// <summary>
    /// One location of the task as the count screen reads it, ";"-separated: line id, location
    /// id, location code, position (1-based), locations, empty flag, headers, and the stock lines
    /// ("|" between lines, "^" between columns; the quantity in the inbound unit).
    /// </summary>
    string LocationRow(InvTaskRow t, int index)
    {
        var lines = LinesOf(t);
        if (lines.Count == 0)
            throw new Refusal(404, $"La tarea de inventario {t.InvtId} no tiene ubicaciones");
        var line = lines[index];
        var loc = W.Location(line.LocationId);
        var stock = W.Lpns.Where(l => l.LocationId == line.LocationId && Same(l.Node, t.Node))
            .SelectMany(l => W.Contents(l.LpnId).Select(i => (lpn: l, lpi: i)))
            .OrderBy(x => x.lpn.LpnId).ThenBy(x => x.lpi.LpiId)
            .Select(x =>
            {
                var item = W.Item(x.lpi.ItemId);
                var (handling, inbound, packing) = UnitsOf(item);
                var qa = W.QaStates.FirstOrDefault(s => s.QstId == x.lpi.QaStateId);
                return string.Join("^", x.lpn.LpnId, item.ItemId, x.lpi.QaStateId, item.Sku, item.Description,
                    Num(x.lpi.Qty / inbound.Factor), handling.UomId, handling.Description, inbound.UomId, inbound.Description, Num(inbound.Factor),
                    packing.UomId, packing.Description, Num(packing.Factor), x.lpn.Code, x.lpi.Lot ?? "", Day(x.lpi.FabDate), Day(x.lpi.ExpiryDate),
                    x.lpi.Serial ?? "", Num(x.lpi.Weight), qa?.QstName ?? "", x.lpi.LpiId);
            });
        return string.Join(";", line.IntlId, line.LocationId, loc?.Code, index + 1, lines.Count, line.Empty, Headers, string.Join("|", stock));
    }

    /// <summary>GetInventoryById: the location the user is on (the first, the first time).</summary>
    public string Current(long invtId, string node, string user)
    {
        var t = InvTask(invtId, node);
        t.Positions.TryGetValue(user ?? "", out var index);
        return LocationRow(t, Math.Min(index, Math.Max(LinesOf(t).Count - 1, 0)));
    }

    /// <summary>GetInvTaskNextLineById / GetInvTaskPreviousLineById: moves the user one location (stays at either end).</summary>
    public string Move(long invtId, InvTaskDto q, int by)
    {
        var t = InvTask(invtId, q.NodeName);
        t.Positions.TryGetValue(q.UserName, out var index);
        index = Math.Clamp(index + by, 0, Math.Max(LinesOf(t).Count - 1, 0));
        t.Positions[q.UserName] = index;
        return LocationRow(t, index);
    }

    /// <summary>SetInventoryTaskLineEmpty: marks a location of the task empty (Y) or not (N).</summary>
    public string SetEmpty(SetInventoryLineEmptyDto q)
    {
        CheckNode(q.NodeName);
        var line = Lines.FirstOrDefault(l => l.IntlId == q.Intl_id);
        if (line == null)
            return $"La línea de inventario {q.Intl_id} no existe";
        var flag = char.ToUpperInvariant(q.Empty);
        if (flag != 'Y' && flag != 'N')
            return $"El valor {q.Empty} no es válido para ubicación vacía";
        line.Empty = flag.ToString();
        return "SUCCESS";
    }

    const string ItemHeaders = "MAI_ID|MAI_SKU|MAI_SKU2|MAI_DESCRIPTION|MAI_OWNER_ID|UOM_HANDLING_ID|UOM_HANDLING|UOM_INBOUND_ID|UOM_INBOUND|UOM_INBOUND_EACH_VALUE|EAN_CODE|MAI_PACKAGING|MAI_LOT|LOTE|MAI_CREATED_DATE|F_FABRICACION|MAI_EXPIRY_DATE|F_VENCIMIENTO|MAI_WEIGHING|PESO|MAI_SERIAL_NUMBER|SERIALES|UOM_PACKING_ID|UOM_PACKING|UOM_PACKING_EACH_VALUE";

    /// <summary>
    /// GetInventoryItemsByCodeVo: the owner's items with that SKU or second SKU, "|"-separated:
    /// the headers first, then one row per item (ids, units, and Y/N for what the count asks:
    /// lot, dates, weight, serials).
    /// </summary>
    public List<string> ItemsByCode(InvItemsDto q)
    {
        CheckNode(q.NodeName);
        string Flag(bool b) => b ? "Y" : "N";
        var rows = new List<string> { ItemHeaders };
        rows.AddRange(W.Items.Where(i => i.OwnerId == q.OwnerId && (Same(i.Sku, q.Code) || Same(i.Sku2, q.Code))).Select(i =>
        {
            var (handling, inbound, packing) = UnitsOf(i);
            return string.Join("|", i.ItemId, i.Sku, i.Sku2, i.Description, i.OwnerId, handling.UomId, handling.Description,
                inbound.UomId, inbound.Description, Num(inbound.Factor), "", Num(i.Packaging), Flag(i.TrackLot), "", Flag(i.TrackDates), "",
                Flag(i.TrackDates), "", Flag(i.TrackWeight), "", Flag(i.TrackSerial), "", packing.UomId, packing.Description, Num(packing.Factor));
        }));
        return rows;
    }

    /// <summary>
    /// CreateCountInventory: records a count for the task's location. The LPN is the one named
    /// (LpnId) or, when the count was added by hand, the one with that code (opened at the location
    /// when new). Answers "SUCCESS" or why it was refused.
    /// </summary>
    public string Count(CreateInvCountQuery q)
    {
        CheckNode(q.NodeName);
        var task = Store.Tasks.Find(q.NodeName, q.TaskId);
        var invTask = InvTasks.FirstOrDefault(t => t.TaskId == q.TaskId && Same(t.Node, q.NodeName));
        if (task == null || invTask == null)
            return $"La tarea de inventario {q.TaskId} no existe";
        if (task.TskState != TasksArea.Working)
            return $"La tarea {task.TskId} no está en proceso";
        var loc = W.Location(q.LocationId);
        var line = LinesOf(invTask).FirstOrDefault(l => l.LocationId == q.LocationId);
        if (loc == null || !Same(loc.Node, q.NodeName) || loc.DepotId != q.DepotId || loc.State != "AC" || line == null)
            return $"La ubicación {q.LocationId} no existe en la tarea {q.TaskId}";
        var item = W.Item(q.ItemId);
        if (item == null || item.OwnerId != q.OwnerId)
            return $"El item {q.ItemId} no existe";
        if (q.Qty < 0)
            return "La cantidad no puede ser negativa";

        LpnRow lpn;
        if (q.LpnId > 0)
            lpn = W.Lpn((long)q.LpnId);
        else if (!string.IsNullOrWhiteSpace(q.LpnCode))
        {
            lpn = W.LpnOrNew(q.NodeName, (long)q.DepotId, (long)q.OwnerId, q.LpnCode.Trim());
            lpn.LocationId ??= loc.LocId;
        }
        else
            return "Es necesario el LPN";
        if (lpn == null || !Same(lpn.Node, q.NodeName))
            return $"El LPN {q.LpnId} no existe";
        if (lpn.OwnerId != q.OwnerId)
            return $"El LPN {lpn.Code} es de otro propietario";
        if (q.LpiId > 0 && !W.LpnItems.Any(i => i.LpiId == q.LpiId && i.LpnId == lpn.LpnId && i.ItemId == item.ItemId))
            return $"La línea {q.LpiId} no es del LPN {lpn.Code}";

        Counts.Add(new InvCountRow
        {
            InvcId = Counts.Select(c => c.InvcId).DefaultIfEmpty(0).Max() + 1,
            InvtId = invTask.InvtId, IntlId = line.IntlId, LocationId = loc.LocId, LpnId = lpn.LpnId, LpiId = q.LpiId,
            ItemId = item.ItemId, Qty = q.Qty, Lot = q.Lot ?? "", CreatedDate = q.CreatedDate ?? "", ExpDate = q.ExpDate ?? "",
            Serials = q.SerialNumbers ?? "", Weight = q.Wheigh == 0 ? null : q.Wheigh, QaStateId = q.QualityStateId,
            UserName = q.UserName, CountedOn = Store.Now,
        });
        return "SUCCESS";
    }

    TinInventoryCount ToVo(InvCountRow c, InvTaskRow t)
    {
        var item = W.Item(c.ItemId);
        return new TinInventoryCount
        {
            InvcId = c.InvcId, InvcInventoryId = t.InventoryId, InvcInventorytasklineId = c.IntlId, InvcInventorytaskId = c.InvtId,
            InvcLpnId = c.LpnId, InvcQty = c.Qty, MaiSku = item?.Sku, MaiDescription = item?.Description, InvcItemLot = c.Lot,
            InvcItemCreatedDate = c.CreatedDate, InvcItemExpiryDate = c.ExpDate, InvcItemSerial = c.Serials, InvcItemWeight = c.Weight,
            InvcItemQaStateName = W.QaStates.FirstOrDefault(s => s.QstId == c.QaStateId)?.QstName, InvcLocationId = c.LocationId,
        };
    }

    /// <summary>GetVinInventoryTaskCountDetailById: the task's counts at a location (all when none is given).</summary>
    public List<TinInventoryCount> CountsAt(long invtId, string node, long? locationId)
    {
        var t = InvTask(invtId, node);
        return Counts.Where(c => c.InvtId == t.InvtId && (locationId == null || c.LocationId == locationId))
            .OrderBy(c => c.InvcId).Select(c => ToVo(c, t)).ToList();
    }

    /// <summary>DeleteInventoryCount: removes a count; answers it.</summary>
    public TinInventoryCount Delete(DeleteInventoryCount q)
    {
        CheckNode(q.NodeName);
        var count = Counts.FirstOrDefault(c => c.InvcId == q.InvcId)
            ?? throw new Refusal(404, $"El conteo {q.InvcId} no existe");
        var t = InvTasks.First(x => x.InvtId == count.InvtId);
        if (!Same(t.Node, q.NodeName))
            throw new Refusal(404, $"El conteo {q.InvcId} no existe");
        Counts.Remove(count);
        return ToVo(count, t);
    }

    /// <summary>GetTinInventoryTaskLinesById: the locations of a count task (by its TskId) and what was counted in each.</summary>
    public List<TinInventoryLines> LinesOfTask(long taskId, string node)
    {
        CheckNode(node);
        var t = InvTasks.FirstOrDefault(x => x.TaskId == taskId && Same(x.Node, node))
            ?? throw new Refusal(404, $"La tarea de inventario {taskId} no existe");
        return LinesOf(t).Select(l =>
        {
            var counts = Counts.Where(c => c.IntlId == l.IntlId).ToList();
            decimal? qty = counts.Count > 0 ? counts.Sum(c => c.Qty) : l.Empty == "Y" ? 0 : null;
            return new TinInventoryLines
            {
                IntlId = l.IntlId, InvtTaskId = t.TaskId, IntlLocationId = l.LocationId, LocationCode = W.Location(l.LocationId)?.Code,
                QtyCount = qty, IsQtyNull = qty == null, Empty = l.Empty,
            };
        }).ToList();
    }

    /// <summary>GetVinInventoryTaskRcVo1ById: the recount task's (by its TskId) lines still to count.</summary>
    public List<VinInventoryTasksRcVo1> RecountsOf(long taskId, string node)
    {
        CheckNode(node);
        var task = Store.Tasks.Find(node, taskId) ?? throw new Refusal(404, $"La tarea {taskId} no existe");
        return Recounts.Where(r => r.TaskId == taskId && r.Qty == null).OrderBy(r => r.ItrcId).Select(r =>
        {
            var lpn = W.Lpn(r.LpnId);
            var lpi = W.LpnItems.First(i => i.LpiId == r.LpiId);
            var item = W.Item(lpi.ItemId);
            var (handling, inbound, packing) = UnitsOf(item);
            return new VinInventoryTasksRcVo1
            {
                ItrcId = r.ItrcId, ItrcInventoryId = r.InventoryId, ItrcTaskId = r.TaskId, TskState = task.TskState,
                TstName = task.TskState, TskPriority = task.TskPriority, ElapsedTime = task.TskElapsedTime, UsrName = task.TskUsername,
                ItrcCount = r.Count, ItrcLocationType = "U", ItrcLocationId = r.LocationId, ItrcLocation = W.Location(r.LocationId)?.Code,
                ItrcLpnId = r.LpnId, ItrcLpnCode = lpn?.Code, ItrcItemId = item.ItemId, ItrcItemSku = item.Sku,
                ItrcItemDescription = item.Description, ItrcItemLot = lpi.Lot, ItrcItemCreatedDate = lpi.FabDate,
                ItrcItemExpiryDate = lpi.ExpiryDate, ItrcItemSerial = lpi.Serial, ItrcItemWeight = lpi.Weight,
                ItrcItemQaStateId = lpi.QaStateId, ItrcItemQaStateName = W.QaStates.FirstOrDefault(s => s.QstId == lpi.QaStateId)?.QstName,
                ItrcQty = r.Qty, ItrcUomId = handling.UomId, ItrcUomDescription = handling.Description, PreviewCounts = "N",
                UomInboundId = inbound.UomId, UomInboundEachValue = inbound.Factor, UomInboundDescription = inbound.Description,
                UomPackingId = packing.UomId, UomPackingEachValue = packing.Factor, UomPackingDescription = packing.Description,
                ItrcLpiId = r.LpiId,
            };
        }).ToList();
    }

    /// <summary>
    /// CreateTinInvTaskRcComplete: records the recounted quantity; when no line of the task is left
    /// to count, the task is complete. Answers "SUCCESS" or why it was refused.
    /// </summary>
    public string CompleteRecount(CreateInventoryTaskRcQuery q)
    {
        CheckNode(q.NodeName);
        var row = Recounts.FirstOrDefault(r => r.ItrcId == q.InventoryTaskRcId);
        var task = row == null ? null : Store.Tasks.Find(q.NodeName, row.TaskId);
        if (task == null)
            return $"La línea de reconteo {q.InventoryTaskRcId} no existe";
        if (!Same(task.TskUsername, q.UserName))
            return $"La tarea {task.TskId} no está asignada al usuario {q.UserName}";
        if (task.TskState != TasksArea.Working)
            return $"La tarea {task.TskId} no está en proceso";
        if (row.Qty != null)
            return $"La línea de reconteo {row.ItrcId} ya fue contada";
        if (q.Qty < 0)
            return "La cantidad no puede ser negativa";
        row.Qty = q.Qty;
        row.CountedBy = q.UserName;
        if (Recounts.All(r => r.TaskId != task.TskId || r.Qty != null))
            Store.Tasks.Move(task, TasksArea.Complete);
        return "SUCCESS";
    }
}
