// Stand-in for the Dalvodex API server: builds and starts it, from `dotnet run` or in-process
// from tests (ApiServer.Start, then app.Address() and app.Store()).
using Dalvodex.Stubs.Api.Routes;
using Dalvodex.Stubs.Api.Store;

namespace Dalvodex.Stubs.Api;

public static class ApiServer
{
    public const string DefaultUrl = "http://127.0.0.1:5080";

    /// <summary>The data file beside the assembly.</summary>
    public static string DefaultDataFile => Path.Combine(Path.GetDirectoryName(typeof(ApiServer).Assembly.Location)!, "data.json");

    /// <summary>
    /// Starts the server in-process (port 0: a free loopback port) over a fresh store loaded from
    /// dataFile (default: data.json beside the assembly). Stop it with StopAsync or DisposeAsync.
    /// </summary>
    public static WebApplication Start(string url = "http://127.0.0.1:0", string dataFile = null)
    {
        var app = Build(Array.Empty<string>(), url, dataFile, quiet: true);
        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }

    /// <summary>The bound base address, e.g. "http://127.0.0.1:41234" (after Start).</summary>
    public static string Address(this WebApplication app) => app.Urls.First();

    /// <summary>The server's store: what it now holds (take Store.Gate while it runs).</summary>
    public static DalvodexStore Store(this WebApplication app) => app.Services.GetRequiredService<DalvodexStore>();

    /// <summary>
    /// `dotnet run`: listens on --urls (default http://127.0.0.1:5080); --data picks the data file;
    /// --TokenLifetimeSeconds and --RefreshTokenLifetimeSeconds override the data file's.
    /// </summary>
    public static void Run(string[] args) => Build(args, null, null, quiet: false).Run();

    static WebApplication Build(string[] args, string url, string dataFile, bool quiet)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = args,
            ApplicationName = typeof(ApiServer).Assembly.GetName().Name,
            ContentRootPath = AppContext.BaseDirectory,
        });
        var config = builder.Configuration;
        builder.WebHost.UseUrls(url ?? config["urls"] ?? DefaultUrl);

        var store = DalvodexStore.Load(dataFile ?? config["data"] ?? DefaultDataFile);
        if (int.TryParse(config["TokenLifetimeSeconds"], out var access)) store.Server.TokenLifetimeSeconds = access;
        if (int.TryParse(config["RefreshTokenLifetimeSeconds"], out var refresh)) store.Server.RefreshTokenLifetimeSeconds = refresh;
        builder.Services.AddSingleton(store);

        if (quiet) builder.Logging.ClearProviders();
        else builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);

        var app = builder.Build();
        SecurityRoutes.Map(app);
        FeatureRoutes.Map(app);
        TaskRoutes.Map(app);
        WarehouseRoutes.Map(app);
        PickingRoutes.Map(app);
        InboundRoutes.Map(app);
        CertificationRoutes.Map(app);
        OrderRoutes.Map(app);
        PutawayRoutes.Map(app);
        OutboundRoutes.Map(app);
        QueriesRoutes.Map(app);
        InventoryRoutes.Map(app);
        app.MapFallback(() => Reply.Fail(404, "Ruta no encontrada"));
        return app;
    }
}
