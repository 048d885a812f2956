// Stand-in for the Blazored.SessionStorage package's ISessionStorageService (not served here):
// only the members the app calls.
namespace Blazored.SessionStorage
{
    public interface ISessionStorageService
    {
        ValueTask SetItemAsStringAsync(string key, string data);
        ValueTask<string?> GetItemAsStringAsync(string key);
        ValueTask RemoveItemAsync(string key);
    }
}
