/*
 * Backs a page, for signed-in users only, where a user picks a product to edit or starts a new
 * one, sets its family and saves it. Families and products are loaded once on initialization, and
 * family search filters that cached list locally. IdProducto and IdFamilia hold the current
 * choices, and Prod is the record being edited. Saving copies IdFamilia into Prod before sending
 * it.
 */
using Lib_Tortatix.Producto;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Radzen;

namespace TorneRix.Pages.Productos
{
    [Authorize]
    [Route("/Productos")]
    public partial class Productos : ComponentBase
    {
        List<Producto>? LstProductos;
        int IdProducto;
        List<Producto>? ProductosFiltro;

        List<Familia>? LstFamilias;
        int IdFamilia;
        List<Familia>? FamiliasFiltro;

        [Inject]
        private NotificationService NotificationService { get; set; }
        private void ShowNotification(NotificationMessage message)
        {
            NotificationService.Notify(message);
        }

        protected override async Task OnInitializedAsync()
        {
            LstFamilias = await Servicios.Producto.GetFamilias();
            LstProductos = await Servicios.Producto.GetAllProductos();
        }

        /// <summary>
        /// Filters the cached families with a case-insensitive substring match on the name. An
        /// empty filter shows them all, and nothing is set if the families have not loaded.
        /// </summary>
        async Task LoadDataFamilia(LoadDataArgs args)
        {
            try
            {
                var data = LstFamilias;
                if (data == null) return;

                if (!string.IsNullOrEmpty(args.Filter))
                {
                    data = data.Where(c => c.familia.ToLower().Contains(args.Filter.ToLower())).ToList();
                }

                FamiliasFiltro = data;
            }
            catch (Exception e)
            {
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error", Detail = e.Message });
            }
        }

        Producto? Prod = new Producto();
        /// <summary>
        /// Looks up IdProducto in the loaded list. On a match, Prod is that same list object, so
        /// edits show in the list, and IdFamilia follows the product. No match gives a blank
        /// product.
        /// </summary>
        void SeleccionarProducto()
        {
            try
            {
                if (LstProductos == null) return;
                Prod = LstProductos.FirstOrDefault(x => x.idProducto == IdProducto);
                if (Prod == null) Prod = new Producto();
                else IdFamilia = Prod.idFamilia;
            }
            catch (Exception e)
            {
                Prod = new Producto();
                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error", Detail = e.Message, Duration = 6000 });
            }
        }
       
        void NuevoProducto()
        {
            Prod = new Producto();
            IdFamilia = 0;
        }
        async Task GuardarProducto()
        {
			try
			{
                if (Prod == null)
                {
                    NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Warning, Summary = "Advertencia", Detail = "Debe seleccionar un cliente o precionar el boton de nuevo cliente", Duration = 6000 });
                    return;
                }
                // Keeps an existing branch and only fills in the session user's branch when the
                // value is zero.
                Prod.idSucursal = (Prod.idSucursal == 0)? Servicios.Util.SessionUsr.idSucursal : Prod.idSucursal;
                Prod.idFamilia = IdFamilia;
                var aux = await Servicios.Producto.GuardarProductos(Prod);
                // A returned id of zero counts as a failed save and is reported through the catch
                // below.
                if(aux.idProducto == 0) throw new Exception("Ups!, algo paso que no hemos podido guardar los datos del cliente");

                // Only a product whose id was zero before saving is appended, using the returned
                // copy that carries its id. An edited product is already in the list.
                if (Prod.idProducto == 0) LstProductos.Add(aux);
                NuevoProducto();

                NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Success, Summary = "Tortatix", Detail = "Los datos del Cliente se han guardado correctamente", Duration = 6000 });
            }
            catch (Exception ex)
			{
				NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Error, Summary = "Error", Detail = ex.Message, Duration = 6000 });
			}
        }
    }
}
