// Stand-in for the Dalvodex API server: inbound orders and their lines, and the receipt of those
// lines into LPNs by an inbound (IB) task: a task's TskOrderId is its order, its TskRefId the
// order's receipt (TibId). The classes are partial: an area adds what it needs in its own file.
using System.Globalization;
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks;
using Newtonsoft.Json.Linq;

namespace Dalvodex.Stubs.Api.Store;

/// <summary>An inbound (purchase) order of an owner at a depot; State PE pending, CP received.</summary>
public partial class InboundOrderRow
{
    public long IboId { get; set; }
    public string Node { get; set; }
    public long DepotId { get; set; }
    public long OwnerId { get; set; }
    /// <summary>The order's receipt: the TibId the inbound task's TskRefId names.</summary>
    public long TibId { get; set; }
    public string Invoice { get; set; }
    public long? ProviderId { get; set; }
    public string State { get; set; } = "PE";
}

/// <summary>A line of an inbound order, its quantities in the line's unit (UomId).</summary>
public partial class InboundLineRow
{
    public long IolId { get; set; }
    public long IboId { get; set; }
    public long ItemId { get; set; }
    public long UomId { get; set; }
    public decimal Qty { get; set; }
    public decimal QtyReceived { get; set; }
    public string Lot { get; set; }
    public string Serial { get; set; }
    public DateTime? FabDate { get; set; }
    public DateTime? ExpiryDate { get; set; }
    public long? QaStateId { get; set; }
    public string LpnCode { get; set; }
}

/// <summary>What one CreateInboundLine put into an LPN (base units).</summary>
public partial class InboundReceiptRow
{
    public long RecId { get; set; }
    public long TibId { get; set; }
    public long IolId { get; set; }
    public long ItemId { get; set; }
    public long LpnId { get; set; }
    public decimal Qty { get; set; }
    public string User { get; set; }
    public DateTime Date { get; set; }
}

public partial class InboundArea : Area
{
    public List<InboundOrderRow> Orders { get; set; } = new List<InboundOrderRow>();
    public List<InboundLineRow> Lines { get; set; } = new List<InboundLineRow>();
    public List<InboundReceiptRow> Receipts { get; set; } = new List<InboundReceiptRow>();

    const string Yes = "Y", No = "N";

    WarehouseArea Warehouse => Store.Warehouse;

    public InboundOrderRow Order(string node, long iboId) => Orders.FirstOrDefault(o => o.IboId == iboId && Same(o.Node, node));
    public List<InboundLineRow> LinesOf(long iboId) => Lines.Where(l => l.IboId == iboId).OrderBy(l => l.IolId).ToList();

    /// <summary>How many base units one unit of the line holds.</summary>
    decimal Factor(ItemRow item, long uomId) => item.Uoms.FirstOrDefault(u => u.UomId == uomId)?.Factor ?? 1;

