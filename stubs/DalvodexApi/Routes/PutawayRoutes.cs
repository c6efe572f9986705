// Stand-in for the Dalvodex API server: the putaway screen's pallet, its contents, its putaway,
// changing the destination and storing the pallet.
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;
using Dalvodex.Entity.Common.Models.Entities.Tasks;

namespace Dalvodex.Stubs.Api.Routes;

public static class PutawayRoutes
{
    public static void Map(IEndpointRouteBuilder app)
    {
        // ServiceResponse<VinLpnsVo6>: the LPN with that code (none when unknown)
        app.Get("/api/GetVinLpnsVo6", c => Reply.Rows(c.Store.Warehouse.LpnVo6(c.Query<VinLpnsVo6Query>())));

        // ServiceResponse<VlyLpnsVo4>: the LPN's contents, meta.total_rows their count
        app.Get("/api/GetVinLpnsVo4", c => Reply.Rows(c.Store.Warehouse.LpnVo4(c.Query<VlyLpnsVo4Query>())));

        // ServiceResponse<TinPutway>
        app.Get("/api/GetPutawayById/{id}", c => Reply.Row(c.Store.Putaway.ById(c.Id, c.Arg<string>("node"))));

        // ServiceResponse<string>: ["SUCCESS"]; refusals are HTTP errors (the caller reads only the status)
        app.Post("/api/PutawayTaskLocation", c => Reply.Row(c.Store.Putaway.SetLocation(c.Body<UpdateTaskLocationQuery>())));

        // ServiceResponse<string>: ["SUCCESS"], or [the reason] (also 200: the caller shows payload[0])
        app.Post("/api/ConfirmPutaway", c => Reply.Row(c.Store.Putaway.Confirm(c.Body<ConfirmPutawayQuery>())));
    }
}
