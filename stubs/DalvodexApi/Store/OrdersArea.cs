// Stand-in for the Dalvodex API server: purchase-order entry (Pedidos de Entrada) — the header of an
// inbound order, its inbound types, the order list and search, creating and updating an order with
// its lines; the provider search and the item lookup it uses. Seeded by data.orders.json.
using System.Globalization;
using Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;

namespace Dalvodex.Stubs.Api.Store;

/// <summary>The header fields of an inbound order that the order screen edits.</summary>
public partial class InboundOrderRow
{
    /// <summary>The document number (IBO_ORDER), the client's reference and the purchase order.</summary>
    public string Order { get; set; }
    public string Order2 { get; set; }
    public string PurchaseOrder { get; set; }
    public DateTime? OrderDate { get; set; }
    public DateTime? ServiceDate { get; set; }
    public long InboundTypeId { get; set; }
    public string Note { get; set; }
    public string CreatedBy { get; set; }
    public DateTime CreatedOn { get; set; }
    public string ModifiedBy { get; set; }
    public DateTime ModifiedOn { get; set; }
}

/// <summary>Where a provider is: its address, city and state (A active).</summary>
public partial class ProviderRow
{
    public string Address { get; set; }
    public string City { get; set; }
    public string State { get; set; } = "A";
}

public partial class WarehouseArea
{
    /// <summary>GetItemVo5: the owner's items whose SKU or second SKU is the code read.</summary>
    public List<VmtItemVo5> ItemsVo5(VmtItemVo5Dto q)
    {
        CheckNode(q.NodeName);
        var qa = QaStatesOf(q.OwnerId).FirstOrDefault();
        return Items.Where(i => i.OwnerId == q.OwnerId && (Same(i.Sku, q.Criteria) || Same(i.Sku2, q.Criteria))).Select(i =>
        {
            ItemUomRow handling = i.Uoms.FirstOrDefault(), packing = i.Uoms.FirstOrDefault(u => u.Factor == i.Packaging);
            return new VmtItemVo5
            {
                MaiId = i.ItemId, MaiOwnerId = i.OwnerId, MaiSku = i.Sku, MaiSku2 = i.Sku2, MaiDescription = i.Description,
                MaiUomHandlingId = handling?.UomId ?? 0, UomHandlingCode = handling?.Description,
                MaiUomPackingId = packing?.UomId, UomPackingCode = packing?.Description, MaiPackaging = i.Packaging,
                MaiLot = i.TrackLot ? "Y" : "N", MaiCreatedDate = i.TrackDates ? "Y" : "N", MaiExpiryDate = i.TrackDates ? "Y" : "N",
                MaiSerialNumber = i.TrackSerial ? "Y" : "N", MaiQaStateDefault = (long)(qa?.QstId ?? 0),
            };
        }).ToList();
    }

    /// <summary>
    /// GetProviderCriteria: row 0 the number of providers found, row 1 the column names, then the
    /// rows FirstRow..LastRow (numbered from 1, by name) as "No|PrvId|PrvUid|PrvName|PrvAddress|PrvState|CitName".
    /// </summary>
    public List<string> ProviderPage(VmtProvidersVo1Dto q)
    {
        CheckNode(q.NodeName);
        var text = q.Criteria?.Trim() ?? "";
        var found = Providers.Where(p => Same(p.Node, q.NodeName) && p.OwnerId == q.OwnerId
                && (text == "" || new[] { p.Name, p.Code, p.Nit }.Any(f => f != null && f.Contains(text, StringComparison.OrdinalIgnoreCase))))
            .OrderBy(p => p.Name, StringComparer.OrdinalIgnoreCase).ToList();
        var rows = new List<string> { found.Count.ToString(CultureInfo.InvariantCulture), "No|PRV_ID|PRV_UID|PRV_NAME|PRV_ADDRESS|PRV_STATE|CIT_NAME" };
        for (int no = Math.Max(1, q.FirstRow); no <= Math.Min(q.LastRow, found.Count); no++)
        {
            var p = found[no - 1];
            rows.Add(string.Join("|", new[] { no.ToString(CultureInfo.InvariantCulture), p.ProviderId.ToString(CultureInfo.InvariantCulture), p.Nit, p.Name, p.Address, p.State, p.City }
                .Select(c => (c ?? "").Replace("|", " "))));
        }
        return rows;
    }
}

public partial class InboundArea
{
    /// <summary>The inbound types (warehouses an order is received into) of each owner and depot.</summary>
    public List<TmtInboundType> InboundTypes { get; set; } = new List<TmtInboundType>();

    static string StateName(string state) => state == "PE" ? "Pendiente" : state == "CP" ? "Recibido" : state;

