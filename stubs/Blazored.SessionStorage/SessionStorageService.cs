// Stand-in for the Blazored.SessionStorage package's service (not served here): it keeps the
// strings in the browser's sessionStorage through IJSRuntime.
using Microsoft.JSInterop;

namespace Blazored.SessionStorage
{
    public class SessionStorageService : ISessionStorageService
    {
        private readonly IJSRuntime _jsRuntime;

        public SessionStorageService(IJSRuntime jsRuntime)
        {
            _jsRuntime = jsRuntime;
        }

        public ValueTask SetItemAsStringAsync(string key, string data)
            => _jsRuntime.InvokeVoidAsync("sessionStorage.setItem", key, data);

        public ValueTask<string?> GetItemAsStringAsync(string key)
            => _jsRuntime.InvokeAsync<string?>("sessionStorage.getItem", key);

        public ValueTask RemoveItemAsync(string key)
            => _jsRuntime.InvokeVoidAsync("sessionStorage.removeItem", key);
    }
}
