/*
 * Exercises the client, product and sale pages end to end: each test renders a page after signing
 * in, drives its inputs and buttons through the shared helpers, then checks the notification shown
 * and the data that was saved. A new client or product is checked in the server data, and an
 * edited one is read back through the client services. The constructor signs in before any page
 * renders, because the pages expect an active session.
 */
using Lib_Tortatix.Producto;
using Radzen;
using Radzen.Blazor;
using TorneRix.Pages.Clientes;
using TorneRix.Pages.Productos;
using TorneRix.Pages.Ventas;

namespace TorneRix.Tests
{
    /// <summary>
    /// Tests in the "Api" collection share one ApiFixture and its data, and xUnit runs them one
    /// after another, so the new records each test saves stay visible to later tests.
    /// </summary>
    [Collection("Api")]
    public class MaestrosTests : PruebaPagina
    {
        public MaestrosTests(ApiFixture api) : base(api) { IniciarSesion(); }

        [Fact]
        public void Clientes_guarda_uno_nuevo_y_lo_lista()
        {
            var cut = Render<Clientes>();
            // Waits until the seeded client list has rendered; typing before the page has loaded
            // would act on an empty form.
            cut.WaitForAssertion(() => Assert.Contains("Constructora Andes", cut.Markup));
            Escribir(cut, "input.rz-textbox", "11.222.333-9");
            Escribir(cut, "input.rz-textbox", "Maestranza Sur Ltda.", 1);
            Pulsar(cut, "Guardar Cliente");

            cut.WaitForAssertion(() => Assert.NotEmpty(Mensajes(NotificationSeverity.Success)));
            Assert.Contains("Maestranza Sur Ltda.", cut.Markup);
            // The RUT is stored as a number without dots or check digit, so "11.222.333-9" is
            // saved as 11222333.
            Assert.Contains(Api.Datos.clientes, c => c.rut == 11222333 && c.razonSocial == "Maestranza Sur Ltda.");
        }

        [Fact]
        public async Task Clientes_guarda_los_cambios_de_uno_existente()
        {
            var cut = Render<Clientes>();
            cut.WaitForAssertion(() => Assert.Contains("Ferretería El Roble", cut.Markup));
            Elegir(cut, "Ferretería El Roble SpA");
            // Picking the existing client fills the first textbox with its RUT in the dotless
            // "digits-check digit" form.
            Assert.Equal("76543210-3", cut.FindAll("input.rz-textbox")[0].GetAttribute("value"));
            // Index 2 targets the third textbox on the form, which is the one checked as giro
            // below.
            Escribir(cut, "input.rz-textbox", "Ferretería y pinturas", 2);
            Pulsar(cut, "Guardar Cliente");

            cut.WaitForAssertion(() => Assert.NotEmpty(Mensajes(NotificationSeverity.Success)));
            // Reads the record back through the client service instead of the server data, so the
            // test covers the round trip the app itself uses.
            var guardado = (await Servicios.Cliente.GetAllClientes()).Single(c => c.rut == 76543210);
            Assert.Equal("Ferretería y pinturas", guardado.giro);
        }

        [Fact]
        public void Clientes_no_guarda_un_rut_invalido()
        {
            var cut = Render<Clientes>();
            cut.WaitForAssertion(() => Assert.Contains("Constructora Andes", cut.Markup));
            int antes = Api.Datos.clientes.Count;
            // This is the same RUT as the valid one above but with check digit 0, so only the
            // digit check can reject it.
            Escribir(cut, "input.rz-textbox", "11.222.333-0", 0);
            Escribir(cut, "input.rz-textbox", "Rut Malo SpA", 1);
            Pulsar(cut, "Guardar Cliente");

            cut.WaitForAssertion(() => Assert.Contains(Mensajes(NotificationSeverity.Warning), m => m.Detail == "El rut del cliente es incorrecto"));
            // An unchanged count shows that the invalid RUT was stopped before any save reached
            // the server.
            Assert.Equal(antes, Api.Datos.clientes.Count);
        }

