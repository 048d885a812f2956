/*
 * Page for viewing and editing the contacts of a client. On init it loads the contact types and
 * every client. The client dropdown filters that list, and picking a client loads its contacts.
 * Picking a contact makes it the record being edited, entries are added to or removed from it in
 * memory, and saving sends it to the service. The state shared between steps is the selected ids,
 * the current client and the contact being edited.
 */
using Blazored.SessionStorage;
using static TorneRix.Servicios.Util;
using Lib_Tortatix.Cliente;
using Lib_Tortatix.Cobranza;
using static Lib_Tortatix.Cobranza.Configuraciones;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Radzen;
using Radzen.Blazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TorneRix.Pages.Cobranza
{
    [Microsoft.AspNetCore.Authorization.Authorize]
    [Route("/CobranzaContacto")]
    public partial class CobranzaContacto : ComponentBase
    {
        /// <summary>
        /// Loaded once at init and never changed afterwards; ClientesFiltro holds the subset the
        /// dropdown shows.
        /// </summary>
        List<Cliente>? Clientes;

        List<Cliente>? ClientesFiltro;
        private Cliente Clie = new();
        private string RutCliente = "";
        [Inject] NotificationService NotificationService { get; set; }

        /// <summary>
        /// Selected client id, read by SeleccionarCliente and again by GuardarContacto when the
        /// contact is saved.
        /// </summary>
        private int IdCliente;
        private int IdContactoClie = 0;
        List<ContactoCliente> Contactos = new List<ContactoCliente>();
        /// <summary>
        /// Contact being edited; AgregarContacto, BorrarContacto and GuardarContacto all act on
        /// this instance.
        /// </summary>
        ContactoCliente contactoCliente = new ContactoCliente();
        private List<ConfDet>? tiposContactos;
        /// <summary>
        /// Type and text of the pending entry that AgregarContacto copies into a new sub-entry.
        /// </summary>
        int tipoContacto = 0; string strContacto = "";

        private void ShowNotification(Radzen.NotificationMessage message)
        {
            NotificationService.Notify(message);
        }
        protected override async Task OnInitializedAsync()
        {
            // Contact types are read from the collection parameters under the "IdContactos" key.
            tiposContactos = await Servicios.Cobranza.GetParametrosCobranza("IdContactos");
            Clientes = await Servicios.Cliente.GetAllClientes();
        }
        async Task LoadClientes(LoadDataArgs args)
        {
            var filtrados = Clientes;
            // Until init has loaded the clients, the dropdown's filter list is left as it is.
            if (filtrados == null) return;

            if (!string.IsNullOrEmpty(args.Filter))
            {
                // Matching is case-insensitive substring on razonSocial; an empty filter restores
                // the full list. A null razonSocial matches as empty.
                filtrados = filtrados.Where(c => (c.razonSocial ?? "").ToLower().Contains(args.Filter.ToLower())).ToList();
            }

            // With no filter this is the same list instance as Clientes, not a copy.
            ClientesFiltro = filtrados;
        }

        private async Task SeleccionarCliente()
        {
            try
            {
                if (Clientes == null) return;
                // An unmatched id, including the 0 left when the dropdown is cleared, resets the
                // form to a blank Cliente and drops the previous client's contacts.
                Clie = Clientes.FirstOrDefault(x => x.idCliente == IdCliente);
                if (Clie == null)
                {
                    Clie = new Cliente();
                    Contactos = new List<ContactoCliente>(); contactoCliente = new ContactoCliente(); IdContactoClie = 0;
                    RutCliente = "";
                    return;
                }
                RutCliente = Clie.RutConDigito;
                Contactos = await Servicios.Cobranza.GetContactosCliente(IdCliente);
            }
            catch (Exception ex)
            {
                // Any exception from the lookup or the service blanks the client and shows the
                // message as an error notification.
                Clie = new Cliente();
                NotificationService.Notify(new Radzen.NotificationMessage() { Severity = NotificationSeverity.Error, Summary = "Error", Detail = ex.Message });
            }
        }
        private async Task SeleccionarContacto()
        {
            try
            {
                if (Contactos == null) return;
                // An unmatched id, such as 0, leaves a blank contact for entering a new one.
                contactoCliente = Contactos.FirstOrDefault(x => x.idContactoClie == IdContactoClie);
                if (contactoCliente == null)
                {
                    contactoCliente = new ContactoCliente();
                    return;
                }
                // Clears the pending entry fields so they start empty for the chosen contact.
                tipoContacto = 0; strContacto = "";

                RutCliente = Clie.RutConDigito;
            }
            catch (Exception ex)
            {
                Clie = new Cliente();
                NotificationService.Notify(new Radzen.NotificationMessage() { Severity = NotificationSeverity.Error, Summary = "Error", Detail = ex.Message });
            }
        }

        async Task NuevoContacto()
        {
            contactoCliente = new ContactoCliente();
            tipoContacto = 0; strContacto = "";
        }
        async Task AgregarContacto()
        {
            ContactoClienteContactos regContacto = new ContactoClienteContactos();
            regContacto.idTipoContacto = tipoContacto;
            regContacto.contacto = strContacto;
            // Links the entry to the parent contact by its id, whatever value the edited contact
            // currently holds.
            regContacto.idContactoClie = contactoCliente.idContactoClie;
            contactoCliente.contactos.Add(regContacto);
            // Swaps in a new list instance with the same items, so bindings that track the list
            // reference see the change.
            contactoCliente.contactos = contactoCliente.contactos.ToList();
        }

        async Task GuardarContacto()
        {
            contactoCliente.idCliente = IdCliente;
            // Both creator and modifier are set to the session user, whether the contact is new or
            // existing.
            contactoCliente.idUsuarioCrea = SessionUsr.id;
            contactoCliente.idUsuarioMod = SessionUsr.id;
            await Servicios.Cobranza.SetContactosCliente(contactoCliente);
        }
        async Task BorrarContacto(string Contacto)
        {
            // Matches on exact entry text, so with duplicates each call removes only the first
            // one, and no match changes nothing.
            var rec = contactoCliente.contactos.FirstOrDefault(x => x.contacto == Contacto);
            if (rec != null)
            {
                contactoCliente.contactos.Remove(rec);
                contactoCliente.contactos = contactoCliente.contactos.ToList();
            }
        }

    }
}
