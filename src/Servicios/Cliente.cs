/*
 * Calls three client endpoints of the REST API at Util.UrlAPI, each through a new RestClient with
 * the ApiKey header read from Util.SessionUsr. Every method follows one pattern: a 200 OK reply is
 * deserialized with System.Text.Json, any other status throws an Exception whose message is the
 * reply body, and a null result becomes an empty object or list. Each method therefore either
 * throws or returns a non-null value.
 */
using Lib_Tortatix.Cliente;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;

namespace TorneRix.Servicios
{
    public class Cliente
    {
        public static async Task<Lib_Tortatix.Cliente.Cliente> GetCliente(GetClienteModel cliente)
        {
            var options = new RestClientOptions(Util.UrlAPI) { MaxTimeout = -1 };
            var client = new RestClient(options);
            // The client value goes into the path as it is; for example a value of 42 requests
            // /api/Cliente/GetCliente/42.
            var request = new RestRequest($"/api/Cliente/GetCliente/{cliente.cliente}", Method.Get);
            // Util.SessionUsr must be set before any call, since its apiKey is read here.
            request.AddHeader("ApiKey", Util.SessionUsr.apiKey);
            var response = await client.ExecuteAsync(request);
            Lib_Tortatix.Cliente.Cliente Clie = null;
            if (response != null)
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    if (response.Content != null)
                    {
                        // A body of JSON null deserializes to null, which the check below turns
                        // into an empty Cliente.
                        Clie = JsonSerializer.Deserialize<Lib_Tortatix.Cliente.Cliente>(response.Content);
                    }
                }
                else
                {
                    // Callers must catch this: for example a 401 reply with body Unauthorized
                    // throws an Exception whose message is Unauthorized.
                    throw new Exception(response.Content);
                }
            }

            if (Clie == null)
            {
                Clie = new Lib_Tortatix.Cliente.Cliente();
            }

            return Clie;
        }

        public static async Task<List<Lib_Tortatix.Cliente.Cliente>> GetAllClientes()
        {
            var options = new RestClientOptions(Util.UrlAPI) { MaxTimeout = -1 };
            var client = new RestClient(options);
            var request = new RestRequest("/api/Cliente/GetAllClientes", Method.Get);
            request.AddHeader("ApiKey", Util.SessionUsr.apiKey);
            var response = await client.ExecuteAsync(request);
            List<Lib_Tortatix.Cliente.Cliente> Clie = null;
            if (response != null)
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    if (response.Content != null)
                    {
                        // An OK reply of [] gives an empty list, the same result as a reply of
                        // JSON null after the check below.
                        Clie = JsonSerializer.Deserialize<List<Lib_Tortatix.Cliente.Cliente>>(response.Content);
                    }
                }
                else
                {
                    throw new Exception(response.Content);
                }
            }

            if (Clie == null)
            {
                Clie = new  List<Lib_Tortatix.Cliente.Cliente>();
            }

            return Clie;
        }
        public static async Task<Lib_Tortatix.Cliente.Cliente> GuardarCliente(Lib_Tortatix.Cliente.Cliente Clie)
        {
            var options = new RestClientOptions(Util.UrlAPI) { MaxTimeout = -1 };
            var client = new RestClient(options);
            var request = new RestRequest("/api/Cliente/SetCliente", Method.Post);
            request.AddHeader("ApiKey", Util.SessionUsr.apiKey);
            request.AddHeader("Content-Type", "application/json");
            // Serialized with default System.Text.Json options, so the JSON property names are the
            // Cliente property names unchanged.
            var body = System.Text.Json.JsonSerializer.Serialize(Clie);
            request.AddStringBody(body, RestSharp.DataFormat.Json);
            RestResponse response = await client.ExecuteAsync(request);

            Lib_Tortatix.Cliente.Cliente ClieGuardado = null;
            if (response != null)
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    if (response.Content != null)
                    {
                        // The result is a new object built from the server's reply, not the
                        // instance passed in, so callers wanting the saved values must use the
                        // return value.
                        ClieGuardado = JsonSerializer.Deserialize<Lib_Tortatix.Cliente.Cliente>(response.Content);
                    }
                }
                else
                {
                    throw new Exception(response.Content);
                }
            }

            if (ClieGuardado == null)
            {
                ClieGuardado = new Lib_Tortatix.Cliente.Cliente();
            }

            return ClieGuardado;
        }
    }
}
