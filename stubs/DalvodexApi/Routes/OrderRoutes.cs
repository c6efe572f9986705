// Stand-in for the Dalvodex API server: purchase-order entry — the order list, the inbound types,
// the provider search, the item lookup and saving an order with its lines.
using Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;

namespace Dalvodex.Stubs.Api.Routes;

public static class OrderRoutes
{
    public static void Map(IEndpointRouteBuilder app)
    {
        // ServiceResponse<VinInboundOrder>: the orders, searched by Criteria
        app.Get("/api/GetVibInboundOrder", c => Reply.Rows(c.Store.Inbound.Search(c.Query<VinInboundOrderDto>())));

        // ServiceResponse<TmtInboundType>: the inbound types the order screen's picker lists
        app.Get("/api/GetVibInboundOrdersVo1Criteria2", c => Reply.Rows(c.Store.Inbound.TypesOf(c.Query<VinInboundOrderDto>())));

        // ServiceResponse<string>: [total, header, "No|PrvId|PrvUid|PrvName|PrvAddress|PrvState|CitName"...]
        app.Get("/api/GetProviderCriteria", c => Reply.Rows(c.Store.Warehouse.ProviderPage(c.Query<VmtProvidersVo1Dto>())));

        // ServiceResponse<VmtItemVo5>: the item of the code read (none when unknown)
        app.Get("/api/GetItemVo5", c => Reply.Rows(c.Store.Warehouse.ItemsVo5(c.Query<VmtItemVo5Dto>())));

        // ServiceResponse<string>: [the order's number]
        app.Post("/api/CreateInboundOrder", c => Reply.Row(c.Store.Inbound.Save(c.Body<CreateInboundOrderDto>())));
    }
}
