/*
 * Keeps the logged-in user's data in static properties, so one set of values is shared across the
 * whole process; each starts at zero, an empty string or an empty menu list.
 */
using Lib_Tortatix.Login;
using Blazored.SessionStorage;

namespace TorneRix.Servicios
{
    public class SesionUsr
    {
        public static int IdUsuario { get; set; } = 0;
        public static string Username { get; set; } = "";
        public static string NombreCompleto { get; set; } = "";
        public static string Rol { get; set; } = "";
        public static int IdRol { get; set; } = 0;
        public static int Empresa { get; set; } = 0;
        public static string RazonSocial { get; set; } = "";
        public static int IVA { get; set; } = 0;

        public static List<Menu> Menus { get; set; } = new List<Menu>();
    }
}
