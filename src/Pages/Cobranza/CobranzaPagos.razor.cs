/*
 * Blazor page where a user picks a client with outstanding credit, sees that client's credit,
 * payments and remaining debt, and records a new payment. OnInitializedAsync loads the payment
 * methods and then the client totals from the Cobranza service, and until the client list arrives
 * BuildRenderTree shows only a loading spinner. Choosing a client in the list box stores its id
 * through the two-way binding and then runs SeleccionarCliente, which fills the read-only totals
 * and ties the pending Pagos record to that client. Guardar Pago completes the Pagos record with
 * the session user and the chosen method and sends it. On success it reloads the totals and clears
 * the form through NuevoPago, the same reset the Nuevo Pago button runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Threading.Tasks;
using TorneRix.Servicios;
using static TorneRix.Servicios.Util;
using Lib_Tortatix;
using Lib_Tortatix.Cobranza;
using static Lib_Tortatix.Cobranza.Configuraciones;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;

#nullable disable
namespace TorneRix.Pages.Cobranza;

/// <summary>
/// The page answers the /CobranzaPagos route, and the Authorize attribute limits it to users who
/// pass the app's authorization check.
/// </summary>
[Route("/CobranzaPagos")]
[Authorize]
public class CobranzaPagos : ComponentBase
{
    /// <summary>
    /// Client totals shown in the list box. Null means the data has not arrived yet, and
    /// BuildRenderTree renders only the spinner in that case, so assigning null here would hide the
    /// whole form again.
    /// </summary>
    private List<VistaTotalCreditos> LstClientes;
        /// <summary>
        /// Id of the selected client, kept in step with the list box by two-way binding.
        /// SeleccionarCliente looks the client up by this value, and NuevoPago sets it back to 0 to
        /// clear the selection.
        /// </summary>
        private int IdCliente;
        private string RazonSocial = "";
        /// <summary>
        /// Remaining debt, computed in SeleccionarCliente as TotalCredito minus TotalPagos rather
        /// than read from the view row.
        /// </summary>
        private int TotalDeuda;
        /// <summary>
        /// Credit total shown for the selected client, copied from the row's totalDeuda field.
        /// </summary>
        private int TotalCredito;
        private int TotalPagos;

       
        /// <summary>
        /// Payment record being filled in: the date and amount inputs bind straight to its fields,
        /// SeleccionarCliente sets its client id, and GuardarPago adds the users and the method
        /// before sending it. NuevoPago replaces it with a fresh instance rather than clearing its
        /// fields.
        /// </summary>
        private Pagos Pagos = new Pagos();
        /// <summary>
        /// Payment method options for the dropdown, loaded once at start from the IdMedioPago
        /// parameters.
        /// </summary>
        private List<ConfDet> FormasPago;
        /// <summary>
        /// Method chosen in the dropdown, kept apart from Pagos and copied into Pagos.medioPago
        /// only when GuardarPago runs.
        /// </summary>
        private string FormaPago = "";

        /// <summary>
        /// Builds the page from a tree of Radzen components. Each sequence number passed to the
        /// builder is a fixed literal that must stay unique within this method, because the
        /// renderer matches frames between renders by these numbers; computing them or reusing one
        /// would break the diff. Nested lambdas are the child content of the enclosing component,
        /// so each Open has its Close after its lambda.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // The whole form waits for the client list only. FormasPago is assigned before
            // LstClientes in OnInitializedAsync, so by the time this branch switches over, the
            // dropdown already has its options.
            if (LstClientes == null)
            {
                __builder.OpenComponent<TorneRix.Pages.shared.Cargando>(0);
                __builder.AddComponentParameter(1, "Tamaño", ProgressBarCircularSize.Large);
                __builder.CloseComponent();
            }
            else
            {
                // Outer row holding two columns: the client list on the left and the credit
                // details and buttons on the right.
                __builder.OpenComponent<RadzenRow>(2);
                __builder.AddComponentParameter(3, "Gap", "2rem");
                __builder.AddComponentParameter(4, "Class", "rz-p-0 rz-p-lg-4");
                __builder.AddAttribute(5, "ChildContent", (RenderFragment) (__builder2 =>
                {
                    // Full width on small screens and 5 of 12 grid columns from the medium
                    // breakpoint up, paired with the 7-column column below so the two fill one
                    // row.
                    __builder2.OpenComponent<RadzenColumn>(6);
                    __builder2.AddComponentParameter(7, "Size", 12);
                    __builder2.AddComponentParameter(8, "SizeMD", 5);
                    __builder2.AddAttribute(9, "ChildContent", (RenderFragment) (__builder3 =>
                    {
                        __builder3.OpenComponent<RadzenFieldset>(10);
                        __builder3.AddComponentParameter(11, "Text", "Clientes con Credito");
                        __builder3.AddAttribute(12, "ChildContent", (RenderFragment) (__builder4 =>
                        {
                            // Filterable list of clients with credit. Filtering is a
                            // case-insensitive substring match on the displayed text.
                            __builder4.OpenComponent<RadzenListBox<int>>(13);
                            __builder4.AddComponentParameter(14, "FilterCaseSensitivity", FilterCaseSensitivity.CaseInsensitive);
                            __builder4.AddComponentParameter(15, "FilterOperator", StringFilterOperator.Contains);
                            __builder4.AddComponentParameter(16, "AllowFiltering", true);
                            __builder4.AddComponentParameter(17, "Data", LstClientes);
                            // Text and value are given as property names and resolved on each
                            // VistaTotalCreditos row, so they must match its members exactly,
                            // including case; renaming razonSocial or idCliente in that type needs
                            // the same change here.
                            __builder4.AddComponentParameter(18, "TextProperty", "razonSocial");
                            __builder4.AddComponentParameter(19, "ValueProperty", "idCliente");
                            // Change runs SeleccionarCliente with no argument. That method reads
                            // IdCliente instead of the value Radzen passes, so it depends on the
                            // ValueChanged callback below having stored the new id first.
                            // Callbacks created with this as receiver also re-render the page when
                            // they finish, which is how the filled totals appear.
                            __builder4.AddComponentParameter(21, "Change", EventCallback.Factory.Create<object>(this, SeleccionarCliente));
                            __builder4.AddMultipleAttributes(22, new Dictionary<string, object>()
                            {
                                {
                                    "aria-label",
                                    "select company"
                                }
                            });
                            __builder4.AddComponentParameter(23, "style", "width: 100%; height: 700px;");
                            // Value, ValueChanged and ValueExpression together make the two-way
                            // binding on IdCliente: the list box shows the field's value and
                            // writes each new selection back into it.
                            __builder4.AddComponentParameter(24,
                                "Value",
                                 IdCliente);
                                __builder4.AddComponentParameter(25, 
                                    "ValueChanged",
                                    EventCallback.Factory.Create<int>(this, __value => IdCliente = __value));
                                __builder4.AddComponentParameter(26, 
                                    "ValueExpression",
                                    (Expression<Func<int>>) (() => IdCliente));
                            __builder4.CloseComponent();
                        }));
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                    // Whitespace text between components gets its own sequence number like any
                    // other frame.
                    __builder2.AddMarkupContent(27, "\r\n        ");
                    // Right column, 7 of 12 from the medium breakpoint, holding the credit
                    // fieldset and the button fieldset under it.
                    __builder2.OpenComponent<RadzenColumn>(28);
                    __builder2.AddComponentParameter(29, "Size", 12);
                    __builder2.AddComponentParameter(30, "SizeMD", 7);
                    __builder2.AddAttribute(31, "ChildContent", (RenderFragment) (__builder3 =>
                    {
                        __builder3.OpenComponent<RadzenFieldset>(32);
                        __builder3.AddComponentParameter(33, "Text", "Credito");
                        __builder3.AddAttribute(34, "ChildContent", (RenderFragment) (__builder4 =>
                        {
                            // Vertical stack of label and value rows for the selected client's
                            // data and the new payment's inputs.
                            __builder4.OpenComponent<RadzenStack>(35);
                            __builder4.AddComponentParameter(36, "Gap", "1rem");
                            __builder4.AddAttribute(37, "ChildContent", (RenderFragment) (__builder5 =>
                            {
                                // Each row pairs a 2-column label with a 10-column input, filling
                                // the 12-column grid from the medium breakpoint up.
                                __builder5.OpenComponent<RadzenRow>(38);
                                __builder5.AddComponentParameter(39, "AlignItems", AlignItems.Center);
                                __builder5.AddAttribute(40, "ChildContent", (RenderFragment) (__builder6 =>
                                {
                                    __builder6.OpenComponent<RadzenColumn>(41);
                                    __builder6.AddComponentParameter(42, "Size", 12);
                                    __builder6.AddComponentParameter(43, "SizeMD", 2);
                                    __builder6.AddAttribute(44, "ChildContent", (RenderFragment) (__builder7 =>
                                    {
                                        __builder7.OpenComponent<RadzenText>(45);
                                        __builder7.AddComponentParameter(46, "TextStyle", TextStyle.Body1);
                                        __builder7.AddComponentParameter(47, "TextAlign", TextAlign.Left);
                                        __builder7.AddAttribute(48, "ChildContent", (RenderFragment) (__builder8 => __builder8.AddContent(49, "Razon Social")));
                                        __builder7.CloseComponent();
                                    }));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(50, "\r\n                        ");
                                    __builder6.OpenComponent<RadzenColumn>(51);
                                    __builder6.AddComponentParameter(52, "Size", 12);
                                    __builder6.AddComponentParameter(53, "SizeMD", 10);
                                    __builder6.AddAttribute(54, "ChildContent", (RenderFragment) (__builder7 =>
                                    {
                                        // Read-only, so the name changes only when
                                        // SeleccionarCliente or NuevoPago sets RazonSocial; the
                                        // write-back binding is never fed by typing.
                                        __builder7.OpenComponent<RadzenTextBox>(55);
                                        __builder7.AddComponentParameter(56, "Style", "width: 100%;");
                                        __builder7.AddComponentParameter(57, "Name", "RazonSocial");
                                        __builder7.AddComponentParameter(58, "ReadOnly", true);
                                        __builder7.AddComponentParameter(59, "Value", RazonSocial);
                                        __builder7.AddComponentParameter(60, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, __value => RazonSocial = __value));
                                        __builder7.AddComponentParameter(61, "ValueExpression", (Expression<Func<string>>) (() => RazonSocial));
                                        __builder7.CloseComponent();
                                    }));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(62, "\r\n                    ");
                                // This row holds three label and value pairs of 2 columns each,
                                // six parts summing to the 12-column grid.
                                __builder5.OpenComponent<RadzenRow>(63);
                                __builder5.AddComponentParameter(64, "AlignItems", AlignItems.Center);
                                __builder5.AddAttribute(65, "ChildContent", (RenderFragment) (__builder6 =>
                                {
                                    __builder6.OpenComponent<RadzenColumn>(66);
                                    __builder6.AddComponentParameter(67, "Size", 12);
                                    __builder6.AddComponentParameter(68, "SizeMD", 2);
                                    __builder6.AddAttribute(69, "ChildContent", (RenderFragment) (__builder7 =>
                                    {
                                        __builder7.OpenComponent<RadzenText>(70);
                                        __builder7.AddComponentParameter(71, "TextStyle", TextStyle.Body1);
                                        __builder7.AddComponentParameter(72, "TextAlign", TextAlign.Left);
                                        __builder7.AddAttribute(73, "ChildContent", (RenderFragment) (__builder8 => __builder8.AddContent(74, "T. Credito")));
                                        __builder7.CloseComponent();
                                    }));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(75, "\r\n                        ");
                                    __builder6.OpenComponent<RadzenColumn>(76);
                                    __builder6.AddComponentParameter(77, "Size", 12);
                                    __builder6.AddComponentParameter(78, "SizeMD", 2);
                                    __builder6.AddAttribute(79, "ChildContent", (RenderFragment) (__builder7 =>
                                    {
                                        // Read-only display of TotalCredito. Format N0 shows whole
                                        // numbers with group separators and no decimals, following
                                        // the current culture.
                                        __builder7.OpenComponent<RadzenNumeric<int>>(80);
                                        __builder7.AddComponentParameter(81, "Format", "N0");
                                        __builder7.AddComponentParameter(82, "ReadOnly", true);
                                        __builder7.AddComponentParameter(83, "ShowUpDown", false);
                                        __builder7.AddComponentParameter(84, "TextAlign", TextAlign.Right);
                                        __builder7.AddMultipleAttributes(85, new Dictionary<string, object>()
                                        {
                                            {
                                                "aria-label",
                                                "enter value"
                                            }
                                        });
                                        __builder7.AddComponentParameter(86, "Value", TotalCredito);
                                        __builder7.AddComponentParameter(87, "ValueChanged", EventCallback.Factory.Create<int>(this, __value => TotalCredito = __value));
                                        __builder7.AddComponentParameter(88, "ValueExpression", (Expression<Func<int>>) (() => TotalCredito));
                                        __builder7.CloseComponent();
                                    }));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(89, "\r\n\r\n                        ");
                                    __builder6.OpenComponent<RadzenColumn>(90);
                                    __builder6.AddComponentParameter(91, "Size", 12);
                                    __builder6.AddComponentParameter(92, "SizeMD", 2);
                                    __builder6.AddAttribute(93, "ChildContent", (RenderFragment) (__builder7 =>
                                    {
                                        __builder7.OpenComponent<RadzenText>(94);
                                        __builder7.AddComponentParameter(95, "TextStyle", TextStyle.Body1);
                                        __builder7.AddComponentParameter(96, "TextAlign", TextAlign.Left);
                                        __builder7.AddAttribute(97, "ChildContent", (RenderFragment) (__builder8 => __builder8.AddContent(98, "T. Pagos")));
                                        __builder7.CloseComponent();
                                    }));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(99, "\r\n                        ");
                                    __builder6.OpenComponent<RadzenColumn>(100);
                                    __builder6.AddComponentParameter(101, "Size", 12);
                                    __builder6.AddComponentParameter(102, "SizeMD", 2);
                                    __builder6.AddAttribute(103, "ChildContent", (RenderFragment) (__builder7 =>
                                    {
                                        // Read-only display of TotalPagos in the same N0 format.
                                        __builder7.OpenComponent<RadzenNumeric<int>>(104);
                                        __builder7.AddComponentParameter(105, "Format", "N0");
                                        __builder7.AddComponentParameter(106, "ReadOnly", true);
                                        __builder7.AddComponentParameter(107, "ShowUpDown", false);
                                        __builder7.AddComponentParameter(108, "TextAlign", TextAlign.Right);
                                        __builder7.AddMultipleAttributes(109, new Dictionary<string, object>()
                                        {
                                            {
                                                "aria-label",
                                                "enter value"
                                            }
                                        });
                                        __builder7.AddComponentParameter(110, "Value", TotalPagos);
                                        __builder7.AddComponentParameter(111, "ValueChanged", EventCallback.Factory.Create<int>(this, __value => TotalPagos = __value));
                                        __builder7.AddComponentParameter(112, "ValueExpression", (Expression<Func<int>>) (() => TotalPagos));
                                        __builder7.CloseComponent();
                                    }));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(113, "\r\n\r\n                        ");
                                    __builder6.OpenComponent<RadzenColumn>(114);
                                    __builder6.AddComponentParameter(115, "Size", 12);
                                    __builder6.AddComponentParameter(116, "SizeMD", 2);
                                    __builder6.AddAttribute(117, "ChildContent", (RenderFragment) (__builder7 =>
                                    {
                                        __builder7.OpenComponent<RadzenText>(118);
                                        __builder7.AddComponentParameter(119, "TextStyle", TextStyle.Body1);
                                        __builder7.AddComponentParameter(120, "TextAlign", TextAlign.Left);
                                        __builder7.AddAttribute(121, "ChildContent", (RenderFragment) (__builder8 => __builder8.AddContent(122, "T. Deuda")));
                                        __builder7.CloseComponent();
                                    }));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(123, "\r\n                        ");
                                    __builder6.OpenComponent<RadzenColumn>(124);
                                    __builder6.AddComponentParameter(125, "Size", 
                                    12);
                                    __builder6.AddComponentParameter(126, "SizeMD", 2);
                                    __builder6.AddAttribute(127, "ChildContent", (RenderFragment) (__builder7 =>
                                    {
                                        // Read-only display of TotalDeuda. For example, a row with
                                        // totalDeuda 500000 and totalPagos 120000 shows 500,000
                                        // credit, 120,000 payments and 380,000 debt in a culture
                                        // that groups with commas.
                                        __builder7.OpenComponent<RadzenNumeric<int>>(128);
                                        __builder7.AddComponentParameter(129, "Format", "N0");
                                        __builder7.AddComponentParameter(130, "ReadOnly", true);
                                        __builder7.AddComponentParameter(131, "ShowUpDown", false);
                                        __builder7.AddComponentParameter(132, "TextAlign", TextAlign.Right);
                                        __builder7.AddMultipleAttributes(133, new Dictionary<string, object>()
                                        {
                                            {
                                                "aria-label",
                                                "enter value"
                                            }
                                        });
                                        __builder7.AddComponentParameter(134, "Value", TotalDeuda);
                                        __builder7.AddComponentParameter(135, "ValueChanged", EventCallback.Factory.Create<int>(this, __value => TotalDeuda = __value));
                                        __builder7.AddComponentParameter(136, "ValueExpression", (Expression<Func<int>>) (() => TotalDeuda));
                                        __builder7.CloseComponent();
                                    }));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(137, "\r\n                    ");
                                __builder5.OpenComponent<RadzenRow>(138);
                                __builder5.AddComponentParameter(139, "AlignItems", AlignItems.Center);
                                __builder5.AddAttribute(140, "ChildContent", (RenderFragment) (__builder6 =>
                                {
                                    __builder6.OpenComponent<RadzenColumn>(141);
                                    __builder6.AddComponentParameter(142, "Size", 12);
                                    __builder6.AddComponentParameter(143, "SizeMD", 2);
                                    __builder6.AddAttribute(144, "ChildContent", (RenderFragment) (__builder7 =>
                                    {
                                        __builder7.OpenComponent<RadzenText>(145);
                                        __builder7.AddComponentParameter(146, "TextStyle", TextStyle.Body1);
                                        __builder7.AddComponentParameter(147, "TextAlign", TextAlign.Left);
                                        __builder7.AddAttribute(148, "ChildContent", (RenderFragment) (__builder8 => __builder8.AddContent(149, "Fecha Pago")));
                                        __builder7.CloseComponent();
                                    }));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(150, "\r\n                        ");
                                    __builder6.OpenComponent<RadzenColumn>(151);
                                    __builder6.AddComponentParameter(152, "Size", 12);
                                    __builder6.AddComponentParameter(153, "SizeMD", 10);
                                    __builder6.AddAttribute(154, "ChildContent", (RenderFragment) (__builder7 =>
                                    {
                                        // Payment date, bound directly to Pagos.fechaPago and
                                        // shown as day/month/year. NuevoPago resets it by
                                        // replacing the Pagos instance.
                                        __builder7.OpenComponent<RadzenDatePicker<DateTime>>(155);
                                        __builder7.AddComponentParameter(156, "DateFormat", "dd/MM/yyyy");
                                        __builder7.AddComponentParameter(157, "Name", "FechaFactura");
                                        __builder7.AddComponentParameter(158, "Value",  Pagos.fechaPago);
                                        __builder7.AddComponentParameter(159, "ValueChanged",
                                            EventCallback.Factory.Create<DateTime>(this, __value => Pagos.fechaPago = __value));
                                        __builder7.AddComponentParameter(160, "ValueExpression", (
                                            Expression<Func<DateTime>>) (() => Pagos.fechaPago));
                                        __builder7.CloseComponent();
                                    }));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(161, "\r\n                    ");
                                __builder5.OpenComponent<RadzenRow>(162);
                                __builder5.AddComponentParameter(163, "AlignItems", AlignItems.Center);
                                __builder5.AddAttribute(164, "ChildContent", (RenderFragment) (__builder6 =>
                                {
                                    __builder6.OpenComponent<RadzenColumn>(165);
                                    __builder6.AddComponentParameter(166, "Size", 12);
                                    __builder6.AddComponentParameter(167, "SizeMD", 2);
                                    __builder6.AddAttribute(168, "ChildContent", (RenderFragment) (__builder7 =>
                                    {
                                        __builder7.OpenComponent<RadzenText>(169);
                                        __builder7.AddComponentParameter(170, "TextStyle", TextStyle.Body1);
                                        __builder7.AddComponentParameter(171, "TextAlign", TextAlign.Left);
                                        __builder7.AddAttribute(172, "ChildContent", (RenderFragment) (__builder8 => __builder8.AddContent(173, "Medio de Pago")));
                                        __builder7.CloseComponent();
                                    }));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(174, "\r\n                        ");
                                    __builder6.OpenComponent<RadzenColumn>(175);
                                    __builder6.AddComponentParameter(176, "Size", 12);
                                    __builder6.AddComponentParameter(177, "SizeMD", 10);
                                    __builder6.AddAttribute(178, "ChildContent", (RenderFragment) (__builder7 =>
                                    {
                                        // Payment method picker. Text and value both come from
                                        // each option's valor1, so the string stored in FormaPago,
                                        // and later sent as medioPago, is the same text the user
                                        // sees. AllowClear lets the user empty the choice.
                                        __builder7.OpenComponent<RadzenDropDown<string>>(179);
                                        __builder7.AddComponentParameter(180, "AllowClear", true);
                                        __builder7.AddComponentParameter(181, "Placeholder", "<<Seleccione Forma Pago>>");
                                        __builder7.AddComponentParameter(182, "style", "width: 100%;");
                                        __builder7.AddComponentParameter(183,  "Data", FormasPago);
                                        __builder7.AddComponentParameter(184, "TextProperty", "valor1");
                                        __builder7.AddComponentParameter(185, "ValueProperty", "valor1");
                                        __builder7.AddComponentParameter(186, "Name", "tiposContactos");
                                        // Bound to FormaPago rather than to Pagos, so the
                                        // selection survives until GuardarPago copies it over.
                                        __builder7.AddComponentParameter(187, "Value",  FormaPago);
                                        __builder7.AddComponentParameter(188, 
                                            "ValueChanged",
                                            EventCallback.Factory.Create<string>(this, __value => FormaPago = __value));
                                        __builder7.AddComponentParameter(189, 
                                            "ValueExpression",
                                            (Expression<Func<string>>) (() => FormaPago));
                                        __builder7.CloseComponent();
                                    }));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(190, "\r\n                    ");
                                __builder5.OpenComponent<RadzenRow>(191);
                                __builder5.AddComponentParameter(192, "AlignItems", AlignItems.Center);
                                __builder5.AddAttribute(193, "ChildContent", (RenderFragment) (__builder6 =>
                                {
                                    __builder6.OpenComponent<RadzenColumn>(194);
                                    __builder6.AddComponentParameter(195, "Size", 12);
                                    __builder6.AddComponentParameter(196, "SizeMD", 2);
                                    __builder6.AddAttribute(197, "ChildContent", (RenderFragment) (__builder7 =>
                                    {
                                        __builder7.OpenComponent<RadzenText>(198);
                                        __builder7.AddComponentParameter(199, "TextStyle", TextStyle.Body1);
                                        __builder7.AddComponentParameter(200, "TextAlign", TextAlign.Left);
                                        __builder7.AddAttribute(201, "ChildContent", (RenderFragment) (__builder8 => __builder8.AddContent(202, "Monto Pago")));
                                        __builder7.CloseComponent();
                                    }));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(203, "\r\n                        ");
                                    __builder6.OpenComponent<RadzenColumn>(204);
                                    __builder6.AddComponentParameter(205, "Size", 12);
                                    __builder6.AddComponentParameter(206, "SizeMD", 10);
                                    __builder6.AddAttribute(207, "ChildContent", (RenderFragment) (__builder7 =>
                                    {
                                        // Editable payment amount as an int with no format string,
                                        // bound directly to Pagos.montoPago.
                                        __builder7.OpenComponent<RadzenNumeric<int>>(208);
                                        __builder7.AddComponentParameter(209, "ShowUpDown", false);
                                        __builder7.AddComponentParameter(210, "TextAlign", TextAlign.Right);
                                        __builder7.AddMultipleAttributes(211, new Dictionary<string, object>()
                                        {
                                            {
                                                "aria-label",
                                                "enter value"
                                            }
                                        });
                                        __builder7.AddComponentParameter(212, "Value",  Pagos.montoPago);
                                        __builder7.AddComponentParameter(213, 
                                            "ValueChanged",
                                            EventCallback.Factory.Create<int>(this, __value => Pagos.montoPago = __value));
                                        __builder7.AddComponentParameter(214, 
                                            "ValueExpression",
                                            (Expression<Func<int>>) (() => Pagos.montoPago));
                                        __builder7.CloseComponent();
                                    }));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                            }));
                            __builder4.CloseComponent();
                        }));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(215, "\r\n            ");
                        // Second fieldset under the credit details holding the action buttons,
                        // aligned to the end of the stack.
                        __builder3.OpenComponent<RadzenFieldset>(216);
                        __builder3.AddComponentParameter(217, "Text", "");
                        __builder3.AddComponentParameter(218, "Style", "margin-top:10px");
                        __builder3.AddAttribute(219, "ChildContent", (RenderFragment) (__builder4 =>
                        {
                            __builder4.OpenComponent<RadzenStack>(220);
                            __builder4.AddComponentParameter(221, "Gap", "1rem");
                            __builder4.AddComponentParameter(222, "AlignItems", AlignItems.End);
                            __builder4.AddAttribute(223, "ChildContent", (RenderFragment) (__builder5 =>
                            {
                                __builder5.OpenComponent<RadzenRow>(224);
                                __builder5.AddComponentParameter(225, "AlignItems", AlignItems.End);
                                __builder5.AddComponentParameter(226, "JustifyContent", JustifyContent.SpaceAround);
                                __builder5.AddAttribute(227, "ChildContent", (RenderFragment) (__builder6 =>
                                {
                                    __builder6.OpenComponent<RadzenColumn>(228);
                                    __builder6.AddComponentParameter(229, "Size", 12);
                                    __builder6.AddComponentParameter(230, "SizeMD", 12);
                                    __builder6.AddAttribute(231, "ChildContent", (RenderFragment) (__builder7 =>
                                    {
                                        // Nuevo Pago runs NuevoPago synchronously and the page
                                        // re-renders with every field cleared.
                                        __builder7.OpenComponent<RadzenButton>(232);
                                        __builder7.AddComponentParameter(233, "a", true);
                                        __builder7.AddComponentParameter(234, "Click", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, args => this.NuevoPago()));
                                        __builder7.AddComponentParameter(235, "Icon", "create");
                                        __builder7.AddComponentParameter(236, "Text", "Nuevo Pago");
                                        __builder7.AddComponentParameter(237, "ButtonStyle", ButtonStyle.Primary);
                                        __builder7.AddComponentParameter(238, "Size", ButtonSize.Medium);
                                        __builder7.AddComponentParameter(239, "Style", "margin-right:10px");
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(240, "\r\n                            ");
                                        // The lambda returns the Task from GuardarPago, so the
                                        // event callback awaits it and re-renders after the save,
                                        // the reload and the reset have finished.
                                        __builder7.OpenComponent<RadzenButton>(241);
                                        __builder7.AddComponentParameter(242, "a", true);
                                        __builder7.AddComponentParameter(243, "Click", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, args => this.GuardarPago()));
                                        __builder7.AddComponentParameter(244, "Icon", "save");
                                        __builder7.AddComponentParameter(245, "Text", "Guardar Pago");
                                        __builder7.AddComponentParameter(246, "ButtonStyle", ButtonStyle.Primary);
                                        __builder7.AddComponentParameter(247, "Size", ButtonSize.Medium);
                                        __builder7.AddComponentParameter(248, "Style", "margin-right:10px");
                                        __builder7.CloseComponent();
                                    }));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                            }));
                            __builder4.CloseComponent();
                        }));
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                }));
                __builder.CloseComponent();
            }
        }

        /// <summary>
        /// Passes a ready-made message to the injected notification service.
        /// </summary>
        private void ShowNotification(NotificationMessage message)
        {
            NotificationService.Notify(message);
        }

    /// <summary>
    /// Set by the framework through property injection before the lifecycle methods run, so it is
    /// available in OnInitializedAsync and in every handler.
    /// </summary>
    [Inject]
    private NotificationService NotificationService { get; set; }


    /// <summary>
    /// Loads the payment methods first, then the client list. The page renders the spinner while
    /// these awaits are pending, and the form appears once LstClientes is set.
    /// </summary>
    protected override async Task OnInitializedAsync()
        {
            FormasPago = await TorneRix.Servicios.Cobranza.GetParametrosCobranza("IdMedioPago");
            LstClientes = await TorneRix.Servicios.Cobranza.GetVistaTotalCreditos();
            Console.WriteLine("Cliente: ");
        }

        /// <summary>
        /// Fills the credit panel for the client whose id is in IdCliente. With the list not loaded
        /// it does nothing; with an id that is not in the list it shows a warning for 6000 ms and
        /// leaves the previous values on screen. On a match it copies the name and totals, derives
        /// the remaining debt, and points the pending payment at this client.
        /// </summary>
        private void SeleccionarCliente()
        {
            if (LstClientes == null)
                return;

            // FirstOrDefault returns the first row with this id, so if the list held duplicates
            // only the first would be used.
            VistaTotalCreditos c = LstClientes.FirstOrDefault(x => x.idCliente == IdCliente);

            if (c == null)
            {

                NotificationService.Notify(new NotificationMessage()
                {
                    Severity = NotificationSeverity.Warning,
                    Summary = "Advertencia",
                    Detail = "Ups! no logramos encontrar al cliente, intenta mas tarde",
                    Duration = 6000
                });
                return;
            }
            this.RazonSocial = c.razonSocial;
            this.TotalCredito = c.totalDeuda;
            this.TotalPagos = c.totalPagos;
            // Remaining debt as credit minus payments. For totalDeuda 500000 and totalPagos 120000
            // this gives 380000; if payments exceed the credit the result is negative.
            this.TotalDeuda = this.TotalCredito - this.TotalPagos;
            // This is the only place Pagos gets a client id, so a payment saved without selecting
            // a client keeps whatever a new Pagos instance holds.
            this.Pagos.idCliente = this.IdCliente;
        }

        /// <summary>
        /// Clears the selection, method, name and totals and starts a fresh Pagos, which also drops
        /// the date, amount and client id. Setting IdCliente to 0 deselects the list box unless
        /// some client has id 0.
        /// </summary>
        private void NuevoPago()
        {
            this.IdCliente = 0;
            this.FormaPago = "";
            this.RazonSocial = "";
            this.TotalCredito = 0;
            this.TotalPagos = 0;
            this.TotalDeuda = 0;
            this.Pagos = new Pagos();
        }

        /// <summary>
        /// Completes and sends the pending payment. The creating and modifying user are both taken
        /// from SessionUsr in the statically imported Util, and the dropdown's method is copied in
        /// last.
        /// </summary>
        private async Task GuardarPago()
        {
            this.Pagos.idUsuarioCrea = SessionUsr.id;
            this.Pagos.idUsuarioMod = SessionUsr.id;
            this.Pagos.medioPago = this.FormaPago;
            // The service reply carries an HTTP status and a message, and the message is shown to
            // the user in either case.
            TortatixResponse2 resp = await TorneRix.Servicios.Cobranza.SetPagoCliente(this.Pagos);
            // Only an exact 200 OK counts as success; any other status takes the error branch.
            if (resp.statusCode == HttpStatusCode.OK)
            {
                // Reloads the totals so the list reflects the new payment before the form is
                // reset. If this call returned null, the page would go back to the spinner.
                this.LstClientes = await TorneRix.Servicios.Cobranza.GetVistaTotalCreditos();
                this.NotificationService.Notify(new NotificationMessage()
                {
                    Severity = NotificationSeverity.Success,
                    Summary = "Success",
                    Detail = resp.msg,
                    Duration = 6000
                });
                // Resets the form after the success message, so the next payment starts from an
                // empty record instead of resending the same one.
                this.NuevoPago();
            }
            else
            {
                // On failure the form keeps the client, method, date and amount as entered, so the
                // user can correct them and save again.
                this.NotificationService.Notify(new NotificationMessage()
                {
                    Severity = NotificationSeverity.Error,
                    Summary = "Error",
                    Detail = resp.msg,
                    Duration = 6000
                });
            }
        }
}
