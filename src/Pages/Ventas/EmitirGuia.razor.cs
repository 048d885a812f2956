using Lib_Tortatix;
using Lib_Tortatix.Cliente;
using Lib_Tortatix.Facturacion;
using Lib_Tortatix.Producto;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using System.Net.Http;
using System.Net;

namespace TorneRix.Pages.Ventas

{
    [Authorize()]
    [Route("/EmitirGuia")]
    public partial class EmitirGuia : ComponentBase
    {

        private List<Lib_Tortatix.Cliente.Cliente> Clientes;
        private List<Lib_Tortatix.Cliente.Cliente> ClientesFiltro;
        /// <summary>
        /// Clie is the selected customer; it starts as an empty Cliente and is replaced only by
        /// SeleccionarCliente, whose result Emitir_Factura checks before it copies the receptor
        /// fields.
        /// </summary>
        private Lib_Tortatix.Cliente.Cliente Clie = new Cliente();
        [Inject] private NotificationService NotificationService { get; set; }
        private List<Producto> Productos;
        private List<Producto> ProductosFiltro;
        /// <summary>
        /// IdCliente, IdProducto and Cant hold the picker and quantity inputs; AddProducto sets
        /// IdProducto and Cant back to 0 after each successful add.
        /// </summary>
        private int IdCliente;
        private int IdProducto;
        private int Cant;
        /// <summary>
        /// Neto, IVA and Total are recomputed together by ActualizaTotales whenever DetalleDte
        /// changes, and Emitir_Factura copies them as text into the document totals.
        /// </summary>
        int Neto;
        int IVA;
        int Total;
        /// <summary>
        /// The guide lines are matched by their NmbItem text: AddProducto merges into the line with
        /// the same product description, and removerProducto deletes by that text.
        /// </summary>
        private List<Guia_Detalle> DetalleDte = new List<Guia_Detalle>();
        string RutCliente = "";
        DateOnly FechasEmision = DateOnly.FromDateTime(DateTime.Now);
        DateOnly FechaVencimiento = DateOnly.FromDateTime(DateTime.Now);
        /// <summary>
        /// FormaPago holds a Valor2 code from LstformaPagos; "1" sends the Contado label as
        /// TipoPago, and any other code sends the day count between the two dates.
        /// </summary>
        string FormaPago = "1";
        private Guia_Transporte Transporte = new();
        private List<Parametros> LstformaPagos = new List<Parametros>()
        {
           new Parametros() { Valor1 = "Contado", Valor2 = "1" },
           new Parametros() { Valor1 = "Credito", Valor2 = "2" }
        };
        /// <summary>
        /// Parametros pairs a display text (Valor1) with a code string (Valor2); the codes are
        /// parsed with Convert.ToInt32 when the document is built.
        /// </summary>
        class Parametros
        {
            public string Valor1 { get; set; } = "";
            public string Valor2 { get; set; } = "";
        }
        /// <summary>
        /// TipoDespacho and IndTraslado keep the selected Valor2 code, so "1" is sent unless the
        /// user picks another entry.
        /// </summary>
        private string TipoDespacho = "1";
        private List<Parametros> LstTipoDespacho = new List<Parametros>()
        {
           new Parametros() { Valor1 = "Despacho por cuenta del receptor del documento", Valor2 = "1" },
           new Parametros() { Valor1 = "Despacho por cuenta del emisor a instalaciones del cliente", Valor2 = "2" },
           new Parametros() { Valor1 = "Despacho por cuenta del emisor a otras instalaciones", Valor2 = "3" }

        };
        
        private string IndTraslado = "1";
        private List<Parametros> LstIndTraslado = new List<Parametros>()
        {
           new Parametros() { Valor1 = "Operación constituye venta", Valor2 = "1" },
           new Parametros() { Valor1 = "Ventas por efectuar", Valor2 = "2" },
           new Parametros() { Valor1 = "Consignaciones", Valor2 = "3" },
           new Parametros() { Valor1 = "Entrega gratuita", Valor2 = "4" },
           new Parametros() { Valor1 = "Traslados internos", Valor2 = "5" },
           new Parametros() { Valor1 = "Otros Traslados no venta", Valor2 = "6" },
           new Parametros() { Valor1 = "Guia de devolución", Valor2 = "7" },
           new Parametros() { Valor1 = "Traslado para exportación (no venta)", Valor2 = "8" },
           new Parametros() { Valor1 = "Venta para exportación", Valor2 = "9" },
        };

