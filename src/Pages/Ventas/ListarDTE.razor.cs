/*
 * Renders a Radzen page, built by hand with RenderTreeBuilder, where the user picks a DTE type and
 * a date range, searches, and sees the results in a grid. The filter controls write back into the
 * fields TipoDTE, FechaDesde and FechaHasta through ValueChanged callbacks. BuscarDTE reads those
 * fields together with the session's company and branch, and calls
 * Servicios.Facturacion.ListarDTE. It then shows the response message as a notification and
 * replaces LstDte, which the grid renders. Ocupado is true during the search and drives the
 * button's busy state.
 */
using Radzen;
using Radzen.Blazor;
using Lib_Tortatix;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Globalization;
using System.Linq.Expressions;
using TorneRix.Servicios;
using Lib_Tortatix.SimpleFactura;
using Lib_Tortatix.SimpleFactura.ListarDTE;

namespace TorneRix.Pages.Ventas
{
    [Authorize]
    [Route("/ListarDte")]
    public class ListarDTE : ComponentBase
    {
        /// <summary>
        /// Used only by BuscarDTE, to show the message the search service returns.
        /// </summary>
        [Inject] NotificationService NotificationService { set; get; }

        /// <summary>
        /// Rows bound to the grid. BuscarDTE replaces the whole list rather than changing it in
        /// place.
        /// </summary>
        List<Lib_Tortatix.SimpleFactura.ListarDTE.Data> LstDte = new List<Lib_Tortatix.SimpleFactura.ListarDTE.Data>();

        List<Lib_Tortatix.Facturacion.Guia_Detalle> DetalleDte = new List<Lib_Tortatix.Facturacion.Guia_Detalle>();

        /// <summary>
        /// Both dates start at the current date and time, so by default the search covers a single
        /// day. Only the date part reaches the request, because BuscarDTE formats it as yyyy-MM-dd.
        /// </summary>
        DateTime FechaDesde = DateTime.Now;
        DateTime FechaHasta = DateTime.Now;

        string TipoDTE = "0";

        /// <summary>
        /// Options for the type drop-down: valor1 is the text shown and valor2 is the code sent (0,
        /// 33 or 52).
        /// </summary>
        List<Lib_Tortatix.Sistema.ParametrosLstDet> LstTiposDTE = new List<Lib_Tortatix.Sistema.ParametrosLstDet>()
            {
                new Lib_Tortatix.Sistema.ParametrosLstDet(){idDetParametro=1,idParametro=1,valor1="Todos",valor2="0"},
                   new Lib_Tortatix.Sistema.ParametrosLstDet(){idDetParametro=2,idParametro=1,valor1="Factura Electronica",valor2="33"},
                  new Lib_Tortatix.Sistema.ParametrosLstDet(){idDetParametro=3,idParametro=1,valor1="Guia Electronica",valor2="52"}
            };

        /// <summary>
        /// Set before the service call is awaited, so Blazor's render at that first await already
        /// shows the button as busy.
        /// </summary>
        bool Ocupado = false;

        /// <summary>
        /// Lays out one row with a single full-width column that holds two fieldsets: the filters
        /// first, then the grid.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // LstDte starts as an empty list and a search never leaves it null.
            if (LstDte == null)
            {
                builder.OpenComponent<shared.Cargando>(0);
                builder.AddAttribute(1, "Tamaño", ProgressBarCircularSize.Large);
                builder.CloseComponent();
                return;
            }

            // Numbers 2 onward keep these frames distinct from the loading branch's 0 and 1 in the
            // same builder.
            builder.OpenComponent<RadzenRow>(2);
            builder.AddAttribute(3, "Gap", "2rem");
            builder.AddAttribute(4, "Class", "");
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(fila =>
            {
                fila.OpenComponent<RadzenColumn>(0);
                fila.AddAttribute(1, "Size", 12);
                fila.AddAttribute(2, "SizeMD", 12);
                fila.AddAttribute(3, "ChildContent", (RenderFragment)(columna =>
                {
                    AgregarFieldset(columna, "Filtros", RenderFiltros);
                    AgregarFieldset(columna, "Detalle", RenderDetalle);
                }));
                fila.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps content in a fieldset, then a stack, then a row with its items centred, so the
        /// columns the content adds sit side by side.
        /// </summary>
        static void AgregarFieldset(RenderTreeBuilder b, string titulo, RenderFragment contenido)
        {
            b.OpenComponent<RadzenFieldset>(0);
            b.AddAttribute(1, "Text", titulo);
            b.AddAttribute(2, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<RadzenStack>(0);
                stack.AddAttribute(1, "Gap", "1rem");
                stack.AddAttribute(2, "ChildContent", (RenderFragment)(fila =>
                {
                    fila.OpenComponent<RadzenRow>(0);
                    fila.AddAttribute(1, "AlignItems", AlignItems.Center);
                    fila.AddAttribute(2, "ChildContent", contenido);
                    fila.CloseComponent();
                }));
                stack.CloseComponent();
            }));
            b.CloseComponent();
        }

