/*
 * Reads and saves products through the REST API: each static method builds its own RestClient on
 * Util.UrlAPI, adds the session ApiKey, and parses the JSON reply. The product lists are scoped to
 * the branch in Util.SessionUsr.idSucursal, so the session has to be populated before these calls.
 * Every method applies one rule: any status other than 200 throws an Exception carrying the body,
 * and a 200 with no body or a literal null yields an empty list or a blank Producto.
 */
using Lib_Tortatix;
using Lib_Tortatix.Producto;
using RestSharp;
using System.Net;
using System.Text.Json;

namespace TorneRix.Servicios
{
    public class Producto
    {
        /// <summary>
        /// Families are not branch-scoped: no id goes into the path.
        /// </summary>
        public static async Task<List<Familia>> GetFamilias()
        {
            var client = new RestClient(Util.UrlAPI, configureRestClient: (s) =>
            {
                s.MaxTimeout = -1;
            });
            RestRequest request = new RestRequest("/api/Producto/GetFamilias", Method.Get);
            request.AddHeader("ApiKey", TorneRix.Servicios.Util.SessionUsr.apiKey);
            RestResponse response = await client.ExecuteAsync(request);
            List<Familia>? Familias = null;
            if (response != null)
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    if (response.Content != null)
                    {
                        Familias = JsonSerializer.Deserialize<List<Familia>?>(response.Content);
                    }
                }
                else
                { throw new Exception(response.Content); }
            }
            if (Familias == null)
            {
                Familias = new List<Familia>();
            }
            return Familias;
        }
        /// <summary>
        /// The branch id is read at call time, e.g. idSucursal 3 requests
        /// /api/Producto/GetProductos/3.
        /// </summary>
        public static async Task<List<Lib_Tortatix.Producto.Producto>> GetProductos()
        {
            var client = new RestClient(Util.UrlAPI, configureRestClient: (s) =>
            {
                s.MaxTimeout = -1;
            });
            RestRequest request = new RestRequest($"/api/Producto/GetProductos/{Util.SessionUsr.idSucursal}", Method.Get);
            request.AddHeader("ApiKey", TorneRix.Servicios.Util.SessionUsr.apiKey);
            RestResponse response = await client.ExecuteAsync(request);
            List<Lib_Tortatix.Producto.Producto>? Productos = null;
            if (response != null)
            {
                // A 204 or any other non-200 status ends in the throw below, even with an empty
                // body.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    if (response.Content != null)
                    {
                        Productos = JsonSerializer.Deserialize<List<Lib_Tortatix.Producto.Producto>?>(response.Content);
                    }
                }
                else
                { throw new Exception(response.Content); }
            }
            if (Productos == null)
            {
                Productos = new List<Lib_Tortatix.Producto.Producto>();
            }
            return Productos;
        }
        /// <summary>
        /// Differs from GetProductos only in the endpoint, GetAllProducto, and uses the same branch
        /// segment; any difference in the rows returned comes from the server's reply.
        /// </summary>
        public static async Task<List<Lib_Tortatix.Producto.Producto>> GetAllProductos()
        {
            var client = new RestClient(Util.UrlAPI, configureRestClient: (s) =>
            {
                s.MaxTimeout = -1;
            });
            RestRequest request = new RestRequest($"/api/Producto/GetAllProducto/{Util.SessionUsr.idSucursal}", Method.Get);
            request.AddHeader("ApiKey", TorneRix.Servicios.Util.SessionUsr.apiKey);
            RestResponse response = await client.ExecuteAsync(request);
            List<Lib_Tortatix.Producto.Producto>? Productos = null;
            if (response != null)
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    if (response.Content != null)
                    {
                        Productos = JsonSerializer.Deserialize<List<Lib_Tortatix.Producto.Producto>?>(response.Content);
                    }
                }
                else
                { throw new Exception(response.Content); }
            }
            if (Productos == null)
            {
                Productos = new List<Lib_Tortatix.Producto.Producto>();
            }
            return Productos;
        }

        /// <summary>
        /// Posts the product and returns the Producto parsed from the reply rather than the
        /// argument. A 200 with no body returns a new blank Producto, so callers cannot tell that
        /// case from a saved product with default fields.
        /// </summary>
        public static async Task<Lib_Tortatix.Producto.Producto> GuardarProductos(Lib_Tortatix.Producto.Producto producto)
        {
            var client = new RestClient(Util.UrlAPI, configureRestClient: (s) =>
            {
                s.MaxTimeout = -1;
            });
            RestRequest request = new RestRequest("/api/Producto/SetProducto", Method.Post);

            request.AddHeader("ApiKey", TorneRix.Servicios.Util.SessionUsr.apiKey);
            request.AddHeader("Content-Type", "application/json");
            string StringJson = JsonSerializer.Serialize(producto);
            request.AddStringBody(StringJson, DataFormat.Json);
            RestResponse response = await client.ExecuteAsync(request);
            Lib_Tortatix.Producto.Producto? result = null;
            if (response != null)
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // Checking for null keeps null out of Deserialize; an empty string body still
                    // throws JsonException.
                    if (response.Content != null)
                    {
                        result = JsonSerializer.Deserialize<Lib_Tortatix.Producto.Producto?>(response.Content);
                    }
                }
                else
                { throw new Exception(response.Content); }
            }
            // With this fallback the method either throws or returns a non-null product.
            if (result == null)
            {
                result = new Lib_Tortatix.Producto.Producto();
            }
            return result;
        }
    }
}
