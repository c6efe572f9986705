/*
 * Calls the API's security endpoints on top of BaseProcessService. GetNodesAsync is an anonymous
 * async GET. Login and Refresh post their query synchronously through ProcessService. GetResponse
 * does a synchronous GET and adds the stored bearer token itself.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Access;
using Dalvodex.App.Models.ApiRequest;
using Dalvodex.Entity.Common.Models.Responses;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Dalvodex.App.Services
{
    public class SecurityService : BaseProcessService, ISecurityService
    {
        /// <summary>
        /// webRequest and serializerOptions hide the base class fields of the same names; the base
        /// methods only use their own.
        /// </summary>
        HttpClient client;
        /// <summary>
        /// Login, Refresh and GetResponse each replace this field with a fresh request before using
        /// it, so nothing carries over between calls.
        /// </summary>
        HttpWebRequest webRequest;
        System.Text.Json.JsonSerializerOptions serializerOptions;

        public SecurityService()
        {
            client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Clear();
            client.Timeout = TimeSpan.FromMilliseconds(GlobalSetting.TimeOut);
            client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            serializerOptions = new System.Text.Json.JsonSerializerOptions
            {
                PropertyNamingPolicy = System.Text.Json.JsonNamingPolicy.CamelCase,
                WriteIndented = true
            };
        }

        public async Task<ServiceResponse<TmtnDatabaseNode>> GetNodesAsync()
        {
            // The joined address is used as a format string with {0} set to empty, so a stray
            // brace in it makes string.Format throw. Passing null as the security service sends
            // the request without an Authorization header.
            Uri requestUri = new Uri(string.Format(GlobalSetting.Servidor + SecurityMethodsModel.GetNodesMethod, string.Empty));
            return await ProcessServiceAsync<TmtnDatabaseNode>(requestUri, null, null);
        }

        public ServiceResponse<LoginModel> Login(LoginModelQuery loginModelQuery)
        {

            // No Authorization header is added; ProcessService writes the query as the JSON POST
            // body.
            webRequest = WebRequest.Create(GlobalSetting.Servidor + SecurityMethodsModel.LoginMethod) as HttpWebRequest;

            webRequest.Method = HTTPTypeMethodsModel.Post;

            return ProcessService<LoginModel>(loginModelQuery, webRequest);
        }

        public ServiceResponse<LoginModel> Refresh(RefreshTokenQuery refreshToquenQuery)
        {

            webRequest = WebRequest.Create(GlobalSetting.Servidor + SecurityMethodsModel.RefreshTokenMethod) as HttpWebRequest;

            webRequest.Method = HTTPTypeMethodsModel.Post;

            return ProcessService<LoginModel>(refreshToquenQuery, webRequest);
        }

        public ServiceResponse<bool> GetResponse()
        {

            webRequest = WebRequest.Create(GlobalSetting.Servidor + SecurityMethodsModel.GetResponseMethod) as HttpWebRequest;

            webRequest.Method = HTTPTypeMethodsModel.Get;

            // The token is added here because ProcessService sets no auth header itself.
            // GlobalSetting's Login must already hold an accessToken, or this line throws before
            // ProcessService's try block is reached.
            webRequest.Headers.Add("Authorization", "Bearer " + GlobalSetting.GetInstance().Login.accessToken.token);

            return ProcessService<bool>(null, webRequest);
        }
    }
}
