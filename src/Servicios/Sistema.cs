/*
 * Fetches a named parameter list from the REST API with the session ApiKey, parsing the body
 * without checking the status code.
 */
using Lib_Tortatix.Sistema;
using RestSharp;
using System.Text.Json;

namespace TorneRix.Servicios
{
    public class Sistema
    {
        /// <summary>
        /// A non-JSON error body throws JsonException and a null body throws ArgumentNullException;
        /// only a literal null becomes an empty list.
        /// </summary>
        public static async Task<List<ParametrosLstDet>> GetParametrosLst(string Parametro)
        {
            var client = new RestClient(Util.UrlAPI, configureRestClient: (s) =>
            {
                s.MaxTimeout = -1;
            });
            RestRequest request = new RestRequest("/api/Sistema/GetParametrosLst/" + Parametro, Method.Get);
            request.AddHeader("ApiKey", TorneRix.Servicios.Util.SessionUsr.apiKey);
            RestResponse response = await client.ExecuteAsync(request);
            List<ParametrosLstDet>? Parametros = JsonSerializer.Deserialize<List<ParametrosLstDet>?>(response.Content);
            if (Parametros == null)
            {
                Parametros = new List<ParametrosLstDet>();
            }
            return Parametros;
        }
    }
}
