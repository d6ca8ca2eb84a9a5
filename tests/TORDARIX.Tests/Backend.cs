using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using GalaSoft.MvvmLight.Ioc;
using PhoneHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TORDARIX.Tests
{
    /// <summary>
    /// The stand-in Firebase server with the sample database, started once on a free loopback
    /// port, with the app's settings pointed at it; settings are kept in a folder of the tests'.
    /// </summary>
    static class Backend
    {
        static readonly Lazy<string> url = new Lazy<string>(() =>
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "tordarix-tests-" + Guid.NewGuid()));
            var server = FirebaseServer.Server.Create(new[] { "sample-db.json", "--urls", "http://127.0.0.1:0" });
            server.StartAsync().Wait();
            var address = server.Urls.First();
            Environment.SetEnvironmentVariable("TORDARIX_FIREBASE_URL", address + "/");
            Environment.SetEnvironmentVariable("TORDARIX_TOKEN_REFRESH_URL", address + "/v1/token?key={0}");
            Environment.SetEnvironmentVariable("TORDARIX_NOTIFY_URL", address + "/CallSupportTeam?IssueId={0}&SenderId={1}");
            Environment.SetEnvironmentVariable("FIREBASE_AUTH_URL", SignInUrl = address + "/v1/accounts:signInWithPassword?key=");
            return address;
        });

        public static string SignInUrl { get; private set; }

        public static string Url => url.Value;

        /// <summary>A phone that has never run the app: no settings stored.</summary>
        public static void FreshInstall()
        {
            _ = Url;
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Plugin.Settings");
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        /// <summary>An address on this machine where nothing listens.</summary>
        public static string ClosedAddress()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return $"http://127.0.0.1:{port}/";
        }
    }

    /// <summary>The app started on the stand-in phone host, driven by the texts its screen shows.</summary>
    class PhoneRun : IDisposable
    {
        readonly StringWriter output = new StringWriter();
        readonly Phone phone;

        public PhoneRun()
        {
            _ = Backend.Url;
            // A new process on a phone starts with an empty container.
            SimpleIoc.Default.Reset();
            phone = new Phone(output);
            phone.Start();
        }

        public string Screen => phone.Screen;
        public string Output => output.ToString();
        public string Title => Screen.Split('\n')[0];

        int Number(string text)
        {
            var line = Screen.Split('\n').FirstOrDefault(l => l.StartsWith("[") && l.Contains(text))
                ?? throw new Xunit.Sdk.XunitException($"No '{text}' to use on:\n{Screen}");
            return int.Parse(Regex.Match(line, @"^\[(\d+)\]").Groups[1].Value);
        }

        public PhoneRun Tap(string text)
        {
            phone.Execute("tap " + Number(text));
            return this;
        }

        public PhoneRun Type(string field, string text)
        {
            phone.Execute($"type {Number(field + ":")} {text}");
            return this;
        }

        public PhoneRun Back()
        {
            phone.Execute("back");
            return this;
        }

        public PhoneRun SignIn(string email = "anna.berg@tordarix.example", string password = "anna-pass-1") =>
            Type("Email", email).Type("Password", password).Tap("(Login)");

        public void Dispose() => phone.Stop();
    }
}
