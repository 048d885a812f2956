// Stand-in for the Blazored.SessionStorage package's registration (not served here).
using Microsoft.Extensions.DependencyInjection;

namespace Blazored.SessionStorage
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddBlazoredSessionStorage(this IServiceCollection services)
            => services.AddScoped<ISessionStorageService, SessionStorageService>();
    }
}
