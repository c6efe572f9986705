// Stand-in for the Dalvodex API server: outbound (dispatch) tasks — the order a task ships, the
// LPNs read against it, the quantities shipped off them and completing the task.
using System.Globalization;
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;
using Newtonsoft.Json;

namespace Dalvodex.Stubs.Api.Store;

/// <summary>A line of an outbound order: an item, the quantity to ship and what has shipped (base units).</summary>
public class OutboundLineRow
{
    public long ItemId { get; set; }
    public decimal Qty { get; set; }
    public decimal Shipped { get; set; }
    public decimal Pending => Qty - Shipped;
}

/// <summary>An outbound order (TobId, the task's TskOrderId) worked by one task.</summary>
public class OutboundRow
{
    public long TobId { get; set; }
    public string Node { get; set; }
    public long DepotId { get; set; }
    public long OwnerId { get; set; }
    public long TaskId { get; set; }
    public string Packingslips { get; set; }
    public string Orders { get; set; }
    public List<OutboundLineRow> Lines { get; set; } = new List<OutboundLineRow>();
}

public class OutboundArea : Area
{
    /// <summary>The header of the item rows GetTinOutBoundLpnByPLCode answers.</summary>
    public const string ItemColumns = "No|LpnItemId|Sku|Sku2|Descripcion|Und|Empaque|Reserva|Embalaje|Estado|Dias|Lote|Caducidad|Serial";

    [JsonProperty("Outbounds")] public List<OutboundRow> Rows { get; set; } = new List<OutboundRow>();

    OutboundRow Order(string node, long tobId, long depotId, long ownerId) =>
        Rows.FirstOrDefault(o => o.TobId == tobId && Same(o.Node, node) && o.DepotId == depotId && o.OwnerId == ownerId)
        ?? throw new Refusal(404, $"La orden de salida {tobId} no existe");

    /// <summary>GetVobOutById: the task's order with its progress (TskPercent a fraction).</summary>
    public VobOutboundTasksVo1 Header(long taskId, VobOutboundDto q)
    {
        var order = Rows.FirstOrDefault(o => o.TaskId == taskId && Same(o.Node, q.NodeName) && o.DepotId == q.DepotId && o.OwnerId == q.OwnerId);
        var task = Store.Tasks.Find(q.NodeName, taskId);
        if (order == null || task == null)
            throw new Refusal(404, $"La tarea {taskId} no tiene orden de salida");
        decimal total = order.Lines.Sum(l => l.Qty), shipped = order.Lines.Sum(l => l.Shipped);
        return new VobOutboundTasksVo1
        {
            TobId = order.TobId, TskId = task.TskId, TskUserId = Store.Security.FindUser(task.TskUsername)?.UserId,
            OtpPackingslips = order.Packingslips, TpsOrders = order.Orders, TttName = task.TskName,
            TskOwnerId = task.TskOwnerId, TskDepotId = task.TskDepotId, UsrName = task.TskUsername, TskPriority = task.TskPriority,
            TskEnabledDate = task.TskEnabledDate, TskElapsedTime = task.TskElapsedTime, TskState = task.TskState, TskCreatedOn = task.TskCreatedOn,
            TskProgress = shipped, TskRemaining = total - shipped, TskTotal = total, TskPercent = total == 0 ? 0 : shipped / total,
        };
    }

