using RestSharp;
using System.Text.Json;
using Lib_Tortatix;

namespace TorneRix.Servicios
{
    public  class weatherForeCastServices
    {
        public static async Task<List<WeatherForecast>> Get()
        {
            // MaxTimeout of -1 lets the request wait without a client-side limit.
            RestClient client = new RestClient(new RestClientOptions(Util.UrlAPI)
            {
                MaxTimeout = -1,
            });
            RestRequest request = new RestRequest("/WeatherForecast", Method.Get);
            RestResponse response = await client.ExecuteAsync(request);
            Console.WriteLine(response.Content);
            // A failed request, an error status, an empty body or a JSON null gives an empty list.
            if (!response.IsSuccessful || string.IsNullOrEmpty(response.Content))
                return new List<WeatherForecast>();
            return JsonSerializer.Deserialize<List<WeatherForecast>>(response.Content)?.ToList() ?? new List<WeatherForecast>();
        }
    }
}
