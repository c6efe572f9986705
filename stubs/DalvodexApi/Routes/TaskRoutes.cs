// Stand-in for the Dalvodex API server: the task list, the task states and state changes.
using Dalvodex.Entity.Common.Models.Entities.Tasks;

namespace Dalvodex.Stubs.Api.Routes;

public static class TaskRoutes
{
    public static void Map(IEndpointRouteBuilder app)
    {
        // ServiceResponse<VmtTasksVo1>
        app.Get("/api/GetUserTasks", c => Reply.Rows(c.Store.Tasks.ForUser(c.Query<VmtTasksVo1Query>())));

        // ServiceResponse<TaskStates>
        app.Get("/api/GetTaskStates", c => Reply.Rows(c.Store.Tasks.States));

        // ServiceResponse<string>: ["SUCCESS"], or [the reason] (also 200: the callers show payload[0])
        app.Post("/api/SetTaskState", c => Reply.Row(c.Store.Tasks.SetState(c.Body<VmtUpdateTaskQuery>())));
    }
}
