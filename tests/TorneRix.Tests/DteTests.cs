/*
 * Tests for issuing invoices and guides from their pages, and for listing DTEs, run signed in
 * against the shared API. Agregar picks a product from drop-down 1, types the quantity and presses
 * add. Listar asks the Facturacion service for today's documents of one type, naming the session
 * company by its rut text. Tests check the totals and notifications the pages show, the row the
 * listing returns and the request the API stored. Emitir skips the pages and sends minimal
 * documents through the service, so the listing test has rows with fixed dates.
 */
using Lib_Tortatix.Facturacion;
using Lib_Tortatix.SimpleFactura.ListarDTE;
using Microsoft.AspNetCore.Components;
using Radzen;
using Radzen.Blazor;
using TorneRix.Pages.Ventas;

namespace TorneRix.Tests
{
    [Collection("Api")]
    public class DteTests : PruebaPagina
    {
        public DteTests(ApiFixture api) : base(api) { IniciarSesion(); }

        /// <summary>
        /// Listar uses it as both ends of the range, so only documents dated today, in this exact
        /// text format, are listed.
        /// </summary>
        static string Hoy => DateTime.Now.ToString("yyyy-MM-dd");

        static async Task Agregar<T>(IRenderedComponent<T> cut, string producto, int cantidad) where T : class, IComponent
        {
            await ElegirConFiltro(cut, 1, producto);
            Escribir(cut, "input[name=Cant]", cantidad.ToString());
            await cut.InvokeAsync(() => cut.FindAll("button").Single(b => b.TextContent.Trim() == "add").Click());
        }

        static async Task<List<Data>> Listar(int tipo)
            => (await Servicios.Facturacion.ListarDTE(new ListarDtes
            {
                credenciales = { rutEmisor = Lib_Tortatix.Util.IdToRut(Servicios.Util.SessionUsr.empresa) },
                codigoTipoDte = tipo, desde = Hoy, hasta = Hoy,
            })).data;

        [Fact]
        public async Task EmitirFactura_suma_las_lineas_y_la_emite()
        {
            var cut = Render<EmitirFactura>();
            cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindComponents<RadzenDropDown<int>>()));
            await ElegirConFiltro(cut, 0, "Constructora Andes Ltda.");
            await Agregar(cut, "Perno hexagonal 1/2", 3);
            await Agregar(cut, "Eje torneado 40 mm", 1);
            // Adding the same product again merges into its first line, so three additions leave
            // two grid rows.
            await Agregar(cut, "Perno hexagonal 1/2", 2);

            // The three values agree: 24202 + 4598 = 28800, and 4598 is 19 percent of 24202,
            // rounded, the rate the stored document carries in TasaIVA.
            var totales = cut.FindComponents<RadzenNumeric<int>>().Skip(1).Select(n => n.Instance.Value).ToList();
            Assert.Equal(new[] { 24202, 4598, 28800 }, totales);
            Assert.Equal(2, cut.FindAll("tr.rz-data-row").Count);

