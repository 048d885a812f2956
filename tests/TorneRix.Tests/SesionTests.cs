/*
 * Covers the sign-in flow, the menu built from a saved session together with sign-out, and the
 * weather forecast service. Tests share the ApiFixture through the "Api" collection and write to
 * static state (Util.SessionUsr, Util.UrlAPI, Servicios.SesionUsr), so each test resets or
 * restores whatever it relies on.
 */
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Radzen;
using Radzen.Blazor;
using Login = TorneRix.Pages.Sistema.Login;
using TorneRix.Servicios;

namespace TorneRix.Tests
{
    [Collection("Api")]
    public class SesionTests : PruebaPagina
    {
        public SesionTests(ApiFixture api) : base(api) { }

        [Fact]
        public void Login_con_credenciales_buenas_guarda_la_sesion_y_va_al_dashboard()
        {
            // Starts from an empty static session so the assertions below can only pass if this
            // login filled it.
            Util.SessionUsr = new();
            var login = Render<Login>();
            login.Find("input[name=Correo]").Change("admin@tornerix.cl");
            login.Find("input[name=Clave]").Change("tornerix");
            login.Find("button").Click();

            login.WaitForAssertion(() => Assert.EndsWith("/index", Uri));
            Assert.Equal("sesionUsuario", JSInterop.VerifyInvoke("sessionStorage.setItem").Arguments[0]);
            // The API key kept in the session has to be one the server data holds.
            Assert.Contains(Util.SessionUsr.apiKey, Api.Datos.apiKeys);
            Assert.Equal("Ana Pérez", Util.SessionUsr.nombre);
        }

        [Fact]
        public void Login_con_clave_mala_muestra_el_error_y_no_guarda_nada()
        {
            var login = Render<Login>();
            login.Find("input[name=Correo]").Change("admin@tornerix.cl");
            login.Find("input[name=Clave]").Change("otra");
            login.Find("button").Click();

            login.WaitForAssertion(() => Assert.Contains(Mensajes(NotificationSeverity.Error), m => m.Detail == "Correo o clave incorrectos"));
            JSInterop.VerifyNotInvoke("sessionStorage.setItem");
            Assert.DoesNotContain("/index", Uri);
        }

        [Fact]
        public async Task NavMenu_arma_el_menu_de_la_sesion_guardada_y_cierra_sesion()
        {
            // Setting IVA to 0 first means the value 19 checked later can only come from restoring
            // the session.
            Servicios.SesionUsr.IVA = 0;
            var menu = IniciarSesion();
            // Empties the static session again, so the assertion on it below shows that
            // GetAuthenticationStateAsync refilled it from storage.
            Util.SessionUsr = new();
            var estado = await Services.GetRequiredService<AuthenticationStateProvider>().GetAuthenticationStateAsync();
            Assert.Equal("Tornería Rix SpA", estado.User.FindFirst("RazonSocial")?.Value);
            Assert.Equal("Tornería Rix SpA", Util.SessionUsr.razonSocial);

            Assert.Contains("Tortatix [ Tornería Rix SpA ]", menu.Markup);
            Assert.Equal(19, Servicios.SesionUsr.IVA);
            var items = menu.FindComponents<RadzenPanelMenuItem>().Select(i => i.Instance).ToList();
            var bodega = items.Single(i => i.Text == "Bodega");
            Assert.Equal("/Bodega", bodega.Path);
            var maestros = items.Single(i => i.Text == "Maestros");
            // The "Maestros" group has no path of its own; its child items, such as Clientes,
            // carry the routes.
            Assert.Null(maestros.Path);
            Assert.Contains(items, i => i.Text == "Clientes" && i.Path == "/Clientes");

            // Excludes any li whose text also contains "Perfil", so a parent item that wraps both
            // entries is not clicked.
            menu.FindAll("li").Single(li => li.TextContent.Contains("Cerrar Sesion") && !li.TextContent.Contains("Perfil")).Click();
            menu.WaitForAssertion(() => Assert.Equal("http://localhost/", Uri));
            JSInterop.VerifyInvoke("sessionStorage.removeItem");
        }

        [Fact]
        public async Task WeatherForecast_devuelve_los_pronosticos_del_servidor()
        {
            var pronosticos = await weatherForeCastServices.Get();

            Assert.Equal(Api.Datos.pronosticos.Select(p => p.Summary), pronosticos.Select(p => p.Summary));
            // Util.UrlAPI is static, so pointing it at a path that doesn't exist must be undone in
            // finally, or the tests that follow would call the wrong address.
            Util.UrlAPI = Api.App.Urls.First() + "/nada/";
            try { Assert.Empty(await weatherForeCastServices.Get()); }
            finally { Util.UrlAPI = Api.App.Urls.First(); }
        }
    }
}
