/*
 * Runs the server on a loopback port and points the app at it through process-wide environment
 * variables. It then loads the app assembly on a device whose storage folder is kept across
 * starts. Tests drive the app with text inputs and read back the rendered screen, the device
 * output, the metadata file and the server's record store. The environment variables and the
 * current culture are shared by the whole process, so the assembly turns test parallelization off.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json;
using System.Text.Json.Nodes;
using Android.StandIn;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using RemainingServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Quadatec.Remaining.Tests
{
    // stubs/RemainingServer on a free loopback port, and the app on the stand-in device with a fresh storage folder,
    // driven with device input. Each start loads the app anew, as a new process on a phone.
    public sealed class Phone : IDisposable
    {
        private readonly WebApplication _server;

        public string Api { get; }
        public Store Store => _server.Services.GetRequiredService<Store>();
        public string Storage { get; } = Path.Combine(Path.GetTempPath(), "remaining-" + Guid.NewGuid().ToString("N"));
        public Device Device { get; private set; }
        public string Screen { get; private set; }
        public string Output => string.Join("\n", Device.Output);
        public string DataFile => File.ReadAllText(Path.Combine(Storage, "files", "data.dat"));

        public Phone(bool repository = false, params string[] serverArgs)
        {
            // Port 0 lets the OS choose a free port, and the real address is read from Urls once
            // the server has started.
            _server = Program.Build(new[] { "--urls", "http://127.0.0.1:0" }.Concat(serverArgs).ToArray());
            _server.StartAsync().Wait();
            Api = _server.Urls.First();
            Environment.SetEnvironmentVariable("REMAINING_API", Api);
            // Invariant culture keeps the dates and numbers in the expected screens the same on
            // every machine.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // This is set on every construction, so a Phone built without a repository clears any
            // value left by an earlier one.
            Environment.SetEnvironmentVariable("REMAINING_REPOSITORY", repository ? Api + "/repository" : null);
        }

        public string Start()
        {
            Device = new Device(Storage);
            // A new load context on each start gives the app fresh static state, while the same
            // storage folder keeps data.dat from the previous start.
            return Screen = Device.Launch(new AppLoadContext().LoadFromAssemblyName(new AssemblyName("Quadatec.Remainig.Android")));
        }

        /// <summary>
        /// Inputs run in order, and only the screen after the last one is kept and returned.
        /// </summary>
        public string Do(params string[] inputs)
        {
            foreach (var input in inputs)
                Screen = Device.Input(input);
            return Screen;
        }

        public string LogIn(string username, string password) => Do("tap btnShowLogin", "type txtUsrnm " + username, "type txtPswrd " + password, "tap btnLgn");

        // An account (if new), and records of it, made through the API as another device of the user's would
        public void Account(string username, string password, params (string Title, DateTime Due)[] records)
        {
            // The registration reply is ignored, so calling this again for an existing user goes
            // straight on to log in.
            Call(HttpMethod.Post, "register.php", new { username, password, confirm_password = password, display_name = "Jane", security_question = "First pet?", secret_answer = "Rex" });
            var token = (string)Call(HttpMethod.Post, "user.php", new { action = "login", username, password })["data"]["token"];
            foreach (var (title, due) in records)
                Call(HttpMethod.Post, "records.php", new { action = "add_record", title, details = title + " notes", due_date = due.ToString("yyyy-M-d"), h = due.Hour.ToString(), m = due.Minute.ToString() }, token);
        }

        private JsonNode Call(HttpMethod method, string api, object body, string token = null)
        {
            using var client = new HttpClient();
            var request = new HttpRequestMessage(method, Api + "/api/" + api) { Content = new StringContent(JsonSerializer.Serialize(body)) };
            request.Headers.TryAddWithoutValidation("authorization", token);
            return JsonNode.Parse(client.Send(request).Content.ReadAsStringAsync().Result);
        }

        public void Dispose()
        {
            _server.StopAsync().Wait();
            // This is checked only once the app has been started. Any "crash:" line in the device
            // output fails the test when the phone is disposed.
            if (Device != null)
                Assert.DoesNotContain("crash:", Output);
        }

        private class AppLoadContext : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName name)
            {
                var path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                // Returning null leaves Mono.Android, and anything not found beside the tests, to
                // the default context.
                return name.Name != "Mono.Android" && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }
        }
    }
}