        private void ShowNotification(NotificationMessage message)
        {
            NotificationService.Notify(message);
        }
        /// <summary>
        /// Products and customers are loaded once here; until both calls finish the lists are null,
        /// and the filter, select and add handlers return early in that case.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            Productos = await TorneRix.Servicios.Producto.GetProductos();
            Clientes = await TorneRix.Servicios.Cliente.GetAllClientes();
        }
        /// <summary>
        /// This filters products by case-insensitive substring on descripcion, and an empty filter
        /// shows the whole list; any exception becomes an error notification.
        /// </summary>
        async Task LoadDataProducto(LoadDataArgs args)
        {
            try
            {

                var Datos = Productos;
                if (Datos == null)
                {
                    return;
                }

                if (!string.IsNullOrEmpty(args.Filter))
                {
                    Datos = Datos.Where(c => c.descripcion.ToLower().Contains(args.Filter.ToLower())).ToList();
                }
                ProductosFiltro = Datos;
            }
            catch (Exception e)
            {
                NotificationService.Notify(new NotificationMessage() { Severity = NotificationSeverity.Error, Summary = "Error", Detail = e.Message });
            }
        }
        /// <summary>
        /// Customers are filtered on razonSocial, with null names treated as "", so for a filter
        /// such as "ab" a customer with no name is never listed.
        /// </summary>
        async Task LoadData(LoadDataArgs args)
        {
            var Datos = Clientes;
            if (Datos == null)
            {
                return;
            }


            if (!string.IsNullOrEmpty(args.Filter))
            {
                Datos = Datos.Where(c => (c.razonSocial ?? "").ToLower().Contains(args.Filter.ToLower())).ToList();
            }
            ClientesFiltro = Datos;
        }
        /// <summary>
        /// This resolves IdCliente against the loaded list and copies the RUT with check digit into
        /// RutCliente; when nothing matches, for example for IdCliente 0, it resets to an empty
        /// Cliente and an empty RUT.
        /// </summary>
        private void SeleccionarCliente()
        {
            try
            {
                if (Clientes == null)
                {
                    return;
                }
                Clie = Clientes.FirstOrDefault(x => x.idCliente == IdCliente);
                if (Clie == null)
                {
                    Clie = new Cliente();
                    RutCliente = "";
                    return;
                }
                RutCliente = Clie.RutConDigito;
            }
            catch (Exception e)
            {
                Clie = new Cliente();
                NotificationService.Notify(new NotificationMessage() { Severity = NotificationSeverity.Error, Summary = "Error", Detail = e.Message });
            }
        }
        /// <summary>
        /// The product is only logged here; AddProducto looks it up again by IdProducto when the
        /// line is added.
        /// </summary>
        private void SeleccionarProducto()
        {
            Console.WriteLine("IdProducto: " + IdProducto.ToString());
        }

