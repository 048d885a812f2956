/*
 * Records passed around for collections: debts per invoice, payments, contact people with their
 * entries, and a per-customer sum of debt against payments. Amounts are whole ints, and dates
 * default to the day the object is created. Each entry of a person links back to it by
 * idContactoClie.
 */
namespace Lib_Tortatix.Cobranza
{
    public class Configuraciones
    {
        /// <summary>
        /// Un valor de una lista de cobranza (tipos de contacto, medios de pago).
        /// </summary>
        public class ConfDet
        {
            public int idConfDet { get; set; }
            public string valor1 { get; set; } = "";
        }
    }

    public class ContactoCliente
    {
        public int idContactoClie { get; set; }
        public int idCliente { get; set; }
        public string nombre { get; set; } = "";
        public string cargo { get; set; } = "";
        public int idUsuarioCrea { get; set; }
        public int idUsuarioMod { get; set; }
        /// <summary>
        /// Starts empty, so a new person can take entries at once without a null check.
        /// </summary>
        public List<ContactoClienteContactos> contactos { get; set; } = new List<ContactoClienteContactos>();
    }

    public class ContactoClienteContactos
    {
        public int idContactoClie { get; set; }
        public int idTipoContacto { get; set; }
        public string contacto { get; set; } = "";
    }

    public class Deudas
    {
        public int idCliente { get; set; }
        public int folioFactura { get; set; }
        public DateTime fechaFactura { get; set; } = DateTime.Today;
        public int totalFactura { get; set; }
        public int montoDeuda { get; set; }
        public DateTime fechaVencimiento { get; set; } = DateTime.Today;
        public int idUsuarioCrea { get; set; }
        public int idUsuarioMod { get; set; }
    }

    public class Pagos
    {
        public int idCliente { get; set; }
        public DateTime fechaPago { get; set; } = DateTime.Today;
        public string medioPago { get; set; } = "";
        public int montoPago { get; set; }
        public int idUsuarioCrea { get; set; }
        public int idUsuarioMod { get; set; }
    }

    /// <summary>
    /// The balance owed is not a field here: the payments page shows it as totalDeuda minus
    /// totalPagos, so 300000 owed with 120000 paid shows 180000.
    /// </summary>
    public class VistaTotalCreditos
    {
        public int idCliente { get; set; }
        public string razonSocial { get; set; } = "";
        public int totalDeuda { get; set; }
        public int totalPagos { get; set; }
    }
}
