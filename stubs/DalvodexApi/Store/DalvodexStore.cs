// Stand-in for the Dalvodex API server: the in-memory store. data.json is read straight into it,
// one section per area (security, features, tasks); later areas (items, locations, LPNs, inbound
// orders, picking, inventory...) are added the same way: a class in Store/ and a property here.
using Newtonsoft.Json;

namespace Dalvodex.Stubs.Api.Store;

/// <summary>A request the store refuses: the route answers it with this HTTP status and message.</summary>
public class Refusal : Exception
{
    public int Status { get; }
    public Refusal(int status, string message) : base(message) { Status = status; }
}

/// <summary>Server-wide values of the data file ("server"); each can be overridden by configuration.</summary>
public class ServerSettings
{
    /// <summary>Lifetime of an access token (Bearer).</summary>
    public int TokenLifetimeSeconds { get; set; } = 1800;
    /// <summary>Lifetime of a refresh token.</summary>
    public int RefreshTokenLifetimeSeconds { get; set; } = 86400;
}

public class DalvodexStore
{
    /// <summary>Every route runs under this lock; take it too when reading the store while the server runs.</summary>
    [JsonIgnore] public object Gate { get; } = new object();

    public ServerSettings Server { get; set; } = new ServerSettings();
    public SecurityArea Security { get; set; } = new SecurityArea();
    public FeaturesArea Features { get; set; } = new FeaturesArea();
    public TasksArea Tasks { get; set; } = new TasksArea();
    public WarehouseArea Warehouse { get; set; } = new WarehouseArea();
    public PickingArea Picking { get; set; } = new PickingArea();
    public InboundArea Inbound { get; set; } = new InboundArea();
    public CertificationsArea Certifications { get; set; } = new CertificationsArea();
    public PutawayArea Putaway { get; set; } = new PutawayArea();
    public OutboundArea Outbound { get; set; } = new OutboundArea();
    public QueriesArea Queries { get; set; } = new QueriesArea();
    public InventoryArea Inventory { get; set; } = new InventoryArea();

    /// <summary>The store's clock (UTC). Tests move it with AdvanceClock to expire tokens.</summary>
    [JsonIgnore] public TimeSpan ClockOffset { get; set; }
    [JsonIgnore] public DateTime Now => DateTime.UtcNow + ClockOffset;
    public void AdvanceClock(TimeSpan by) { lock (Gate) ClockOffset += by; }

    public static DalvodexStore Load(string path)
    {
        var store = JsonConvert.DeserializeObject<DalvodexStore>(File.ReadAllText(path))
            ?? throw new InvalidDataException("empty data file " + path);
        // Each area may keep its seed in its own file beside it: data.<area>.json.
        var dir = Path.GetDirectoryName(Path.GetFullPath(path));
        foreach (var part in Directory.GetFiles(dir, Path.GetFileNameWithoutExtension(path) + ".*.json").OrderBy(f => f))
            JsonConvert.PopulateObject(File.ReadAllText(part), store);
        store.Security.Store = store;
        store.Features.Store = store;
        store.Tasks.Store = store;
        store.Warehouse.Store = store;
        store.Picking.Store = store;
        store.Inbound.Store = store;
        store.Certifications.Store = store;
        store.Putaway.Store = store;
        store.Outbound.Store = store;
        store.Queries.Store = store;
        store.Inventory.Store = store;
        return store;
    }
}

/// <summary>Base of every area: a way back to the store (clock, other areas).</summary>
public abstract class Area
{
    [JsonIgnore] public DalvodexStore Store { get; internal set; }

    protected static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

    /// <summary>Refuses a node the store doesn't have.</summary>
    protected void CheckNode(string node)
    {
        if (Store.Security.FindNode(node) == null)
            throw new Refusal(400, $"El nodo {node} no existe");
    }
}