        /// <summary>
        /// The quantity must be at least 1 and the product must be found in the loaded list;
        /// otherwise nothing is added and the inputs keep their values.
        /// </summary>
        void AddProducto(string text)
        {
            if (Cant < 1)
            {
                NotificationService.Notify(new NotificationMessage() { Severity = NotificationSeverity.Warning, Summary = "Cantidad", Detail = "La Cantidad debe ser mayor que 0" });
                return;
            }
            if (Productos == null)
            {
                return;
            }
            Producto P = Productos.FirstOrDefault(x => x.idProducto == IdProducto);
            if (P == null)
            {
                return;
            }

            // Because the lookup is by description, two products with the same descripcion end up
            // on one line.
            Guia_Detalle? FProducto = DetalleDte.FirstOrDefault(d => d.NmbItem == P.descripcion);

            List<Guia_Detalle> l = DetalleDte;
            Guia_Detalle Det = new();
            if (FProducto == null)
            {
                // This number is provisional; Emitir_Factura renumbers every line just before
                // sending.
                Det.NroLinDet = (DetalleDte.Count() + 1).ToString();
                Det.NmbItem = P.descripcion;
                Det.QtyItem = Cant.ToString();
                Det.UnmdItem = P.undMedida;
                // The unit price stored is the net value that Util.Neto derives from the sale
                // price and the session IVA rate; the line amount is Util.Redondear of that net
                // price times the quantity, for example Redondear(100.5 × 3).
                double Neto = Util.Neto(P.precioVta, TorneRix.Servicios.Util.SessionUsr.iva);
                Det.PrcItem = Neto.ToString();
                Det.MontoItem = Util.Redondear(Neto * Cant).ToString();
            }
            else
            {
                // An existing line is updated in place: 2 units already there plus Cant 3 gives
                // QtyItem 5, and MontoItem is recomputed from the current net price times 5, while
                // PrcItem keeps the value from the first add.
                Det = FProducto;
                int Cantidad = Convert.ToInt32(Det.QtyItem);
                double Neto = Util.Neto(P.precioVta, TorneRix.Servicios.Util.SessionUsr.iva);
                Det.QtyItem = (Cant + Cantidad).ToString();
                Det.MontoItem = Util.Redondear(Neto * (Cant + Cantidad)).ToString();
                // Removing and then re-adding the line moves a merged product to the end of the
                // list.
                l.Remove(FProducto);
            }
            l.Add(Det);
            // DetalleDte receives a new list instance holding the same line objects, rather than
            // the same list mutated.
            DetalleDte = l.ToList();
            IdProducto = 0;
            Cant = 0;
            ActualizaTotales();
        }
        /// <summary>
        /// Neto is the sum of the line amounts parsed as integers, so lines of 1000 and 500 give
        /// Neto 1500; IVA comes from Util.IVA at the session rate, and Total is Neto plus IVA.
        /// </summary>
        private void ActualizaTotales()
        {
            Neto = DetalleDte.Sum(x => Convert.ToInt32(x.MontoItem));
            IVA = Util.IVA(Neto, TorneRix.Servicios.Util.SessionUsr.iva);
            Total = Neto + IVA;
        }

