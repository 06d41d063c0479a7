/*
 * Sends GET and POST requests whose data travels only in the query string, through one private
 * helper that turns any outcome, including a thrown exception, into a Response.
 * GetUserByCodigoAcceso then parses a successful answer into an Empleado, while the punch call
 * hands back the raw text.
 */
namespace LocalizalosApp.Services
{
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;
    using LocalizalosApp.Classes;
    using LocalizalosApp.Models;
    using Newtonsoft.Json;

    /// <summary>
    /// Calls the company's API. Each address is the base URL, the service prefix and the controller,
    /// followed by the URL-escaped query.
    /// </summary>
    public class ApiService
    {
        public async Task<Response> GetUserByCodigoAcceso(string urlBase, string servicePrefix, string controller, string codigoAcceso, string telefono)
        {
            // Escaping keeps a value such as "a&b" from adding a parameter, since it is sent as
            // a%26b. A null code or phone throws ArgumentNullException before Send's try is
            // reached.
            var response = await Send(HttpMethod.Get, urlBase + servicePrefix + controller
                + "?codigoAcceso=" + Uri.EscapeDataString(codigoAcceso)
                + "&telefono=" + Uri.EscapeDataString(telefono));
            if (response.IsSuccess)
            {
                // Only a success is parsed; on failure Result keeps the server's text, or null
                // when the request threw. JSON that doesn't parse throws here, outside Send's try.
                response.Result = JsonConvert.DeserializeObject<Empleado>((string)response.Result);
            }
            return response;
        }

        public Task<Response> PostOrPutPunchadoByEmpleadoID(string urlBase, string servicePrefix, string controller, string empleadoId, string clienteId, string nombre, string actividadId, string latitud, string longitud, string comentario, string casetaId, string isBreak, string final)
        {
            // A POST with no body: every value, the flags included, goes in the URL, so each
            // argument must be non-null for EscapeDataString.
            return Send(HttpMethod.Post, urlBase + servicePrefix + controller
                + "?empleadoId=" + Uri.EscapeDataString(empleadoId)
                + "&clienteId=" + Uri.EscapeDataString(clienteId)
                + "&nombre=" + Uri.EscapeDataString(nombre)
                + "&actividadId=" + Uri.EscapeDataString(actividadId)
                + "&latitud=" + Uri.EscapeDataString(latitud)
                + "&longitud=" + Uri.EscapeDataString(longitud)
                + "&comentario=" + Uri.EscapeDataString(comentario)
                + "&casetaId=" + Uri.EscapeDataString(casetaId)
                + "&isBreak=" + Uri.EscapeDataString(isBreak)
                + "&final=" + Uri.EscapeDataString(final));
        }

        /// <summary>
        /// On success Result holds the answer's text; on failure Message holds the server's text or
        /// the error's.
        /// </summary>
        async Task<Response> Send(HttpMethod method, string url)
        {
            try
            {
                using (var client = new HttpClient())
                using (var answer = await client.SendAsync(new HttpRequestMessage(method, url)))
                {
                    // The body is read whatever the status, so a 4xx or 5xx answer's body reaches
                    // the caller as Message.
                    var text = await answer.Content.ReadAsStringAsync();
                    return new Response
                    {
                        IsSuccess = answer.IsSuccessStatusCode,
                        Message = answer.IsSuccessStatusCode ? null : text,
                        Result = text,
                    };
                }
            }
            catch (Exception ex)
            {
                // Network errors, timeouts and malformed addresses land here, leaving Result null.
                return new Response
                {
                    IsSuccess = false,
                    Message = ex.Message,
                };
            }
        }
    }
}