    static string Num(decimal value) => value.ToString("0.######", CultureInfo.InvariantCulture);
    static string Date(DateTime? value) => value?.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) ?? "";

    /// <summary>GetInboundOrderlines: the order's lines with their item, unit and quality state.</summary>
    public List<VibInboundOrderlinesVo1> OrderLines(string node, long iboId)
    {
        var order = Order(node, iboId) ?? throw new Refusal(404, $"La orden {iboId} no existe en el nodo {node}");
        return LinesOf(order.IboId).Select(l =>
        {
            var item = Warehouse.Item(l.ItemId);
            var uom = item?.Uoms.FirstOrDefault(u => u.UomId == l.UomId);
            return new VibInboundOrderlinesVo1
            {
                IolId = l.IolId, IolInorderId = l.IboId, IolItemId = l.ItemId,
                MaiSku = item?.Sku, MaiSku2 = item?.Sku2, MaiDescription = item?.Description,
                IolLot = l.Lot, IolSerial = l.Serial, IolCreatedDate = l.FabDate, IolExpiryDate = l.ExpiryDate,
                IolQaStateId = l.QaStateId, QstName = Warehouse.QaStates.FirstOrDefault(q => q.QstId == l.QaStateId)?.QstName,
                IolUomId = l.UomId, UomDescription = uom?.Description,
                IolQty = l.Qty, IolQtyReceived = l.QtyReceived, IolPackaging = item?.Packaging, IolLpnCode = l.LpnCode,
            };
        }).ToList();
    }

    /// <summary>The receipt TibId of the node, depot and owner.</summary>
    InboundOrderRow Receipt(string node, long tibId, long depotId, long ownerId) =>
        Orders.FirstOrDefault(o => o.TibId == tibId && Same(o.Node, node) && o.DepotId == depotId && o.OwnerId == ownerId)
        ?? throw new Refusal(404, $"El recibo {tibId} no existe para el propietario {ownerId} en el almacén {depotId}");

    /// <summary>
    /// GetInboundOrderlineDetail: row 0 the column names, then the order line of the item whose
    /// SKU (or SKU2) was read, "|"-separated in the columns InboudTaskDetailViewModel reads:
    /// 0 line, 1 item, 2 sku, 3 sku2, 4 description, 5 order, 6-7 handling unit, 8-9 inbound unit,
    /// 10 inbound unit in handling units, 11-12 quality state, 13-14 lot, 15-16 fabrication date,
    /// 17-18 expiry date, 19-20 weight, 21-22 serials, 23 ordered, 24 received, 25 pending,
    /// 26-27 packing unit, 28 packaging, 29 EAN. Only the header when the code isn't on the order.
    /// </summary>
    public List<string> LineDetail(InboundOrderlineDetailQuery q)
    {
        var order = Receipt(q.Node, q.PTibId, q.PDepotId, q.POwnerId);
        var rows = new List<string>
        {
            "IOL_ID|MAI_ID|MAI_SKU|MAI_SKU2|MAI_DESCRIPTION|IBO_ID|UOM_HANDLING_ID|UOM_HANDLING|UOM_INBOUND_ID|UOM_INBOUND|UOM_INBOUND_EACH|QST_ID|QST_NAME|MAI_LOT|IOL_LOT|MAI_CREATED_DATE|IOL_CREATED_DATE|MAI_EXPIRY_DATE|IOL_EXPIRY_DATE|MAI_WEIGHING|IOL_WEIGHT|MAI_SERIAL|IOL_SERIAL|IOL_QTY|IOL_QTY_RECEIVED|IOL_QTY_PENDING|UOM_PACKING_ID|UOM_PACKING|MAI_PACKAGING|MAI_EAN",
        };
        var item = Warehouse.ItemBySku(order.OwnerId, q.PTextCode?.Trim());
        var lines = item == null ? new List<InboundLineRow>() : LinesOf(order.IboId).Where(l => l.ItemId == item.ItemId).ToList();
        var line = lines.FirstOrDefault(l => l.QtyReceived < l.Qty) ?? lines.FirstOrDefault();
        if (line == null)
            return rows;

        var handling = item.Uoms.FirstOrDefault() ?? new ItemUomRow { UomId = line.UomId, Description = "UND" };
        var inbound = item.Uoms.FirstOrDefault(u => u.UomId == line.UomId) ?? handling;
        var packing = item.Uoms.FirstOrDefault(u => u.Factor == item.Packaging) ?? handling;
        var qa = Warehouse.QaStates.FirstOrDefault(s => s.QstId == line.QaStateId);
        rows.Add(string.Join("|", new[]
        {
            line.IolId.ToString(), item.ItemId.ToString(), item.Sku, item.Sku2, item.Description, order.IboId.ToString(),
            handling.UomId.ToString(), handling.Description, inbound.UomId.ToString(), inbound.Description, Num(inbound.Factor),
            qa == null ? "" : Num(qa.QstId), qa?.QstName ?? "",
            item.TrackLot ? Yes : No, line.Lot ?? "",
            item.TrackDates ? Yes : No, Date(line.FabDate),
            item.TrackDates ? Yes : No, Date(line.ExpiryDate),
            item.TrackWeight ? Yes : No, "",
            item.TrackSerial ? Yes : No, line.Serial ?? "",
            Num(line.Qty), Num(line.QtyReceived), Num(Math.Max(0, line.Qty - line.QtyReceived)),
            packing.UomId.ToString(), packing.Description, Num(item.Packaging), "",
        }.Select(c => (c ?? "").Replace("|", " "))));
        return rows;
    }

    static DateTime? ParseDate(string text, string name)
    {
        if (string.IsNullOrWhiteSpace(text))
            return null;
        if (DateTime.TryParseExact(text.Trim(), new[] { "dd/MM/yyyy", "d/M/yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
            return date;
        throw new Refusal(400, $"La fecha de {name} '{text}' no es válida (dd/mm/aaaa)");
    }

    /// <summary>The serials the app sends joined with "^", each plain or as {"Serial":..} (IMEI pages add "IMEI1", "IMEI2").</summary>
    static List<string> ParseSerials(string text)
    {
        var serials = new List<string>();
        foreach (var part in (text ?? "").Split('^', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            if (!part.StartsWith("{"))
            {
                serials.Add(part);
                continue;
            }
            try
            {
                var serial = (string)JObject.Parse(part)["Serial"];
                if (string.IsNullOrWhiteSpace(serial))
                    throw new Refusal(400, $"El serial '{part}' no es válido");
                serials.Add(serial.Trim());
            }
            catch (Newtonsoft.Json.JsonException) { throw new Refusal(400, $"El serial '{part}' no es válido"); }
        }
        return serials;
    }

    /// <summary>
    /// CreateInboundLine: receives Qty base units of the item into the LPN (made when new) against
    /// the order's pending lines, with the lot, dates, weight and serials the item asks for.
    /// Answers "SUCCESS" or the reason it was refused.
    /// </summary>
    public string Receive(CreateInboundLineQuery q)
    {
        var order = Receipt(q.Node, q.TibId, q.DepotId, q.OwnerId);
        var item = Warehouse.Item(q.ItemId);
        var lines = LinesOf(order.IboId).Where(l => l.ItemId == q.ItemId).ToList();
        if (item == null || lines.Count == 0)
            return $"El material {q.ItemId} no está en la orden {order.IboId}";
        if (q.Qty <= 0)
            return "La cantidad debe ser mayor a cero";
        var pending = lines.Sum(l => (l.Qty - l.QtyReceived) * Factor(item, l.UomId));
        if (q.Qty > pending)
            return $"La cantidad {q.Qty} supera lo pendiente de {item.Sku} en la orden ({Num(pending)})";
        if (item.TrackLot && string.IsNullOrWhiteSpace(q.Lot))
            return $"El material {item.Sku} requiere lote";
        var fab = ParseDate(q.CreatedDate, "fabricación");
        var expiry = ParseDate(q.ExpDate, "vencimiento");
        if (item.TrackDates && (fab == null || expiry == null))
            return $"El material {item.Sku} requiere fecha de fabricación y de vencimiento";
        if (fab != null && expiry != null && expiry < fab)
            return "La fecha de vencimiento debe ser mayor a la de fabricación";
        if (item.TrackWeight && q.Wheigh <= 0)
            return $"El material {item.Sku} requiere peso";
        if (!Warehouse.QaStatesOf(order.OwnerId).Any(s => s.QstId == q.QaStateId))
            return $"El estado de calidad {q.QaStateId} no existe para el propietario {order.OwnerId}";
        var serials = ParseSerials(q.SerialNumbers);
        if (item.TrackSerial)
        {
            if (serials.Count != q.Qty)
                return $"Se leyeron {serials.Count} seriales para una cantidad de {q.Qty}";
            var repeated = serials.GroupBy(s => s, StringComparer.OrdinalIgnoreCase).FirstOrDefault(g => g.Count() > 1)?.Key
                ?? serials.FirstOrDefault(s => Warehouse.LpnItems.Any(i => i.ItemId == item.ItemId && i.Qty > 0 && Same(i.Serial, s)));
            if (repeated != null)
                return $"El serial {repeated} ya existe";
        }

        var lpn = Warehouse.LpnByCode(q.Node, q.LpnCode);
        if (lpn != null && (lpn.DepotId != order.DepotId || lpn.OwnerId != order.OwnerId))
            return $"El LPN {lpn.Code} es de otro almacén o propietario";
        if (lpn != null && lpn.State == "CL")
            return $"El LPN {lpn.Code} está cerrado";
        lpn ??= Warehouse.LpnOrNew(q.Node, order.DepotId, order.OwnerId, q.LpnCode.Trim());

        var qaStateId = (long)q.QaStateId;
        decimal weight = q.Wheigh;
        if (item.TrackSerial)
            foreach (var serial in serials)
                Warehouse.AddStock(lpn, item.ItemId, 1, q.Lot, serial, fab, expiry, null, qaStateId);
        else
            Warehouse.AddStock(lpn, item.ItemId, q.Qty, string.IsNullOrWhiteSpace(q.Lot) ? null : q.Lot.Trim(), null, fab, expiry, item.TrackWeight ? weight : null, qaStateId);

        // The quantity goes to the item's lines in order, each up to what it still waits for.
        decimal left = q.Qty;
        foreach (var line in lines)
        {
            var factor = Factor(item, line.UomId);
            var take = Math.Min(left, (line.Qty - line.QtyReceived) * factor);
            if (take <= 0)
                continue;
            line.QtyReceived += take / factor;
            left -= take;
            Receipts.Add(new InboundReceiptRow
            {
                RecId = Receipts.Select(r => r.RecId).DefaultIfEmpty(0).Max() + 1, TibId = order.TibId, IolId = line.IolId,
                ItemId = item.ItemId, LpnId = lpn.LpnId, Qty = take, User = q.User, Date = Store.Now,
            });
            if (left <= 0)
                break;
        }
        return "SUCCESS";
    }

    /// <summary>The inbound order of an IB task (by its receipt TskRefId).</summary>
    public InboundOrderRow OrderOfTask(TaskRow task) =>
        Orders.FirstOrDefault(o => o.TibId == (long)(task.TskRefId ?? 0) && Same(o.Node, task.Node));

    /// <summary>
    /// CloseInboundTask: closes an LPN the task received into and puts it at the location.
    /// Answers "SUCCESS" or the reason it was refused.
    /// </summary>
    public string CloseLpn(CloseInboundTaskQuery q)
    {
        var task = Store.Tasks.Find(q.Node, q.TskId);
        if (task == null || task.TskTaskType != "IB")
            return $"La tarea de recibo {q.TskId} no existe en el nodo {q.Node}";
        if (!Same(task.TskUsername, q.UserName))
            return $"La tarea {task.TskId} no está asignada al usuario {q.UserName}";
        var order = OrderOfTask(task);
        var lpn = Warehouse.LpnByCode(q.Node, q.LpnCode);
        if (order == null || lpn == null || !Receipts.Any(r => r.TibId == order.TibId && r.LpnId == lpn.LpnId))
            return $"El LPN {q.LpnCode} no tiene material recibido en la tarea {task.TskId}";
        if (lpn.State == "CL")
            return $"El LPN {lpn.Code} ya está cerrado";
        var location = Warehouse.Location(q.LocationId);
        if (location == null || !Same(location.Node, q.Node) || location.DepotId != q.DepotId || location.State != "AC")
            return $"La localización {q.LocationId} no existe en el almacén {q.DepotId}";
        lpn.LocationId = location.LocId;
        lpn.State = "CL";
        return "SUCCESS";
    }

    /// <summary>Called when an IB task is finished: its order is received.</summary>
    public void Finish(TaskRow task)
    {
        var order = OrderOfTask(task);
        if (order != null)
            order.State = "CP";
    }
}
