/*
 * Envelope for service results. meta, data and error are null until set. The constructor marks the
 * response successful, and the two helper methods switch it to a 400 or 500 error.
 */
using Dalvodex.Entity.Common.Models.Responses.Entities;

namespace Dalvodex.Entity.Common.Models.Responses
{
    public class ServiceResponse<T>
    {
        public ServiceResponse()
        {
            status = 200;
            message = "Consulta exitosa";
        }

        public meta meta { get; set; }
        public data<T> data { get; set; }

        public string message { get; set; }

        public error error { get; set; }

        public int status { get; set; }

        public void AgregarBadRequest(string mensaje)
        {
            // status is set first because error_code is read from it. Only status and error
            // change, and message keeps its earlier text.
            status = 400;
            error = new error()
            {
                error_code = status.ToString(),
                error_msg = mensaje
            };
        }

        public void AgregarInternalServerError(string mensaje)
        {
            status = 500;
            error = new error()
            {
                error_code = status.ToString(),
                error_msg = mensaje
            };
        }


    }
}
