/*
 * Shared HTTP plumbing for the API clients. Failures inside the request are folded into the
 * status, message and error of a ServiceResponse<T> instead of being thrown. ProcessService drives
 * a caller-built HttpWebRequest synchronously and writes the query as a JSON body.
 * ProcessServiceAsync sends a GET with the query flattened into the URL by GetQueryString, and
 * ProcessServicePostAsync posts the query as JSON. Both async methods create and dispose their own
 * HttpClient per call and add a bearer token from the GlobalSetting login only when a security
 * service is passed. Responses are parsed with the camelCase options built in the constructor.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;
using Dalvodex.Entity.Common.Models.Responses;
using Dalvodex.Entity.Common.Models.Responses.Entities;

namespace Dalvodex.App.Services
{
    public class BaseProcessService
    {
        //Json Options
        JsonSerializerOptions serializerOptions;
        /// <summary>
        /// These options are used only to read responses: the camelCase policy maps a property such
        /// as Status to the JSON name status. Outgoing bodies are serialized with default options,
        /// which keep the declared property names.
        /// </summary>
        public BaseProcessService()
        {
            //Json Options
            serializerOptions = new JsonSerializerOptions
            {
                PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
                WriteIndented = true
            };
        }
        /// <summary>
        /// Procesa llamadas a la api con parametros en el cuerpo de la peticion.
        /// </summary>
        /// <typeparam name="T"> tipo de objeto que espera la api como respuesta</typeparam>
        /// <param name="Query">objeto con los parámetros de la api; si no tiene parámetros enviar nulo. Ejemplo. new { idMessage = 1, idClient = 1 }</param>
        /// <param name="webRequest">peticion ya creada con la dirección y el método de la api</param>
        /// <returns>respuesta de la api como ServiceResponse</returns>
        public ServiceResponse<T> ProcessService<T>(object Query, HttpWebRequest webRequest)
        {
            // The catch blocks return this object as is, so error results carry only the fields
            // set there.
            ServiceResponse<T> serviceResponse = new ServiceResponse<T>();

            try
            {

                // Headers and timeout must be set before GetRequestStream or GetResponse, because
                // the request cannot change once sending starts. GlobalSetting.TimeOut is taken as
                // milliseconds here, which matches the FromMilliseconds conversion in the async
                // methods.
                webRequest.KeepAlive = true;

                //Define el contenido de la peticion
                webRequest.ContentType = GlobalSetting.ContentTypeJson;

                //Define el tiempo timeOut para la respuesta
                webRequest.Timeout = GlobalSetting.TimeOut;

                string text = string.Empty;

                //Llenar el objeto query
                if (Query != null)
                {
                    // The body must be fully written and the stream closed before GetResponse,
                    // which is why the response is read inside this block. HttpWebRequest refuses
                    // a body for GET, so a GET request with a non-null Query throws here and lands
                    // in the general catch as 400.
                    using (var streamWriter = new StreamWriter(webRequest.GetRequestStream()))
                    {
                        // Serialized with default options rather than serializerOptions, so
                        // property names go out exactly as declared in the query type.
                        string json = JsonSerializer.Serialize(Query, (JsonSerializerOptions)null);
                        streamWriter.Write(json);
                        streamWriter.Flush();
                        streamWriter.Close();
                        // An HTTP error status makes GetResponse throw a WebException whose
                        // message contains the code, such as (401); that text is what the 401
                        // check below matches.
                        var httpResponse = (HttpWebResponse)webRequest.GetResponse();
                        using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                        {
                            text = streamReader.ReadToEnd();
                        }
                    }
                }
                else
                {
                    // Query is null here, so no body is sent and the request goes out through
                    // GetResponse alone.
                    var httpResponse = (HttpWebResponse)webRequest.GetResponse(); ;

                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        text = streamReader.ReadToEnd();
                    }
                }

                // A body that is not valid JSON for ServiceResponse<T> throws JsonException, which
                // the general catch reports as 400.
                serviceResponse = JsonSerializer.Deserialize<ServiceResponse<T>>(text, serializerOptions);

            }
            catch (WebException webEx)
            {
                // Failures are classified by message text, ignoring case: a message containing
                // timed out gives 504, one containing 401 gives 401, and anything else gives 400.
                if (webEx.Message.ToLower().IndexOf("timed out") != -1)
                {
                    serviceResponse.status = 504;
                    serviceResponse.message = "Connection WebException";
                    serviceResponse.error = new error
                    {
                        error_code = "504",
                        error_msg = "Api conection TimeOut WebException:" + webEx.Message
                    };
                }
                else if (webEx.Message.ToLower().IndexOf("401") != -1)
                {
                    serviceResponse.status = (int)HttpStatusCode.Unauthorized;
                    serviceResponse.message = "Unauthorized WebException";
                    serviceResponse.error = new error
                    {
                        error_code = "401",
                        error_msg = "Unauthorized WebException:" + webEx.Message
                    };
                }
                else
                {
                    serviceResponse.status = 400;
                    serviceResponse.message = "Unexpected WebException";
                    serviceResponse.error = new error
                    {
                        error_code = "400",
                        error_msg = "Unexpected WebException:" + webEx.Message
                    };
                }
                // Abort releases the request after a failure. The async methods have no equivalent
                // step because their client is disposed when the call ends.
                webRequest.Abort();
            }
            catch (Exception ex)
            {
                // Any failure that is not a WebException, including JSON parse errors, also
                // becomes 400. The message reads Unexpected WebException in this branch too, so
                // error.error_msg, which starts with Unexpected Exception:, is what tells the two
                // cases apart.
                serviceResponse.status = 400;
                serviceResponse.message = "Unexpected WebException";
                serviceResponse.error = new error
                {
                    error_code = "400",
                    error_msg = "Unexpected Exception:" + ex.Message
                };
                webRequest.Abort();
            }

            return serviceResponse;
        }
        /// <summary>
        /// Procesa llamadas a la api con parametros en en la url.
        /// </summary>
        /// <typeparam name="T"> tipo de objeto que espera la api como respuesta</typeparam>
        /// <param name="uri">dirección de la api</param>
        /// <param name="Query">objeto con los parámetros de la api; si no tiene parámetros enviar nulo. Ejemplo. new { idMessage = 1, idClient = 1 }</param>
        /// <returns>respuesta de la api como ServiceResponse</returns>
        public async Task<ServiceResponse<T>> ProcessServiceAsync<T>(Uri uri, object Query, ISecurityService securityService)
        { 
            var serviceResponse = new ServiceResponse<T>();
            // This is read before the try block. When securityService is non-null, the stored
            // login must already hold an access token, because a null here throws out of the
            // method instead of becoming a ServiceResponse.
            var login = GlobalSetting.GetInstance().Login;
            // A new HttpClient is built for every call and disposed when the call ends.
            using var client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Clear();
            client.Timeout = TimeSpan.FromMilliseconds(GlobalSetting.TimeOut);
            client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            // securityService serves only as a switch for this header; none of its members are
            // called. GetNodesAsync passes null to make an anonymous call.
            if (securityService is not null)
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", login.accessToken.token);
            }

            try
            {
                if (Query is not null)
                {
                    // The query string is appended after AbsoluteUri: with new { idMessage = 1,
                    // idClient = 1 }, a base address B becomes B?idMessage=1&idClient=1.
                    uri = new Uri(uri.AbsoluteUri + "?" + GetQueryString(Query));
                }

                HttpResponseMessage response = await client.GetAsync(uri);
                // On a non-2xx status the body is not read. status takes the numeric code and
                // message takes the enum name, so 404 gives NotFound.
                if (response.IsSuccessStatusCode)
                {
                    var contentRes = await response.Content.ReadAsStringAsync();
                    serviceResponse = JsonSerializer.Deserialize<ServiceResponse<T>>(contentRes, serializerOptions);
                }
                else
                {
                    serviceResponse.status = (int)response.StatusCode;
                    serviceResponse.message = response.StatusCode.ToString();
                }
            }
            catch (WebException webEx)
            {
                // Uses the same message-based mapping as ProcessService. HttpClient itself reports
                // failures mainly as HttpRequestException, or as TaskCanceledException once
                // client.Timeout elapses, and both reach the general catch as 400.
                if (webEx.Message.ToLower().IndexOf("timed out") != -1)
                {
                    serviceResponse.status = 504;
                    serviceResponse.message = "Connection WebException";
                    serviceResponse.error = new error
                    {
                        error_code = "504",
                        error_msg = "Api conection TimeOut WebException:" + webEx.Message
                    };
                }
                else if (webEx.Message.ToLower().IndexOf("401") != -1)
                {
                    serviceResponse.status = (int)HttpStatusCode.Unauthorized;
                    serviceResponse.message = "Unauthorized WebException";
                    serviceResponse.error = new error
                    {
                        error_code = "401",
                        error_msg = "Unauthorized WebException:" + webEx.Message
                    };
                }
                else
                {
                    serviceResponse.status = 400;
                    serviceResponse.message = "Unexpected WebException";
                    serviceResponse.error = new error
                    {
                        error_code = "400",
                        error_msg = "Unexpected WebException:" + webEx.Message
                    };
                }
            }
            catch (Exception ex)
            {
                serviceResponse.status = 400;
                serviceResponse.message = "Unexpected WebException";
                serviceResponse.error = new error
                {
                    error_code = "400",
                    error_msg = "Unexpected Exception:" + ex.Message
                };
            }

            return serviceResponse;
        }

        /// <summary>
        /// Procesa llamadas a la api con parametros en en la url en llamadas de tipo POST.
        /// </summary>
        /// <typeparam name="T"> tipo de objeto que espera la api como respuesta</typeparam>
        /// <param name="uri">dirección de la api</param>
        /// <param name="Query">objeto con los parámetros de la api; si no tiene parámetros enviar nulo. Ejemplo. new { idMessage = 1, idClient = 1 }</param>
        /// <returns>respuesta de la api como ServiceResponse</returns>
        public async Task<ServiceResponse<T>> ProcessServicePostAsync<T>(Uri uri, object Query, ISecurityService securityService)
        {
            var serviceResponse = new ServiceResponse<T>();
            var login = GlobalSetting.GetInstance().Login;
            // Follows the same rules as ProcessServiceAsync: a client per call, and a bearer token
            // that requires a stored login whenever securityService is non-null.
            using var client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Clear();
            client.Timeout = TimeSpan.FromMilliseconds(GlobalSetting.TimeOut);
            client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            if (securityService is not null)
            {
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", login.accessToken.token);
            }

            try
            {
                // Query goes into the body with default serializer options, and a null Query is
                // sent as the literal JSON null. StringContent labels its content text/plain, so
                // the next line replaces the type with application/json.
                HttpContent content = new StringContent(JsonSerializer.Serialize(Query, (JsonSerializerOptions)null), Encoding.UTF8);
                content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");

                HttpResponseMessage response = await client.PostAsync(uri, content);
                if (response.IsSuccessStatusCode)
                {
                    var contentRes = await response.Content.ReadAsStringAsync();
                    serviceResponse = JsonSerializer.Deserialize<ServiceResponse<T>>(contentRes, serializerOptions);
                }
                else
                {
                    serviceResponse.status = (int)response.StatusCode;
                    serviceResponse.message = response.StatusCode.ToString();
                }
            }
            catch (WebException webEx)
            {
                if (webEx.Message.ToLower().IndexOf("timed out") != -1)
                {
                    serviceResponse.status = 504;
                    serviceResponse.message = "Connection WebException";
                    serviceResponse.error = new error
                    {
                        error_code = "504",
                        error_msg = "Api conection TimeOut WebException:" + webEx.Message
                    };
                }
                else if (webEx.Message.ToLower().IndexOf("401") != -1)
                {
                    serviceResponse.status = (int)HttpStatusCode.Unauthorized;
                    serviceResponse.message = "Unauthorized WebException";
                    serviceResponse.error = new error
                    {
                        error_code = "401",
                        error_msg = "Unauthorized WebException:" + webEx.Message
                    };
                }
                else
                {
                    serviceResponse.status = 400;
                    serviceResponse.message = "Unexpected WebException";
                    serviceResponse.error = new error
                    {
                        error_code = "400",
                        error_msg = "Unexpected WebException:" + webEx.Message
                    };
                }
            }
            catch (Exception ex)
            {
                serviceResponse.status = 400;
                serviceResponse.message = "Unexpected WebException";
                serviceResponse.error = new error
                {
                    error_code = "400",
                    error_msg = "Unexpected Exception:" + ex.Message
                };
            }

            return serviceResponse;
        }

        /// <summary>
        /// Builds name=value pairs from the object's public properties via reflection. Null values
        /// are skipped, each value's ToString() is URL-encoded, and names are not encoded. For
        /// example, new { node = "A B", id = 5, tag = (string)null } gives node=A+B&amp;id=5. An
        /// object with no non-null properties yields an empty string, which leaves a bare ? on the
        /// URL. Values are formatted by the current culture, so decimals and dates may vary by
        /// device.
        /// </summary>
        public string GetQueryString(object obj)
        {
            var properties = from p in obj.GetType().GetProperties()
                             where p.GetValue(obj, null) != null
                             select p.Name + "=" + HttpUtility.UrlEncode(p.GetValue(obj, null).ToString());

            return String.Join("&", properties.ToArray());
        }

    }
}
