// Stand-in for the back-office REST API that the app's services call: sign-in, ApiKey check,
// customers, products, system lists, documents and collections, all kept in memory.
using System.Net;
using Lib_Tortatix;
using Lib_Tortatix.Cliente;
using Lib_Tortatix.Cobranza;
using Lib_Tortatix.Facturacion;
using Lib_Tortatix.Login;
using Lib_Tortatix.Producto;
using Lib_Tortatix.SimpleFactura.FactIndividual;
using Lib_Tortatix.SimpleFactura.ListarDTE;

namespace BackofficeApi
{
    public static class Api
    {
        public static WebApplication Crear(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (builder.Configuration["urls"] == null) builder.WebHost.UseUrls("http://localhost:5080");
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            builder.Services.AddCors();
            builder.Services.AddSingleton(Datos.Cargar(Path.Combine(AppContext.BaseDirectory, "datos.json")));
            var app = builder.Build();
            var datos = app.Services.GetRequiredService<Datos>();

            app.UseCors(c => c.AllowAnyOrigin().AllowAnyHeader().AllowAnyMethod());
            // Every /api route but the login needs an ApiKey that the login issued.
            app.Use(async (ctx, next) =>
            {
                bool valida;
                lock (datos) valida = datos.apiKeys.Contains(ctx.Request.Headers["ApiKey"].ToString());
                if (ctx.Request.Path.StartsWithSegments("/api") && !ctx.Request.Path.StartsWithSegments("/api/Usuario/Login") && !valida)
                {
                    ctx.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    await ctx.Response.WriteAsync("Debe iniciar sesión: la ApiKey no es válida");
                    return;
                }
                await next();
            });

            app.MapPost("/api/Usuario/Login", (LoginDTO login) =>
            {
                var usr = datos.usuarios.FirstOrDefault(u => u.correo.Equals(login.correo?.Trim(), StringComparison.OrdinalIgnoreCase) && u.clave == login.clave);
                if (usr == null) return Results.Text("Correo o clave incorrectos", statusCode: 401);
                var emp = datos.empresas.First(e => e.empresa == usr.empresa);
                var sesion = new SessionDTO
                {
                    menus = datos.menus, id = usr.id, empresa = usr.empresa, nombre = usr.nombre, correo = usr.correo,
                    rol = usr.rol, idRol = usr.idRol, apiKey = Guid.NewGuid().ToString("N"), idSucursal = usr.idSucursal,
                    razonSocial = emp.razonSocial, iva = emp.iva,
                };
                lock (datos) datos.apiKeys.Add(sesion.apiKey);
                return Results.Ok(sesion);
            });
            app.MapGet("/WeatherForecast", () => datos.pronosticos);

            app.MapGet("/api/Cliente/GetAllClientes", () => { lock (datos) return datos.clientes.ToList(); });
            app.MapGet("/api/Cliente/GetCliente/{rut:int}", (int rut) =>
            {
                lock (datos)
                {
                    var clie = datos.clientes.FirstOrDefault(c => c.rut == rut);
                    return clie == null ? Results.Text($"No existe un cliente con el rut {Util.IdToRut(rut)}", statusCode: 404) : Results.Ok(clie);
                }
            });
            app.MapPost("/api/Cliente/SetCliente", (Cliente clie) => Guardar(datos, datos.clientes, clie, c => c.idCliente, (c, id) => c.idCliente = id));

            app.MapGet("/api/Producto/GetFamilias", () => datos.familias);
            app.MapGet("/api/Producto/GetProductos/{idSucursal:int}", (int idSucursal) => { lock (datos) return datos.productos.Where(p => p.idSucursal == idSucursal && p.estado).ToList(); });
            app.MapGet("/api/Producto/GetAllProducto/{idSucursal:int}", (int idSucursal) => { lock (datos) return datos.productos.Where(p => p.idSucursal == idSucursal).ToList(); });
            app.MapPost("/api/Producto/SetProducto", (Producto prod) => Guardar(datos, datos.productos, prod, p => p.idProducto, (p, id) => p.idProducto = id));

            app.MapGet("/api/Sistema/GetParametrosLst/{parametro}", (string parametro) => datos.parametrosSistema.GetValueOrDefault(parametro) ?? new());

            app.MapPost("/api/Facturacion/PostEmitirDte", (FacturaElectronica f) =>
                Emitir(datos, f, f.Documento.Encabezado.IdEmisor, f.Documento.Encabezado.IdDoc, f.Documento.Encabezado.Receptor, f.Documento.Encabezado.Totales, f.Documento.Detalle.Count));
            app.MapPost("/api/Facturacion/PostEmitirGuia", (GuiaElectronica g) =>
                Emitir(datos, g, g.Documento.Encabezado.IdEmisor, g.Documento.Encabezado.IdDoc, g.Documento.Encabezado.Receptor, g.Documento.Encabezado.Totales, g.Documento.Detalle.Count));
            app.MapPost("/api/Facturacion/GetListarDte", (ListarDtes filtro) =>
            {
                int emisor = Util.ValidaRut(filtro.credenciales.rutEmisor) ? Util.RutToId(filtro.credenciales.rutEmisor) : -1;
                lock (datos)
                {
                    var filas = datos.dtes.Where(d => d.IdEmisor == emisor && (filtro.codigoTipoDte == 0 || d.Fila.tipoDte == filtro.codigoTipoDte)
                            && string.CompareOrdinal(d.Fila.fechaDte, filtro.desde) >= 0 && string.CompareOrdinal(d.Fila.fechaDte, filtro.hasta) <= 0)
                        .Select(d => d.Fila).ToList();
                    // Like the tax service, a search that finds nothing answers without data.
                    return new ResponseListaDte { message = $"{filas.Count} documentos encontrados", data = filas.Count > 0 ? filas : null };
                }
            });

            app.MapGet("/api/Cobranza/GetParametrosLst/{parametro}", (string parametro) => datos.parametrosCobranza.GetValueOrDefault(parametro) ?? new());
            app.MapGet("/api/Cobranza/GetClientesCredito", () => { lock (datos) return datos.clientes.ToList(); });
            app.MapPost("/api/Cobranza/SetCreditoCliente", (Deudas deuda) =>
            {
                if (deuda.idCliente == 0) return Results.Json(Respuesta(HttpStatusCode.BadRequest, "Debe seleccionar el cliente del crédito"), statusCode: 400);
                if (deuda.montoDeuda <= 0) return Results.Json(Respuesta(HttpStatusCode.BadRequest, "Debe indicar el monto de la deuda"), statusCode: 400);
                lock (datos) datos.deudas.Add(deuda);
                return Results.Ok(Respuesta(HttpStatusCode.OK, $"Crédito de la factura {deuda.folioFactura} guardado"));
            });
            app.MapGet("/api/Cobranza/GetVistaTotalCreditos", () =>
            {
                lock (datos)
                    return datos.deudas.GroupBy(d => d.idCliente).Select(g => new VistaTotalCreditos
                    {
                        idCliente = g.Key,
                        razonSocial = datos.clientes.FirstOrDefault(c => c.idCliente == g.Key)?.razonSocial ?? "",
                        totalDeuda = g.Sum(d => d.montoDeuda),
                        totalPagos = datos.pagos.Where(p => p.idCliente == g.Key).Sum(p => p.montoPago),
                    }).ToList();
            });
            // A refused payment also answers 200: the app's service throws on any other status.
            app.MapPost("/api/Cobranza/SetPagoCliente", (Pagos pago) =>
            {
                if (pago.idCliente == 0) return Respuesta(HttpStatusCode.BadRequest, "Debe seleccionar el cliente del pago");
                if (pago.montoPago <= 0) return Respuesta(HttpStatusCode.BadRequest, "El monto del pago debe ser mayor que 0");
                lock (datos) datos.pagos.Add(pago);
                return Respuesta(HttpStatusCode.OK, "Pago guardado");
            });
            app.MapGet("/api/Cobranza/GetContactosCliente/{idCliente:int}", (int idCliente) => { lock (datos) return datos.contactos.Where(c => c.idCliente == idCliente).ToList(); });
            app.MapPost("/api/Cobranza/SetContactosCliente", (ContactoCliente contacto) =>
            {
                var r = Guardar(datos, datos.contactos, contacto, c => c.idContactoClie, (c, id) => c.idContactoClie = id);
                contacto.contactos.ForEach(c => c.idContactoClie = contacto.idContactoClie);
                return r;
            });
            return app;
        }