    /// <summary>
    /// GetTinOutBoundLpnByPLCode: "|" rows — [0] interface|state|location of the LPN, [1] how many
    /// item rows, [2] their header, [3..] the LPN's lines of items the order still waits for
    /// (FirstRow..LastRow of them), Und being what can ship of each.
    /// </summary>
    public List<string> LpnRows(TinOutBoundDto q)
    {
        var order = Order(q.NodeName, q.TaskId, q.DepotId, q.OwnerId);
        var warehouse = Store.Warehouse;
        var lpn = warehouse.LpnAt(q.NodeName, q.DepotId, q.OwnerId, q.LpnCode?.Trim())
            ?? throw new Refusal(404, $"El LPN {q.LpnCode} no existe");
        var lines = warehouse.Contents(lpn.LpnId)
            .Select(line => (line, pending: order.Lines.Where(l => l.ItemId == line.ItemId).Sum(l => l.Pending)))
            .Where(x => x.pending > 0)
            .ToList();
        var rows = new List<string>
        {
            $"{lpn.Interface}|{WarehouseArea.LpnStateName(lpn.State)}|{warehouse.LocationCode(lpn.LocationId)}",
            lines.Count.ToString(CultureInfo.InvariantCulture),
            ItemColumns,
        };
        int first = Math.Max(q.FirstRow, 1);
        foreach (var (x, i) in lines.Select((x, i) => (x, i)).Skip(first - 1).Take(Math.Max(q.LastRow - first + 1, 0)))
        {
            var item = warehouse.Item(x.line.ItemId);
            var qa = warehouse.QaStates.FirstOrDefault(s => s.QstId == x.line.QaStateId);
            rows.Add(string.Join("|", new[]
            {
                (i + 1).ToString(CultureInfo.InvariantCulture), x.line.LpiId.ToString(CultureInfo.InvariantCulture),
                item?.Sku, item?.Sku2, item?.Description, Num(Math.Min(x.line.Qty, x.pending)),
                item?.Uoms.FirstOrDefault()?.Description, Num(x.line.QtyBooking), Num(item?.Packaging ?? 1), qa?.QstName,
                x.line.ExpiryDate == null ? "" : ((int)(x.line.ExpiryDate.Value - Store.Now).TotalDays).ToString(CultureInfo.InvariantCulture),
                x.line.Lot, x.line.ExpiryDate?.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture), x.line.Serial,
            }.Select(f => f ?? "")));
        }
        return rows;
    }

    /// <summary>
    /// CreateOutboundOrderLine: Data is "lpnItemId,qty;..." — each quantity comes off that LPN line
    /// and counts as shipped on the order. All or nothing: refused when a line is unknown, not of
    /// the order's items, or asks more than the LPN holds or the order still waits for.
    /// </summary>
    public string Ship(CreateOutBoundOrderLine2Dto q)
    {
        var order = Order(q.NodeName, q.TaskId, q.DepotId, q.OwnerId);
        OpenTaskOf(order, q.UserName);
        var warehouse = Store.Warehouse;
        var moves = new List<(LpnItemRow line, decimal qty)>();
        foreach (var pair in (q.Data ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries))
        {
            var parts = pair.Split(',');
            if (parts.Length != 2 || !long.TryParse(parts[0].Trim(), out var lpiId)
                || !decimal.TryParse(parts[1].Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out var qty))
                throw new Refusal(400, $"Línea no válida: '{pair}'");
            var line = warehouse.LpnItems.FirstOrDefault(l => l.LpiId == lpiId);
            var lpn = line == null ? null : warehouse.Lpn(line.LpnId);
            if (lpn == null || !Same(lpn.Node, q.NodeName) || lpn.DepotId != q.DepotId || lpn.OwnerId != q.OwnerId)
                throw new Refusal(404, $"La línea de LPN {lpiId} no existe");
            if (qty <= 0)
                throw new Refusal(400, "La cantidad debe ser mayor a cero");
            moves.Add((line, qty));
        }
        if (moves.Count == 0)
            throw new Refusal(400, "No hay ítems para registrar");
        foreach (var g in moves.GroupBy(m => m.line))
            if (g.Sum(m => m.qty) > g.Key.Qty)
                throw new Refusal(400, $"La cantidad {g.Sum(m => m.qty)} supera la existente ({g.Key.Qty})");
        foreach (var g in moves.GroupBy(m => m.line.ItemId))
        {
            var pending = order.Lines.Where(l => l.ItemId == g.Key).Sum(l => l.Pending);
            if (g.Sum(m => m.qty) > pending)
                throw new Refusal(409, $"El ítem {warehouse.Item(g.Key)?.Sku} supera lo pendiente de la orden ({pending})");
        }
        foreach (var (line, qty) in moves)
        {
            warehouse.TakeStock(line, qty);
            var rest = qty;
            foreach (var orderLine in order.Lines.Where(l => l.ItemId == line.ItemId && l.Pending > 0))
            {
                var take = Math.Min(rest, orderLine.Pending);
                orderLine.Shipped += take;
                rest -= take;
            }
        }
        return "SUCCESS";
    }

    /// <summary>CompleteTask: the user's started or paused task completes.</summary>
    public string Complete(TmtTasksCompleteDto q)
    {
        var task = Store.Tasks.Find(q.NodeName, q.TaskId) ?? throw new Refusal(404, $"La tarea {q.TaskId} no existe");
        if (!Same(task.TskUsername, q.Username))
            throw new Refusal(403, $"La tarea {task.TskId} no está asignada al usuario {q.Username}");
        if (task.TskState != TasksArea.Working && task.TskState != TasksArea.Paused)
            throw new Refusal(409, $"La tarea {task.TskId} está en estado {task.TskState} y no se puede finalizar");
        Store.Tasks.Move(task, TasksArea.Complete);
        return "SUCCESS";
    }

    void OpenTaskOf(OutboundRow order, string user)
    {
        var task = Store.Tasks.Find(order.Node, order.TaskId);
        if (task == null || task.TskState == TasksArea.Complete || task.TskState == TasksArea.Cancelled)
            throw new Refusal(409, $"La tarea de la orden {order.TobId} está cerrada");
        if (!Same(task.TskUsername, user))
            throw new Refusal(403, $"La tarea {task.TskId} no está asignada al usuario {user}");
    }

    static string Num(decimal value) => value.ToString("0.##", CultureInfo.InvariantCulture);
}
