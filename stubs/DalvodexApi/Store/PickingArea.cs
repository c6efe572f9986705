// Stand-in for the Dalvodex API server: picking orders. A picking order (TobPickingTask) belongs to
// a PK task (TpkTaskId) and lists lines, each a quantity of one LPN line (item, lot, serial) to take
// from where that LPN stands; what is taken goes into a container LPN of the order, which is then
// closed at the order's destination. Also the LPN reads (by code, its id) and the units of an item
// that other screens share.
using System.Globalization;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;
using Newtonsoft.Json.Linq;

namespace Dalvodex.Stubs.Api.Store;

/// <summary>A line of a picking order: take Qty of the LPN line LpiId; QtySelected is what has been taken.</summary>
public class PickingLineRow
{
    public long TplId { get; set; }
    public long TplSequence { get; set; }
    public long LpiId { get; set; }
    public decimal Qty { get; set; }
    public decimal QtySelected { get; set; }
    public DateTime? ProcessDate { get; set; }
}

/// <summary>A picking order as stored: the app's TobPickingTask, its lines and its containers (LPN ids).</summary>
public class PickingTaskRow : TobPickingTask
{
    public List<PickingLineRow> Lines { get; set; } = new List<PickingLineRow>();
    public List<long> Containers { get; set; } = new List<long>();
}

public class PickingArea : Area
{
    public const string Open = "OP", Closed = "CL";

    public List<PickingTaskRow> Tasks { get; set; } = new List<PickingTaskRow>();

    WarehouseArea W => Store.Warehouse;

    static string Num(decimal? d) => d?.ToString("0.####", CultureInfo.InvariantCulture) ?? "";
    static string StateName(string state) => state == Open ? "Abierto" : state == Closed ? "Cerrado" : state;

    /// <summary>The picking order of that id whose PK task is at the node.</summary>
    public PickingTaskRow Find(string node, long id)
    {
        var task = Tasks.FirstOrDefault(t => t.TpkId == id);
        return task != null && Store.Tasks.Rows.Any(r => r.TskId == task.TpkTaskId && Same(r.Node, node)) ? task : null;
    }

    PickingTaskRow Get(string node, long id)
    {
        CheckNode(node);
        return Find(node, id) ?? throw new Refusal(404, $"La orden de picking {id} no existe");
    }

    List<PickingLineRow> Ordered(PickingTaskRow t) => t.Lines.OrderBy(l => l.TplSequence).ThenBy(l => l.TplId).ToList();

    /// <summary>GetPickingById: the order with its totals (lines, quantity, taken, progress).</summary>
    public List<TobPickingTask> ById(long id, string node)
    {
        var t = Get(node, id);
        decimal qty = t.Lines.Sum(l => l.Qty), taken = t.Lines.Sum(l => l.QtySelected);
        return new List<TobPickingTask> { new TobPickingTask
        {
            TpkId = t.TpkId, TpkTaskId = t.TpkTaskId, TpkProcessOrderId = t.TpkProcessOrderId, TpkCurrentlineId = t.TpkCurrentlineId,
            TpkLocationdstType = t.TpkLocationdstType, TpkLocationdstId = t.TpkLocationdstId, TpkLocationdst = t.TpkLocationdst,
            TobPktasklinesCount = t.Lines.Count, TplQty = qty, TplQtySelected = taken, TplTaskProgress = qty == 0 ? 0 : Math.Round(taken / qty, 4),
            ProType = t.ProType, PotPacking = t.PotPacking, TpkValidateLpn = t.TpkValidateLpn, TpkValidateSku = t.TpkValidateSku,
            TpkValidateLocation = t.TpkValidateLocation, TpkPalletComplete = t.TpkPalletComplete,
        } };
    }

