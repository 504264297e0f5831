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
        const string Help = "commands: screen | tap KEY | type KEY TEXT | check KEY on|off | pick KEY N | press BUTTON | menu | choose TITLE | back | push TEXT | notification ID | quit"
            + "\nKEY: a view's id, text or type, of one or more words; a trailing number is its index among the views that match, e.g. tap Log in, type EditText 1 42";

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
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int Index(int i) => words.Length > i ? int.Parse(words[i]) : 0;
            string Key(int drop) => words.Length > 1 + drop ? string.Join(" ", words, 1, words.Length - 1 - drop) : throw new ArgumentException(Help);
            switch (words.FirstOrDefault())
            {
                case null: case "screen": break;
                case "tap": Device.Click(View(Key(0))); break;
                case "type": Type(words, Key(0)); break;
                case "check": Device.Check(View(Key(1)), words[^1] == "on"); break;
                case "pick": Device.Pick(View(Key(1)), Index(words.Length - 1)); break;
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

        // type KEY TEXT: the longest KEY that names a view and leaves TEXT a word, else the whole line is the KEY.
        static void Type(string[] words, string key)
        {
            for (var n = words.Length - 2; n >= 1; n--)
                if (Find(string.Join(" ", words, 1, n)) is Android.Views.View view) { Device.Type(view, string.Join(" ", words, n + 1, words.Length - n - 1)); return; }
            Device.Type(View(key), "");
        }

        // The view a KEY names: the whole KEY, else its last word is the index among the views the rest names.
        static Android.Views.View Find(string key)
        {
            var last = key.LastIndexOf(' ');
            return Device.Find(key) ?? (last > 0 && int.TryParse(key.Substring(last + 1), out var index) ? Device.Find(key.Substring(0, last), index) : null);
        }

        static Android.Views.View View(string key) => Find(key) ?? throw new ArgumentException("No view " + key);

        static void Show()
        {
            Device.WaitIdle();
            Console.WriteLine(Device.Screen());
        }

        static string AppFolder()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                if (Directory.Exists(Path.Combine(dir.FullName, "Reach.ElvoVia.Android")))
                    return Path.Combine(dir.FullName, "Reach.ElvoVia.Android");
            throw new DirectoryNotFoundException("Reach.ElvoVia.Android");
        }
    }
}