    /// <summary>GetVibInboundOrdersVo1Criteria2: the active inbound types of the owner at the depot.</summary>
    public List<TmtInboundType> TypesOf(VinInboundOrderDto q)
    {
        CheckNode(q.NodeName);
        return InboundTypes.Where(t => t.IbtOwnerId == q.OwnerId && t.IbtDepotId == q.DepotId && t.IbtState != "IN").OrderBy(t => t.IbtId).ToList();
    }

    VinInboundOrder ToVo(InboundOrderRow o)
    {
        var lines = LinesOf(o.IboId);
        return new VinInboundOrder
        {
            IboId = o.IboId, IboOwnerId = o.OwnerId, IboDepotId = o.DepotId, IboOrder = o.Order, IboOrder2 = o.Order2,
            IboPurchaseOrder = o.PurchaseOrder, IboInvoice = o.Invoice, IboOrderDate = o.OrderDate, IboServiceDate = o.ServiceDate,
            IboProviderId = o.ProviderId ?? 0, PrvName = Store.Warehouse.Providers.FirstOrDefault(p => p.ProviderId == o.ProviderId)?.Name,
            IboInboundtypeId = o.InboundTypeId, IbtDescription = InboundTypes.FirstOrDefault(t => t.IbtId == o.InboundTypeId)?.IbtDescription,
            IboNote = o.Note, IboState = o.State, IosDescription = StateName(o.State),
            IboCreatedBy = o.CreatedBy, IboCreatedOn = o.CreatedOn, IboModifiedBy = o.ModifiedBy, IboModifiedOn = o.ModifiedOn,
            IboLines = lines.Count, IboQty = lines.Sum(l => l.Qty), IboQtyReceived = lines.Sum(l => l.QtyReceived),
        };
    }

    /// <summary>
    /// GetVibInboundOrder: the orders of the owner at the depot, newest first; a criterion keeps
    /// those whose number, document, invoice or provider contains it.
    /// </summary>
    public List<VinInboundOrder> Search(VinInboundOrderDto q)
    {
        CheckNode(q.NodeName);
        var text = q.Criteria?.Trim() ?? "";
        return Orders.Where(o => Same(o.Node, q.NodeName) && o.OwnerId == q.OwnerId && o.DepotId == q.DepotId)
            .Select(ToVo)
            .Where(o => text == "" || new[] { o.IboId.ToString(CultureInfo.InvariantCulture), o.IboOrder, o.IboInvoice, o.PrvName }
                .Any(f => f != null && f.Contains(text, StringComparison.OrdinalIgnoreCase)))
            .OrderByDescending(o => o.IboId).ToList();
    }

