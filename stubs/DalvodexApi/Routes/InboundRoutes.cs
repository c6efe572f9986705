// Stand-in for the Dalvodex API server: the inbound receipt of an IB task — its order lines, the
// line of a code read, receiving into an LPN and closing the LPN to a location.
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks;

namespace Dalvodex.Stubs.Api.Routes;

public static class InboundRoutes
{
    public static void Map(IEndpointRouteBuilder app)
    {
        // ServiceResponse<VibInboundOrderlinesVo1>: the lines of order {id} of the node
        app.Get("/api/GetInboundOrderlines/{id}", c => Reply.Rows(c.Store.Inbound.OrderLines(c.Arg<string>("node"), c.Id)));

        // ServiceResponse<string>: "|" rows, row 0 the header (just it when the code isn't on the order)
        app.Get("/api/GetInboundOrderlineDetail", c => Reply.Rows(c.Store.Inbound.LineDetail(c.Query<InboundOrderlineDetailQuery>())));

        // ServiceResponse<string>: ["SUCCESS"], or [the reason] (also 200: the callers show payload[0])
        app.Post("/api/CreateInboundLine", c => Reply.Row(c.Store.Inbound.Receive(c.Body<CreateInboundLineQuery>())));

        // ServiceResponse<string>: ["SUCCESS"], or [the reason]
        app.Get("/api/CloseInboundTask", c => Reply.Row(c.Store.Inbound.CloseLpn(c.Query<CloseInboundTaskQuery>())));
    }
}
