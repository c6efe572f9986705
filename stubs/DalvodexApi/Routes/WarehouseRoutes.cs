// Stand-in for the Dalvodex API server: locations, quality states and LPN codes, shared by the
// task, query and function screens; and the legacy services' connection check.
using Dalvodex.Entity.Common.Models.Entities.Tasks;

namespace Dalvodex.Stubs.Api.Routes;

public static class WarehouseRoutes
{
    public static void Map(IEndpointRouteBuilder app)
    {
        // ServiceResponse<VlyLocationsVo1>: the locations with that code (none when unknown)
        app.Get("/api/GetVlyLocations", c => Reply.Rows(c.Store.Warehouse.FindLocations(c.Query<VlyLocationsVo1Query>())));

        // ServiceResponse<TmtQualityState>: the owner's quality states
        app.Get("/api/GetQAStatesByOwner/{id}", c => Reply.Rows(c.Store.Warehouse.QaStatesOf(c.Id)));

        // ServiceResponse<string>: one new LPN code
        app.Get("/api/GetLpnNextCode", c => Reply.Row(c.Store.Warehouse.NextLpnCode(c.Arg<string>("node"))));

        // ServiceResponse<VmtIteminboundWorksVo1>: the works items take on receipt
        app.Get("/api/GetIteminboundWorks", c => Reply.Rows(c.Store.Warehouse.InboundWorks(c.Query<VmtIteminboundWorksVo1Query>())));

        // ServiceResponse<bool>: the token is accepted (the legacy services ask before each call)
        app.Get("/api/GetResponse", c => Reply.Row(true));
    }
}
