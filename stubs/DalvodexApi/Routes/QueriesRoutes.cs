// Stand-in for the Dalvodex API server: the query screens (location, LPN, search by criteria,
// relocate and transfer the selection) and the function screens (relocate, transfer, RTA).
using Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;

namespace Dalvodex.Stubs.Api.Routes;

public static class QueriesRoutes
{
    public static void Map(IEndpointRouteBuilder app)
    {
        // ServiceResponse<TinLpnVo4>: the stock at the location
        app.Get("/api/GetTinItemsByLocation", c => Reply.Rows(c.Store.Queries.LocationItems(c.Query<TinLocationInventoryDto>())));

        // ServiceResponse<TinLpnVo3>: the LPN's lines (404 for an unknown LPN)
        app.Get("/api/GetTinLpnItems", c => Reply.Rows(c.Store.Queries.LpnItems(c.Query<TinInventoryDto>())));
        app.Get("/api/FunctionsGetTinLpn", c => Reply.Rows(c.Store.Queries.LpnItems(c.Query<TinInventoryDto>())));

        // ServiceResponse<string>: count, header, then pipe-separated rows
        app.Get("/api/GetTinItemsByCriteria", c => Reply.Rows(c.Store.Queries.ByCriteria(c.Query<TinInventoryBySerialDto>())));

        // ServiceResponse<string>: ["SUCCESS"]; refusals are HTTP errors (the caller shows a fixed text)
        app.Post("/api/QueryFunctionsRelocate", c => Reply.Row(c.Store.Queries.RelocateLines(c.Body<RelocateLpnsDto>())));

        // ServiceResponse<string>: ["SUCCESS"], or [the reason]
        app.Post("/api/FunctionsRelocate", c => Reply.Row(c.Store.Queries.Relocate(c.Body<RelocateDto>())));

        // ServiceResponse<string>: ["SUCCESS"], or [the reason]; the same origin and destination is a 409
        app.Post("/api/FunctionTransfer", c => Reply.Row(c.Store.Queries.Transfer(c.Body<TransferDto>())));

        // RTA. ServiceResponse<string>: [the id of the LPN's pending putaway task, now the user's]
        app.Post("/api/FunctionsReassingLocation", c => Reply.Row(c.Store.Queries.Reassign(c.Body<ReassingDto>())));

        // ServiceResponse<VmtTasksVo1>: the user's open task with that id
        app.Get("/api/FunctionsGetUserTasks", c => Reply.Rows(c.Store.Queries.UserTask(c.Query<VmtTasksVo1Dto>())));

        // ServiceResponse<string>: ["SUCCESS"], or [the reason]
        app.Post("/api/FunctionsTaskResume", c => Reply.Row(c.Store.Queries.Resume(c.Body<ResumeDto>())));

        // ServiceResponse<TinPutway>
        app.Get("/api/FunctionsGetPutawayById/{id}", c => Reply.Row(c.Store.Putaway.ById(c.Id, c.Arg<string>("nodeName"))));

        // ServiceResponse<string>: ["SUCCESS"]; refusals are HTTP errors
        app.Post("/api/FunctionsUpdateLocation", c => Reply.Row(c.Store.Putaway.SetLocation(c.Body<UpdateTaskLocationQuery>())));

        // ServiceResponse<string>: ["SUCCESS"], or [the reason]
        app.Post("/api/FunctionsConfirmLocation", c => Reply.Row(c.Store.Putaway.Confirm(c.Body<ConfirmPutawayQuery>())));
    }
}
