// Stand-in for the Dalvodex API server: the picking screens' routes (the order, its lines and
// containers, picking a line, closing a container), and the LPN and unit reads they share.
using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;

namespace Dalvodex.Stubs.Api.Routes;

public static class PickingRoutes
{
    public static void Map(IEndpointRouteBuilder app)
    {
        // ServiceResponse<TobPickingTask>: the order (by TpkId)
        app.Get("/api/GetPickingById/{id}", c => Reply.Rows(c.Store.Picking.ById(c.Id, c.Arg<string>("nodeName"))));

        // ServiceResponse<VobPickingTasklineVo2>: every line of the order, the current one TpkCurrentline "Y"
        app.Get("/api/GetPickingCurrentLine/{id}", c => Reply.Rows(c.Store.Picking.Lines(c.Id, c.Arg<string>("nodeName"))));

        // ServiceResponse<string>: ["1"] when the current line moved, ["0"] at the end
        app.Get("/api/GetNextPickingOrderLineById/{id}", c => Reply.Row(c.Store.Picking.Move(c.Id, c.Arg<string>("nodeName"), 1)));
        app.Get("/api/GetPreviusPickingOrderlineById/{id}", c => Reply.Row(c.Store.Picking.Move(c.Id, c.Arg<string>("nodeName"), -1)));

        // ServiceResponse<string>: ["SUCCESS"], or [the reason] (also 200: the callers show payload[0])
        app.Post("/api/SetPickingOrderLine", c => Reply.Row(c.Store.Picking.SetCurrent(c.Body<SetPickingOrderLineDto>())));
        app.Post("/api/CreatePickingOrderline", c => Reply.Row(c.Store.Picking.Pick(c.Body<CreatePickingOrderLineDto>())));
        app.Post("/api/ClosePickingTaskContainer", c => Reply.Row(c.Store.Picking.Close(c.Body<ClosePickingTaskContainerDto>())));

        // ServiceResponse<VobPikingtaskLpn>: the order's containers
        app.Get("/api/GetVobPickingTaskLpnsVo6ByCriteria", c => Reply.Rows(c.Store.Picking.Containers(c.Query<VobPickingTaskLpnsDto>())));

        // ServiceResponse<string>: the LPN as rows (see PickingArea.LpnByCode); 404 when unknown
        app.Get("/api/GetTinLpnByCode", c => Reply.Rows(c.Store.Picking.LpnByCode(c.Query<TinInventoryDto>())));

        // ServiceResponse<string>: [the LPN's id]; 404 when unknown
        app.Get("/api/GetIdByLpnCode", c => Reply.Rows(c.Store.Picking.IdByCode(c.Query<TinInventoryDto>())));

        // ServiceResponse<TmtItemUom>: the item's units
        app.Get("/api/GetItemUom", c => Reply.Rows(c.Store.Picking.Uoms(c.Query<TmtItemUomDto>())));

        // ServiceResponse<ListItemsUom>: the unit when the code is the item's (none otherwise)
        app.Get("/api/GetListItemsUomsbyId", c => Reply.Rows(c.Store.Picking.UomsByCode(c.Query<TmtItemUomsDto>())));
    }
}
