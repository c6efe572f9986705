/*
 * Calls the API's task endpoints. Each method builds an address from GlobalSetting.Servidor and a
 * TasksMethodsModel template, then hands it to a BaseProcessService helper. Three request shapes
 * appear: filter objects flattened into a GET query string, ids and node names placed into the
 * path template with no query, and CreateInboundLine and SetTaskState posting their filter as
 * JSON. The securityService argument is only forwarded, and when it is non-null the base helper
 * adds the stored bearer token.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks;
using Dalvodex.App.Models.ApiRequest;
using Dalvodex.Entity.Common.Models.Entities.Tasks;
using Dalvodex.Entity.Common.Models.Responses;
using System;
using System.Threading.Tasks;

namespace Dalvodex.App.Services
{
    public class TasksService : BaseProcessService, ITasksService
    {
        /// <summary>
        /// Holds no state of its own; the base constructor sets up the JSON options used to read
        /// responses.
        /// </summary>
        public TasksService()
        {
        }

        public async Task<ServiceResponse<string>> CloseInboundTask(CloseInboundTaskQuery filter, ISecurityService securityService)
        {
            // Sent as a GET through ProcessServiceAsync, so the filter's non-null properties
            // travel in the query string.
            Uri requestUri = new Uri(string.Format(GlobalSetting.Servidor + TasksMethodsModel.CloseInboundTaskMethod, string.Empty));
            return await ProcessServiceAsync<string>(requestUri, filter, securityService);
        }

        public async Task<ServiceResponse<string>> CreateInboundLine(CreateInboundLineQuery filter, ISecurityService securityService)
        {
            Uri requestUri = new Uri(string.Format(GlobalSetting.Servidor + TasksMethodsModel.CreateInboundLineMethod, string.Empty));
            // POST: the whole filter is serialized as the JSON body with null properties included,
            // whereas the query-string methods drop them.
            return await ProcessServicePostAsync<string>(requestUri, filter, securityService);
        }

        public async Task<ServiceResponse<string>> SetTaskState(VmtUpdateTaskQuery filter, ISecurityService securityService)
        {
            Uri requestUri = new Uri(string.Format(GlobalSetting.Servidor + TasksMethodsModel.SetTaskStateMethod, string.Empty));
            return await ProcessServicePostAsync<string>(requestUri, filter, securityService);
        }
        public async Task<ServiceResponse<VinLpnsVo6>> GetVinLpnsVo6(VinLpnsVo6Query filter, ISecurityService securityService)
        {
            Uri requestUri = new Uri(string.Format(GlobalSetting.Servidor + TasksMethodsModel.GetVinLpnsVo6Method, string.Empty));
            return await ProcessServiceAsync<VinLpnsVo6>(requestUri, filter, securityService);
        }
        public async Task<ServiceResponse<TaskStates>> GetTaskStates(ISecurityService securityService)
        {
            Uri requestUri = new Uri(string.Format(GlobalSetting.Servidor + TasksMethodsModel.GetTaskStatesMethod, string.Empty));
            // There is no filter, so the URL is the template address alone with no ? appended.
            return await ProcessServiceAsync<TaskStates>(requestUri, null, securityService);
        }
        public async Task<ServiceResponse<TmtQualityState>> GetQAStatesByOwner(string node, int id, ISecurityService securityService)
        {
            // string.Format runs twice. The inner pass fills the template's {0} with id and {1}
            // with node, so id 7 and node N1 put 7 and N1 in those slots. The outer pass treats
            // that result as a format string again, so braces in node throw FormatException. node
            // is inserted without URL encoding.
            Uri requestUri = new Uri(string.Format(GlobalSetting.Servidor + string.Format(TasksMethodsModel.GetQAStatesByOwnerMethod, id.ToString(), node), string.Empty));
            return await ProcessServiceAsync<TmtQualityState>(requestUri, null, securityService);
        }
        public async Task<ServiceResponse<string>> GetLpnNextCode(string node, ISecurityService securityService)
        {
            // Only {0} is filled here, with node, using the same two-pass formatting.
            Uri requestUri = new Uri(string.Format(GlobalSetting.Servidor + string.Format(TasksMethodsModel.GetLpnNextCodeMethod, node), string.Empty));
            return await ProcessServiceAsync<string>(requestUri, null, securityService);
        }
        public async Task<ServiceResponse<VibInboundOrderlinesVo1>> GetInboundOrderlines(string node, long id, ISecurityService securityService)
        {
            // Uses the same two-pass formatting as GetQAStatesByOwner, with the long id in {0} and
            // node in {1}.
            Uri requestUri = new Uri(string.Format(GlobalSetting.Servidor + string.Format(TasksMethodsModel.GetInboundOrderlinesMethod, id.ToString(), node), string.Empty));
            return await ProcessServiceAsync<VibInboundOrderlinesVo1>(requestUri, null, securityService);
        }
        public async Task<ServiceResponse<string>> GetInboundOrderlineDetail(InboundOrderlineDetailQuery filter, ISecurityService securityService)
        {
            Uri requestUri = new Uri(string.Format(GlobalSetting.Servidor + TasksMethodsModel.GetInboundOrderlineDetailMethod, string.Empty));
            return await ProcessServiceAsync<string>(requestUri, filter, securityService);
        }
        public async Task<ServiceResponse<VlyLocationsVo1>> GetVlyLocations(VlyLocationsVo1Query filter, ISecurityService securityService)
        {
            Uri requestUri = new Uri(string.Format(GlobalSetting.Servidor + TasksMethodsModel.GetVlyLocationsMethod, string.Empty));
            return await ProcessServiceAsync<VlyLocationsVo1>(requestUri, filter, securityService);
        }
        public async Task<ServiceResponse<VmtIteminboundWorksVo1>> GetIteminboundWorks(VmtIteminboundWorksVo1Query filter, ISecurityService securityService)
        {
            Uri requestUri = new Uri(string.Format(GlobalSetting.Servidor + TasksMethodsModel.GetIteminboundWorksMethod, string.Empty));
            return await ProcessServiceAsync<VmtIteminboundWorksVo1>(requestUri, filter, securityService);
        }
        public async Task<ServiceResponse<VmtTasksVo1>> GetUserTasks(VmtTasksVo1Query filter, ISecurityService securityService)
        {
            Uri requestUri = new Uri(string.Format(GlobalSetting.Servidor + TasksMethodsModel.GetUserTasksMethod, string.Empty));
            return await ProcessServiceAsync<VmtTasksVo1>(requestUri, filter, securityService);
        }
    }
}
