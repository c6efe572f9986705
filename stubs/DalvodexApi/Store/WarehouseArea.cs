// Stand-in for the Dalvodex API server: the warehouse every task works on — items and their units,
// locations, LPNs (license plates) and what they hold, quality states, LPN codes, providers.
// The classes are partial: an area adds the fields and rules it needs in a file of its own.
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks;
using Dalvodex.Entity.Common.Models.Entities.Tasks;

namespace Dalvodex.Stubs.Api.Store;

/// <summary>An item (material) of an owner, with what it asks for on receipt.</summary>
public partial class ItemRow
{
    public long ItemId { get; set; }
    public long OwnerId { get; set; }
    public string Sku { get; set; }
    public string Sku2 { get; set; }
    public string Description { get; set; }
    /// <summary>Units per box (packaging).</summary>
    public decimal Packaging { get; set; } = 1;
    public bool TrackLot { get; set; }
    public bool TrackSerial { get; set; }
    public bool TrackDates { get; set; }
    public bool TrackWeight { get; set; }
    /// <summary>The item's units of measure; Factor is how many base units one holds (the first is the base unit).</summary>
    public List<ItemUomRow> Uoms { get; set; } = new List<ItemUomRow>();
}

public partial class ItemUomRow
{
    public long UomId { get; set; }
    public string Description { get; set; }
    public decimal Factor { get; set; } = 1;
}

/// <summary>A location of a depot: Type RACK (storage), DOCK (receipt/dispatch) or PLATFORM.</summary>
public partial class LocationRow
{
    public long LocId { get; set; }
    public string Node { get; set; }
    public long DepotId { get; set; }
    public string Code { get; set; }
    public string Type { get; set; }
    public string Description { get; set; }
    public string State { get; set; } = "AC";

    public VlyLocationsVo1 ToVo() => new VlyLocationsVo1
    {
        LocId = LocId, LocDepotId = DepotId, LocType = Type, LocReference = LocId,
        LocCode = Code, LocDescription = Description, LocState = State,
    };
}

/// <summary>An LPN (pallet or box label) and where it stands; State OP open, CL closed.</summary>
public partial class LpnRow
{
    public long LpnId { get; set; }
    public string Node { get; set; }
    public long DepotId { get; set; }
    public long OwnerId { get; set; }
    public string Code { get; set; }
    public string Type { get; set; } = "PAL";
    public string State { get; set; } = "OP";
    public long? LocationId { get; set; }
}

/// <summary>A line of what an LPN holds, in the item's base unit.</summary>
public partial class LpnItemRow
{
    public long LpiId { get; set; }
    public long LpnId { get; set; }
    public long ItemId { get; set; }
    public decimal Qty { get; set; }
    public decimal QtyBooking { get; set; }
    public string Lot { get; set; }
    public string Serial { get; set; }
    public DateTime? FabDate { get; set; }
    public DateTime? ExpiryDate { get; set; }
    public decimal? Weight { get; set; }
    public long QaStateId { get; set; }
    public DateTime CreatedDate { get; set; }
}

public partial class ProviderRow
{
    public long ProviderId { get; set; }
    public string Node { get; set; }
    public long OwnerId { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public string Nit { get; set; }
}

public partial class WarehouseArea : Area
{
    public List<ItemRow> Items { get; set; } = new List<ItemRow>();
    public List<LocationRow> Locations { get; set; } = new List<LocationRow>();
    public List<LpnRow> Lpns { get; set; } = new List<LpnRow>();
    public List<LpnItemRow> LpnItems { get; set; } = new List<LpnItemRow>();
    public List<TmtQualityState> QaStates { get; set; } = new List<TmtQualityState>();
    public List<ProviderRow> Providers { get; set; } = new List<ProviderRow>();
    /// <summary>The works (labelling, inspection...) an item takes on receipt at an owner's depot.</summary>
    public List<VmtIteminboundWorksVo1> ItemInboundWorks { get; set; } = new List<VmtIteminboundWorksVo1>();
    /// <summary>The number of the next LPN code each node gives (GetLpnNextCode).</summary>
    public long NextLpnNumber { get; set; } = 1;
    public string LpnPrefix { get; set; } = "LPN";

    public ItemRow Item(long id) => Items.FirstOrDefault(i => i.ItemId == id);
    public ItemRow ItemBySku(long ownerId, string sku) =>
        Items.FirstOrDefault(i => i.OwnerId == ownerId && (Same(i.Sku, sku) || Same(i.Sku2, sku)));

