/*
 * Request and answer for listing issued DTEs. The request names the issuer by rut text and branch
 * name, and gives a type code and a desde-hasta date range as strings. The answer carries a
 * message and one row per document, with its receiver, tax status and whole-number amounts.
 */
namespace Lib_Tortatix.SimpleFactura.ListarDTE
{
    public class ListarDtes
    {
        public Credenciales credenciales { get; set; } = new Credenciales();
        public int codigoTipoDte { get; set; }
        public string desde { get; set; } = "";
        public string hasta { get; set; } = "";
    }

    public class Credenciales
    {
        public string rutEmisor { get; set; } = "";
        public string nombreSucursal { get; set; } = "";
    }

    public class ResponseListaDte
    {
        public string message { get; set; } = "";
        public List<Data> data { get; set; } = new List<Data>();
    }

    public class Data
    {
        public int tipoDte { get; set; }
        public string fechaDte { get; set; } = "";
        public int folio { get; set; }
        public string rutReceptor { get; set; } = "";
        public string razonSocialReceptor { get; set; } = "";
        public string estadoSII { get; set; } = "";
        public int neto { get; set; }
        public int iva { get; set; }
        public int totalImpuestosAdicionales { get; set; }
        public int total { get; set; }
    }
}
