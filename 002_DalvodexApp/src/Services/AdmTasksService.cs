/*
 * Puts a connection check in front of each task operation. Every public method first calls the
 * inherited TryConnectAuthenticateService and forwards to the injected ITasksService only when
 * that returns status 200. On any other status the caller gets an empty ServiceResponse of the
 * expected type carrying only that status and message, so callers can test status the same way
 * whichever stage failed. The ISecurityService given to the base class is also passed on each
 * forwarded call, and that is what makes the task service attach the stored bearer token.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks;
using Dalvodex.Entity.Common.Models.Entities.Tasks;
using Dalvodex.Entity.Common.Models.Responses;
using System.Threading.Tasks;

namespace Dalvodex.App.Services
{
    public class AdmTasksService : BaseConnectService
    {
        private ITasksService taskService;
        /// <summary>
        /// Kept here as well as in the base class because every forwarded call needs it; a non-null
        /// value is what turns on the Authorization header further down.
        /// </summary>
        private ISecurityService securityService;

        public AdmTasksService(ITasksService pTaskService, ISecurityService pSecurityService) :base(pSecurityService)
        {
            taskService = pTaskService;
            securityService = pSecurityService;
        }

        public async Task<ServiceResponse<VmtTasksVo1>> GetUserTasks(VmtTasksVo1Query filter)
        {
            // The check is synchronous and runs before every request. Only an exact 200 counts as
            // success, so any other code from it, even 201 or 204, stops the call here.
            var resp = TryConnectAuthenticateService();
            if (resp.status == 200)
            {
                return await taskService.GetUserTasks(filter, securityService);
            }
            // Data and error stay unset; only status and message are copied from the check result.
            return new ServiceResponse<VmtTasksVo1>() { status = resp.status, message = resp.message };
        }

        public async Task<ServiceResponse<TaskStates>> GetTaskStates()
        {
            var resp = TryConnectAuthenticateService();
            if (resp.status == 200)
            {
                return await taskService.GetTaskStates(securityService);
            }
            return new ServiceResponse<TaskStates>() { status = resp.status, message = resp.message };
        }

        public async Task<ServiceResponse<string>> SetTaskState(VmtUpdateTaskQuery filter)
        {
            var resp = TryConnectAuthenticateService();
            if (resp.status == 200)
            {
                return await taskService.SetTaskState(filter, securityService);
            }
            return new ServiceResponse<string>() { status = resp.status, message = resp.message };
        }

        public async Task<ServiceResponse<TmtQualityState>> GetQAStatesByOwner(int id, string node)
        {
            var resp = TryConnectAuthenticateService();
            if (resp.status == 200)
            {
                // The argument order differs from this method's signature: the task service takes
                // node first, then id.
                return await taskService.GetQAStatesByOwner(node, id, securityService);
            }
            return new ServiceResponse<TmtQualityState>() { status = resp.status, message = resp.message };
        }

        public async Task<ServiceResponse<VibInboundOrderlinesVo1>> GetInboundOrderlines(long id, string node)
        {
            var resp = TryConnectAuthenticateService();
            if (resp.status == 200)
            {
                return await taskService.GetInboundOrderlines(node, id, securityService);
            }
            return new ServiceResponse<VibInboundOrderlinesVo1>() { status = resp.status, message = resp.message };
        }

        public async Task<ServiceResponse<string>> GetInboundOrderlineDetail(InboundOrderlineDetailQuery filter)
        {
            var resp = TryConnectAuthenticateService();
            if (resp.status == 200)
            {
                return await taskService.GetInboundOrderlineDetail(filter, securityService);
            }
            return new ServiceResponse<string>() { status = resp.status, message = resp.message };
        }

        public async Task<ServiceResponse<string>> GetLpnNextCode(string node)
        {
            var resp = TryConnectAuthenticateService();
            if (resp.status == 200)
            {
                return await taskService.GetLpnNextCode(node, securityService);
            }
            return new ServiceResponse<string>() { status = resp.status, message = resp.message };
        }

        public async Task<ServiceResponse<string>> CreateInboundLine(CreateInboundLineQuery filter)
        {
            var resp = TryConnectAuthenticateService();
            if (resp.status == 200)
            {
                // CreateInboundLine and SetTaskState are the methods here whose filter goes out as
                // a JSON POST body. The rest put their input in the query string or the URL path.
                return await taskService.CreateInboundLine(filter, securityService);
            }
            return new ServiceResponse<string>() { status = resp.status, message = resp.message };
        }

        public async Task<ServiceResponse<VlyLocationsVo1>> GetVlyLocations(VlyLocationsVo1Query filter)
        {
            var resp = TryConnectAuthenticateService();
            if (resp.status == 200)
            {
                return await taskService.GetVlyLocations(filter, securityService);
            }
            return new ServiceResponse<VlyLocationsVo1>() { status = resp.status, message = resp.message };
        }
    }
}
