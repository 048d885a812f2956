/*
 * Stores objects in browser session storage as JSON strings, using System.Text.Json with default
 * options, and reads them back into the requested type.
 */
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components.Authorization;
using System.Text.Json;

namespace TorneRix.Extenciones
{
    public static class SesionStorageExtencion
    {
        public static async Task GuardarStorage<T>(this ISessionStorageService sessionStorageService, string key, T item) where T : class
        {
            var jsonString = JsonSerializer.Serialize(item);
            await sessionStorageService.SetItemAsStringAsync(key, jsonString);
        }

        /// <summary>
        /// Metodo para obtener el storage
        /// </summary>
        public static async Task<T> ObtenerStorage<T>(this ISessionStorageService sessionStorageService, string key) where T : class
        {
            var jsonString = await sessionStorageService.GetItemAsStringAsync(key);
            // A missing key returns null instead of throwing. A stored JSON null also gives null,
            // and malformed text throws JsonException.
            if (jsonString == null)
            {
                return null;
            }
            return JsonSerializer.Deserialize<T>(jsonString);
        }
    }
}
