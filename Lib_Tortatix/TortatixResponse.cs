using System.Net;

namespace Lib_Tortatix
{
    /// <summary>
    /// Respuesta del login: el estado HTTP, su descripcion y el cuerpo sin procesar.
    /// </summary>
    public class TortatixResponse
    {
        public HttpStatusCode StatusCode { get; set; }
        public string Msg { get; set; } = "";
        public string Data { get; set; } = "";
    }

    /// <summary>
    /// Respuesta de negocio de la API: el estado y el mensaje para el usuario.
    /// </summary>
    public class TortatixResponse2
    {
        public HttpStatusCode statusCode { get; set; }
        public string msg { get; set; } = "";
    }
}
