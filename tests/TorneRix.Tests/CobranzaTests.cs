/*
 * UI tests for the three collections pages, run signed in against the API the shared fixture
 * provides. They work the pages as a user would: picking options, typing into numeric inputs
 * chosen by position and pressing buttons by their text. They then check notifications, the totals
 * the payments page shows, or the contacts the API stored. The API data lives on across the tests
 * of the collection, so the payment checks compare before and after rather than fixed amounts.
 */
using Lib_Tortatix.Cobranza;
using Radzen;
using Radzen.Blazor;
using TorneRix.Pages.Cobranza;

namespace TorneRix.Tests
{
    /// <summary>
    /// Belongs to the Api collection, so it shares one ApiFixture with the other classes there, and
    /// none of their tests run in parallel.
    /// </summary>
    [Collection("Api")]
    public class CobranzaTests : PruebaPagina
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so signing in here makes every test start
        /// signed in.
        /// </summary>
        public CobranzaTests(ApiFixture api) : base(api) { IniciarSesion(); }

        /// <summary>
        /// T. Credito, T. Pagos and the debt as CobranzaPagos shows them for the customer.
        /// </summary>
        (IRenderedComponent<CobranzaPagos> cut, int[] totales) TotalesEnPagos(string cliente)
        {
            var cut = Render<CobranzaPagos>();
            cut.WaitForAssertion(() => Assert.Contains(cliente, cut.Markup));
            Elegir(cut, cliente);
            // Takes the first three int numerics in page order, so the array is right only while
            // those three come before the payment amount, which the tests fill at index 3.
            return (cut, cut.FindComponents<RadzenNumeric<int>>().Take(3).Select(n => n.Instance.Value).ToArray());
        }

        [Fact]
        public void CobranzaCreditos_guarda_el_credito_que_Pagos_muestra()
        {
            var cut = Render<CobranzaCreditos>();
            cut.WaitForAssertion(() => Assert.Contains("Juan Soto Muñoz", cut.Markup));
            Elegir(cut, "Juan Soto Muñoz");
            Escribir(cut, ".rz-numeric input", "1500", 0);
            Escribir(cut, ".rz-numeric input", "450000", 2);
            Pulsar(cut, "Guardar Credito");

            cut.WaitForAssertion(() => Assert.NotEmpty(Mensajes(NotificationSeverity.Success)));
            // Checks equality, not a rise, so it holds only while this credit is the only debt on
            // record for Juan Soto Muñoz.
            Assert.Equal(450000, TotalesEnPagos("Juan Soto Muñoz").totales[0]);
        }

        [Fact]
        public void CobranzaCreditos_sin_cliente_muestra_el_rechazo()
        {
            var cut = Render<CobranzaCreditos>();
            cut.WaitForAssertion(() => Assert.Contains("Juan Soto Muñoz", cut.Markup));
            Escribir(cut, ".rz-numeric input", "1000", 2);
            Pulsar(cut, "Guardar Credito");

            cut.WaitForAssertion(() => Assert.Contains(Mensajes(NotificationSeverity.Error), m => m.Detail == "Debe seleccionar el cliente del crédito"));
        }

        [Fact]
        public async Task CobranzaPagos_muestra_la_deuda_y_un_pago_la_baja()
        {
            await Servicios.Cobranza.SetCreditoCliente(new Deudas { idCliente = 2, folioFactura = 77, montoDeuda = 300000 });
            var (cut, antes) = TotalesEnPagos("Ferretería El Roble SpA");
            // Debt shown equals T. Credito minus T. Pagos, whatever other tests have added.
            Assert.Equal(antes[0] - antes[1], antes[2]);

            Elegir(cut, "Transferencia");
            Escribir(cut, ".rz-numeric input", "120000", 3);
            Pulsar(cut, "Guardar Pago");
            cut.WaitForAssertion(() => Assert.NotEmpty(Mensajes(NotificationSeverity.Success)));

            // A freshly rendered page gives the totals after saving. Paying 120000 lowers the debt
            // and raises T. Pagos by exactly that amount, so with 300000 owed and nothing paid
            // before, the debt goes from 300000 to 180000.
            var despues = TotalesEnPagos("Ferretería El Roble SpA").totales;
            Assert.Equal(antes[2] - 120000, despues[2]);
            Assert.Equal(antes[1] + 120000, despues[1]);
        }

        [Fact]
        public async Task CobranzaPagos_un_pago_de_cero_muestra_el_rechazo()
        {
            await Servicios.Cobranza.SetCreditoCliente(new Deudas { idCliente = 1, folioFactura = 78, montoDeuda = 1000 });
            var cut = TotalesEnPagos("Constructora Andes Ltda.").cut;
            Pulsar(cut, "Guardar Pago");

            cut.WaitForAssertion(() => Assert.Contains(Mensajes(NotificationSeverity.Error), m => m.Detail == "El monto del pago debe ser mayor que 0"));
        }

        void AgregarContacto(IRenderedComponent<CobranzaContacto> cut, string tipo, string contacto)
        {
            Elegir(cut, tipo);
            // Types the contact value into the second Nombre input; the first one, at index 0,
            // holds the person's name.
            Escribir(cut, "input[name=Nombre]", contacto, 1);
            Pulsar(cut, "Agregar Contacto");
        }

        [Fact]
        public async Task CobranzaContacto_guarda_la_persona_con_sus_contactos()
        {
            var cut = Render<CobranzaContacto>();
            cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindComponents<RadzenDropDown<int>>()));
            await ElegirConFiltro(cut, 0, "Constructora Andes Ltda.");
            Escribir(cut, "input[name=Cargo]", "Jefe de compras");
            Escribir(cut, "input[name=Nombre]", "Marta Díaz");
            AgregarContacto(cut, "Celular", "+56 9 8765 4321");
            AgregarContacto(cut, "Correo", "mdiaz@andes.cl");
            AgregarContacto(cut, "Teléfono", "2 2345 6789");
            await cut.InvokeAsync(() => cut.FindAll("tr.rz-data-row").Single(tr => tr.TextContent.Contains("2 2345 6789")).QuerySelector("button")!.Click());
            Pulsar(cut, "Guardar Contacto");
            cut.WaitForAssertion(() => Assert.Contains(Api.Datos.contactos, c => c.nombre == "Marta Díaz"));

            await ElegirConFiltro(cut, 0, "Juan Soto Muñoz");
            await ElegirConFiltro(cut, 0, "Constructora Andes Ltda.");
            cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("li"), li => li.TextContent.Trim() == "Marta Díaz"));
            Elegir(cut, "Marta Díaz");
            var filas = cut.FindAll("tr.rz-data-row").Select(tr => tr.TextContent).ToList();
            Assert.Equal(2, filas.Count);
            Assert.Contains(filas, f => f.Contains("mdiaz@andes.cl"));
            Assert.DoesNotContain(filas, f => f.Contains("2 2345 6789"));

            await cut.InvokeAsync(() => cut.Find(".rz-dropdown-clear-icon").Click());
            Assert.DoesNotContain(cut.FindAll("li"), li => li.TextContent.Trim() == "Marta Díaz");
            Pulsar(cut, "Guardar Contacto");
            // Clearing the selection and saving again must not move the stored person: it stays
            // under idCliente 1, the id these tests use for Constructora Andes Ltda.
            Assert.Equal(1, Api.Datos.contactos.Single(c => c.nombre == "Marta Díaz").idCliente);
        }
    }
}