        [Fact]
        public async Task Productos_guarda_uno_nuevo_con_su_familia()
        {
            var cut = Render<Productos>();
            cut.WaitForAssertion(() => Assert.Contains("Perno hexagonal", cut.Markup));
            Escribir(cut, "input[name=Producto]", "Tuerca 1/2");
            // The first int drop-down is the product family list; it is filled through LoadData
            // and then "Ejes" is picked from it.
            await ElegirConFiltro(cut, 0, "Ejes");
            Pulsar(cut, "Guardar");

            cut.WaitForAssertion(() => Assert.NotEmpty(Mensajes(NotificationSeverity.Success)));
            Assert.Contains("Tuerca 1/2", cut.Markup);
            Producto guardado = (await Servicios.Producto.GetAllProductos()).Single(p => p.descripcion == "Tuerca 1/2");
            // Family "Ejes" has id 2 in the shared data, so the stored idFamilia shows that the
            // chosen item was saved.
            Assert.Equal(2, guardado.idFamilia);
        }

        [Fact]
        public async Task Productos_cambia_la_familia_de_uno_existente()
        {
            var cut = Render<Productos>();
            cut.WaitForAssertion(() => Assert.Contains("Hora de torno", cut.Markup));
            Elegir(cut, "Hora de torno");
            await ElegirConFiltro(cut, 0, "Ejes");
            Pulsar(cut, "Guardar");

            cut.WaitForAssertion(() => Assert.NotEmpty(Mensajes(NotificationSeverity.Success)));
            Producto guardado = (await Servicios.Producto.GetAllProductos()).Single(p => p.descripcion == "Hora de torno");
            Assert.Equal(2, guardado.idFamilia);
        }

        [Fact]
        public void Venta_busca_el_cliente_por_rut()
        {
            var cut = Render<Venta>();
            // Waits until every string drop-down has Data set, meaning the page has finished
            // loading its lists before the RUT is typed.
            cut.WaitForAssertion(() => Assert.All(cut.FindComponents<RadzenDropDown<string>>(), d => Assert.NotNull(d.Instance.Data)));
            Escribir(cut, "input[name=RutCliente]", "77.654.321-7");

            // Typing a dotted, valid RUT should look up the client and show its business name.
            cut.WaitForAssertion(() => Assert.Contains("Constructora Andes Ltda.", cut.Markup));
            // The field is normalised to the dotless form once the client has been found.
            Assert.Equal("77654321-7", cut.Find("input[name=RutCliente]").GetAttribute("value"));
            // After the lookup every string drop-down holds at least one item, so choosing a
            // client filled the dependent lists.
            Assert.All(cut.FindComponents<RadzenDropDown<string>>(), d => Assert.NotEmpty((IEnumerable<object>)d.Instance.Data));
        }

        [Fact]
        public void Venta_avisa_un_rut_invalido()
        {
            var cut = Render<Venta>();
            cut.WaitForAssertion(() => Assert.All(cut.FindComponents<RadzenDropDown<string>>(), d => Assert.NotNull(d.Instance.Data)));
            Escribir(cut, "input[name=RutCliente]", "77.654.321-8");

            cut.WaitForAssertion(() => Assert.Contains(Mensajes(NotificationSeverity.Error), m => m.Detail == "Rut del cliente esta incorrecto"));
        }

        [Fact]
        public void Venta_muestra_la_linea_del_codigo_de_barra()
        {
            var cut = Render<Venta>();
            cut.WaitForAssertion(() => Assert.All(cut.FindComponents<RadzenDropDown<string>>(), d => Assert.NotNull(d.Instance.Data)));
            Escribir(cut, "input[name=CodigoBarra]", "7801234567890");

            // A scanned barcode adds exactly one grid row.
            var fila = Assert.Single(cut.FindAll("tr.rz-data-row"));
            Assert.Contains("Nompre del producto 7801234567890", fila.TextContent);
            // The expected total is 16 × 900 = 14400, formatted with N0 under the current culture
            // so its thousands separator matches that culture.
            Assert.Contains((16 * 900).ToString("N0"), fila.TextContent);
        }
    }
}
