/*
 * Passes node-list and login calls straight through to the injected ISecurityService and does no
 * connection check of its own. Results, including error statuses, come back from that service
 * unchanged.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Access;
using Dalvodex.Entity.Common.Models.Responses;
using System.Threading.Tasks;

namespace Dalvodex.App.Services
{
    public class AdmSecurityService
    {
        private ISecurityService restService;

        public AdmSecurityService(ISecurityService service)
        {
            restService = service;
        }

        public async Task<ServiceResponse<TmtnDatabaseNode>> GetNodesAsync()
        {
            return await restService.GetNodesAsync();
        }

        public ServiceResponse<LoginModel> Login(LoginModelQuery loginModelQuery)
        {
            return restService.Login(loginModelQuery);
        }
    }
}
