// Stand-in for the Dalvodex API server: the dispatch screen's order, the LPNs read against it,
// shipping their lines and completing the task.
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;

namespace Dalvodex.Stubs.Api.Routes;

public static class OutboundRoutes
{
    public static void Map(IEndpointRouteBuilder app)
    {
        // ServiceResponse<VobOutboundTasksVo1>: {id} is the task's TskId
        app.Get("/api/GetVobOutById/{id}", c => Reply.Row(c.Store.Outbound.Header(c.Id, c.Query<VobOutboundDto>())));

        // ServiceResponse<string>: "|" rows (see OutboundArea.LpnRows)
        app.Get("/api/GetTinOutBoundLpnByPLCode", c => Reply.Rows(c.Store.Outbound.LpnRows(c.Query<TinOutBoundDto>())));

        // ServiceResponse<string>: ["SUCCESS"]; refusals are HTTP errors (the caller reads only the status)
        app.Post("/api/CreateOutboundOrderLine", c => Reply.Row(c.Store.Outbound.Ship(c.Body<CreateOutBoundOrderLine2Dto>())));

        // ServiceResponse<string>: ["SUCCESS"]; refusals are HTTP errors
        app.Post("/api/CompleteTask", c => Reply.Row(c.Store.Outbound.Complete(c.Body<TmtTasksCompleteDto>())));
    }
}
