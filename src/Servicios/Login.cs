/*
 * Sends the login credentials as JSON to api/Usuario/Login without an ApiKey header. It hands back
 * the HTTP status, its description and the raw body in a TortatixResponse, leaving parsing and
 * success checks to the caller, since the code itself never checks the status.
 */
using Lib_Tortatix;
using Lib_Tortatix.Login;
using RestSharp;
using System.Text.Json;

namespace TorneRix.Servicios
{
    public class Login
    {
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
    }
}
