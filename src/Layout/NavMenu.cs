/*
 * Builds the header and side menu for an authenticated user from the menu list in the static
 * Servicios.SesionUsr session. If that session has no user id at first initialization, it is
 * restored from storage through the authentication provider, and then the top-level menus are
 * picked once. Each render looks up each top-level menu's children in the same session list. The
 * header toggle flips a field that switches the menu between icons with text and icons alone, and
 * sign-out clears the authentication state before a full reload of the root page.
 */
using Lib_Tortatix.Login;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using Radzen;
using Radzen.Blazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace TorneRix.Layout
{
    public class NavMenu : ComponentBase
    {
        /// <summary>
        /// Starts true, so the side menu first shows icons with text; each toggle click inverts it
        /// and the next render picks the matching display style.
        /// </summary>
        private bool sidebarExpanded = true;
        /// <summary>
        /// Title shown in the header label next to the sidebar toggle.
        /// </summary>
        private string NombreApp = "Tortatix";

        [Inject] private NavigationManager navManager { get; set; }
        /// <summary>
        /// Used only after a cast to Extenciones.AutenticacionExtension, so the registered provider
        /// must be that type or the cast throws InvalidCastException.
        /// </summary>
        [Inject] private AuthenticationStateProvider autenticacionProvider { get; set; }
        
        

        /// <summary>
        /// Top-level menus are those with idMenuPadre 0; the list is empty until OnInitializedAsync
        /// fills it, so a render before that shows only the Dashboard entry.
        /// </summary>
        private List<Menu> menusPadres = new();
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Header and sidebar render only for an authenticated user; no NotAuthorized content
            // is given, so anonymous visitors see neither.
            __builder.OpenComponent<AuthorizeView>(0);
            __builder.AddAttribute(1, "Authorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder2) => {
                __builder2.OpenComponent<RadzenHeader>(2);
                __builder2.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<RadzenStack>(4);
                    __builder3.AddComponentParameter(5, "Orientation", Orientation.Horizontal);
                    __builder3.AddComponentParameter(6, "AlignItems", AlignItems.Center);
                    __builder3.AddComponentParameter(7, "Gap", "0");
                    __builder3.AddAttribute(8, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<RadzenSidebarToggle>(9);
                        // The callback has this component as receiver, so after the click the
                        // component re-renders and the panel menu's DisplayStyle is recomputed
                        // from the new value.
                        __builder4.AddComponentParameter(10, "Click", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<EventArgs>(this, () => sidebarExpanded = !sidebarExpanded));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(11, "\r\n                ");
                        __builder4.OpenComponent<RadzenLabel>(12);
                        __builder4.AddComponentParameter(13, "Text", NombreApp);
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(14, "\r\n                <div class=\"rz-ml-auto\" b-0ideg9sgf3></div>\r\n                ");
                        __builder4.OpenComponent<RadzenMenu>(15);
                        __builder4.AddAttribute(16, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<RadzenMenuItem>(17);
                            __builder5.AddComponentParameter(18, "Text", context.User.Identity.Name);
                            __builder5.AddComponentParameter(19, "Icon", "account_circle");
                            __builder5.AddAttribute(20, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.OpenComponent<RadzenMenuItem>(21);
                                __builder6.AddComponentParameter(22, "Text", "Perfil");
                                __builder6.AddComponentParameter(23, "Path", "/PerfilUsuario");
                                __builder6.AddComponentParameter(24, "Icon", "account_circle");
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(25, "\r\n                        ");
                                __builder6.OpenComponent<RadzenMenuItem>(26);
                                __builder6.AddComponentParameter(27, "Text", "Cerrar Sesion");
                                // Bound to CerrarSesion, which takes no arguments, so the menu
                                // item's event arguments are ignored.
                                __builder6.AddComponentParameter(28, "Click", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<MenuItemEventArgs>(this, CerrarSesion));
                                __builder6.AddComponentParameter(29, "Icon", "logout");
                                __builder6.CloseComponent();
                            } ));
                            __builder5.CloseComponent();
                        } ));
                        __builder4.CloseComponent();
                    } ));
                    __builder3.CloseComponent();
                } ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(30, "\r\n        ");
                __builder2.OpenComponent<RadzenSidebar>(31);
                __builder2.AddComponentParameter(32, "Responsive", false);
                __builder2.AddComponentParameter(33, "Style", "width: max-content");
                __builder2.AddAttribute(34, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<RadzenPanelMenu>(35);
                    // Example: after one toggle click sidebarExpanded is false, so items show Icon
                    // only; a second click restores IconAndText.
                    __builder3.AddComponentParameter(36, "DisplayStyle", sidebarExpanded ? MenuItemDisplayStyle.IconAndText : MenuItemDisplayStyle.Icon);
                    __builder3.AddComponentParameter(37, "ShowArrow", false);
                    __builder3.AddComponentParameter(38, "Multiple", false);
                    __builder3.AddAttribute(39, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<RadzenPanelMenuItem>(40);
                        // Dashboard is fixed and comes first, ahead of any session menus, whatever
                        // the user's permissions.
                        __builder4.AddComponentParameter(41, "Text", "Dashboard");
                        __builder4.AddComponentParameter(42, "Icon", "home");
                        __builder4.AddComponentParameter(43, "Path", "/index");
                        __builder4.CloseComponent();

                        // Only two levels are built, a top-level menu and its direct children; a
                        // child's own children are never looked up.
                        foreach (var Mnu in menusPadres)
                        {

                            // Recomputed on every render from the full session list by matching
                            // idMenuPadre against the parent's idMenu. Example: with menus 1
                            // (parent 0), 2 (parent 1) and 3 (parent 0), menu 1 becomes a group
                            // holding 2 and menu 3 becomes a plain link.
                            var subPermisos = Servicios.SesionUsr.Menus.Where(c => c.idMenuPadre == Mnu.idMenu).ToList();

                            // A menu without children is a direct link to its urlLink; a menu with
                            // children gets no Path of its own and only opens its group.
                            if (subPermisos.Count == 0)
                            {
                                __builder4.OpenComponent<RadzenPanelMenuItem>(44);
                                __builder4.AddComponentParameter(45, "Text", Mnu.texto);
                                __builder4.AddComponentParameter(46, "Icon", Mnu.icono);
                                __builder4.AddComponentParameter(47, "Path", Mnu.urlLink);
                                __builder4.CloseComponent();
                            }
                            else
                            {
                                __builder4.OpenComponent<RadzenPanelMenuItem>(48);
                                __builder4.AddComponentParameter(49, "Text", Mnu.texto);
                                __builder4.AddComponentParameter(50, "Icon", Mnu.icono);
                                __builder4.AddAttribute(51, "ChildContent", (RenderFragment)(__builder5 =>
                                {
                                    foreach (var x in subPermisos)
                                    {
                                        {
                                            __builder5.OpenComponent<RadzenPanelMenuItem>(52);
                                            __builder5.AddComponentParameter(53, "Text", x.texto);
                                            __builder5.AddComponentParameter(54, "Icon", x.icono);
                                            __builder5.AddComponentParameter(55, "Path", x.urlLink);
                                            __builder5.CloseComponent();
                                        }
                                    }
                                }));
                                __builder4.CloseComponent();
                            }
                        }
                    } ));
                    __builder3.CloseComponent();
                } ));
                __builder2.CloseComponent();
            } ));
            __builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // An id of 0 is taken as no session in memory; a nonzero id means the session is
            // already filled, so storage is not read again.
            if (Servicios.SesionUsr.IdUsuario == 0)
            {
                var autenticacionExt = (Extenciones.AutenticacionExtension)autenticacionProvider;
                // Reads the object saved under key sesionUsuario; the component can render while
                // this await is pending.
                var sesion = await autenticacionExt.ObtenerStorage<SessionDTO>("sesionUsuario");
                // With no saved session, the static session is left as it was and the title stays
                // "Tortatix".
                if (sesion != null)
                {
                    // Each field of the static session is copied from the stored DTO, so every
                    // component reading Servicios.SesionUsr sees the restored user.
                    Servicios.SesionUsr.Menus = sesion.menus;
                    Servicios.SesionUsr.IdUsuario = sesion.id;
                    Servicios.SesionUsr.Username = sesion.correo;
                    Servicios.SesionUsr.NombreCompleto = sesion.nombre;
                    Servicios.SesionUsr.Rol = sesion.rol;
                    Servicios.SesionUsr.IdRol = sesion.idRol;
                    Servicios.SesionUsr.Empresa = sesion.empresa;
                    Servicios.SesionUsr.RazonSocial = sesion.razonSocial;
                    Servicios.SesionUsr.IVA = sesion.iva;
                    // Example: RazonSocial "ACME" gives the title "Tortatix [ ACME ]". The title
                    // is set only when the session is restored here.
                    NombreApp = "Tortatix [ " + Servicios.SesionUsr.RazonSocial + " ]";
                }
            }

            // Runs whether or not a session was restored, so Menus must not be null here; LINQ
            // Where throws ArgumentNullException on a null source.
            menusPadres = Servicios.SesionUsr.Menus.Where(x => x.idMenuPadre == 0).ToList();
        }

        /// <summary>
        /// Passes null as the new authentication state and awaits it, so the reload below starts
        /// only after that update completes.
        /// </summary>
        private async Task CerrarSesion()
        {
            var autenticacionExt = (Extenciones.AutenticacionExtension)autenticacionProvider;
            await autenticacionExt.ActualizarEstadoAutenticacion(null);
            // forceLoad true bypasses client-side routing and makes the browser load the root page
            // anew.
            navManager.NavigateTo("/", true);
        }
    }
}
