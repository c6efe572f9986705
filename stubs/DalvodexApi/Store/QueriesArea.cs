// Stand-in for the Dalvodex API server: the query and function screens — what a location or an LPN
// holds, the search by serial, SKU, LPN or location, relocating LPNs, transferring quantities
// between LPNs, and RTA (taking and storing a pallet's pending putaway).
using System.Globalization;
using Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;
using Dalvodex.Entity.Common.Models.Entities.Tasks;

namespace Dalvodex.Stubs.Api.Store;

/// <summary>A line of an LPN as the LPN reads answer it (TinLpnVo3's columns, plus the line's id).</summary>
public class TinLpnVo3Row
{
    public decimal No { get; set; }
    public string Sku { get; set; }
    public string Descripcion { get; set; }
    public decimal Reserva { get; set; }
    public string Estado { get; set; }
    public string Lote { get; set; }
    public decimal Und { get; set; }
    public decimal Cajas { get; set; }
    public decimal Embalaje { get; set; }
    public string Sku2 { get; set; }
    public decimal Dias { get; set; }
    public string Caducidad { get; set; }
    public string Serial { get; set; }
    public long LpnId { get; set; }
    public string Ubicacion { get; set; }
    public long LpiId { get; set; }
}

/// <summary>A line of the stock at a location (TinLpnVo4's columns).</summary>
public class TinLpnVo4Row
{
    public decimal No { get; set; }
    public string Lpn { get; set; }
    public string Sku { get; set; }
    public string Descripcion { get; set; }
    public decimal Reserva { get; set; }
    public decimal Unidades { get; set; }
    public string Estado { get; set; }
    public string Lote { get; set; }
    public string Sku2 { get; set; }
    public decimal Empaque { get; set; }
    public decimal Embalaje { get; set; }
    public decimal Dias { get; set; }
    public string Caducidad { get; set; }
    public string Serial { get; set; }
}

public class QueriesArea : Area
{
    /// <summary>Rows of a page of the search by criteria.</summary>
    public const int PageRows = 20;

    /// <summary>The dispatch docks ("M. Salida"); every other DOCK location is a receipt dock ("M. Entrada").</summary>
    public List<long> ExitDockIds { get; set; } = new List<long>();

    WarehouseArea W => Store.Warehouse;

    static string Num(decimal d) => d.ToString("0.####", CultureInfo.InvariantCulture);