    /// <summary>GetPickingCurrentLine: every line of the order in sequence, the current one marked "Y".</summary>
    public List<VobPickingTasklineVo2> Lines(long id, string node)
    {
        var t = Get(node, id);
        var lines = Ordered(t);
        decimal qty = t.Lines.Sum(l => l.Qty), taken = t.Lines.Sum(l => l.QtySelected);
        return lines.Select((l, i) =>
        {
            var lpi = W.LpnItems.First(x => x.LpiId == l.LpiId);
            var lpn = W.Lpn(lpi.LpnId);
            var item = W.Item(lpi.ItemId);
            var loc = lpn.LocationId == null ? null : W.Location(lpn.LocationId.Value);
            var qa = W.QaStates.FirstOrDefault(s => s.QstId == lpi.QaStateId);
            ItemUomRow pr = item.Uoms.FirstOrDefault(), sc = item.Uoms.Skip(1).FirstOrDefault();
            return new VobPickingTasklineVo2
            {
                TplId = l.TplId, TplPickingtaskId = t.TpkId, TplLpnId = lpn.LpnId, TplLpnitemId = lpi.LpiId,
                TplLocationType = loc?.Type, TplLocationId = loc?.LocId ?? 0, TplQty = l.Qty, TplQtySelected = l.QtySelected,
                TplProcessDate = l.ProcessDate, TplSequence = l.TplSequence,
                TplPrevId = i > 0 ? lines[i - 1].TplId : null, TplNextId = i < lines.Count - 1 ? lines[i + 1].TplId : null,
                LpiId = lpi.LpiId, LpnId = lpn.LpnId, MaiId = item.ItemId, MaiSku = item.Sku, MaiDescription = item.Description,
                MaiPackaging = item.Packaging, MaiUomPrId = pr?.UomId ?? 0, UomPrCode = pr?.Description, UomPrDescription = pr?.Description,
                MaiUomScId = sc?.UomId, UomScCode = sc?.Description, UomScDescription = sc?.Description,
                LpnOwnerId = lpn.OwnerId, LpnDepotId = lpn.DepotId, LpnCode = lpn.Code, LpnState = lpn.State, LpsDescription = StateName(lpn.State),
                LptCode = lpn.Type, LptDescription = lpn.Type, LpnLocationType = loc?.Type, LpnLocationId = lpn.LocationId, LpnLocation = loc?.Code,
                LstCode = qa?.QstCode, LstDescription = qa?.QstName, LpiQty = lpi.Qty, QtyRemaining = l.Qty - l.QtySelected,
                LpiLot = lpi.Lot, LpiSerial = lpi.Serial, LpiCreatedDate = lpi.CreatedDate, LpiExpiryDate = lpi.ExpiryDate, LpiWeight = lpi.Weight,
                ItemOutboundSerial = item.TrackSerial ? "Y" : "N",
                RowNum = i + 1, RowCount = lines.Count, LineComplete = l.Qty == 0 ? 0 : Math.Round(l.QtySelected / l.Qty, 4),
                TaskComplete = qty == 0 ? 0 : Math.Round(taken / qty, 4), TpkCurrentlineId = t.TpkCurrentlineId,
                TpkCurrentline = l.TplId == t.TpkCurrentlineId ? "Y" : "N", CurrentTaskQtyea = taken, TaskQtyea = qty,
            };
        }).ToList();
    }

    /// <summary>SetPickingOrderLine: makes a line of the order the current one.</summary>
    public string SetCurrent(SetPickingOrderLineDto q)
    {
        var t = Get(q.nodeName, q.pickingTaskId);
        if (t.Lines.All(l => l.TplId != q.pickinTaskLineId))
            return $"La línea {q.pickinTaskLineId} no pertenece a la orden de picking {t.TpkId}";
        t.TpkCurrentlineId = q.pickinTaskLineId;
        return "SUCCESS";
    }

    /// <summary>GetNext/GetPreviusPickingOrderline: moves the current line one step (1), or answers 0 at the end.</summary>
    public string Move(long id, string node, int step)
    {
        var t = Get(node, id);
        var lines = Ordered(t);
        int at = lines.FindIndex(l => l.TplId == t.TpkCurrentlineId), to = at + step;
        if (at < 0 || to < 0 || to >= lines.Count)
            return "0";
        t.TpkCurrentlineId = lines[to].TplId;
        return "1";
    }

    static List<string> Serials(string text) =>
        (text ?? "").Split('^').Select(s => s.Trim()).Where(s => s.Length > 0)
            .Select(s => s.StartsWith("{") ? (string)JObject.Parse(s)["Serial"] : s).ToList();

