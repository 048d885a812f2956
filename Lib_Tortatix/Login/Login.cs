/*
 * Sign-in credentials and the session answered for them. The session holds the user's id, role and
 * branch, the company with its razonSocial and iva, the menu entries to show and an apiKey issued
 * at sign-in. The Login page reads this session from the answer text and hands it to the
 * authentication provider.
 */
namespace Lib_Tortatix.Login
{
    public class LoginDTO
    {
        public string correo { get; set; } = "";
        public string clave { get; set; } = "";
    }

    public class SessionDTO
    {
        public List<Menu> menus { get; set; } = new List<Menu>();
        public int id { get; set; }
        public int empresa { get; set; }
        public string nombre { get; set; } = "";
        public string correo { get; set; } = "";
        public string rol { get; set; } = "";
        public int idRol { get; set; }
        public string apiKey { get; set; } = "";
        public int idSucursal { get; set; }
        public string razonSocial { get; set; } = "";
        public int iva { get; set; }
    }

    public class Menu
    {
        public int idMenu { get; set; }
        public int idMenuPadre { get; set; }
        public string texto { get; set; } = "";
        public string icono { get; set; } = "";
        public string urlLink { get; set; } = "";
    }
}
