/*
 * The invoice document sent to issue a DTE: a header with the id block, issuer, branch, user,
 * receiver and totals, plus a list of lines. Dates and money totals are strings while the type,
 * payment form and ids are ints, so callers write amounts and dates as text. The guide types
 * extend IdDoc and take Receptor and Totales as they are.
 */
using Lib_Tortatix.Facturacion;

namespace Lib_Tortatix.SimpleFactura.FactIndividual
{
    /// <summary>
    /// El documento de la factura electronica: su encabezado y sus lineas.
    /// </summary>
    public class Documento
    {
        public Encabezado Encabezado { get; set; } = new Encabezado();
        public List<Fact_Detalle> Detalle { get; set; } = new List<Fact_Detalle>();
    }

    public class Encabezado
    {
        public IdDoc IdDoc { get; set; } = new IdDoc();
        public int IdEmisor { get; set; }
        public int IdSucursal { get; set; }
        public int IdUsuario { get; set; }
        public Receptor Receptor { get; set; } = new Receptor();
        public Totales Totales { get; set; } = new Totales();
    }

    public class IdDoc
    {
        public int TipoDTE { get; set; }
        /// <summary>
        /// The tests fill it as yyyy-MM-dd, for example 2025-03-10.
        /// </summary>
        public string FchEmis { get; set; } = "";
        public int FmaPago { get; set; }
        public string FchVenc { get; set; } = "";
    }

    public class Receptor
    {
        public string RUTRecep { get; set; } = "";
        public string RznSocRecep { get; set; } = "";
        public string GiroRecep { get; set; } = "";
        public string CorreoRecep { get; set; } = "";
        public string DirRecep { get; set; } = "";
        public string CmnaRecep { get; set; } = "";
        public string CiudadRecep { get; set; } = "";
    }

    public class Totales
    {
        public string MntNeto { get; set; } = "";
        public string TasaIVA { get; set; } = "";
        public string IVA { get; set; } = "";
        public string MntTotal { get; set; } = "";
    }
}