            Pulsar(cut, "Emitir Factura");
            cut.WaitForAssertion(() => Assert.Contains(Mensajes(NotificationSeverity.Success), m => m.Detail.Contains("folio")));
            // Last() takes the newest invoice listed for today, which is this test's own while the
            // collection runs its tests one at a time.
            var fila = (await Listar(33)).Last();
            Assert.Equal((24202, 4598, 28800, "77654321-7"), (fila.neto, fila.iva, fila.total, fila.rutReceptor));
            var enviada = (FacturaElectronica)Api.Datos.dtes.Last().Documento;
            Assert.Equal("19", enviada.Documento.Encabezado.Totales.TasaIVA);
            Assert.Equal("77654321-7", enviada.Documento.Encabezado.Receptor.RUTRecep);
        }

        [Fact]
        public async Task EmitirFactura_sin_cliente_o_sin_lineas_es_rechazada_y_cantidad_cero_avisa()
        {
            // A customer with a null razonSocial is present only while the page loads, to show the
            // page still renders. The finally block removes it even if the wait fails, so other
            // tests never see it.
            var sinNombre = new Lib_Tortatix.Cliente.Cliente { idCliente = 90, rut = 1, razonSocial = null };
            lock (Api.Datos) Api.Datos.clientes.Add(sinNombre);
            var cut = Render<EmitirFactura>();
            try { cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindComponents<RadzenDropDown<int>>())); }
            finally { lock (Api.Datos) Api.Datos.clientes.Remove(sinNombre); }
            Pulsar(cut, "Emitir Factura");
            cut.WaitForAssertion(() => Assert.Contains(Mensajes(NotificationSeverity.Warning), m => m.Detail == "Debe Seleccionar un Cliente al cual emitir la factura"));
            Assert.Empty(Mensajes(NotificationSeverity.Error));
            await ElegirConFiltro(cut, 0, "Constructora Andes Ltda.", "andes");
            // A zero quantity warns and adds no line, so issuing afterwards is refused by the API
            // for having no lines.
            await Agregar(cut, "Perno hexagonal 1/2", 0);
            Assert.Contains(Mensajes(NotificationSeverity.Warning), m => m.Detail == "La Cantidad debe ser mayor que 0");

            Pulsar(cut, "Emitir Factura");
            cut.WaitForAssertion(() => Assert.Contains(Mensajes(NotificationSeverity.Error), m => m.Detail == "El documento no tiene líneas de detalle"));
        }

        [Fact]
        public async Task EmitirGuia_con_transporte_queda_listada_como_52()
        {
            var cut = Render<EmitirGuia>();
            cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindComponents<RadzenDropDown<int>>()));
            Pulsar(cut, "Emitir Guia");
            cut.WaitForAssertion(() => Assert.Contains(Mensajes(NotificationSeverity.Warning), m => m.Detail == "Debe Seleccionar un Cliente al cual emitir la factura"));
            Assert.Empty(Mensajes(NotificationSeverity.Error));
            await ElegirConFiltro(cut, 0, "Ferretería El Roble SpA");
            Escribir(cut, "input[name=Patente]", "KLMN-12");
            Escribir(cut, "input[name=NombreChofer]", "Pedro Rojas");
            Elegir(cut, "Traslados internos");
            await Agregar(cut, "Eje torneado 40 mm", 2);

            Pulsar(cut, "Emitir Guia");
            cut.WaitForAssertion(() => Assert.Contains(Mensajes(NotificationSeverity.Success), m => m.Detail.Contains("folio")));
            // The folio is read as the last word of the success message, so that message must end
            // with the number.
            string folio = Mensajes(NotificationSeverity.Success).Last().Detail.Split(' ').Last();
            Assert.Contains(await Listar(52), d => d.folio.ToString() == folio && d.rutReceptor == "76543210-3");
            var guia = (GuiaElectronica)Api.Datos.dtes.Last().Documento;
            // Choosing Traslados internos must leave IndTraslado at 5, and the typed plate and
            // driver must reach the transport block.
            Assert.Equal((5, "KLMN-12", "Pedro Rojas"), (guia.Documento.Encabezado.IdDoc.IndTraslado, guia.Documento.Encabezado.Transporte.Patente, guia.Documento.Encabezado.Transporte.Chofer.NombreChofer));
        }

        static async Task Emitir(int tipo, string fecha, string receptor)
        {
            var f = new FacturaElectronica();
            var g = new GuiaElectronica();
            // Type and date go on both id blocks because only one document is sent: type 33 goes
            // as an invoice and any other type as a guide.
            foreach (var e in new Lib_Tortatix.SimpleFactura.FactIndividual.IdDoc[] { f.Documento.Encabezado.IdDoc, g.Documento.Encabezado.IdDoc })
                (e.TipoDTE, e.FchEmis) = (tipo, fecha);
            f.Documento.Encabezado.IdEmisor = g.Documento.Encabezado.IdEmisor = Servicios.Util.SessionUsr.empresa;
            f.Documento.Encabezado.Receptor = g.Documento.Encabezado.Receptor = new() { RUTRecep = "77654321-7", RznSocRecep = receptor };
            // One blank line each, since a document with no lines is refused.
            f.Documento.Detalle.Add(new Fact_Detalle());
            g.Documento.Detalle.Add(new Guia_Detalle());
            var r = tipo == 33 ? await Servicios.Facturacion.EmitirFactura(f) : await Servicios.Facturacion.EmitirGuia(g);
            Assert.Equal(System.Net.HttpStatusCode.OK, r.statusCode);
        }

        [Fact]
        public async Task ListarDte_filtra_por_tipo_y_fechas()
        {
            // An invoice and a guide dated inside March 2025 and an invoice dated in April, so the
            // type filter and the date filter each drop one.
            await Emitir(33, "2025-03-10", "Listado Dentro");
            await Emitir(52, "2025-03-12", "Listado Guia");
            await Emitir(33, "2025-04-02", "Listado Fuera");
            var cut = Render<ListarDTE>();
            Elegir(cut, "Factura Electronica");
            var fechas = cut.FindComponents<RadzenDatePicker<DateTime>>();
            await cut.InvokeAsync(() => fechas[0].Instance.ValueChanged.InvokeAsync(new DateTime(2025, 3, 1)));
            await cut.InvokeAsync(() => fechas[1].Instance.ValueChanged.InvokeAsync(new DateTime(2025, 3, 31)));
            Pulsar(cut, "Buscar DTE");

            cut.WaitForAssertion(() => Assert.Contains("Listado Dentro", cut.Markup));
            Assert.DoesNotContain("Listado Guia", cut.Markup);
            Assert.DoesNotContain("Listado Fuera", cut.Markup);

            // A January 2000 range matches none of these; the page must still render, with its
            // search button, when the answer has no rows.
            await cut.InvokeAsync(() => fechas[0].Instance.ValueChanged.InvokeAsync(new DateTime(2000, 1, 1)));
            await cut.InvokeAsync(() => fechas[1].Instance.ValueChanged.InvokeAsync(new DateTime(2000, 1, 31)));
            Pulsar(cut, "Buscar DTE");
            cut.WaitForAssertion(() => Assert.DoesNotContain("Listado Dentro", cut.Markup));
            Assert.Contains("Buscar DTE", cut.Markup);
        }
    }
}
