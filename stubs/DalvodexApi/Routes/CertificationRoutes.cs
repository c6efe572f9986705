// Stand-in for the Dalvodex API server: the certifications (box audit, balance picking) over a
// picking task's lines.
using Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;

namespace Dalvodex.Stubs.Api.Routes;

public static class CertificationRoutes
{
    public static void Map(IEndpointRouteBuilder app)
    {
        // ServiceResponse<PickingTasksVo1>: the picking tasks of the task with that number (the app wants exactly one)
        app.Get("/api/GetPickingTasksById/{id}", c => Reply.Rows(c.Store.Certifications.TasksById(c.Id, c.Arg<string>("nodeName"))));

        // ServiceResponse<PickingTasklinesVo4>: the picking task's lines
        app.Get("/api/GetPickingTaskLinesById/{id}", c => Reply.Rows(c.Store.Certifications.LinesById(c.Id, c.Arg<string>("nodeName"))));

        // ServiceResponse<PickingTasklinesVo4>: the lines at one location
        app.Get("/api/GetPickingTaskLinesByLocation", c => Reply.Rows(c.Store.Certifications.LinesByLocation(c.Query<TobPickingTasklinesDto>())));

        // ServiceResponse<string>: ["SUCCESS"] or [the reason] (200: the callers show payload[0])
        app.Post("/api/ProcessPickingLine3", c => Reply.Row(c.Store.Certifications.Validate(c.Body<ProcessPickingLineDto>())));
        app.Post("/api/ProcessPickingLine4", c => Reply.Row(c.Store.Certifications.PickBalance(c.Body<ProcessPickingLineBalancesDto>())));
    }
}
