/*
 * Blazor page, open only to authorized users, that lists clients in a filterable list box and
 * edits one client in a form beside it, with its render tree built by hand instead of from markup.
 * Until OnInitializedAsync fills LstClientes it shows only a loading indicator. Picking an entry
 * stores its id in IdCliente, and SeleccionarCliente then loads that client into Clie and its RUT
 * text into RutCliente. The form fields write straight into those two. GuardarCliente validates
 * the RUT, sends Clie to the client service, adds newly created clients to the list and clears the
 * form through NuevoCliente.
 */
using TorneRix.Pages.shared;
using Lib_Tortatix;
using Lib_Tortatix.Cliente;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace TorneRix.Pages.Clientes
{
    [Microsoft.AspNetCore.Authorization.Authorize]
    [Route("/Clientes")]
    public class Clientes : ComponentBase
    {
        /// <summary>
        /// Every warning, error and success message on the page goes through this injected service.
        /// </summary>
        [Inject]
        private NotificationService NotificationService { get; set; }
        /// <summary>
        /// Client shown in the form; the text boxes write directly into its properties, so while a
        /// listed client is selected, edits change the same object held in LstClientes even before
        /// saving.
        /// </summary>
        Cliente Clie = new();
        /// <summary>
        /// The RUT is edited as text here and only becomes Clie.rut through Util.RutToId when
        /// saving.
        /// </summary>
        private string RutCliente = "";
        /// <summary>
        /// Stays null until OnInitializedAsync completes, and BuildRenderTree treats null as still
        /// loading.
        /// </summary>
        List<Cliente> LstClientes ;
        /// <summary>
        /// Id bound to the list box selection; 0 is what NuevoCliente sets to leave no client
        /// selected.
        /// </summary>
        private int IdCliente;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Returning early after the loading component means nothing below reads LstClientes
            // while it is null.
            if (LstClientes is null)
            {
                builder.OpenComponent<Cargando>(0);
                builder.AddComponentParameter(1, "Tamaño", ProgressBarCircularSize.Large);
                builder.CloseComponent();
                return;
            }
            builder.OpenComponent<RadzenRow>(2);
            builder.AddComponentParameter(3, "Gap", "2rem");
            builder.AddComponentParameter(4, "Class", "rz-p-0 rz-p-lg-4");
            // Each nested fragment gets its own builder, so the literal sequence numbers only need
            // to be unique and stable within one builder.
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(fila =>
            {
                fila.OpenComponent<RadzenColumn>(6);
                fila.AddComponentParameter(7, "Size", 12);
                fila.AddComponentParameter(8, "SizeMD", 5);
                fila.AddAttribute(9, "ChildContent", (RenderFragment)(columnaLista =>
                {
                    columnaLista.OpenComponent<RadzenFieldset>(10);
                    columnaLista.AddComponentParameter(11, "Text", "Clientes");
                    columnaLista.AddAttribute(12, "ChildContent", (RenderFragment)DibujarListaClientes);
                    columnaLista.CloseComponent();
                }));
                fila.CloseComponent();
                fila.OpenComponent<RadzenColumn>(13);
                fila.AddComponentParameter(14, "Size", 12);
                fila.AddComponentParameter(15, "SizeMD", 7);
                fila.AddAttribute(16, "ChildContent", (RenderFragment)(columnaDatos =>
                {
                    columnaDatos.OpenComponent<RadzenFieldset>(17);
                    columnaDatos.AddComponentParameter(18, "Text", "Cliente");
                    columnaDatos.AddAttribute(19, "ChildContent", (RenderFragment)DibujarDatosCliente);
                    columnaDatos.CloseComponent();
                    columnaDatos.OpenComponent<RadzenFieldset>(20);
                    columnaDatos.AddComponentParameter(21, "Text", "");
                    columnaDatos.AddComponentParameter(22, "Style", "margin-top:10px");
                    columnaDatos.AddAttribute(23, "ChildContent", (RenderFragment)DibujarBotones);
                    columnaDatos.CloseComponent();
                }));
                fila.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// TextProperty and ValueProperty are looked up by name, so they must match the Cliente
        /// property names exactly; filtering matches the typed text against the start of
        /// razonSocial, ignoring case.
        /// </summary>
        private void DibujarListaClientes(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenListBox<int>>(0);
            builder.AddComponentParameter(1, "FilterCaseSensitivity", FilterCaseSensitivity.CaseInsensitive);
            builder.AddComponentParameter(2, "FilterOperator", StringFilterOperator.StartsWith);
            builder.AddComponentParameter(3, "AllowFiltering", true);
            builder.AddComponentParameter(4, "Data", LstClientes);
            builder.AddComponentParameter(5, "TextProperty", "razonSocial");
            builder.AddComponentParameter(6, "ValueProperty", "idCliente");
            builder.AddComponentParameter(7, "AllowClear", true);
            // SeleccionarCliente reads IdCliente rather than the event argument, so it depends on
            // the ValueChanged callback having already stored the new selection.
            builder.AddComponentParameter(8, "Change", EventCallback.Factory.Create<object>(this, SeleccionarCliente));
            builder.AddComponentParameter(9, "InputAttributes", new Dictionary<string, object> { { "aria-label", "select company" } });
            builder.AddComponentParameter(10, "Style", "width: 100%; height: 700px;");
            builder.AddComponentParameter(11, "Value", IdCliente);
            // Value, ValueChanged and ValueExpression together give two-way binding of IdCliente,
            // done by hand.
            builder.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<int>(this, valor => IdCliente = valor));
            builder.AddComponentParameter(13, "ValueExpression", (Expression<Func<int>>)(() => IdCliente));
            builder.CloseComponent();
        }

        private void DibujarDatosCliente(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenStack>(0);
            builder.AddComponentParameter(1, "Gap", "1rem");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(pila =>
            {
                // Unlike the other fields, the RUT box binds to RutCliente rather than to a
                // property of Clie.
                DibujarCampo(pila, 3, "Rut Cliente", RutCliente, valor => RutCliente = valor, () => RutCliente);
                DibujarCampo(pila, 4, "Razon Social", Clie.razonSocial, valor => Clie.razonSocial = valor, () => Clie.razonSocial);
                DibujarCampo(pila, 5, "Giro", Clie.giro, valor => Clie.giro = valor, () => Clie.giro);
                DibujarCampo(pila, 6, "Dirección", Clie.direccion, valor => Clie.direccion = valor, () => Clie.direccion);
                DibujarCampo(pila, 7, "Comuna", Clie.comuna, valor => Clie.comuna = valor, () => Clie.comuna);
                DibujarCampo(pila, 8, "Ciudad", Clie.ciudad, valor => Clie.ciudad = valor, () => Clie.ciudad);
                DibujarCampo(pila, 9, "Correo", Clie.correo, valor => Clie.correo = valor, () => Clie.correo);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Draws one labelled text box row; asignar stores each typed value and expresion
        /// identifies the bound member for the component.
        /// </summary>
        private void DibujarCampo(RenderTreeBuilder builder, int secuencia, string etiqueta, string valor, Action<string> asignar, Expression<Func<string>> expresion)
        {
            // The region gives each call its own sequence scope, so the inner numbers 0 to 22 can
            // repeat across the seven calls; only secuencia, 3 to 9 here, must differ between
            // calls.
            builder.OpenRegion(secuencia);
            builder.OpenComponent<RadzenRow>(0);
            builder.AddComponentParameter(1, "AlignItems", AlignItems.Center);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(fila =>
            {
                fila.OpenComponent<RadzenColumn>(3);
                fila.AddComponentParameter(4, "Size", 12);
                fila.AddComponentParameter(5, "SizeMD", 2);
                fila.AddAttribute(6, "ChildContent", (RenderFragment)(columnaEtiqueta =>
                {
                    columnaEtiqueta.OpenComponent<RadzenText>(7);
                    columnaEtiqueta.AddComponentParameter(8, "TextStyle", TextStyle.Body1);
                    columnaEtiqueta.AddComponentParameter(9, "TextAlign", TextAlign.Left);
                    columnaEtiqueta.AddAttribute(10, "ChildContent", (RenderFragment)(texto => texto.AddContent(11, etiqueta)));
                    columnaEtiqueta.CloseComponent();
                }));
                fila.CloseComponent();
                fila.OpenComponent<RadzenColumn>(12);
                fila.AddComponentParameter(13, "Size", 12);
                fila.AddComponentParameter(14, "SizeMD", 10);
                fila.AddAttribute(15, "ChildContent", (RenderFragment)(columnaValor =>
                {
                    columnaValor.OpenComponent<RadzenTextBox>(16);
                    columnaValor.AddComponentParameter(17, "Style", "width: 100%;");
                    columnaValor.AddComponentParameter(18, "Name", "RutCliente");
                    columnaValor.AddComponentParameter(19, "ReadOnly", false);
                    columnaValor.AddComponentParameter(20, "Value", valor);
                    // Wrapping asignar in an EventCallback bound to this component makes the page
                    // re-render after each edit.
                    columnaValor.AddComponentParameter(21, "ValueChanged", EventCallback.Factory.Create<string>(this, asignar));
                    columnaValor.AddComponentParameter(22, "ValueExpression", expresion);
                    columnaValor.CloseComponent();
                }));
                fila.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Two buttons side by side: one clears the form for a new client, the other saves the
        /// current one.
        /// </summary>
        private void DibujarBotones(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenStack>(0);
            builder.AddComponentParameter(1, "Gap", "1rem");
            builder.AddComponentParameter(2, "AlignItems", AlignItems.End);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(pila =>
            {
                pila.OpenComponent<RadzenRow>(4);
                pila.AddComponentParameter(5, "AlignItems", AlignItems.End);
                pila.AddComponentParameter(6, "JustifyContent", JustifyContent.SpaceAround);
                pila.AddAttribute(7, "ChildContent", (RenderFragment)(fila =>
                {
                    fila.OpenComponent<RadzenColumn>(8);
                    fila.AddComponentParameter(9, "Size", 12);
                    fila.AddComponentParameter(10, "SizeMD", 12);
                    fila.AddAttribute(11, "ChildContent", (RenderFragment)(columna =>
                    {
                        columna.OpenComponent<RadzenButton>(12);
                        columna.AddComponentParameter(13, "a", true);
                        columna.AddComponentParameter(14, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, NuevoCliente));
                        columna.AddComponentParameter(15, "Icon", "create");
                        columna.AddComponentParameter(16, "Text", "Nuevo Cliente");
                        columna.AddComponentParameter(17, "ButtonStyle", ButtonStyle.Primary);
                        columna.AddComponentParameter(18, "Size", ButtonSize.Medium);
                        columna.AddComponentParameter(19, "Style", "margin-right:10px");
                        columna.CloseComponent();
                        columna.OpenComponent<RadzenButton>(20);
                        columna.AddComponentParameter(21, "a", true);
                        columna.AddComponentParameter(22, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, GuardarCliente));
                        columna.AddComponentParameter(23, "Icon", "save");
                        columna.AddComponentParameter(24, "Text", "Guardar Cliente");
                        columna.AddComponentParameter(25, "ButtonStyle", ButtonStyle.Primary);
                        columna.AddComponentParameter(26, "Size", ButtonSize.Medium);
                        columna.AddComponentParameter(27, "Style", "margin-right:10px");
                        columna.CloseComponent();
                    }));
                    fila.CloseComponent();
                }));
                pila.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void ShowNotification(NotificationMessage message)
        {
            NotificationService.Notify(message);
        }

        /// <summary>
        /// The first render happens before this await finishes and shows the loading component; the
        /// render after completion shows the list, but if the service returns null the page keeps
        /// showing the loading indicator.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            LstClientes = await Servicios.Cliente.GetAllClientes();
        }
        /// <summary>
        /// Loads the selected client into the form, or clears it when no list entry has the
        /// selected id, for example after the list selection is cleared.
        /// </summary>
        private void SeleccionarCliente()
        {
            try
            {
                if (LstClientes is null)
                {
                    return;
                }
                // FirstOrDefault returns the list's own instance, so the form then edits that
                // object in place.
                this.Clie = LstClientes.FirstOrDefault(x => x.idCliente == this.IdCliente);
                if (this.Clie is null)
                {
                    this.Clie = new();
                    this.RutCliente = "";
                    return;
                }
                // RutConDigito gives the RUT text that fills the form's RUT box, and the same text
                // is later checked by Util.ValidaRut on save.
                this.RutCliente = Clie.RutConDigito;
            }
            catch (Exception ex)
            {
                // On failure the form is emptied, but RutCliente and IdCliente keep their previous
                // values.
                this.Clie = new();
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error", Detail = ex.Message, Duration = 6000 });
                return;
            }
        }
        /// <summary>
        /// Resets the form for a new client; IdCliente 0 also drops the selection in the list box,
        /// and GuardarCliente reads the resulting idCliente 0 as a new client.
        /// </summary>
        private void NuevoCliente()
        {
            Clie = new();
            this.RutCliente = "";
            this.IdCliente = 0;
        }
        /// <summary>
        /// Validates, saves and then clears the form, reporting every outcome through a
        /// notification.
        /// </summary>
        private async Task GuardarCliente()
        {
            try
            {
                if (Clie is null)
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Warning, Summary = "Advertencia", Detail = $"Debe seleccionar un cliente o precionar el boton de nuevo cliente", Duration = 6000 });
                    return;
                }           
                // Saving stops here with a warning when Util.ValidaRut rejects the text, leaving
                // Clie unchanged.
                if (!Util.ValidaRut(RutCliente))
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Warning, Summary = "Advertencia", Detail = $"El rut del cliente es incorrecto", Duration = 6000 });
                    return;
                }
                // Clie.rut is only written here, so edits to the RUT box have no effect on Clie
                // until a save is attempted.
                Clie.rut = Util.RutToId(this.RutCliente);
                var ClieGuardado = await Servicios.Cliente.GuardarCliente(Clie);
                // An idCliente of 0 from the service is treated as a failed save; throwing sends
                // it to the catch, which shows the message and keeps the form as it was.
                if (ClieGuardado.idCliente == 0)
                {
                    throw new Exception("Ups!, algo paso que no hemos podido guardar los datos del cliente");
                }
                // Only a client that had idCliente 0 before saving is new and gets added; an
                // existing one is already in the list as the same object that was edited in place.
                if (Clie.idCliente == 0)
                {
                    LstClientes.Add(ClieGuardado);
                }
                // Clearing happens before the success message, so the form is already empty when
                // it appears.
                NuevoCliente();
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Success, Summary = "Tortatix", Detail = $"Los datos del Cliente se han guardado correctamente", Duration = 6000 });                
            }
            catch (Exception ex)
            {
                // Any exception, from validation, conversion or the service, ends up here as an
                // error notification without clearing the form.
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error", Detail = ex.Message, Duration = 6000 });
            }
        }
    }
}
