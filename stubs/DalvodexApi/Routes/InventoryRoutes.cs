// Stand-in for the Dalvodex API server: the inventory count (WC) and recount (WR) screens' routes.
// The count task's routes take its inventory task (the task's TskRefId); the lines list and the
// recount take the task's TskId.
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;

namespace Dalvodex.Stubs.Api.Routes;

public static class InventoryRoutes
{
    public static void Map(IEndpointRouteBuilder app)
    {
        // ServiceResponse<string>: [the user's location as a ";" row] (see InventoryArea.LocationRow)
        app.Get("/api/GetInventoryById/{id}", c => Reply.Row(c.Store.Inventory.Current(c.Id, c.Arg<string>("nodeName"), c.Arg<string>("userName"))));
        app.Get("/api/GetInvTaskNextLineById/{id}", c => Reply.Row(c.Store.Inventory.Move(c.Id, c.Query<InvTaskDto>(), 1)));
        app.Get("/api/GetInvTaskPreviousLineById/{id}", c => Reply.Row(c.Store.Inventory.Move(c.Id, c.Query<InvTaskDto>(), -1)));

        // ServiceResponse<string>: ["SUCCESS"], or [the reason] (also 200: the callers show payload[0])
        app.Post("/api/CreateCountInventory", c => Reply.Row(c.Store.Inventory.Count(c.Body<CreateInvCountQuery>())));
        app.Post("/api/SetInventoryTaskLineEmpty", c => Reply.Row(c.Store.Inventory.SetEmpty(c.Body<SetInventoryLineEmptyDto>())));
        app.Post("/api/CreateTinInvTaskRcComplete", c => Reply.Row(c.Store.Inventory.CompleteRecount(c.Body<CreateInventoryTaskRcQuery>())));

        // ServiceResponse<string>: the "|" headers, then one row per item with that code
        app.Get("/api/GetInventoryItemsByCodeVo", c => Reply.Rows(c.Store.Inventory.ItemsByCode(c.Query<InvItemsDto>())));

        // ServiceResponse<TinInventoryCount>: the counts at the location; DeleteInventoryCount answers the one removed
        app.Get("/api/GetVinInventoryTaskCountDetailById/{id}", c => Reply.Rows(c.Store.Inventory.CountsAt(c.Id, c.Arg<string>("nodeName"), c.Arg<long?>("LocationId"))));
        app.Get("/api/GetTinInventoryCountsById/{id}", c => Reply.Rows(c.Store.Inventory.CountsAt(c.Id, c.Arg<string>("nodeName"), c.Arg<long?>("LocationId"))));
        app.Post("/api/DeleteInventoryCount", c => Reply.Row(c.Store.Inventory.Delete(c.Body<DeleteInventoryCount>())));

        // ServiceResponse<TinInventoryLines>: the task's locations and their counted quantity
        app.Get("/api/GetTinInventoryTaskLinesById/{id}", c => Reply.Rows(c.Store.Inventory.LinesOfTask(c.Id, c.Arg<string>("nodeName"))));

        // ServiceResponse<VinInventoryTasksRcVo1>: the recount task's lines still to count
        app.Get("/api/GetVinInventoryTaskRcVo1ById/{id}", c => Reply.Rows(c.Store.Inventory.RecountsOf(c.Id, c.Arg<string>("nodeName"))));
        app.Get("/api/GetInventoryRCById/{id}", c => Reply.Rows(c.Store.Inventory.RecountsOf(c.Id, c.Arg<string>("nodeName"))));
    }
}