    /// <summary>
    /// CreatePickingOrderline: takes Qty (base units) of the line's item off its LPN (the serials
    /// read, when sent) into the container LpnDstId, and adds it to what the line has taken.
    /// Answers "SUCCESS" or why it was refused.
    /// </summary>
    public string Pick(CreatePickingOrderLineDto q)
    {
        var t = Get(q.NodeName, q.PickingTaskId);
        var line = t.Lines.FirstOrDefault(l => l.TplId == q.PickingTaskLineId);
        if (line == null)
            return $"La línea {q.PickingTaskLineId} no pertenece a la orden de picking {t.TpkId}";
        if (q.Qty <= 0)
            return "La cantidad debe ser mayor a cero";
        if (line.QtySelected + q.Qty > line.Qty)
            return $"La cantidad {Num(q.Qty)} supera la pendiente de la línea ({Num(line.Qty - line.QtySelected)})";
        var dst = W.Lpn(q.LpnDstId);
        if (dst == null || !Same(dst.Node, q.NodeName))
            return $"El LPN destino {q.LpnDstId} no existe";
        if (dst.State == Closed)
            return $"El LPN {dst.Code} está cerrado";
        var src = W.LpnItems.First(i => i.LpiId == line.LpiId);
        var srcLpn = W.Lpn(src.LpnId);
        var takes = new List<(LpnItemRow Row, decimal Qty)>();
        var serials = Serials(q.Serials);
        if (serials.Count > 0)
        {
            if (serials.Count != q.Qty || serials.Distinct(StringComparer.OrdinalIgnoreCase).Count() != serials.Count)
                return $"Los seriales leídos ({serials.Count}) no corresponden a la cantidad {Num(q.Qty)}";
            foreach (var serial in serials)
            {
                var row = W.LpnItems.FirstOrDefault(i => i.LpnId == src.LpnId && i.ItemId == src.ItemId && Same(i.Serial, serial) && i.Qty > 0);
                if (row == null)
                    return $"El serial {serial} no está en el LPN {srcLpn.Code}";
                takes.Add((row, 1));
            }
        }
        else
        {
            if (q.Qty > src.Qty)
                return $"La cantidad {Num(q.Qty)} supera la existente en el LPN {srcLpn.Code} ({Num(src.Qty)})";
            takes.Add((src, q.Qty));
        }
        foreach (var (row, qty) in takes)
        {
            W.TakeStock(row, qty);
            W.AddStock(dst, row.ItemId, qty, row.Lot, row.Serial, row.FabDate, row.ExpiryDate, row.Weight, row.QaStateId);
        }
        line.QtySelected += q.Qty;
        line.ProcessDate = Store.Now;
        if (!t.Containers.Contains(dst.LpnId))
            t.Containers.Add(dst.LpnId);
        return "SUCCESS";
    }

    /// <summary>ClosePickingTaskContainer: closes a container of the order at the order's destination.</summary>
    public string Close(ClosePickingTaskContainerDto q)
    {
        var t = Get(q.NodeName, q.PickingTaskId);
        var lpn = W.Lpn(q.LpnId);
        if (lpn == null || !Same(lpn.Node, q.NodeName))
            return $"El LPN {q.LpnId} no existe";
        if (!t.Containers.Contains(lpn.LpnId))
            return $"El LPN {lpn.Code} no es un contenedor de la orden de picking {t.TpkId}";
        if (lpn.State == Closed)
            return $"El LPN {lpn.Code} ya está cerrado";
        var loc = W.Location(q.LocationId);
        if (loc == null || !Same(loc.Node, q.NodeName) || loc.DepotId != lpn.DepotId)
            return $"La ubicación {q.LocationId} no existe";
        if (t.TpkLocationdstId != null && t.TpkLocationdstId != loc.LocId)
            return $"La ubicación {loc.Code} no es el destino de la orden ({t.TpkLocationdst})";
        lpn.LocationId = loc.LocId;
        lpn.State = Closed;
        return "SUCCESS";
    }

    /// <summary>GetVobPickingTaskLpnsVo6ByCriteria: the order's containers (optionally one code).</summary>
    public List<VobPikingtaskLpn> Containers(VobPickingTaskLpnsDto q)
    {
        var t = Get(q.NodeName, q.TskId);
        return t.Containers.Select(W.Lpn)
            .Where(l => l != null && l.DepotId == q.DepotId && l.OwnerId == q.OwnerId && (string.IsNullOrWhiteSpace(q.LpnCode) || Same(l.Code, q.LpnCode)))
            .Select(l =>
            {
                var loc = l.LocationId == null ? null : W.Location(l.LocationId.Value);
                return new VobPikingtaskLpn
                {
                    LpnCode = l.Code, LpnLocationType = loc?.Type, LpsDescription = StateName(l.State), LpnLocation = loc?.Code,
                    LpnChilds = W.Contents(l.LpnId).Count,
                };
            }).ToList();
    }