    static DateTime OrderDate(string text, string name) =>
        DateTime.TryParseExact(text?.Trim(), new[] { "dd/MM/yyyy", "d/M/yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
            ? date : throw new Refusal(400, $"La fecha {name} '{text}' no es válida (dd/mm/aaaa)");

    static DateTime? LineDate(string text, string name) => string.IsNullOrWhiteSpace(text) ? null : OrderDate(text, name);

    /// <summary>
    /// CreateInboundOrder: creates the order (IboId 0) or updates it, with its lines from Lines
    /// ("iolId;itemId;qty;qaStateId;lot;dd/MM/yyyy;dd/MM/yyyy;lpn;" joined with ","; an empty iolId
    /// is a new line, a line left out is deleted). Answers the order's number.
    /// </summary>
    public string Save(CreateInboundOrderDto q)
    {
        CheckNode(q.NodeName);
        if (string.IsNullOrWhiteSpace(q.Order))
            throw new Refusal(400, "Falta el documento del pedido");
        var provider = Store.Warehouse.Providers.FirstOrDefault(p => p.ProviderId == q.ProviderId && Same(p.Node, q.NodeName) && p.OwnerId == q.OwnerId)
            ?? throw new Refusal(400, $"El proveedor {q.ProviderId} no existe para el cliente {q.OwnerId}");
        var type = InboundTypes.FirstOrDefault(t => t.IbtId == q.InboundTypeId && t.IbtOwnerId == q.OwnerId && t.IbtDepotId == q.DepotId)
            ?? throw new Refusal(400, $"El almacén {q.InboundTypeId} no existe para el cliente y el depósito");
        var date = OrderDate(q.Date, "del pedido");
        var serviceDate = OrderDate(q.ServiceDate, "de servicio");

        var order = q.IboId == 0 ? null : Order(q.NodeName, q.IboId);
        if (q.IboId != 0 && (order == null || order.OwnerId != q.OwnerId || order.DepotId != q.DepotId))
            throw new Refusal(404, $"El pedido {q.IboId} no existe");
        if (order != null && order.State != "PE")
            throw new Refusal(400, $"El pedido {order.IboId} ya fue recibido y no se puede modificar");

        // Every line is checked before anything changes.
        var current = order == null ? new List<InboundLineRow>() : LinesOf(order.IboId);
        var wanted = new List<(InboundLineRow Old, InboundLineRow New)>();
        foreach (var text in (q.Lines ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            var f = text.Split(';');
            if (f.Length < 8)
                throw new Refusal(400, $"La línea '{text}' no es válida");
            InboundLineRow old = null;
            if (f[0].Trim() != "")
                old = current.FirstOrDefault(l => l.IolId.ToString(CultureInfo.InvariantCulture) == f[0].Trim())
                    ?? throw new Refusal(400, $"La línea {f[0]} no es del pedido");
            var item = long.TryParse(f[1], out var itemId) ? Store.Warehouse.Item(itemId) : null;
            if (item == null || item.OwnerId != q.OwnerId)
                throw new Refusal(400, $"El material {f[1]} no existe para el cliente {q.OwnerId}");
            if (!decimal.TryParse(f[2], NumberStyles.Number, CultureInfo.InvariantCulture, out var qty) || qty <= 0)
                throw new Refusal(400, $"La cantidad '{f[2]}' de {item.Sku} no es válida");
            if (!long.TryParse(f[3], out var qaId) || Store.Warehouse.QaStatesOf(q.OwnerId).All(s => s.QstId != qaId))
                throw new Refusal(400, $"El estado de calidad {f[3]} no existe para el cliente {q.OwnerId}");
            if (item.TrackLot && string.IsNullOrWhiteSpace(f[4]))
                throw new Refusal(400, $"El material {item.Sku} requiere lote");
            var fab = LineDate(f[5], "de fabricación");
            var expiry = LineDate(f[6], "de vencimiento");
            if (item.TrackDates && (fab == null || expiry == null))
                throw new Refusal(400, $"El material {item.Sku} requiere fecha de fabricación y de vencimiento");
            if (old != null && qty < old.QtyReceived)
                throw new Refusal(400, $"La cantidad de {item.Sku} no puede ser menor a la recibida ({old.QtyReceived})");
            wanted.Add((old, new InboundLineRow
            {
                ItemId = item.ItemId, UomId = item.Uoms.FirstOrDefault()?.UomId ?? 1, Qty = qty, QaStateId = qaId,
                Lot = string.IsNullOrWhiteSpace(f[4]) ? null : f[4].Trim(), FabDate = fab, ExpiryDate = expiry,
                LpnCode = string.IsNullOrWhiteSpace(f[7]) ? null : f[7].Trim(),
            }));
        }
        var dropped = current.Where(l => wanted.All(w => w.Old != l)).ToList();
        var received = dropped.FirstOrDefault(l => l.QtyReceived > 0);
        if (received != null)
            throw new Refusal(400, $"La línea {received.IolId} ya tiene material recibido y no se puede eliminar");

        var now = Store.Now;
        if (order == null)
        {
            order = new InboundOrderRow
            {
                IboId = Orders.Select(o => o.IboId).DefaultIfEmpty(0).Max() + 1, Node = q.NodeName, DepotId = q.DepotId, OwnerId = q.OwnerId,
                TibId = Orders.Select(o => o.TibId).DefaultIfEmpty(0).Max() + 1, CreatedBy = q.UserName, CreatedOn = now,
            };
            Orders.Add(order);
        }
        order.Order = q.Order.Trim();
        order.Order2 = q.Order2;
        order.PurchaseOrder = q.PurchaseOrder;
        order.Invoice = q.Invoice;
        order.OrderDate = date;
        order.ServiceDate = serviceDate;
        order.ProviderId = provider.ProviderId;
        order.InboundTypeId = type.IbtId;
        order.Note = q.Notes;
        order.State = "PE";
        order.ModifiedBy = q.UserName;
        order.ModifiedOn = now;

        Lines.RemoveAll(dropped.Contains);
        foreach (var (old, line) in wanted)
        {
            var row = old;
            if (row == null)
            {
                row = new InboundLineRow { IolId = Lines.Select(l => l.IolId).DefaultIfEmpty(0).Max() + 1, IboId = order.IboId };
                Lines.Add(row);
            }
            row.ItemId = line.ItemId; row.UomId = line.UomId; row.Qty = line.Qty; row.QaStateId = line.QaStateId;
            row.Lot = line.Lot; row.FabDate = line.FabDate; row.ExpiryDate = line.ExpiryDate; row.LpnCode = line.LpnCode;
        }
        return order.IboId.ToString(CultureInfo.InvariantCulture);
    }
}
