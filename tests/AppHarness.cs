using System;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Microsoft.AspNetCore.Builder;
using SyncServer;
using Xunit;

namespace Reach.ElvoVia.Tests
{
    /// <summary>
    /// Starts the app as the device does: the sync server replacement in-process on a free loopback port, the app
    /// pointed at it, its external storage in a temporary folder; then taps and types through the Android stand-in.
    /// </summary>
    public sealed class AppHarness : IDisposable
    {
        public readonly WebApplication Server;
        public readonly SyncState State;
        public readonly string Storage;

        public AppHarness(bool start = true)
        {
            Device.Reset();
            Storage = Directory.CreateTempSubdirectory("elvovia-test-").FullName;
            Environment.SetEnvironmentVariable("ELVOVIA_EXTERNAL_STORAGE", Storage);
            Server = SyncServerHost.Start("http://127.0.0.1:0", Path.Combine(AppContext.BaseDirectory, "data.json"));
            State = SyncServerHost.State(Server);
            Environment.SetEnvironmentVariable("ELVOVIA_SYNC_URL", SyncServerHost.SyncUrl(Server));
            if (start) Start();
        }

        public static string AppFolder
        {
            get
            {
                for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                    if (Directory.Exists(Path.Combine(dir.FullName, "Reach.ElvoVia.Android")))
                        return Path.Combine(dir.FullName, "Reach.ElvoVia.Android");
                throw new DirectoryNotFoundException("Reach.ElvoVia.Android");
            }
        }

        public string DbFile => Path.Combine(Storage, "GlobalConnect", "GCdb.db");
        public string Screen => Device.Screen();
        public string Activity => Device.CurrentActivity?.GetType().Name;

        public void Start()
        {
            Device.Start(AppFolder, typeof(Reach.ElvoVia.Android.Resource));
            // The startup actions run off the UI thread: wait until the app has moved on or asks something.
            WaitFor(() => Device.Dialogs.Count > 0 || (Activity != "SplashScreen" && Activity != "StartupView"));
        }

        public static void Idle() => Assert.True(Device.WaitIdle(30000), "The device did not become idle.");

        /// <summary>Waits until the condition holds, for work the app runs off the UI thread (e.g. a sync).</summary>
        public static void WaitFor(Func<bool> condition, int timeoutMillis = 30000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMillis);
            while (!condition()) { Assert.True(DateTime.UtcNow < end, "Timed out waiting."); System.Threading.Thread.Sleep(20); Idle(); }
        }

        /// <summary>Holds the server's answer to the resource (once) until the returned gate is set, so the app is seen waiting.</summary>
        public ManualResetEventSlim Hold(string resource)
        {
            var gate = new ManualResetEventSlim();
            State.Received = r => { if (r == resource) { State.Received = null; gate.Wait(30000); } };
            return gate;
        }

        /// <summary>The shown text of each view with this id, in screen order.</summary>
        public string[] Texts(string id) => Screen.Split('\n').Where(l => l.Contains("#" + id + " \"")).Select(l => l.Split('"')[1]).ToArray();

        public void Tap(string key, int index = 0) { Device.Click(key, index); Idle(); }
        public void Type(string key, string text) { Device.Type(Device.Find(key) ?? throw new ArgumentException("No view " + key), text); Idle(); }
        public void Check(string key, bool on) { Device.Check(Device.Find(key), on); Idle(); }
        public void Pick(string key, int position) { Device.Pick(Device.Find(key), position); Idle(); }
        public void Press(string button) { Device.Press(button); Idle(); }
        public void Back() { Device.Back(); Idle(); }
        public void Choose(string menuItem) { Device.ChooseMenuItem(menuItem); Idle(); }

        public void LogIn(string email = "ann@example.com", string password = "ann-pass1")
        {
            Type("loginEmailTextBox", email);
            Type("loginPasswordTextBox", password);
            Tap("loginButton");
        }

        /// <summary>Logs in, accepts the first-login sync prompt, waits for the sync to succeed and returns to Home.</summary>
        public void LogInAndSync(string email = "ann@example.com", string password = "ann-pass1")
        {
            WaitFor(() => Activity == "LoginView");
            LogIn(email, password);
            Press("OK");
            WaitFor(() => Device.Dialogs.Count > 0 && Activity == "SyncView");
            Assert.Contains("Dialog: AlertDialog \"Sync successful.\"", Screen);
            Press("OK");
            Assert.Equal("HomeView", Activity);
        }

        public void Dispose()
        {
            Device.Reset();
            Server.StopAsync().Wait();
            Environment.SetEnvironmentVariable("ELVOVIA_SYNC_URL", null);
            Assert.Empty(Device.Crashes);
        }
    }
}
