// Stand-in for the Dalvodex API server: the client's feature switches.
using Dalvodex.Api.Entity.Common.Models.Entities.Settings.DTO;

namespace Dalvodex.Stubs.Api.Routes;

public static class FeatureRoutes
{
    public static void Map(IEndpointRouteBuilder app)
    {
        // ServiceResponse<VmtmFeatureOwnerDepot>: the features of the node's depot and owner
        app.Get("/api/GetAllSettingsByClient", c => Reply.Rows(c.Store.Features.ForClient(c.Query<TmtSettingsDto>())));

        // ServiceResponse<VmtmFeatureOwnerDepot>: the changed row as it now stands
        app.Post("/api/UpdateFeatureByClient", c => Reply.Row(c.Store.Features.Update(c.Body<UpdateFeatureDto>())));
    }
}
