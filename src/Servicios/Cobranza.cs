/*
 * Wraps the collection endpoints of the REST API. Each static method builds its own RestClient on
 * Util.UrlAPI, attaches the ApiKey from Util.SessionUsr, sends one request and turns the JSON
 * reply into a library type. Every call reads Util.SessionUsr.apiKey, so that session value must
 * be set before any of them is used. All methods except SetCreditoCliente follow one rule: a
 * status other than 200 throws an Exception whose message is the response body, while a 200 with
 * no body, or a body of the JSON literal null, yields an empty list or a default object instead of
 * null. SetCreditoCliente never checks the status and folds any failure into the returned
 * TortatixResponse2.
 */
using Lib_Tortatix;
using Lib_Tortatix.Cobranza;
using RestSharp;
using System.Net;
using System.Text.Json;

namespace TorneRix.Servicios
{
    /// <summary>
    /// Holds no fields; each method creates a fresh client per call and shares nothing but the
    /// static session values it reads.
    /// </summary>
    public class Cobranza
    {
        /// <summary>
        /// The client id becomes the last path segment, e.g. cliente 15 requests
        /// /api/Cobranza/GetContactosCliente/15.
        /// </summary>
        public static async Task<List<ContactoCliente>> GetContactosCliente(int cliente)
        {
            // A new client with this same option is built on every call in this class rather than
            // reused between calls.
            var client = new RestClient(Util.UrlAPI, configureRestClient: (s) =>
            {
                s.MaxTimeout = -1;
            });
            RestRequest request = new RestRequest($"/api/Cobranza/GetContactosCliente/{cliente}", Method.Get);

            request.AddHeader("ApiKey", TorneRix.Servicios.Util.SessionUsr.apiKey);
            RestResponse response = await client.ExecuteAsync(request);
            // Starts null so the fallback below covers both an absent body and a body that parses
            // to null.
            List<ContactoCliente>? Contactos = null;
            if (response != null)
            {
                // Only exactly 200 counts as success: a 201 or 204 reply also reaches the throw,
                // with the body, possibly empty, as the exception message.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // Guarding null keeps null away from JsonSerializer.Deserialize, which rejects
                    // it with ArgumentNullException; an empty string body still throws
                    // JsonException.
                    if (response.Content != null)
                    {
                        Contactos = JsonSerializer.Deserialize<List<ContactoCliente>?>(response.Content);
                    }
                }
                else
                { throw new Exception(response.Content); }
            }
            // The method either throws or returns a non-null list, so callers cannot tell an empty
            // result from a missing body.
            if (Contactos == null)
            {
                Contactos = new List<ContactoCliente>();
            }
            return Contactos;
        }
        /// <summary>
        /// The argument becomes the final path segment as given, e.g. "ABC" requests
        /// /api/Cobranza/GetParametrosLst/ABC.
        /// </summary>
        public static async Task<List<Configuraciones.ConfDet>> GetParametrosCobranza(string Parametro)
        {
            var client = new RestClient(Util.UrlAPI, configureRestClient: (s) =>
            {
                s.MaxTimeout = -1;
            });
            RestRequest request = new RestRequest("/api/Cobranza/GetParametrosLst/" + Parametro, Method.Get);
            request.AddHeader("ApiKey", TorneRix.Servicios.Util.SessionUsr.apiKey);
            RestResponse response = await client.ExecuteAsync(request);
            List<Configuraciones.ConfDet>? Parametros = null;
            if (response != null)
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    if (response.Content != null)
                    {
                        Parametros = JsonSerializer.Deserialize<List<Configuraciones.ConfDet>?>(response.Content);
                    }
                }
                else
                { throw new Exception(response.Content); }
            }
            if (Parametros == null)
            {
                Parametros = new List<Configuraciones.ConfDet>();
            }
            return Parametros;
        }
        /// <summary>
        /// The endpoint called is GetClientesCredito, and the reply is read as a list of
        /// Lib_Tortatix.Cliente.Cliente.
        /// </summary>
        public static async Task<List<Lib_Tortatix.Cliente.Cliente>> GetClientesCobranza()
        {
            var client = new RestClient(Util.UrlAPI, configureRestClient: (s) =>
            {
                s.MaxTimeout = -1;
            });
            RestRequest request = new RestRequest("/api/Cobranza/GetClientesCredito", Method.Get);

            request.AddHeader("ApiKey", Servicios.Util.SessionUsr.apiKey);
            RestResponse response = await client.ExecuteAsync(request);
            List<Lib_Tortatix.Cliente.Cliente>? Clientes = null;
            if (response != null)
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    if (response.Content != null)
                    {
                        Clientes = JsonSerializer.Deserialize<List<Lib_Tortatix.Cliente.Cliente>?>(response.Content);
                    }
                }
                else
                { throw new Exception(response.Content); }
            }
            if (Clientes == null)
            {
                Clientes = new List<Lib_Tortatix.Cliente.Cliente>();
            }
            return Clientes;
        }

        /// <summary>
        /// Posts the contact serialized with default System.Text.Json options and returns the
        /// contact parsed from the reply; on a 200 with no body the caller gets a blank
        /// ContactoCliente, not the one it sent.
        /// </summary>
        public static async Task<Lib_Tortatix.Cobranza.ContactoCliente> SetContactosCliente(Lib_Tortatix.Cobranza.ContactoCliente contacto)
        {
            var client = new RestClient(Util.UrlAPI, configureRestClient: (s) =>
            {
                s.MaxTimeout = -1;
            });
            RestRequest request = new RestRequest("/api/Cobranza/SetContactosCliente", Method.Post);

            request.AddHeader("ApiKey", Servicios.Util.SessionUsr.apiKey);
            // The Content-Type header is set explicitly as well as passing DataFormat.Json to
            // AddStringBody.
            request.AddHeader("Content-Type", "application/json");
            string StringJson = JsonSerializer.Serialize(contacto);
            request.AddStringBody(StringJson, DataFormat.Json);
            RestResponse response = await client.ExecuteAsync(request);
            ContactoCliente? result = null;
            if (response != null)
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    if (response.Content != null)
                    {
                        result = JsonSerializer.Deserialize<ContactoCliente?>(response.Content);
                    }
                }
                else
                { throw new Exception(response.Content); }
            }
            if (result == null)
            {
                result = new ContactoCliente();
            }
            return result;
        }
        /// <summary>
        /// A non-200 status throws; otherwise the TortatixResponse2 from the body is returned, or a
        /// default one when the body is empty.
        /// </summary>
        public static async Task<TortatixResponse2> SetPagoCliente(Lib_Tortatix.Cobranza.Pagos Pago)
        {
            var client = new RestClient(Util.UrlAPI, configureRestClient: (s) =>
            {
                s.MaxTimeout = -1;
            });
            RestRequest request = new RestRequest("/api/Cobranza/SetPagoCliente", Method.Post);

            request.AddHeader("ApiKey", Servicios.Util.SessionUsr.apiKey);
            request.AddHeader("Content-Type", "application/json");
            string StringJson = JsonSerializer.Serialize(Pago);
            request.AddStringBody(StringJson, DataFormat.Json);
            RestResponse response = await client.ExecuteAsync(request);
            TortatixResponse2? result = null;
            if (response != null)
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    if (response.Content != null)
                    {
                        result = JsonSerializer.Deserialize<TortatixResponse2?>(response.Content);
                    }
                }
                else
                { throw new Exception(response.Content); }
            }
            if (result == null)
            {
                result = new TortatixResponse2();
            }
            return result;
        }
        /// <summary>
        /// Same read pattern as the other list getters: a non-200 status throws, and a missing body
        /// gives an empty list.
        /// </summary>
        public static async Task<List<VistaTotalCreditos>> GetVistaTotalCreditos()
        {
            var client = new RestClient(Util.UrlAPI, configureRestClient: (s) =>
            {
                s.MaxTimeout = -1;
            });
            RestRequest request = new RestRequest("/api/Cobranza/GetVistaTotalCreditos", Method.Get);

            request.AddHeader("ApiKey", Servicios.Util.SessionUsr.apiKey);
            RestResponse response = await client.ExecuteAsync(request);
            List<VistaTotalCreditos>? Creditos = null;
            if (response != null)
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    if (response.Content != null)
                    {
                        Creditos = JsonSerializer.Deserialize<List<VistaTotalCreditos>?>(response.Content);
                    }
                }
                else
                { throw new Exception(response.Content); }
            }
            if (Creditos == null)
            {
                Creditos = new List<VistaTotalCreditos>();
            }
            return Creditos;
        }
        /// <summary>
        /// Unlike the other setters, this one does no status check. A non-200 reply whose body
        /// parses as TortatixResponse2 is returned as is. Any exception, from the network call or
        /// from parsing, is caught and turned into a response with statusCode NotFound and the
        /// exception text in msg. For example, a body that is not JSON makes Deserialize throw, so
        /// the caller gets NotFound plus the JsonException message instead of an exception.
        /// </summary>
        public static async Task<TortatixResponse2> SetCreditoCliente(Lib_Tortatix.Cobranza.Deudas Credito)
        {
            // Declared outside the try so both the catch block and the final fallback can set it.
            TortatixResponse2 result = null;
            try
            {
                var client = new RestClient(Util.UrlAPI, configureRestClient: (s) =>
                {
                    s.MaxTimeout = -1;
                });
                RestRequest request = new RestRequest("/api/Cobranza/SetCreditoCliente", Method.Post);

                request.AddHeader("ApiKey", Servicios.Util.SessionUsr.apiKey);
                request.AddHeader("Content-Type", "application/json");
                string StringJson = JsonSerializer.Serialize(Credito);
                request.AddStringBody(StringJson, DataFormat.Json);
                RestResponse response = await client.ExecuteAsync(request);
                if (response.Content != null)
                {
                    result = JsonSerializer.Deserialize<TortatixResponse2?>(response.Content);
                }
            }
            catch (Exception ex)
            {
                if (result == null)
                {
                    result = new TortatixResponse2();
                }
                // NotFound is used for every caught failure whatever the real cause, so only msg
                // tells the causes apart.
                result.statusCode = HttpStatusCode.NotFound;
                result.msg = ex.Message;
            }
            // Reached when the body was null or the JSON was the literal null; the caller then
            // gets a default TortatixResponse2.
            if (result == null)
            {
                result = new TortatixResponse2();
            }
            return result;
        }
    }
}
