// Stand-in for the back-office REST API: its in-memory data, seeded from datos.json beside it.
using System.Text.Json;
using Lib_Tortatix;
using Lib_Tortatix.Cliente;
using Lib_Tortatix.Cobranza;
using Lib_Tortatix.Login;
using Lib_Tortatix.Producto;
using Lib_Tortatix.Sistema;
using Lib_Tortatix.SimpleFactura.ListarDTE;

namespace BackofficeApi
{
    public class Usuario
    {
        public int id { get; set; }
        public string correo { get; set; } = "";
        public string clave { get; set; } = "";
        public string nombre { get; set; } = "";
        public string rol { get; set; } = "";
        public int idRol { get; set; }
        public int empresa { get; set; }
        public int idSucursal { get; set; }
    }

    public class Empresa
    {
        public int empresa { get; set; }
        public string razonSocial { get; set; } = "";
        public int iva { get; set; }
    }

    /// <summary>
    /// Un documento emitido: el que llego, su emisor y la fila que lo lista.
    /// </summary>
    public class DteEmitido
    {
        public int IdEmisor { get; set; }
        public object Documento { get; set; } = new();
        public Data Fila { get; set; } = new();
    }

    public class Datos
    {
        public List<Usuario> usuarios { get; set; } = new();
        public List<Empresa> empresas { get; set; } = new();
        public List<Menu> menus { get; set; } = new();
        public List<WeatherForecast> pronosticos { get; set; } = new();
        public List<Cliente> clientes { get; set; } = new();
        public List<Familia> familias { get; set; } = new();
        public List<Producto> productos { get; set; } = new();
        public Dictionary<string, List<ParametrosLstDet>> parametrosSistema { get; set; } = new();
        public Dictionary<string, List<Configuraciones.ConfDet>> parametrosCobranza { get; set; } = new();

        public HashSet<string> apiKeys = new();
        public List<DteEmitido> dtes = new();
        public List<Deudas> deudas = new();
        public List<Pagos> pagos = new();
        public List<ContactoCliente> contactos = new();

        public static Datos Cargar(string archivo)
        {
            return JsonSerializer.Deserialize<Datos>(File.ReadAllText(archivo))!;
        }
    }
}
