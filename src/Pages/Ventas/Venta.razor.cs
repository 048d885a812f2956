/*
 * Code-behind for a sales screen, open only to authorized users. On init it loads the
 * document-type and payment-method lists. AgregarProducto appends lines to detalleVentas, and
 * BuscarCliente validates the Rut typed by the user, normalizes it and fetches the customer for
 * the session's empresa. Errors are reported through NotificationService.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using static Microsoft.AspNetCore.Components.Web.RenderMode;
using Radzen;
using Radzen.Blazor;
using Lib_Tortatix;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using Microsoft.AspNetCore.Authorization;
using TorneRix.Servicios;
using static System.Runtime.InteropServices.JavaScript.JSType;
using System.Runtime.InteropServices.JavaScript;
using Lib_Tortatix.Ventas;
using DataGrid = Radzen.Blazor.RadzenDataGrid<int>;

namespace TorneRix.Pages.Ventas
{
    [Authorize]
    public partial class Venta : ComponentBase
    {

        [Inject]
        NotificationService NotificationService { get; set; }
        private string TipoDocumento { get; set; }
        private string FormaPago { get; set; } = "";

        /// <summary>
        /// The sale's detail lines. AgregarProducto replaces this list with a copy on each add.
        /// </summary>
        private List<Lib_Tortatix.Ventas.DetalleVenta> detalleVentas = new List<Lib_Tortatix.Ventas.DetalleVenta>();

        private List<Lib_Tortatix.Sistema.ParametrosLstDet> tiposDocumentos;
        private List<Lib_Tortatix.Sistema.ParametrosLstDet> formasPagos;
        private Lib_Tortatix.Cliente.Cliente cliente;

        private string RazonSocialCliente = "";
        private string Rut = "";
        private string CodBarra = "";

        void ShowNotification(NotificationMessage message)
        {
            NotificationService.Notify(message);
        }

        protected override async Task OnInitializedAsync()
        {
            // Each list is fetched by its parameter key, one after the other, before the first
            // render that has data.
            tiposDocumentos = await Servicios.Sistema.GetParametrosLst("IdTpDocVta");
            formasPagos = await Servicios.Sistema.GetParametrosLst("IdFormaPagoVta");
        }

        async Task BuscarProducto()
        {
        }

        async Task AgregarProducto()
        {
            // subTotal is set to cantidad times precio: 16 × 900 gives 14400.
            Lib_Tortatix.Ventas.DetalleVenta det = new Lib_Tortatix.Ventas.DetalleVenta() { nombreProducto = "Nompre del producto " + CodBarra,
                descripcionProducto = "Descripcion",
                cantidad = 16,
                precio = 900,
                subTotal = 16 * 900,
                undMedida = "M3" };
            // The grid gets a new list after each add, so it shows the new line; five rows per page.
            detalleVentas.Add(det);
            detalleVentas = detalleVentas.ToList();
        }



        async void BuscarCliente(string value)
        {
            try
            {
                // The old name is cleared first, so an invalid Rut or a failed lookup never leaves
                // the previous customer's name on screen.
                RazonSocialCliente = null;
                if (!Lib_Tortatix.Util.ValidaRut(value))
                {
                    ShowNotification(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error en Venta", Detail = "Rut del cliente esta incorrecto", Duration = 5000 });
                    return;
                }

                // The Rut is rebuilt as "id-digit", with the check digit recomputed from the
                // numeric id, so Rut always holds one canonical form.
                int id_cli = Lib_Tortatix.Util.RutToId(value);
                value = id_cli.ToString() + "-" + Lib_Tortatix.Util.ObtenerDigitoVerificadorDelRut(id_cli);
                Rut = value;

                var cli = await Cliente.GetCliente(new Lib_Tortatix.Cliente.GetClienteModel() { cliente = Lib_Tortatix.Util.RutToId(value), empresa = Servicios.Util.SessionUsr.empresa });
                cliente = cli;
                RazonSocialCliente = cliente.razonSocial;
                // A customer record without a name still gets a visible label.
                if (RazonSocialCliente == null)
                {
                    RazonSocialCliente = "Cliente sin identificar";
                }
                Console.WriteLine(RazonSocialCliente);
                // The handler is async void, so nothing re-renders after the await; this call
                // makes the new name appear.
                StateHasChanged();

            }
            catch (Exception ex)
            {
                // Any failure, from validation helpers or the customer lookup, ends here as a
                // five-second error notice.
                ShowNotification(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error en Venta", Detail = ex.Message, Duration = 5000 });
            }

        }




    }
}
