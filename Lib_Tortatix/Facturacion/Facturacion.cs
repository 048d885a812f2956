/*
 * Request shapes for issuing an electronic invoice and a dispatch guide. The guide reuses the
 * invoice pieces: its id block extends IdDoc with the dispatch type and the transfer indicator,
 * and its lines are invoice lines under another name. Its header adds a transport block with
 * plate, carrier, driver and destination. In both requests, TipoPago and Observaciones travel
 * beside the document, not inside it.
 */
using Lib_Tortatix.SimpleFactura.FactIndividual;

namespace Lib_Tortatix.Facturacion
{
    public class FacturaElectronica
    {
        public Documento Documento { get; set; } = new Documento();
        public string TipoPago { get; set; } = "";
        public string Observaciones { get; set; } = "";
    }

    /// <summary>
    /// Every field is text, line number and quantity included, so numbers are formatted before
    /// sending and nothing here checks that they parse.
    /// </summary>
    public class Fact_Detalle
    {
        public string NroLinDet { get; set; } = "";
        public string NmbItem { get; set; } = "";
        public string QtyItem { get; set; } = "";
        public string UnmdItem { get; set; } = "";
        public string PrcItem { get; set; } = "";
        public string MontoItem { get; set; } = "";
    }

    public class GuiaElectronica
    {
        /// <summary>
        /// Guia_Documento rather than Documento, so the header has the Guia_IdDoc and Transporte
        /// parts. All nested parts start non-null, down to the driver, so a new guide can be filled
        /// field by field.
        /// </summary>
        public Guia_Documento Documento { get; set; } = new Guia_Documento();
        public string TipoPago { get; set; } = "";
        public string Observaciones { get; set; } = "";
    }

    public class Guia_Documento
    {
        public Guia_Encabezado Encabezado { get; set; } = new Guia_Encabezado();
        public List<Guia_Detalle> Detalle { get; set; } = new List<Guia_Detalle>();
    }

    /// <summary>
    /// El encabezado de la guia: el de la factura mas los datos del despacho.
    /// </summary>
    public class Guia_Encabezado
    {
        public Guia_IdDoc IdDoc { get; set; } = new Guia_IdDoc();
        public int IdEmisor { get; set; }
        public int IdSucursal { get; set; }
        public int IdUsuario { get; set; }
        public Receptor Receptor { get; set; } = new Receptor();
        public Totales Totales { get; set; } = new Totales();
        public Guia_Transporte Transporte { get; set; } = new Guia_Transporte();
    }

    public class Guia_IdDoc : IdDoc
    {
        public int TipoDespacho { get; set; }
        public int IndTraslado { get; set; }
    }

    /// <summary>
    /// Una linea de la guia, con los mismos campos que la de la factura.
    /// </summary>
    public class Guia_Detalle : Fact_Detalle
    {
    }

    public class Guia_Transporte
    {
        public string Patente { get; set; } = "";
        public string RUTTrans { get; set; } = "";
        public Guia_Chofer Chofer { get; set; } = new Guia_Chofer();
        public string DirDest { get; set; } = "";
        public string CmnaDest { get; set; } = "";
        public string CiudadDest { get; set; } = "";
    }

    public class Guia_Chofer
    {
        public string RUTChofer { get; set; } = "";
        public string NombreChofer { get; set; } = "";
    }
}
