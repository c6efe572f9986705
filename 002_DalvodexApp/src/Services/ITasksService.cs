/*
 * Declares the task calls, one for each route in TasksMethodsModel and with the same names, each
 * returning a Task of ServiceResponse so callers await the result. Every method takes the
 * ISecurityService to use as its last argument, next to its query or ids; five answer a string and
 * the rest a row type.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks;
using Dalvodex.Entity.Common.Models.Entities.Tasks;
using Dalvodex.Entity.Common.Models.Responses;
using System.Threading.Tasks;

namespace Dalvodex.App.Services
{
    public interface ITasksService
    {
        Task<ServiceResponse<string>> CloseInboundTask(CloseInboundTaskQuery filter, ISecurityService securityService);
        Task<ServiceResponse<string>> CreateInboundLine(CreateInboundLineQuery filter, ISecurityService securityService);
        Task<ServiceResponse<string>> SetTaskState(VmtUpdateTaskQuery filter, ISecurityService securityService);
        Task<ServiceResponse<VinLpnsVo6>> GetVinLpnsVo6(VinLpnsVo6Query filter, ISecurityService securityService);
        Task<ServiceResponse<TaskStates>> GetTaskStates(ISecurityService securityService);
        /// <summary>
        /// node comes first here, yet the route puts the owner id in the path and node in the
        /// query, as api/GetQAStatesByOwner/7?node=N1 for id 7; GetInboundOrderlines below follows
        /// the same order.
        /// </summary>
        Task<ServiceResponse<TmtQualityState>> GetQAStatesByOwner(string node, int id, ISecurityService securityService);
        Task<ServiceResponse<string>> GetLpnNextCode(string node, ISecurityService securityService);
        Task<ServiceResponse<VibInboundOrderlinesVo1>> GetInboundOrderlines(string node, long id, ISecurityService securityService);
        Task<ServiceResponse<string>> GetInboundOrderlineDetail(InboundOrderlineDetailQuery filter, ISecurityService securityService);
        Task<ServiceResponse<VlyLocationsVo1>> GetVlyLocations(VlyLocationsVo1Query filter, ISecurityService securityService);
        Task<ServiceResponse<VmtIteminboundWorksVo1>> GetIteminboundWorks(VmtIteminboundWorksVo1Query filter, ISecurityService securityService);
        Task<ServiceResponse<VmtTasksVo1>> GetUserTasks(VmtTasksVo1Query filter, ISecurityService securityService);
    }
}
