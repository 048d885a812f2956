// Stand-in for the back-office REST API: starts it on http://localhost:5080 unless --urls says otherwise.
await BackofficeApi.Api.Crear(args).RunAsync();
