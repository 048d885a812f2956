/*
 * Calls the billing endpoints and the login endpoint of the REST API, each method building its own
 * RestClient on Util.UrlAPI and sending one JSON POST. The emission and listing calls attach the
 * session ApiKey, parse the reply without looking at the status code, and write the raw body to
 * the console. On any exception they write the message and full trace before rethrowing it.
 * IniciarSesion instead returns the raw status, description and body without parsing.
 */
using Lib_Tortatix;
using Lib_Tortatix.Facturacion;
using Lib_Tortatix.Login;
using Lib_Tortatix.SimpleFactura.ListarDTE;
using RestSharp;
using System.Text.Json;

namespace TorneRix.Servicios
{
    public class Facturacion
    {
        /// <summary>
        /// Sends no ApiKey header, and the code does not check the status; the caller must inspect
        /// StatusCode and parse Data, which holds the unparsed JSON body. Same request as
        /// Login.IniciarSesion.
        /// </summary>
        public static async Task<TortatixResponse> IniciarSesion(LoginDTO login)
        {
            var client = new RestClient(Util.UrlAPI, configureRestClient: (s) =>
            {
                s.MaxTimeout = -1;
            });
            RestRequest request = new RestRequest("api/Usuario/Login", Method.Post);
            request.AddHeader("Content-Type", "application/json");
            string StringJson = JsonSerializer.Serialize(login);
            request.AddStringBody(StringJson, DataFormat.Json);
            RestResponse response = await client.ExecuteAsync(request);

            return new TortatixResponse
            {
                StatusCode = response.StatusCode,
                Msg = response.StatusDescription,
                Data = response.Content,
            };
        }
        /// <summary>
        /// Posts the document to PostEmitirDte. A reply of the JSON literal null yields a default
        /// TortatixResponse2, while a null body makes Deserialize throw ArgumentNullException,
        /// which is logged and rethrown.
        /// </summary>
        public static async Task<TortatixResponse2> EmitirFactura(FacturaElectronica Dte)
        {
            try
            {
                var client = new RestClient(Util.UrlAPI, configureRestClient: (s) =>
                {
                    s.MaxTimeout = -1;
                });
                RestRequest request = new RestRequest("api/Facturacion/PostEmitirDte", Method.Post);
                request.AddHeader("ApiKey", Util.SessionUsr.apiKey);
                request.AddHeader("Content-Type", "application/json");
                string StringJson = JsonSerializer.Serialize(Dte);
                request.AddStringBody(StringJson, DataFormat.Json);
                RestResponse response = await client.ExecuteAsync(request);
                // The raw reply is written to the console before parsing, so it is visible even
                // when parsing fails.
                Console.WriteLine(response.Content);


                // Parsed without checking the status code, so an error reply that does not parse
                // as TortatixResponse2 throws JsonException and is rethrown below.
                TortatixResponse2? result = JsonSerializer.Deserialize<TortatixResponse2?>(response.Content);
                if (result == null)
                {
                    result = new TortatixResponse2();
                }
                return result;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Console.WriteLine("======================================");
                Console.WriteLine(ex.ToString());
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }
        /// <summary>
        /// Same flow as EmitirFactura, aimed at PostEmitirGuia with a GuiaElectronica. The status
        /// code is not checked, so an error body must still parse as TortatixResponse2 or the call
        /// throws.
        /// </summary>
        public static async Task<TortatixResponse2> EmitirGuia(GuiaElectronica Dte)
        {
            try
            {
                var client = new RestClient(Util.UrlAPI, configureRestClient: (s) =>
                {
                    s.MaxTimeout = -1;
                });
                RestRequest request = new RestRequest("api/Facturacion/PostEmitirGuia", Method.Post);
                request.AddHeader("ApiKey", Util.SessionUsr.apiKey);
                request.AddHeader("Content-Type", "application/json");
                string StringJson = JsonSerializer.Serialize(Dte);
                request.AddStringBody(StringJson, DataFormat.Json);
                RestResponse response = await client.ExecuteAsync(request);
                Console.WriteLine(response.Content);


                TortatixResponse2? result = JsonSerializer.Deserialize<TortatixResponse2?>(response.Content);
                if (result == null)
                {
                    result = new TortatixResponse2();
                }
                return result;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Console.WriteLine("======================================");
                Console.WriteLine(ex.ToString());
                throw;
            }
        }
        /// <summary>
        /// Uses POST although the endpoint is named GetListarDte, since the ListarDtes filter
        /// travels in the JSON body. The reply is read as ResponseListaDte, or a default one for a
        /// literal null.
        /// </summary>
        public static async Task<ResponseListaDte> ListarDTE(ListarDtes Dte)
        {
            try
            {
                var client = new RestClient(Util.UrlAPI, configureRestClient: (s) =>
                {
                    s.MaxTimeout = -1;
                });
                RestRequest request = new RestRequest("api/Facturacion/GetListarDte", Method.Post);
                request.AddHeader("ApiKey", Util.SessionUsr.apiKey);
                request.AddHeader("Content-Type", "application/json");
                string StringJson = JsonSerializer.Serialize(Dte);
                request.AddStringBody(StringJson, DataFormat.Json);

                RestResponse response = await client.ExecuteAsync(request);
                Console.WriteLine(response.Content);
                ResponseListaDte? result = JsonSerializer.Deserialize<ResponseListaDte?>(response.Content);
                if (result == null)
                {
                    result = new ResponseListaDte();
                }
                return result;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Console.WriteLine("======================================");
                Console.WriteLine(ex.ToString());
                throw;
            }
        }
    }
}