    /// <summary>What every row shows of an LPN line: its item, boxes, QA state and expiry.</summary>
    (ItemRow item, decimal boxes, string state, decimal days, string expiry) Describe(LpnItemRow line)
    {
        var item = W.Item(line.ItemId) ?? new ItemRow();
        var packaging = item.Packaging == 0 ? 1 : item.Packaging;
        var days = line.ExpiryDate == null ? 0 : (int)(line.ExpiryDate.Value - Store.Now).TotalDays;
        return (item, Math.Floor(line.Qty / packaging), W.QaStates.FirstOrDefault(s => s.QstId == line.QaStateId)?.QstName,
            days, line.ExpiryDate?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) ?? "");
    }

    /// <summary>The LPN with that code at the node, depot and owner; refused when there is none.</summary>
    LpnRow LpnOf(TinInventoryDto q)
    {
        CheckNode(q.NodeName);
        return W.LpnAt(q.NodeName, q.DepotId, q.OwnerId, q.LpnCode?.Trim())
            ?? throw new Refusal(404, "El código de etiqueta (LPN) no existe.");
    }

    /// <summary>GetTinLpnItems, FunctionsGetTinLpn: the LPN's lines, each with where the LPN stands (none when it is empty).</summary>
    public List<TinLpnVo3Row> LpnItems(TinInventoryDto q)
    {
        var lpn = LpnOf(q);
        var location = W.LocationCode(lpn.LocationId);
        return W.Contents(lpn.LpnId).OrderBy(l => l.LpiId).Select((line, n) =>
        {
            var d = Describe(line);
            return new TinLpnVo3Row
            {
                No = n + 1, Sku = d.item.Sku, Descripcion = d.item.Description, Reserva = line.QtyBooking, Estado = d.state,
                Lote = line.Lot, Und = line.Qty, Cajas = d.boxes, Embalaje = d.item.Packaging, Sku2 = d.item.Sku2, Dias = d.days,
                Caducidad = d.expiry, Serial = line.Serial, LpnId = lpn.LpnId, Ubicacion = location, LpiId = line.LpiId,
            };
        }).ToList();
    }

    /// <summary>GetTinItemsByLocation: the lines of the owner's LPNs at the location (LocationId is its id).</summary>
    public List<TinLpnVo4Row> LocationItems(TinLocationInventoryDto q)
    {
        CheckNode(q.NodeName);
        var location = long.TryParse(q.LocationId, NumberStyles.Integer, CultureInfo.InvariantCulture, out var id) ? W.Location(id) : null;
        if (location == null || !Same(location.Node, q.NodeName) || location.DepotId != q.DepotId)
            throw new Refusal(404, $"La ubicación {q.LocationId} no existe en el almacén {q.DepotId}");
        return W.Lpns.Where(l => l.LocationId == location.LocId && l.OwnerId == q.OwnerId).OrderBy(l => l.Code)
            .SelectMany(l => W.Contents(l.LpnId).OrderBy(i => i.LpiId).Select(line => (lpn: l, line)))
            .Select((x, n) =>
            {
                var d = Describe(x.line);
                return new TinLpnVo4Row
                {
                    No = n + 1, Lpn = x.lpn.Code, Sku = d.item.Sku, Descripcion = d.item.Description, Reserva = x.line.QtyBooking,
                    Unidades = x.line.Qty, Estado = d.state, Lote = x.line.Lot, Sku2 = d.item.Sku2, Empaque = d.boxes,
                    Embalaje = d.item.Packaging, Dias = d.days, Caducidad = d.expiry, Serial = x.line.Serial,
                };
            }).ToList();
    }

    /// <summary>
    /// GetTinItemsByCriteria: the owner's stock lines whose serial, SKU (or second SKU), LPN code or
    /// location code is the criterion, in storage locations, receipt docks or dispatch docks as the
    /// flags say. Answers the count, a header, then the page of 20 rows from FirstRow as
    /// "No|LpiId|Sku|Material|Lpn|Ubicacion|Unidades|Empaque|Reserva|Embalaje|Estado|Dias|Lote|Caducidad|Serial".
    /// </summary>
    public List<string> ByCriteria(TinInventoryBySerialDto q)
    {
        CheckNode(q.NodeName);
        var criteria = q.Criteria.Trim();
        bool Takes(LocationRow loc) =>
            loc.Type != "DOCK" ? q.ChkUbication == 'Y'
            : ExitDockIds.Contains(loc.LocId) ? q.ChkExitDock == 'Y' : q.ChkEntranceDock == 'Y';

        var rows = W.Lpns
            .Where(l => Same(l.Node, q.NodeName) && l.DepotId == q.DepotId && l.OwnerId == q.OwnerId && l.LocationId != null)
            .Select(l => (lpn: l, loc: W.Location(l.LocationId.Value)))
            .Where(x => x.loc != null && Takes(x.loc))
            .SelectMany(x => W.Contents(x.lpn.LpnId).Select(line => (x.lpn, x.loc, line, item: W.Item(line.ItemId))))
            .Where(x => Same(x.line.Serial, criteria) || Same(x.item?.Sku, criteria) || Same(x.item?.Sku2, criteria)
                || Same(x.lpn.Code, criteria) || Same(x.loc.Code, criteria))
            .OrderBy(x => x.line.LpiId)
            .ToList();

        var answer = new List<string>
        {
            rows.Count.ToString(CultureInfo.InvariantCulture),
            "No|LpiId|Sku|Material|Lpn|Ubicacion|Unidades|Empaque|Reserva|Embalaje|Estado|Dias|Lote|Caducidad|Serial",
        };
        // The app moves FirstRow by pages of 20 (StartItem - 20, EndItem + 1) and never LastRow.
        int first = Math.Max(q.FirstRow, 1);
        answer.AddRange(rows.Select((x, n) => (x, n: n + 1)).Where(r => r.n >= first && r.n < first + PageRows).Select(r =>
        {
            var d = Describe(r.x.line);
            return string.Join("|", r.n, r.x.line.LpiId, d.item.Sku, d.item.Description, r.x.lpn.Code, r.x.loc.Code,
                Num(r.x.line.Qty), Num(d.boxes), Num(r.x.line.QtyBooking), Num(d.item.Packaging), d.state,
                Num(d.days), r.x.line.Lot, d.expiry, r.x.line.Serial);
        }));
        return answer;
    }

    /// <summary>The destination of a relocation: an active storage (RACK) location of the depot; the reason when it is not.</summary>
    LocationRow Destination(string node, long depotId, decimal locationId, out string refused)
    {
        var location = W.Location((long)locationId);
        if (location == null || !Same(location.Node, node) || location.DepotId != depotId || location.State != "AC")
            throw new Refusal(404, $"La ubicación {locationId} no existe en el almacén {depotId}");
        refused = location.Type == "RACK" ? null : "SIG_04009: Tipo de localización no permitido";
        return location;
    }

    LpnRow OwnLpn(long id, string node, long depotId, long ownerId)
    {
        var lpn = W.Lpn(id);
        return lpn != null && Same(lpn.Node, node) && lpn.DepotId == depotId && lpn.OwnerId == ownerId ? lpn
            : throw new Refusal(404, $"El LPN {id} no existe");
    }

    /// <summary>
    /// QueryFunctionsRelocate: the LPNs holding the LPN lines LpnIds (ids joined by commas) go to
    /// the location. A location that doesn't take LPNs is refused (409).
    /// </summary>
    public string RelocateLines(RelocateLpnsDto q)
    {
        CheckNode(q.NodeName);
        var location = Destination(q.NodeName, q.DepotId, q.LocationId, out var refused);
        if (refused != null)
            throw new Refusal(409, refused);
        var lpns = (q.LpnIds ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(id => long.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out var lpi) ? W.LpnItems.FirstOrDefault(i => i.LpiId == lpi) : null)
            .Select(line => line == null ? throw new Refusal(404, "Un registro seleccionado no existe") : OwnLpn(line.LpnId, q.NodeName, q.DepotId, q.OwnerId))
            .Distinct().ToList();
        if (lpns.Count == 0)
            throw new Refusal(400, "No hay LPNs para reubicar");
        foreach (var lpn in lpns)
            lpn.LocationId = location.LocId;
        return "SUCCESS";
    }

    /// <summary>FunctionsRelocate: the LPN goes to the location; answers "SUCCESS" or why not.</summary>
    public string Relocate(RelocateDto q)
    {
        CheckNode(q.NodeName);
        var lpn = OwnLpn((long)q.LpnId, q.NodeName, q.DepotId, q.OwnerId);
        var location = Destination(q.NodeName, q.DepotId, q.LocationId, out var refused);
        if (refused != null)
            return refused;
        lpn.LocationId = location.LocId;
        return "SUCCESS";
    }

    /// <summary>
    /// FunctionTransfer: moves each "lpiId;quantity" of Data (pairs joined by commas) into the LPN
    /// DstLpnId, which stands where the stock came from if it stood nowhere. The same LPN as origin
    /// and destination is refused (409); a quantity beyond a line's answers why, and nothing moves.
    /// </summary>
    public string Transfer(TransferDto q)
    {
        CheckNode(q.NodeName);
        var destination = OwnLpn((long)q.DstLpnId, q.NodeName, q.DepotId, q.OwnerId);
        var moves = new List<(LpnItemRow line, decimal qty)>();
        foreach (var pair in q.Data.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            var parts = pair.Split(';');
            if (parts.Length != 2 || !long.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out var lpiId)
                || !decimal.TryParse(parts[1], NumberStyles.Number, CultureInfo.InvariantCulture, out var qty))
                throw new Refusal(400, $"Registro no válido: '{pair}'");
            var line = W.LpnItems.FirstOrDefault(i => i.LpiId == lpiId) ?? throw new Refusal(404, $"El registro {lpiId} no existe");
            OwnLpn(line.LpnId, q.NodeName, q.DepotId, q.OwnerId);
            if (line.LpnId == destination.LpnId)
                throw new Refusal(409, "SIG_04020: El origen y destino son iguales. Traslado no permitido.");
            if (qty <= 0 || qty > line.Qty)
                return $"La cantidad {Num(qty)} del registro {lpiId} no es válida (existen {Num(line.Qty)})";
            moves.Add((line, qty));
        }
        if (moves.Count == 0)
            throw new Refusal(400, "No hay registros para trasladar");
        foreach (var (line, qty) in moves)
        {
            W.TakeStock(line, qty);
            W.AddStock(destination, line.ItemId, qty, line.Lot, line.Serial, line.FabDate, line.ExpiryDate, line.Weight, line.QaStateId);
            destination.LocationId ??= W.Lpn(line.LpnId).LocationId;
        }
        return "SUCCESS";
    }

    /// <summary>
    /// FunctionsReassingLocation: the pending putaway of the LPN is taken by the user (its task is
    /// reassigned to them). Answers the task's id; refused when the LPN has none.
    /// </summary>
    public string Reassign(ReassingDto q)
    {
        var lpn = LpnOf(q);
        var task = Store.Putaway.Rows.Where(p => p.PwtLpnId == lpn.LpnId && Same(p.Node, q.NodeName) && p.PwtDeleted != "Y")
            .Select(p => Store.Tasks.Find(q.NodeName, p.PwtTaskId))
            .FirstOrDefault(t => t != null && t.TskState != TasksArea.Complete && t.TskState != TasksArea.Cancelled)
            ?? throw new Refusal(404, $"El LPN {lpn.Code} no tiene una ubicación pendiente");
        task.TskUsername = q.Username;
        return task.TskId.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>FunctionsGetUserTasks: the user's open task with that id at the depot and owner (none otherwise).</summary>
    public List<VmtTasksVo1> UserTask(VmtTasksVo1Dto q) =>
        Store.Tasks.ForUser(new VmtTasksVo1Query { Node = q.NodeName, TskUsername = q.Username, TskDepotId = q.DepotId, TskOwnerId = q.OwnerId })
            .Where(t => t.TskId == q.TaskId).ToList();

    /// <summary>FunctionsTaskResume: the task starts (or resumes) in progress; "SUCCESS" or why not.</summary>
    public string Resume(ResumeDto q) =>
        Store.Tasks.SetState(new VmtUpdateTaskQuery { Node = q.NodeName, TskId = q.TaskId, TskUsername = q.Username, TskNewState = TasksArea.Start });
}
