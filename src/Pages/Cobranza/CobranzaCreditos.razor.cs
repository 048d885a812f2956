/*
 * Code-behind for a Blazor page that records a credit or debt against a client. The client list is
 * fetched once when the page initialises. Choosing a client looks it up by IdCliente, fills the
 * displayed RUT and business name, and ties a fresh Deudas object to that client. GuardarDeuda
 * stamps the current session user on the Deudas and sends it to the collections service, then
 * reports the outcome with a Radzen notification and clears the form on success.
 */
using Lib_Tortatix.Cliente;
using Lib_Tortatix.Cobranza;
using Lib_Tortatix;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Radzen;
using static TorneRix.Servicios.Util;
using System.Net;

namespace TorneRix.Pages.Cobranza
{
    [Route("/CobranzaCreditos")]
    [Authorize]
    public partial class CobranzaCreditos
    {
        private List<Cliente> LstClientes;
        [Inject]
        private NotificationService NotificationService { get; set; }

        private string RutCliente="";
        private string RazonSocial = "";
        private Deudas Deudas { get; set; } = new Deudas();

        protected override async Task OnInitializedAsync()
        {
            // Loaded only once per page instance; SeleccionarCliente does nothing until this list
            // has arrived.
            LstClientes = await Servicios.Cobranza.GetClientesCobranza();
        }

        void ShowNotification(NotificationMessage message)
        {
            NotificationService.Notify(message);
        }
        private int IdCliente;
        private void SeleccionarCliente()
        {
            try
            {
                if (LstClientes == null) return;
                // A new Deudas is created on every selection, so any values entered for the
                // previous client are discarded.
                Deudas = new Deudas();

                var cliente = LstClientes.FirstOrDefault(x => x.idCliente == IdCliente);
                // When no client has this id, the RUT and name are blanked and the new Deudas
                // keeps no client id.
                if (cliente == null) 
                {
                    cliente = new Cliente();
                    RutCliente = "";
                    RazonSocial = "";
                    return;
                };

                RutCliente = cliente.RutConDigito;
                RazonSocial = cliente.razonSocial;
                // Links the pending debt to the chosen client; saving relies on this id having
                // been set.
                Deudas.idCliente = IdCliente;
                
            }
            catch (Exception ex)
            {
                NotificationService.Notify(new NotificationMessage
                {
                    Severity = NotificationSeverity.Error,
                    Summary = "Error",
                    Detail = ex.Message,
                    Duration = 6000,
                });
            }
        }

        private void NuevaDeuda()
        {
            Deudas = new Deudas();
            IdCliente = 0;
            RutCliente = "";
            RazonSocial = "";
        }

        private async Task GuardarDeuda()
        {
            // The same session user is recorded as both creator and last modifier.
            Deudas.idUsuarioCrea = SessionUsr.id;
            Deudas.idUsuarioMod = SessionUsr.id;

            TortatixResponse2 resp = await Servicios.Cobranza.SetCreditoCliente(Deudas);
            // Only a 200 OK counts as success; any other status shows the service's message as an
            // error and leaves the form filled in for another attempt.
            if(resp.statusCode == HttpStatusCode.OK)
            {
                NotificationService.Notify(new NotificationMessage
                {
                    Severity = NotificationSeverity.Success,
                    Summary = "Tortatix",
                    Detail = resp.msg,
                    Duration = 6000,
                });
                NuevaDeuda();
            }
            else
            {
                NotificationService.Notify(new NotificationMessage
                {
                    Severity = NotificationSeverity.Error,
                    Summary = "Error",
                    Detail = resp.msg,
                    Duration = 6000,
                });
            }
        }
    }
}
