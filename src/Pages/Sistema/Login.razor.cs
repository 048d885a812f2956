/*
 * Code-behind for the sign-in page. IniciarSesion sends the typed credentials through the Login
 * service. On any status but 200 it shows the answer text, or its message when that text is null,
 * for six seconds, then stops and leaves the form as it was.
 */
using Lib_Tortatix.Login;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Radzen;
using System.Net;
using System.Text.Json;

namespace TorneRix.Pages.Sistema
{
    /// <summary>
    /// Inicio de sesion: con la respuesta 200 guarda la sesion y entra al Dashboard.
    /// </summary>
    public partial class Login : ComponentBase
    {
        [Inject] private NotificationService NotificationService { get; set; }
        [Inject] private NavigationManager navManager { get; set; }
        [Inject] private AuthenticationStateProvider autenticacionProvider { get; set; }

        private LoginDTO Usuario = new LoginDTO();

        async Task IniciarSesion()
        {
            var resp = await Servicios.Login.IniciarSesion(Usuario);
            if (resp.StatusCode != HttpStatusCode.OK)
            {
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Iniciar Sesión", Detail = resp.Data ?? resp.Msg, Duration = 6000 });
                return;
            }
            var sesion = JsonSerializer.Deserialize<SessionDTO>(resp.Data);
            // The cast relies on Program registering AutenticacionExtension as the
            // AuthenticationStateProvider; with any other provider it throws InvalidCastException
            // before navigating.
            await ((Extenciones.AutenticacionExtension)autenticacionProvider).ActualizarEstadoAutenticacion(sesion);
            navManager.NavigateTo("/index");
        }
    }
}