        /// <summary>
        /// The first line whose NmbItem equals the given text is removed; when none matches, the
        /// totals are still recomputed and stay unchanged.
        /// </summary>
        void removerProducto(string DescripcionProducto)
        {
            Guia_Detalle? FProducto = DetalleDte.FirstOrDefault(d => d.NmbItem == DescripcionProducto);
            List<Guia_Detalle> l = DetalleDte;
            if (FProducto != null)
            {
                l.Remove(FProducto);
                DetalleDte = l.ToList();
            }
            ActualizaTotales();
        }
        /// <summary>
        /// The header is filled from the form state, a customer is required, and then the receptor,
        /// totals and lines are copied before the document is posted through Facturacion.EmitirGuia
        /// and the result is reported.
        /// </summary>
        async Task Emitir_Factura()
        {
            GuiaElectronica Fact = new GuiaElectronica();
            Fact.Documento!.Encabezado!.IdDoc!.TipoDTE = 52;
            Fact.Documento!.Encabezado!.IdDoc.FchEmis = FechasEmision.ToString("yyyy-MM-dd");
            Fact.Documento!.Encabezado!.IdDoc.FmaPago = Convert.ToInt32(FormaPago);
            Fact.Documento!.Encabezado!.IdDoc.FchVenc = FechaVencimiento.ToString("yyyy-MM-dd");
            Fact.Documento!.Encabezado!.IdDoc.TipoDespacho = Convert.ToInt32(TipoDespacho);
            Fact.Documento!.Encabezado!.IdDoc.IndTraslado = Convert.ToInt32(IndTraslado);
            Fact.Documento!.Encabezado!.Transporte = Transporte;


            if (Convert.ToInt32(FormaPago) == 1)
            {
                try
                {
                    // If no entry matched the code, FirstOrDefault yields null, reading Valor1
                    // throws, and the catch leaves TipoPago empty.
                    Fact.TipoPago = LstformaPagos.FirstOrDefault(x => x.Valor2.Equals(FormaPago)).Valor1;
                }
                catch (Exception)
                {
                    Fact.TipoPago = "";
                }
                
            }
            else
            {
                // For credit, TipoPago is the whole days from emission to due date, so a due date
                // 30 days after emission gives "30 dias", and a due date earlier than emission
                // gives a negative count.
                int dias = (FechaVencimiento.ToDateTime(TimeOnly.MinValue) - FechasEmision.ToDateTime(TimeOnly.MinValue)).Days;
                Fact.TipoPago = dias.ToString() + " dias";
            }
            Fact.Observaciones = "";
            // The emitter, branch and user identifiers are taken from the current session.
            Fact.Documento!.Encabezado!.IdEmisor = TorneRix.Servicios.Util.SessionUsr.empresa;
            Fact.Documento!.Encabezado!.IdSucursal = TorneRix.Servicios.Util.SessionUsr.idSucursal;
            Fact.Documento!.Encabezado!.IdUsuario = TorneRix.Servicios.Util.SessionUsr.id;
            // SeleccionarCliente replaces a missing match with an empty Cliente, whose idCliente
            // is 0, so an empty customer is refused here too.
            if (Clie == null || Clie.idCliente == 0)
            {
                NotificationService.Notify(new NotificationMessage() { Severity = NotificationSeverity.Warning, Summary = "Emitir Factura", Detail = "Debe Seleccionar un Cliente al cual emitir la factura" });
                return;
            }

            Fact.Documento!.Encabezado!.Receptor.RUTRecep = Clie.RutConDigito;
            Fact.Documento!.Encabezado!.Receptor.RznSocRecep = Clie.razonSocial;
            Fact.Documento!.Encabezado!.Receptor.GiroRecep = Clie.giro;
            Fact.Documento!.Encabezado!.Receptor.CorreoRecep = Clie.correo;
            Fact.Documento!.Encabezado!.Receptor.DirRecep = Clie.direccion;
            Fact.Documento!.Encabezado!.Receptor.CmnaRecep = Clie.comuna;
            Fact.Documento!.Encabezado!.Receptor.CiudadRecep = Clie.ciudad;

            Fact.Documento!.Encabezado!.Totales.MntNeto = Neto.ToString();
            // TasaIVA is read from SesionUsr.IVA, while the amounts above were computed with
            // SessionUsr.iva.
            Fact.Documento!.Encabezado!.Totales.TasaIVA = TorneRix.Servicios.SesionUsr.IVA.ToString();
            Fact.Documento!.Encabezado!.Totales.IVA = IVA.ToString();
            Fact.Documento!.Encabezado!.Totales.MntTotal = Total.ToString();


            // The lines are numbered 1..n in list order, so gaps left by removals do not reach the
            // document; the same Guia_Detalle objects are added to the document, and their
            // NroLinDet is overwritten.
            int l = 0;
            foreach (var d in DetalleDte)
            {
                l++;
                d.NroLinDet = l.ToString();
                Fact.Documento!.Detalle!.Add(d);
            }

            TortatixResponse2 resultado = await TorneRix.Servicios.Facturacion.EmitirGuia(Fact);

            // Only HTTP 200 counts as success, and the service message is shown for 5 seconds
            // either way; the form is not cleared after emitting.
            if (resultado.statusCode != HttpStatusCode.OK)
            {
                NotificationService.Notify(new NotificationMessage() { Severity = NotificationSeverity.Error, Summary = "Emitir Factura", Detail = resultado.msg, Duration = 5000 });
            }
            else
            {
                NotificationService.Notify(new NotificationMessage() { Severity = NotificationSeverity.Success, Summary = "Emitir Factura", Detail = resultado.msg, Duration = 5000 });
            }
        }
    }
}
