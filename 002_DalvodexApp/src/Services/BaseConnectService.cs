using Dalvodex.Entity.Common.Models.Responses;

namespace Dalvodex.App.Services
{
    /// <summary>
    /// Base of the legacy services that first check that the API answers and the session's token
    /// is accepted.
    /// </summary>
    public class BaseConnectService
    {
        private readonly ISecurityService securityService;

        public BaseConnectService(ISecurityService pSecurityService)
        {
            securityService = pSecurityService;
        }

        public ServiceResponse<bool> TryConnectAuthenticateService()
        {
            return securityService.GetResponse();
        }
    }
}