        /// <summary>
        /// Id 0 inserts with the next id; any other replaces the kept record. Returns the kept record.
        /// </summary>
        static IResult Guardar<T>(Datos datos, List<T> lista, T item, Func<T, int> id, Action<T, int> asignarId)
        {
            lock (datos)
            {
                if (id(item) == 0)
                {
                    asignarId(item, lista.Select(id).DefaultIfEmpty(0).Max() + 1);
                    lista.Add(item);
                    return Results.Ok(item);
                }
                int i = lista.FindIndex(x => id(x) == id(item));
                if (i < 0) return Results.Text($"No existe el registro {id(item)}", statusCode: 404);
                lista[i] = item;
                return Results.Ok(item);
            }
        }

        /// <summary>
        /// Keeps the document with the next folio of its type for its issuer. Nothing goes to the tax service.
        /// </summary>
        static IResult Emitir(Datos datos, object documento, int idEmisor, IdDoc idDoc, Receptor receptor, Totales totales, int lineas)
        {
            if (lineas == 0) return Results.Json(Respuesta(HttpStatusCode.BadRequest, "El documento no tiene líneas de detalle"), statusCode: 400);
            if (!Util.ValidaRut(receptor.RUTRecep) || Util.RutToId(receptor.RUTRecep) == 0)
                return Results.Json(Respuesta(HttpStatusCode.BadRequest, "El documento no tiene el RUT del receptor"), statusCode: 400);
            lock (datos)
            {
                int folio = datos.dtes.Where(d => d.IdEmisor == idEmisor && d.Fila.tipoDte == idDoc.TipoDTE).Select(d => d.Fila.folio).DefaultIfEmpty(0).Max() + 1;
                datos.dtes.Add(new DteEmitido
                {
                    IdEmisor = idEmisor,
                    Documento = documento,
                    Fila = new Data
                    {
                        tipoDte = idDoc.TipoDTE, fechaDte = idDoc.FchEmis, folio = folio, rutReceptor = receptor.RUTRecep,
                        razonSocialReceptor = receptor.RznSocRecep, estadoSII = "No enviado al SII (servidor de prueba)",
                        neto = Entero(totales.MntNeto), iva = Entero(totales.IVA), total = Entero(totales.MntTotal),
                    },
                });
                return Results.Ok(Respuesta(HttpStatusCode.OK, $"Documento tipo {idDoc.TipoDTE} emitido con folio {folio}"));
            }
        }

        static int Entero(string monto) => int.TryParse(monto, out int n) ? n : 0;

        static TortatixResponse2 Respuesta(HttpStatusCode estado, string msg) => new TortatixResponse2 { statusCode = estado, msg = msg };
    }
}
