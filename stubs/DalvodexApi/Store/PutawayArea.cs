// Stand-in for the Dalvodex API server: putaway tasks — the pallet a task stores, the location it
// goes to (which the operator may change) and storing it there, which completes the task.
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks;
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;
using Dalvodex.Entity.Common.Models.Entities.Tasks;
using Newtonsoft.Json;

namespace Dalvodex.Stubs.Api.Store;

public partial class LpnRow
{
    /// <summary>The LPN's state with the client's system ("CI" when reported), shown beside the pallet.</summary>
    public string Interface { get; set; }
}

public partial class WarehouseArea
{
    /// <summary>The name of an LPN state (OP open, CL closed).</summary>
    public static string LpnStateName(string state) => state == "CL" ? "Cerrado" : "Abierto";

    public string LocationCode(long? id) => id == null ? "" : Location(id.Value)?.Code ?? "";

    /// <summary>The LPN with that code at the node, depot and owner (null when there is none).</summary>
    public LpnRow LpnAt(string node, long depotId, long ownerId, string code)
    {
        var lpn = LpnByCode(node, code);
        return lpn != null && lpn.DepotId == depotId && lpn.OwnerId == ownerId ? lpn : null;
    }

    /// <summary>GetVinLpnsVo6: the LPN with that code, with its state and location.</summary>
    public List<VinLpnsVo6> LpnVo6(VinLpnsVo6Query q)
    {
        var lpn = LpnAt(q.NodeName, q.LpnDepotId, q.LpnOwnerId, q.LpnCode?.Trim());
        if (lpn == null)
            return new List<VinLpnsVo6>();
        return new List<VinLpnsVo6>
        {
            new VinLpnsVo6
            {
                LpnId = lpn.LpnId, LpnOwnerId = lpn.OwnerId, LpnDepotId = lpn.DepotId, LpnCode = lpn.Code,
                LpnType = lpn.Type, LptDescription = lpn.Type == "PAL" ? "Pallet" : lpn.Type,
                LpnState = lpn.State, LpsDescription = LpnStateName(lpn.State),
                LpnLocationType = "U", LpnLocationId = lpn.LocationId, LpnLocation = LocationCode(lpn.LocationId),
                LpnInterface = lpn.Interface, LpnChilds = 0,
            },
        };
    }

    /// <summary>GetVinLpnsVo4: what the LPN holds, one row per line (optionally of one SKU).</summary>
    public List<VlyLpnsVo4> LpnVo4(VlyLpnsVo4Query q)
    {
        var lpn = LpnAt(q.NodeName, q.TskDepotId, q.TskOwnerId, q.TaskLpnCode?.Trim());
        if (lpn == null)
            return new List<VlyLpnsVo4>();
        return Contents(lpn.LpnId)
            .Select(line => (line, item: Item(line.ItemId)))
            .Where(x => string.IsNullOrWhiteSpace(q.TskSku) || Same(x.item?.Sku, q.TskSku) || Same(x.item?.Sku2, q.TskSku))
            .Select(x => new VlyLpnsVo4
            {
                LpiId = lpn.LpnId, LpiLpnId = lpn.LpnId, LpnOwnerId = lpn.OwnerId, LpnDepotId = lpn.DepotId, LpnCode = lpn.Code,
                LpiItemId = x.line.ItemId, LpiLot = x.line.Lot, LpiSerial = x.line.Serial, LpiExpiryDate = x.line.ExpiryDate,
                LpiCreatedDate = x.line.CreatedDate, LpiWeight = x.line.Weight, LpiQty = x.line.Qty, LpiQtyBooking = x.line.QtyBooking,
                LpiUomId = x.item?.Uoms.FirstOrDefault()?.UomId, UomDescription = x.item?.Uoms.FirstOrDefault()?.Description,
                MaiSku = x.item?.Sku, MaiDescription = x.item?.Description,
            })
            .ToList();
    }
}

/// <summary>A putaway as stored: the app's TinPutway plus its node.</summary>
public class PutawayRow : TinPutway
{
    public string Node { get; set; }
}

public class PutawayArea : Area
{
    [JsonProperty("Putaways")] public List<PutawayRow> Rows { get; set; } = new List<PutawayRow>();

    public PutawayRow Find(string node, long id) => Rows.FirstOrDefault(p => p.PwtId == id && Same(p.Node, node) && p.PwtDeleted != "Y");

    /// <summary>GetPutawayById: the putaway (refused when the node has none with that id).</summary>
    public PutawayRow ById(long id, string node) =>
        Find(node, id) ?? throw new Refusal(404, $"El putaway {id} no existe en el nodo {node}");

    /// <summary>
    /// PutawayTaskLocation: the putaway's destination becomes the chosen location, and its task's
    /// notes and description follow it. Refused for an unknown putaway or location or a closed task.
    /// </summary>
    public string SetLocation(UpdateTaskLocationQuery q)
    {
        var putaway = ById(q.PwtId, q.NodeName);
        var task = Store.Tasks.Find(q.NodeName, putaway.PwtTaskId);
        if (task == null || task.TskState == TasksArea.Complete || task.TskState == TasksArea.Cancelled)
            throw new Refusal(409, $"La tarea del putaway {putaway.PwtId} ya está cerrada");
        var location = Store.Warehouse.Location(q.LocationId);
        if (location == null || !Same(location.Node, q.NodeName) || location.DepotId != q.DepotId || location.State != "AC")
            throw new Refusal(404, $"La ubicación {q.LocationId} no existe en el almacén {q.DepotId}");
        putaway.PwtLocationType = q.LocationType;
        putaway.PwtLocationId = location.LocId;
        Touch(putaway, q.User);
        task.TskNotes = location.Code;
        task.TskDescription = $"Relocate {Store.Warehouse.Lpn(putaway.PwtLpnId)?.Code} to {location.Code}";
        return "SUCCESS";
    }

    /// <summary>
    /// ConfirmPutaway: the LPN goes to the putaway's location and the task completes. Answers
    /// "SUCCESS" or the reason it was refused.
    /// </summary>
    public string Confirm(ConfirmPutawayQuery q)
    {
        var putaway = Find(q.NodeName, q.PwtTaskId);
        if (putaway == null)
            return $"El putaway {q.PwtTaskId} no existe en el nodo {q.NodeName}";
        var lpn = Store.Warehouse.Lpn(q.LpnId);
        if (lpn == null || lpn.LpnId != putaway.PwtLpnId || lpn.DepotId != q.DepotId || lpn.OwnerId != q.OwnerId)
            return $"El LPN {q.LpnId} no es el del putaway {putaway.PwtId}";
        if (putaway.PwtLocationId == null)
            return "No se ha establecido ubicación de almacenamiento.";
        var task = Store.Tasks.Find(q.NodeName, putaway.PwtTaskId);
        if (task == null)
            return $"La tarea {putaway.PwtTaskId} no existe en el nodo {q.NodeName}";
        if (!Same(task.TskUsername, q.User))
            return $"La tarea {task.TskId} no está asignada al usuario {q.User}";
        if (task.TskState != TasksArea.Working && task.TskState != TasksArea.Paused)
            return $"La tarea {task.TskId} está en estado {task.TskState} y no admite el almacenamiento";
        lpn.LocationId = putaway.PwtLocationId;
        Touch(putaway, q.User);
        Store.Tasks.Move(task, TasksArea.Complete);
        return "SUCCESS";
    }

    void Touch(PutawayRow putaway, string user)
    {
        putaway.PwtModifiedBy = user;
        putaway.PwtModifiedOn = Store.Now;
        putaway.PwtVersion++;
    }
}
