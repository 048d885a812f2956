/*
 * Builds a bUnit context registered like the running app (Radzen, session storage, the app's
 * authentication provider and authorization) so pages render as they do live, plus small helpers
 * that type, click, pick drop-down items and read notifications. Every helper runs its DOM event
 * through cut.InvokeAsync and waits on it, so handlers finish on the renderer's dispatcher before
 * the test goes on. IniciarSesion signs in through the real login page and then replays the stored
 * session to the NavMenu.
 */
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Radzen;
using Radzen.Blazor;
using TorneRix.Extenciones;
using TorneRix.Layout;
using TorneRix.Pages.Sistema;

namespace TorneRix.Tests
{
    /// <summary>
    /// Renders the app's pages with the services Program.cs registers, against the API stand-in.
    /// </summary>
    public abstract class PruebaPagina : BunitContext
    {
        protected ApiFixture Api { get; }

        protected PruebaPagina(ApiFixture api)
        {
            Api = api;
            // In loose mode, JS calls with no setup return defaults instead of throwing, and they
            // are still recorded, which lets sessionStorage.setItem be checked afterwards.
            JSInterop.Mode = JSRuntimeMode.Loose;
            Services.AddRadzenComponents();
            Services.AddBlazoredSessionStorage();
            Services.AddScoped<AuthenticationStateProvider, AutenticacionExtension>();
            // AddAuthorizationCore registers its services with TryAdd, so any
            // IAuthorizationService registered earlier has to be removed for the standard one to
            // take effect.
            Services.RemoveAll<IAuthorizationService>();
            Services.AddAuthorizationCore();
            Services.AddCascadingAuthenticationState();
        }

        /// <summary>
        /// The notification service keeps every message shown during this context, so a test sees
        /// all messages of that severity since it started.
        /// </summary>
        protected IEnumerable<NotificationMessage> Mensajes(NotificationSeverity severidad)
            => Services.GetRequiredService<NotificationService>().Messages.Where(m => m.Severity == severidad);

        /// <summary>
        /// Clicks the last li whose trimmed text matches exactly; Last throws if there is no match.
        /// </summary>
        protected static void Elegir(IRenderedComponent<IComponent> cut, string texto)
            => cut.InvokeAsync(() => cut.FindAll("li").Last(li => li.TextContent.Trim() == texto).Click()).Wait();

        /// <summary>
        /// Picks an item of a drop-down that fills its list through LoadData, as opening it does.
        /// </summary>
        protected static async Task ElegirConFiltro(IRenderedComponent<IComponent> cut, int lista, string texto, string filtro = null)
        {
            var dd = cut.FindComponents<RadzenDropDown<int>>()[lista];
            // Calls the drop-down's LoadData callback directly with the given filter (null by
            // default), which fills its item list the way opening it would, so Elegir can then
            // find the li.
            await cut.InvokeAsync(() => dd.Instance.LoadData.InvokeAsync(new LoadDataArgs { Filter = filtro }));
            Elegir(cut, texto);
        }

        protected static void Escribir(IRenderedComponent<IComponent> cut, string selector, string valor, int indice = 0)
            => cut.InvokeAsync(() => cut.FindAll(selector)[indice].Change(valor)).Wait();

        /// <summary>
        /// Single throws unless exactly one button's text contains the given text.
        /// </summary>
        protected static void Pulsar(IRenderedComponent<IComponent> cut, string texto)
            => cut.InvokeAsync(() => cut.FindAll("button").Single(b => b.TextContent.Contains(texto)).Click()).Wait();

        protected string Uri => Services.GetRequiredService<NavigationManager>().Uri;

        /// <summary>
        /// Signs in on the sign-in page; with the session it saved, the NavMenu restores the session as after the landing.
        /// </summary>
        protected IRenderedComponent<NavMenu> IniciarSesion()
        {
            var login = Render<Login>();
            login.Find("input[name=Correo]").Change("admin@tornerix.cl");
            login.Find("input[name=Clave]").Change("tornerix");
            login.Find("button").Click();
            login.WaitForAssertion(() => Assert.EndsWith("/index", Uri));
            // Arguments[1] is the value that login stored under its session key.
            string sesion = (string)JSInterop.VerifyInvoke("sessionStorage.setItem").Arguments[1]!;
            // Makes sessionStorage.getItem("sesionUsuario") return that saved value, so later
            // reads see the session.
            JSInterop.Setup<string?>("sessionStorage.getItem", "sesionUsuario").SetResult(sesion);
            // Clears the in-memory user id so the NavMenu has to rebuild the session from storage.
            Servicios.SesionUsr.IdUsuario = 0;
            var menu = Render<NavMenu>();
            // The menu shows "Cerrar Sesion" only once a session is active, so its text marks that
            // the restore is done.
            menu.WaitForAssertion(() => Assert.Contains("Cerrar Sesion", menu.Markup));
            return menu;
        }
    }
}
