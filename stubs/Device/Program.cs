// The device (the host's part): starts the sync server replacement on loopback, points the app at it, starts the
// app as Android does (Android.App.Device: the [Application] class, then the MainLauncher activity), shows the
// current screen as text and takes typed commands. The Android stand-in does the work; this only reads lines.
using System;
using System.IO;
using System.Linq;
using Android.App;

namespace DeviceProgram
{
    public static class Program
    {
        const string Help = "commands: screen | tap KEY [N] | type KEY TEXT | check KEY on|off | pick KEY N | press BUTTON | menu | choose TITLE | back | push TEXT | notification ID | quit";

        public static int Main(string[] args)
        {
            string Arg(string name, string fallback) { var i = Array.IndexOf(args, name); return i >= 0 && i + 1 < args.Length ? args[i + 1] : fallback; }
            var server = SyncServer.SyncServerHost.Start(Arg("--urls", "http://127.0.0.1:5080"), Arg("--data", Path.Combine(AppContext.BaseDirectory, "data.json")));
            Environment.SetEnvironmentVariable("ELVOVIA_SYNC_URL", SyncServer.SyncServerHost.SyncUrl(server));
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ELVOVIA_EXTERNAL_STORAGE")))
                Environment.SetEnvironmentVariable("ELVOVIA_EXTERNAL_STORAGE", Path.Combine(Path.GetTempPath(), "elvovia-device"));
            Console.WriteLine("sync server: " + SyncServer.SyncServerHost.SyncUrl(server));
            Console.WriteLine(Help);
            Device.Start(Arg("--app", AppFolder()), typeof(Reach.ElvoVia.Android.Resource));
            while (Device.CurrentActivity == null) System.Threading.Thread.Sleep(10);
            Console.WriteLine(Device.Screen());
            Show();
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                try { Execute(line.Trim()); }
                catch (Exception e) { Console.WriteLine("! " + e.Message); }
                Show();
            }
            Device.Reset();
            server.StopAsync().Wait();
            return 0;
        }

        static void Execute(string line)
        {
            var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string Word(int i) => words.Length > i ? words[i] : throw new ArgumentException(Help);
            int Index(int i) => words.Length > i ? int.Parse(words[i]) : 0;
            switch (words.FirstOrDefault())
            {
                case null: case "screen": break;
                case "tap": Device.Click(Word(1), Index(2)); break;
                case "type": Device.Type(View(Word(1)), words.Length > 2 ? words[2] : ""); break;
                case "check": Device.Check(View(Word(1)), Word(2) == "on"); break;
                case "pick": Device.Pick(View(Word(1)), Index(2)); break;
                case "press": Device.Press(line.Substring(6)); break;
                case "menu": Console.WriteLine(string.Join(" | ", Device.Menu())); break;
                case "choose": Device.ChooseMenuItem(line.Substring(7)); break;
                case "back": Device.Back(); break;
                case "notification": Device.TapNotification(Index(1)); break;
                case "push": Push(line.Substring(5)); break;
                default: throw new ArgumentException(Help);
            }
        }

        // A user alert for the logged-in user, delivered as the push service would.
        static void Push(string text)
        {
            var user = Reach.ElvoVia.Android.MainApp.Current?.CurrentUser;
            var data = new System.Collections.Generic.Dictionary<string, string> { ["name"] = "AlertText", ["MessageId"] = (++_messageId).ToString(),
                ["AlertText"] = text, ["UserId"] = (user?.UserId ?? 0).ToString(), ["SentOn"] = DateTime.Now.ToString("o") };
            if (!Gcm.Client.GcmClient.Deliver(Application.Context.PackageName, data)) Console.WriteLine("! nothing receives push messages");
        }

        static int _messageId;

        static Android.Views.View View(string key) => Device.Find(key) ?? throw new ArgumentException("No view " + key);

        static void Show()
        {
            Device.WaitIdle();
            Console.WriteLine(Device.Screen());
        }

        static string AppFolder()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                if (Directory.Exists(Path.Combine(dir.FullName, "002_ReachElvoViaAndroid")))
                    return Path.Combine(dir.FullName, "002_ReachElvoViaAndroid");
            throw new DirectoryNotFoundException("002_ReachElvoViaAndroid");
        }
    }
}
