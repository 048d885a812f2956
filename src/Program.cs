/*
 * Starts the Blazor WebAssembly client: mounts App and HeadOutlet, and registers Radzen, session
 * storage, authorization and the app's own authentication provider. It takes the API address from
 * the UrlAPI setting and keeps the built-in one when that setting is missing.
 */
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Radzen;
using TorneRix;
using TorneRix.Extenciones;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

builder.Services.AddRadzenComponents();
builder.Services.AddBlazoredSessionStorage();
builder.Services.AddScoped<AuthenticationStateProvider, AutenticacionExtension>();
builder.Services.AddAuthorizationCore();

TorneRix.Servicios.Util.UrlAPI = builder.Configuration["UrlAPI"] ?? TorneRix.Servicios.Util.UrlAPI;

await builder.Build().RunAsync();
