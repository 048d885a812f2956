/*
 * Builds and sends an electronic invoice from a Blazor page. Products and clients are loaded once
 * when the page starts, and filtered copies of them feed the selection lists. Each added product
 * becomes or updates an invoice line whose net price comes from the sale price and the session VAT
 * rate. After every change to the lines, ActualizaTotales recomputes Neto, IVA and Total.
 * Emitir_Factura reads those fields, the chosen client, the dates and the payment code, then posts
 * the assembled document.
 */
using Lib_Tortatix.Cliente;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Radzen;
using System.Net;

namespace TorneRix.Pages.Ventas
{
    [Authorize]
    [Route("/EmitirFactura")]
    public partial class EmitirFactura
    {   
        /// <summary>
        /// Starts as an empty client so bindings have an object; Emitir_Factura treats a null
        /// client or idCliente 0 as no client chosen.
        /// </summary>
        private Lib_Tortatix.Cliente.Cliente? Clie = new Lib_Tortatix.Cliente.Cliente();
        //carga todos los items para la lista de facturación    
        private List<Lib_Tortatix.Facturacion.Fact_Detalle> DetalleDte = new List<Lib_Tortatix.Facturacion.Fact_Detalle>();
        /// <summary>
        /// Mirrors the selected client's RUT with check digit, and is reset to empty when the
        /// selection matches no client.
        /// </summary>
        private string RutCliente = "";
        /// <summary>
        /// Both dates default to the day the component instance is created, not the day the invoice
        /// is sent.
        /// </summary>
        private DateOnly FechasEmision = DateOnly.FromDateTime(DateTime.Now);
        private DateOnly FechaVencimiento = DateOnly.FromDateTime(DateTime.Now);
        /// <summary>
        /// Holds a Valor2 code from LstformaPagos as text; Emitir_Factura converts it with
        /// Convert.ToInt32 and treats any code other than 1 as credit.
        /// </summary>
        private string FormaPago = "1";
        /// <summary>
        /// Valor1 is the label shown for each option and Valor2 is the code stored in FormaPago.
        /// </summary>
        private List<Parametros> LstformaPagos = new List<Parametros>()
        {
            new Parametros { Valor1="Contado", Valor2="1"},
            new Parametros { Valor1="Credito", Valor2 = "2"}
        };

        private class Parametros
        {
            public string Valor1 { get; set; } = "";
            public string Valor2 { get; set; } = "";
        }
        

        void ShowNotification(NotificationMessage message)
        {
            NotificationService.Notify(message);
        }
        //LIstas para los campos
        private Lib_Tortatix.SimpleFactura.FactIndividual.Documento? Dte;
        /// <summary>
        /// The full lists stay unchanged after loading, while the Filtro lists hold what the
        /// dropdowns currently show.
        /// </summary>
        private List<Lib_Tortatix.Cliente.Cliente>? Clientes;
        private List<Lib_Tortatix.Cliente.Cliente>? ClientesFiltro;
        private List<Lib_Tortatix.Producto.Producto>? Productos;
        private List<Lib_Tortatix.Producto.Producto>? ProductosFiltro;

        //Variables que se almacenan en la selección
        private int IdCliente;
        /// <summary>
        /// IdProducto and Cant hold the current product pick; AddProducto resets both to 0 after
        /// each successful add.
        /// </summary>
        private int IdProducto;
        private int Cant;

        //Variables para los totales y valores netos
        private int Neto;
        /// <summary>
        /// Integer totals, recomputed only by ActualizaTotales.
        /// </summary>
        private int IVA;
        private int Total;

        [Inject]
        private NotificationService NotificationService { get; set; }


        /// <summary>
        /// The two loads run one after the other; until both finish, the filter loaders see null
        /// and return without changing their lists.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            Productos = await TorneRix.Servicios.Producto.GetProductos();            
            Clientes = await TorneRix.Servicios.Cliente.GetAllClientes();
        }

        /// <summary>
        /// Filters by a case-insensitive substring of descripcion, and an empty filter shows every
        /// product; a failure during filtering, such as a null description, becomes an error
        /// notification.
        /// </summary>
        async Task LoadDataProducto(LoadDataArgs args)
        {
            try
            {
                var productos = Productos;
                if (productos == null)
                    return;
                if (!string.IsNullOrEmpty(args.Filter))
                    productos = productos.Where(c => c.descripcion.ToLower().Contains(args.Filter.ToLower())).ToList();
                ProductosFiltro = productos;
            }
            catch (Exception e)
            {
                NotificationService.Notify(new Radzen.NotificationMessage
                {
                    Severity = NotificationSeverity.Error,
                    Summary = "Error",
                    Detail = e.Message
                });
            }
        }

        /// <summary>
        /// Same filtering as for products but over razonSocial, where a null name counts as empty
        /// so it never matches a non-empty filter.
        /// </summary>
        async Task LoadData(LoadDataArgs args)
        {
            var clientes = Clientes;
            if (clientes == null) return;
            if (!string.IsNullOrEmpty(args.Filter))
                clientes = clientes.Where(c => (c.razonSocial ?? "").ToLower().Contains(args.Filter.ToLower())).ToList();
            ClientesFiltro = clientes;
        }