    /// <summary>The LPN of that code at the node, depot and owner asked.</summary>
    LpnRow LpnOf(TinInventoryDto q)
    {
        CheckNode(q.NodeName);
        var lpn = W.LpnByCode(q.NodeName, q.LpnCode);
        return lpn != null && lpn.DepotId == q.DepotId && lpn.OwnerId == q.OwnerId ? lpn
            : throw new Refusal(404, "El código de etiqueta (LPN) no existe.");
    }

    /// <summary>GetIdByLpnCode: [the LPN's id].</summary>
    public List<string> IdByCode(TinInventoryDto q) => new List<string> { LpnOf(q).LpnId.ToString(CultureInfo.InvariantCulture) };

    /// <summary>
    /// GetTinLpnByCode: "id,location|state|code", the count of its item lines, a header, then the
    /// item lines FirstRow..LastRow as "No|Sku|Descripcion|Reserva|Estado|Lote|Und|Cajas|Embalaje|Sku2|Dias|Caducidad|Serial|LpiId".
    /// </summary>
    public List<string> LpnByCode(TinInventoryDto q)
    {
        var lpn = LpnOf(q);
        var loc = lpn.LocationId == null ? null : W.Location(lpn.LocationId.Value);
        var items = W.Contents(lpn.LpnId).OrderBy(i => i.LpiId).ToList();
        var rows = new List<string>
        {
            $"{lpn.LpnId},{loc?.Code}|{StateName(lpn.State)}|{lpn.Code}",
            items.Count.ToString(CultureInfo.InvariantCulture),
            "No|Sku|Descripcion|Reserva|Estado|Lote|Und|Cajas|Embalaje|Sku2|Dias|Caducidad|Serial|LpiId",
        };
        int first = Math.Max(q.FirstRow, 1);
        rows.AddRange(items.Select((i, n) => (i, n: n + 1)).Where(x => x.n >= first && x.n <= q.LastRow).Select(x =>
        {
            var item = W.Item(x.i.ItemId);
            var qa = W.QaStates.FirstOrDefault(s => s.QstId == x.i.QaStateId);
            var days = x.i.ExpiryDate == null ? "" : ((int)(x.i.ExpiryDate.Value - Store.Now).TotalDays).ToString(CultureInfo.InvariantCulture);
            return string.Join("|", x.n, item.Sku, item.Description, Num(x.i.QtyBooking), qa?.QstName, x.i.Lot, Num(x.i.Qty),
                Num(Math.Floor(x.i.Qty / (item.Packaging == 0 ? 1 : item.Packaging))), Num(item.Packaging), item.Sku2, days,
                x.i.ExpiryDate?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), x.i.Serial, x.i.LpiId);
        }));
        return rows;
    }

    ItemRow ItemOf(string node, long itemId)
    {
        CheckNode(node);
        return W.Item(itemId) ?? throw new Refusal(404, $"El item {itemId} no existe");
    }

    /// <summary>GetItemUom: the item's units; the first (its base unit) is the default. An unknown item has none.</summary>
    public List<TmtItemUom> Uoms(TmtItemUomDto q)
    {
        CheckNode(q.NodeName);
        var item = W.Item(q.ItemId);
        if (item == null)
            return new List<TmtItemUom>();
        return item.Uoms.Select((u, n) => new TmtItemUom
        {
            ItuId = item.ItemId * 100 + u.UomId, ItuItemId = item.ItemId, ItuUomId = u.UomId, ItuEachValue = u.Factor,
            UomCode = u.Description.Length > 4 ? u.Description.Substring(0, 4) : u.Description, UomDescription = u.Description,
            UomDefault = n == 0 ? "Y" : "N",
        }).ToList();
    }

    /// <summary>GetListItemsUomsbyId: the item's unit UomId when Code is the item's SKU or second SKU (none otherwise).</summary>
    public List<ListItemsUom> UomsByCode(TmtItemUomsDto q)
    {
        var item = ItemOf(q.NodeName, q.ItemId);
        if (!Same(item.Sku, q.Code) && !Same(item.Sku2, q.Code))
            return new List<ListItemsUom>();
        return Uoms(new TmtItemUomDto { NodeName = q.NodeName, ItemId = q.ItemId }).Where(u => u.ItuUomId == q.UomId)
            .Select(u => new ListItemsUom
            {
                ItuId = u.ItuId, ItuItemId = u.ItuItemId, ItuUomId = u.ItuUomId, ItuEachValue = u.ItuEachValue, ItuEanCode = q.Code,
                UomCode = u.UomCode, UomDescription = u.UomDescription, UomDefault = u.UomDefault,
            }).ToList();
    }
}