    public LocationRow Location(long id) => Locations.FirstOrDefault(l => l.LocId == id);
    public LocationRow LocationByCode(string node, long depotId, string code) =>
        Locations.FirstOrDefault(l => Same(l.Node, node) && l.DepotId == depotId && Same(l.Code, code));

    public LpnRow Lpn(long id) => Lpns.FirstOrDefault(l => l.LpnId == id);
    public LpnRow LpnByCode(string node, string code) => Lpns.FirstOrDefault(l => Same(l.Node, node) && Same(l.Code, code));
    public List<LpnItemRow> Contents(long lpnId) => LpnItems.Where(i => i.LpnId == lpnId && i.Qty > 0).ToList();

    /// <summary>The LPN with that code, made (open, nowhere yet) when it doesn't exist.</summary>
    public LpnRow LpnOrNew(string node, long depotId, long ownerId, string code)
    {
        var lpn = LpnByCode(node, code);
        if (lpn != null)
            return lpn;
        lpn = new LpnRow { LpnId = Lpns.Select(l => l.LpnId).DefaultIfEmpty(0).Max() + 1, Node = node, DepotId = depotId, OwnerId = ownerId, Code = code };
        Lpns.Add(lpn);
        return lpn;
    }

    /// <summary>Adds quantity to an LPN (a new line, or the line of the same item, lot and serial).</summary>
    public LpnItemRow AddStock(LpnRow lpn, long itemId, decimal qty, string lot = null, string serial = null, DateTime? fab = null, DateTime? expiry = null, decimal? weight = null, long qaStateId = 0)
    {
        var line = LpnItems.FirstOrDefault(i => i.LpnId == lpn.LpnId && i.ItemId == itemId && Same(i.Lot ?? "", lot ?? "") && Same(i.Serial ?? "", serial ?? ""));
        if (line == null)
        {
            line = new LpnItemRow
            {
                LpiId = LpnItems.Select(i => i.LpiId).DefaultIfEmpty(0).Max() + 1, LpnId = lpn.LpnId, ItemId = itemId,
                Lot = lot, Serial = serial, FabDate = fab, ExpiryDate = expiry, Weight = weight, QaStateId = qaStateId, CreatedDate = Store.Now,
            };
            LpnItems.Add(line);
        }
        line.Qty += qty;
        return line;
    }

    /// <summary>Takes quantity off an LPN line; refuses more than it holds.</summary>
    public void TakeStock(LpnItemRow line, decimal qty)
    {
        if (qty <= 0)
            throw new Refusal(400, "La cantidad debe ser mayor a cero");
        if (qty > line.Qty)
            throw new Refusal(400, $"La cantidad {qty} supera la existente ({line.Qty})");
        line.Qty -= qty;
    }

    /// <summary>GetVlyLocations: the depot's active locations whose code is the one asked (optionally of one type).</summary>
    public List<VlyLocationsVo1> FindLocations(VlyLocationsVo1Query q) =>
        Locations.Where(l => Same(l.Node, q.Node) && l.DepotId == q.LocDepotId && Same(l.Code, q.LocCode) && l.State == "AC"
                && (string.IsNullOrWhiteSpace(q.LocType) || Same(l.Type, q.LocType)))
            .Select(l => l.ToVo()).ToList();

    /// <summary>GetQAStatesByOwner: the owner's enabled quality states.</summary>
    public List<TmtQualityState> QaStatesOf(long ownerId) =>
        QaStates.Where(s => s.QstOwnerId == ownerId && s.QstEnabled != "N").OrderBy(s => s.QstSequence).ToList();

    /// <summary>GetIteminboundWorks: the enabled works of the owner's depot, for one item when asked.</summary>
    public List<VmtIteminboundWorksVo1> InboundWorks(VmtIteminboundWorksVo1Query q) =>
        ItemInboundWorks.Where(w => w.IwkEnabled != "N" && (q.IwkOwnerId == 0 || w.IwkOwnerId == q.IwkOwnerId)
                && (q.IwkDepotId == 0 || w.IwkDepotId == q.IwkDepotId) && (q.IiwItemId == 0 || w.IiwItemId == q.IiwItemId)).ToList();

    /// <summary>GetLpnNextCode: a new LPN code, never given before.</summary>
    public string NextLpnCode(string node)
    {
        CheckNode(node);
        string code;
        do code = $"{LpnPrefix}{NextLpnNumber++:D6}";
        while (Lpns.Any(l => Same(l.Code, code)));
        return code;
    }
}