        void SeleccionarCliente()
        {
            try
            {
                if(Clientes == null) return;
                // No match, as when IdCliente is 0, gives null, which the next branch replaces
                // with an empty client.
                Clie = Clientes.FirstOrDefault(x => x.idCliente == IdCliente);
                if(Clie == null)
                {
                    Clie = new Cliente();
                    RutCliente = "";
                }
                else
                {
                    RutCliente = Clie.RutConDigito;
                }
                   
            }
            catch (Exception e)
            {
                Clie = new Cliente();

                NotificationService.Notify(new Radzen.NotificationMessage
                {
                    Severity = NotificationSeverity.Error,
                    Summary = "Error",
                    Detail = e.Message
                });
            }
            
        }

        void SeleccionarProducto()
        {
            Console.WriteLine("IdProducto: " + IdProducto.ToString());
        }

        /// <summary>
        /// Merges the chosen product into DetalleDte, adding a new line or raising the quantity of
        /// an existing one, then refreshes the totals.
        /// </summary>
        void AddProducto(string text)
        {
            
            if (Cant < 1)
            {
                NotificationService.Notify(new Radzen.NotificationMessage
                {
                    Severity = NotificationSeverity.Warning,
                    Summary = "Cantidad",
                    Detail = "La Cantidad debe ser mayor que 0"
                });
                return;
            }

            if (Productos == null)
                return;

            var P = Productos.FirstOrDefault(x => x.idProducto == IdProducto);
            
            if (P == null)
                return;
            

            // Lines are matched by description rather than by product id, so two products sharing
            // a description end up on one line.
            var detail = DetalleDte.FirstOrDefault(d => d.NmbItem ==P.descripcion);
            // This is the same list object as DetalleDte, not a copy, so the Remove and Add below
            // change DetalleDte directly.
            List<Lib_Tortatix.Facturacion.Fact_Detalle> detalles = DetalleDte;
            var nuevoDetalle = new Lib_Tortatix.Facturacion.Fact_Detalle();
            if(detail == null)
            {
                nuevoDetalle.NroLinDet = (DetalleDte.Count() + 1).ToString();
                nuevoDetalle.NmbItem = P.descripcion;
                nuevoDetalle.QtyItem = Cant.ToString();
                nuevoDetalle.UnmdItem = P.undMedida;
                // Unit net price derived from the sale price and the session VAT rate; this local
                // hides the Neto field.
                var Neto = Lib_Tortatix.Util.Neto((double)P.precioVta, TorneRix.Servicios.Util.SessionUsr.iva);
                nuevoDetalle.PrcItem = Neto.ToString();
                // Line amount is the rounded unit net times the quantity, e.g. a unit net of 1000
                // and Cant 3 gives "3000".
                nuevoDetalle.MontoItem = Lib_Tortatix.Util.Redondear(Neto * Cant).ToString();
            }
            else
            {
                // The existing line keeps its PrcItem; quantity and amount are rebuilt from the
                // summed count, e.g. a stored quantity of 2 plus Cant 3 gives a quantity of 5 and
                // an amount of Redondear(Neto * 5).
                nuevoDetalle = detail;
                int InCant = System.Convert.ToInt32(nuevoDetalle.QtyItem);
                var Neto = Lib_Tortatix.Util.Neto((double)P.precioVta, TorneRix.Servicios.Util.SessionUsr.iva);
                nuevoDetalle.QtyItem = (InCant + Cant).ToString();
                nuevoDetalle.MontoItem = Lib_Tortatix.Util.Redondear(Neto * (Cant + InCant)).ToString();
                // The merged line is removed and added again below, so it moves to the end of the
                // list.
                detalles.Remove(detail);
                
            }
            detalles.Add(nuevoDetalle);
           
            // Assigns a new list instance holding the same line objects.
            DetalleDte = detalles.ToList();
            IdProducto = 0;
            Cant = 0;

            ActualizaTotales();


        }


        void ActualizaTotales()
        {
            // Parses each MontoItem as an integer and adds them; an empty list gives 0.
            Neto = DetalleDte.Sum(x => System.Convert.ToInt32(x.MontoItem));
            IVA = Lib_Tortatix.Util.IVA(Neto, TorneRix.Servicios.Util.SessionUsr.iva);
            Total = Neto + IVA;
        }

        void removerProducto(string DescripcionProducto)
        {
            // Only the first line whose name matches is removed; the totals are recomputed even
            // when nothing matched.
            var detail = DetalleDte.FirstOrDefault(d => d.NmbItem == DescripcionProducto);
            var detalles = DetalleDte;
            if(detail!= null)
            {
                detalles.Remove(detail);
                DetalleDte = detalles.ToList();
            }

            ActualizaTotales();
        }

