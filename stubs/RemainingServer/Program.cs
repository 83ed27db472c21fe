// Replacement for the app's web API (register.php, user.php, records.php) and for the update repository that
// stubs/RepositoryConnector reads. Its contract is taken from Connector and the workers' parsing.
// Start: dotnet RemainingServer.dll --urls http://127.0.0.1:5080 [--releases FILE]
using System;
using System.IO;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace RemainingServer
{
    public static class Program
    {
        public static void Main(string[] args) => Build(args).Run();

        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.ClearProviders();
            builder.Services.AddSingleton<Store>();
            var app = builder.Build();
            var store = app.Services.GetRequiredService<Store>();

            // The web API: bodies are the JSON objects Connector sends, the user's token is the authorization header
            app.MapPost("/api/register.php", async (HttpRequest r) => Results.Json(store.Register(await Body(r))));
            app.MapPost("/api/user.php", async (HttpRequest r) => Results.Json(store.UserAction(await Body(r), Token(r))));
            app.MapGet("/api/records.php", (HttpRequest r) => Results.Json(store.ReadRecords(r.Query, Token(r))));
            app.MapPost("/api/records.php", async (HttpRequest r) => Results.Json(store.SaveRecord(await Body(r), Token(r))));
            app.MapDelete("/api/records.php", (HttpRequest r) => Results.Json(store.DeleteRecord(r.Query["record"], Token(r))));

            // The update repository: each app's latest release from the releases file, and its APK
            var releases = app.Configuration["releases"] ?? Path.Combine(AppContext.BaseDirectory, "releases.json");
            app.MapGet("/repository/{name}/release", (string name) =>
                JsonNode.Parse(File.ReadAllText(releases))[name] is JsonNode release ? Results.Text(release.ToJsonString(), "application/json") : Results.NotFound());
            app.MapGet("/repository/{name}/apk", (string name) =>
                JsonNode.Parse(File.ReadAllText(releases))[name] != null ? Results.File(Path.Combine(AppContext.BaseDirectory, "Remaining.apk"), "application/vnd.android.package-archive") : Results.NotFound());
            return app;
        }

        private static string Token(HttpRequest request) => request.Headers["authorization"];

        private static async System.Threading.Tasks.Task<JsonObject> Body(HttpRequest request)
        {
            try
            {
                return JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync()) as JsonObject ?? new JsonObject();
            }
            catch (System.Text.Json.JsonException)
            {
                return new JsonObject();
            }
        }
    }
}
