using BackofficeApi;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TorneRix.Tests
{
    /// <summary>
    /// Starts the API stand-in in-process on a free loopback port and points the app's services at it.
    /// </summary>
    public class ApiFixture : IDisposable
    {
        public WebApplication App { get; }
        public Datos Datos { get; }

        public ApiFixture()
        {
            App = Api.Crear(new[] { "--urls", "http://127.0.0.1:0" });
            App.StartAsync().GetAwaiter().GetResult();
            Datos = App.Services.GetRequiredService<Datos>();
            BunitContext.DefaultWaitTimeout = TimeSpan.FromSeconds(15);
            Servicios.Util.UrlAPI = App.Urls.First();
        }

        public void Dispose() => App.StopAsync().GetAwaiter().GetResult();
    }

    [CollectionDefinition("Api")]
    public class ApiCollection : ICollectionFixture<ApiFixture> { }
}