        async Task Emitir_Factura()
        {
            Lib_Tortatix.Facturacion.FacturaElectronica facturacionEle = new Lib_Tortatix.Facturacion.FacturaElectronica();

            // The document type code is fixed at 33, and both dates are written as yyyy-MM-dd.
            facturacionEle.Documento.Encabezado.IdDoc.TipoDTE = 33;
            facturacionEle.Documento.Encabezado.IdDoc.FchEmis = FechasEmision.ToString("yyyy-MM-dd");
            //Agregando forma de pago y fecha de vencimiento
            facturacionEle.Documento.Encabezado.IdDoc.FmaPago = System.Convert.ToInt32(FormaPago);
            facturacionEle.Documento.Encabezado.IdDoc.FchVenc = FechaVencimiento.ToString("yyyy-MM-dd");
            //Si es crédito se obtiene la cantidad de días para que venza la factura
            if (System.Convert.ToInt32(FormaPago) != 1)
            {
                // Credit terms are expressed in days, e.g. issue on the 1st and due on the 31st of
                // the same month gives "30 dias"; a due date before the issue date gives a
                // negative count.
                var cantDias = (FechaVencimiento.ToDateTime(TimeOnly.MinValue) - FechasEmision.ToDateTime(TimeOnly.MinValue)).Days;
                facturacionEle.TipoPago = cantDias.ToString() + " dias";
            }
            else
            {
                try
                {
                    // For code 1 the label is looked up, which gives "Contado"; if no option
                    // matches, the null access throws and the catch leaves TipoPago empty.
                    facturacionEle.TipoPago = LstformaPagos.FirstOrDefault(x => x.Valor2.Equals(FormaPago)).Valor1;
                }
                catch (Exception)
                {
                    facturacionEle.TipoPago = "";
                }
                
            }

            //Se deja en blanco las observaciones
            facturacionEle.Observaciones = "";

            // Issuer, branch and user come from the session.
            facturacionEle.Documento.Encabezado.IdEmisor = TorneRix.Servicios.Util.SessionUsr.empresa;
            facturacionEle.Documento.Encabezado.IdSucursal = TorneRix.Servicios.Util.SessionUsr.idSucursal;
            facturacionEle.Documento.Encabezado.IdUsuario = TorneRix.Servicios.Util.SessionUsr.id;
            //Datos del Cliente al que se le hará la factura
            if (Clie == null || Clie.idCliente == 0)
            {
                NotificationService.Notify(new Radzen.NotificationMessage
                {
                    Severity = NotificationSeverity.Warning,
                    Summary = "Emitir Factura",
                    Detail = "Debe Seleccionar un Cliente al cual emitir la factura"
                });
                return;
            }

            facturacionEle.Documento.Encabezado.Receptor.RUTRecep = Clie.RutConDigito;
            facturacionEle.Documento.Encabezado.Receptor.RznSocRecep = Clie.razonSocial;
            facturacionEle.Documento.Encabezado.Receptor.GiroRecep = Clie.giro;
            facturacionEle.Documento.Encabezado.Receptor.CorreoRecep = Clie.correo;
            facturacionEle.Documento.Encabezado.Receptor.DirRecep = Clie.direccion;
            facturacionEle.Documento.Encabezado.Receptor.CmnaRecep = Clie.comuna;
            facturacionEle.Documento.Encabezado.Receptor.CiudadRecep = Clie.ciudad;
            //Totales Netos
            facturacionEle.Documento.Encabezado.Totales.MntNeto = Neto.ToString();
            // The rate sent is read from SesionUsr.IVA, while the line and total amounts were
            // computed with Util.SessionUsr.iva.
            facturacionEle.Documento.Encabezado.Totales.TasaIVA = TorneRix.Servicios.SesionUsr.IVA.ToString();
            facturacionEle.Documento.Encabezado.Totales.IVA = IVA.ToString();
            facturacionEle.Documento.Encabezado.Totales.MntTotal = Total.ToString();
            //Se carga el DetalleDeDte
            int i = 0;
            // Lines are renumbered from 1 in their current order; the detail objects are the same
            // ones held in DetalleDte, so the page's list sees the new numbers too.
            foreach (var detail in DetalleDte)
            {
                i++;
                detail.NroLinDet = i.ToString();
                facturacionEle.Documento.Detalle.Add(detail); 
            }
            //Subiendo el objeto a la API
            var resultado = await TorneRix.Servicios.Facturacion.EmitirFactura(facturacionEle);
            // Any status other than OK shows the service message as an error for 5000 ms; the
            // lines and totals are kept in both outcomes.
            if(resultado.statusCode != HttpStatusCode.OK)
            {
                NotificationService.Notify(new Radzen.NotificationMessage
                {
                    Severity = NotificationSeverity.Error,
                    Summary = "Emitir Factura",
                    Detail = resultado.msg,
                    Duration =5000
                });
            }

            if (resultado.statusCode == System.Net.HttpStatusCode.OK)
            {
                NotificationService.Notify(new Radzen.NotificationMessage
                {
                    Severity = NotificationSeverity.Success,
                    Summary = "Emitir Factura",
                    Detail = resultado.msg,
                    Duration = 5000
                });
            }

        }
    }
}