        /// <summary>
        /// Size 12 stacks columns on small screens, and sizeMd applies from the medium breakpoint
        /// up. In the filters, the widths 1+3+1+2+1+2 add up to 10 of the 12 units.
        /// </summary>
        static void AgregarColumna(RenderTreeBuilder b, int sizeMd, RenderFragment contenido)
        {
            b.OpenComponent<RadzenColumn>(0);
            b.AddAttribute(1, "Size", 12);
            b.AddAttribute(2, "SizeMD", sizeMd);
            b.AddAttribute(3, "ChildContent", contenido);
            b.CloseComponent();
        }

        /// <summary>
        /// Returns a fragment instead of rendering directly, so it can be passed as a column's
        /// content.
        /// </summary>
        static RenderFragment Etiqueta(string texto) => b =>
        {
            b.OpenComponent<RadzenText>(0);
            b.AddAttribute(1, "TextStyle", TextStyle.Body1);
            b.AddAttribute(2, "TextAlign", TextAlign.Left);
            b.AddAttribute(3, "ChildContent", (RenderFragment)(t => t.AddContent(0, texto)));
            b.CloseComponent();
        };

        RenderFragment SelectorFecha(DateTime valor, Action<DateTime> asignar, Expression<Func<DateTime>> expresion) => b =>
        {
            b.OpenComponent<RadzenDatePicker<DateTime>>(0);
            b.AddAttribute(1, "DateFormat", "dd/MM/yyyy");
            b.AddAttribute(2, "Name", "DatePickerDateOnlyType");
            b.AddAttribute(3, "Style", "width: 100%; max-width: 400px;");
            b.AddAttribute(4, "Value", valor);
            // Creating the callback with this as receiver makes the component re-render after the
            // setter runs, so the picker shows the new date.
            b.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, asignar));
            b.AddAttribute(6, "ValueExpression", expresion);
            b.CloseComponent();
        };

        void RenderFiltros(RenderTreeBuilder b)
        {
            AgregarColumna(b, 1, Etiqueta("Tipo DTE"));
            AgregarColumna(b, 3, lista =>
            {
                lista.OpenComponent<RadzenDropDown<string>>(0);
                lista.AddAttribute(1, "Data", LstTiposDTE);
                lista.AddAttribute(2, "TextProperty", "valor1");
                lista.AddAttribute(3, "ValueProperty", "valor2");
                lista.AddAttribute(4, "Style", "width: 100%; max-width: 400px;");
                lista.AddAttribute(5, "Name", "DropDownDisabledItem");
                lista.AddAttribute(6, "Value", TipoDTE);
                // Stores the chosen option's valor2 in TipoDTE, matching ValueProperty above.
                lista.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => TipoDTE = valor));
                lista.AddAttribute(8, "ValueExpression", (Expression<Func<string>>)(() => TipoDTE));
                lista.CloseComponent();
            });
            AgregarColumna(b, 1, Etiqueta("Fecha Desde"));
            AgregarColumna(b, 2, SelectorFecha(FechaDesde, valor => FechaDesde = valor, () => FechaDesde));
            AgregarColumna(b, 1, Etiqueta("Fecha Hasta"));
            AgregarColumna(b, 2, SelectorFecha(FechaHasta, valor => FechaHasta = valor, () => FechaHasta));

            // Aligns the search button to the end of the filter row.
            b.OpenComponent<RadzenStack>(10);
            b.AddAttribute(11, "Gap", "1rem");
            b.AddAttribute(12, "AlignItems", AlignItems.End);
            b.AddAttribute(13, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<RadzenButton>(0);
                stack.AddAttribute(1, "a", true);
                // The lambda returns BuscarDTE's task, so Blazor awaits it and re-renders once the
                // search has finished.
                stack.AddAttribute(2, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, args => BuscarDTE()));
                stack.AddAttribute(3, "Icon", "search");
                stack.AddAttribute(4, "Text", "Buscar DTE");
                stack.AddAttribute(5, "ButtonStyle", ButtonStyle.Primary);
                stack.AddAttribute(6, "Size", ButtonSize.Medium);
                stack.AddAttribute(7, "IsBusy", Ocupado);
                stack.CloseComponent();
            }));
            b.CloseComponent();
        }

        /// <summary>
        /// Receives text that the grid templates have already formatted with N0.
        /// </summary>
        static RenderFragment Monto(string texto) => b =>
            b.AddContent(0, string.Format(new CultureInfo("en-CL"), "{0:N}", texto));

        /// <summary>
        /// Optional attributes are added only when given, so a column otherwise keeps Radzen's
        /// defaults. propiedad is matched by name against members of Data, so renaming a member of
        /// Data requires changing these strings too.
        /// </summary>
        static void AgregarColumnaGrilla(RenderTreeBuilder b, string propiedad, string titulo, TextAlign? alineacion = null, string ancho = null, RenderFragment<Lib_Tortatix.SimpleFactura.ListarDTE.Data> plantilla = null)
        {
            b.OpenComponent<RadzenDataGridColumn<Lib_Tortatix.SimpleFactura.ListarDTE.Data>>(0);
            b.AddAttribute(1, "Property", propiedad);
            b.AddAttribute(2, "Title", titulo);
            if (alineacion.HasValue)
                b.AddAttribute(3, "TextAlign", alineacion.Value);
            if (ancho != null)
                b.AddAttribute(4, "Width", ancho);
            if (plantilla != null)
                b.AddAttribute(5, "Template", plantilla);
            b.CloseComponent();
        }

        /// <summary>
        /// The grid has a fixed height of 600px and no paging, so every row returned is loaded and
        /// the grid scrolls. Column filters ignore case and are combined with Or.
        /// </summary>
        void RenderDetalle(RenderTreeBuilder b)
        {
            b.OpenComponent<RadzenDataGrid<Lib_Tortatix.SimpleFactura.ListarDTE.Data>>(0);
            b.AddAttribute(1, "Data", LstDte);
            b.AddAttribute(2, "AllowFiltering", true);
            b.AddAttribute(3, "Style", "height:600px");
            b.AddAttribute(4, "AllowPaging", false);
            b.AddAttribute(5, "FilterPopupRenderMode", PopupRenderMode.Initial);
            b.AddAttribute(6, "FilterCaseSensitivity", FilterCaseSensitivity.CaseInsensitive);
            b.AddAttribute(7, "LogicalFilterOperator", LogicalFilterOperator.Or);
            b.AddAttribute(8, "AllowSorting", true);
            b.AddAttribute(9, "Columns", (RenderFragment)(columnas =>
            {
                AgregarColumnaGrilla(columnas, "tipoDte", "Tipo Dte");
                AgregarColumnaGrilla(columnas, "fechaDte", "Fecha Dte", TextAlign.Right, "100px");
                AgregarColumnaGrilla(columnas, "folio", "Folio", TextAlign.Right, "100px");
                AgregarColumnaGrilla(columnas, "rutReceptor", "Rut", TextAlign.Right, "100px");
                AgregarColumnaGrilla(columnas, "razonSocialReceptor", "Razon Social");
                AgregarColumnaGrilla(columnas, "estadoSII", "estadoSII");
                // Amounts are formatted with N0 in the thread's current culture: no decimals, with
                // group separators. totalImpuestosAdicionales has no template and shows the grid's
                // default rendering.
                AgregarColumnaGrilla(columnas, "neto", "neto", TextAlign.Right, "100px", detail => Monto(detail.neto.ToString("N0")));
                AgregarColumnaGrilla(columnas, "iva", "iva", TextAlign.Right, "100px", detail => Monto(detail.iva.ToString("N0")));
                AgregarColumnaGrilla(columnas, "totalImpuestosAdicionales", "totalImpuestosAdicionales", TextAlign.Right, "100px");
                AgregarColumnaGrilla(columnas, "total", "total", TextAlign.Right, "100px", detail => Monto(detail.total.ToString("N0")));
            }));
            b.CloseComponent();
        }

        /// <summary>
        /// Builds the request from the filters and the session, queries the service, then shows the
        /// message and the rows.
        /// </summary>
        async Task BuscarDTE()
        {
            Ocupado = true;
            // The issuer's RUT is derived from the session's empresa through IdToRut, and the
            // branch is sent as its id converted to text.
            Lib_Tortatix.SimpleFactura.ListarDTE.ListarDtes FilDte = new Lib_Tortatix.SimpleFactura.ListarDTE.ListarDtes()
            {
                credenciales =
                {
                    rutEmisor = Lib_Tortatix.Util.IdToRut(Servicios.Util.SessionUsr.empresa),
                    nombreSucursal = Servicios.Util.SessionUsr.idSucursal.ToString()
                },
                codigoTipoDte = Convert.ToInt32(TipoDTE),
                desde = FechaDesde.ToString("yyyy-MM-dd"),
                hasta = FechaHasta.ToString("yyyy-MM-dd"),
            };
            // Ocupado is reset only after this call returns.
            var lst = await Servicios.Facturacion.ListarDTE(FilDte);

            // Shows the service's message as an Info notice for 6000 ms, whatever the search
            // returned.
            NotificationService.Notify(new NotificationMessage() { Severity = NotificationSeverity.Info, Summary = "", Detail = lst.message, Duration = 6000 });

            // A response without data empties the grid, so the filters stay usable.
            LstDte = lst.data ?? new List<Lib_Tortatix.SimpleFactura.ListarDTE.Data>();

            // Clears the busy state. Blazor renders again once the handler's task completes.
            Ocupado = false;
        }
    }
}
