/*
 * Declares the sign-in calls: listing database nodes, logging in, refreshing a token and checking
 * the API answers; only node listing is asynchronous.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Access;
using Dalvodex.Entity.Common.Models.Responses;
using System.Threading.Tasks;

namespace Dalvodex.App.Services
{
    public interface ISecurityService
    {
        Task<ServiceResponse<TmtnDatabaseNode>> GetNodesAsync();
        ServiceResponse<LoginModel> Login(LoginModelQuery loginModelQuery);
        ServiceResponse<LoginModel> Refresh(RefreshTokenQuery refreshToquenQuery);
        ServiceResponse<bool> GetResponse();
    }
}
