/*
 * Links the browser's session storage to Blazor's authentication state, using a SessionDTO stored
 * under the "sesionUsuario" key as the single source. ActualizarEstadoAutenticacion writes or
 * removes that entry and notifies subscribers. GetAuthenticationStateAsync reads it back when
 * asked. Both paths copy the DTO into the static Util.SessionUsr and build the same claims. A
 * missing entry yields an anonymous principal.
 */
using Blazored.SessionStorage;
using TorneRix.Servicios;
using Lib_Tortatix.Login;
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;

namespace TorneRix.Extenciones
{
    /// <summary>
    /// Keeps no cached principal: each call to GetAuthenticationStateAsync rebuilds it from
    /// storage.
    /// </summary>
    public class AutenticacionExtension : AuthenticationStateProvider
    {
        private readonly ISessionStorageService _sessionStorage;
        /// <summary>
        /// This identity has no authentication type, so IsAuthenticated is false; it serves as the
        /// anonymous principal.
        /// </summary>
        private ClaimsPrincipal _sinInformacion = new ClaimsPrincipal(new ClaimsIdentity());

        public AutenticacionExtension(ISessionStorageService sessionStorage)
        {
            _sessionStorage = sessionStorage;
        }

        /// <summary>
        /// Metodo para obtener el storage
        /// </summary>
        public async Task<SessionDTO> ObtenerStorage<T>(string key) where T : class
        {
            // Reads the "sesionUsuario" entry as a SessionDTO through the storage extension,
            // giving null when the entry is absent.
            return await _sessionStorage.ObtenerStorage<SessionDTO>("sesionUsuario");
        }

        /// <summary>
        /// Metodo que agrega los Claim al actualizar el estado de autenticación
        /// </summary>
        public async Task ActualizarEstadoAutenticacion(SessionDTO sesionUsuario)
        {
            ClaimsPrincipal claimsPrincipal;
            // A null session means logout: the entry is removed and the anonymous principal is
            // broadcast.
            if (sesionUsuario != null)
            {
                // Util.SessionUsr is filled before subscribers are notified, so code reading it
                // already sees the new user.
                Util.SessionUsr.menus = sesionUsuario.menus;
                Util.SessionUsr.id = sesionUsuario.id;
                Util.SessionUsr.empresa = sesionUsuario.empresa;
                Util.SessionUsr.nombre = sesionUsuario.nombre;
                Util.SessionUsr.correo = sesionUsuario.correo;
                Util.SessionUsr.rol = sesionUsuario.rol;
                Util.SessionUsr.idRol = sesionUsuario.idRol;
                Util.SessionUsr.apiKey = sesionUsuario.apiKey;
                Util.SessionUsr.idSucursal = sesionUsuario.idSucursal;
                Util.SessionUsr.razonSocial = sesionUsuario.razonSocial;
                Util.SessionUsr.iva = sesionUsuario.iva;
                // The "JwtAuth" authentication type makes the identity count as authenticated.
                // Claim throws on a null value, so nombre, correo, rol, apiKey and razonSocial
                // must be set.
                claimsPrincipal = new ClaimsPrincipal(new ClaimsIdentity(new List<Claim>
                {
                    new Claim(ClaimTypes.Name, sesionUsuario.nombre),
                    new Claim(ClaimTypes.Email, sesionUsuario.correo),
                    new Claim(ClaimTypes.Role, sesionUsuario.rol),
                    new Claim(ClaimTypes.NameIdentifier, sesionUsuario.id.ToString()),
                    new Claim("ApiKey", sesionUsuario.apiKey),
                    new Claim("IdSucursal", sesionUsuario.idSucursal.ToString()),
                    new Claim("empresa", sesionUsuario.empresa.ToString()),
                    new Claim("RazonSocial", sesionUsuario.razonSocial),
                    new Claim("IVA", sesionUsuario.iva.ToString()),
                    new Claim("IdRol", sesionUsuario.idRol.ToString()),
                }, "JwtAuth"));

              // Persisting the session lets GetAuthenticationStateAsync rebuild the same principal
              // after a page reload in the same browser session.
              await _sessionStorage.GuardarStorage("sesionUsuario", sesionUsuario);
            }
            else
            {
                claimsPrincipal = _sinInformacion;
                await _sessionStorage.RemoveItemAsync("sesionUsuario");
            }
            // Consumers get the new state directly, without another storage read.
            NotifyAuthenticationStateChanged(Task.FromResult(new AuthenticationState(claimsPrincipal)));
        }

        /// <summary>
        /// Metodo para actualizar el estado de autenticación exponiendo los Claims de la sesión
        /// </summary>
        public override async Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            var sesionUsuario = await _sessionStorage.ObtenerStorage<SessionDTO>("sesionUsuario");
            if (sesionUsuario == null)
            {
                return await Task.FromResult(new AuthenticationState(_sinInformacion));
            }
            // After a reload the static Util.SessionUsr starts out as an empty SessionDTO, so it
            // is filled again here.
            Util.SessionUsr.menus = sesionUsuario.menus;
            Util.SessionUsr.id = sesionUsuario.id;
            Util.SessionUsr.empresa = sesionUsuario.empresa;
            Util.SessionUsr.nombre = sesionUsuario.nombre;
            Util.SessionUsr.correo = sesionUsuario.correo;
            Util.SessionUsr.rol = sesionUsuario.rol;
            Util.SessionUsr.idRol = sesionUsuario.idRol;
            Util.SessionUsr.apiKey = sesionUsuario.apiKey;
            Util.SessionUsr.idSucursal = sesionUsuario.idSucursal;
            Util.SessionUsr.razonSocial = sesionUsuario.razonSocial;
            Util.SessionUsr.iva = sesionUsuario.iva;
            // These claims must match the list in ActualizarEstadoAutenticacion for both paths to
            // yield the same principal.
            return await Task.FromResult(new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity(new List<Claim>
                {
                    new Claim(ClaimTypes.Name, sesionUsuario.nombre),
                    new Claim(ClaimTypes.Email, sesionUsuario.correo),
                    new Claim(ClaimTypes.Role, sesionUsuario.rol),
                    new Claim(ClaimTypes.NameIdentifier, sesionUsuario.id.ToString()),
                    new Claim("ApiKey", sesionUsuario.apiKey),
                    new Claim("IdSucursal", sesionUsuario.idSucursal.ToString()),
                    new Claim("empresa", sesionUsuario.empresa.ToString()),
                    new Claim("RazonSocial", sesionUsuario.razonSocial),
                    new Claim("IVA", sesionUsuario.iva.ToString()),
                    new Claim("IdRol", sesionUsuario.idRol.ToString()),
                }, "JwtAuth"))));
        }
    }
}
