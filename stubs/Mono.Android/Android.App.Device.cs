// Stand-in for the device itself (Android's activity manager, window manager and system apps): the host starts the app
// through Device, reads the screen (activities, views, dialogs, toasts, notifications) and taps, types, picks and
// presses Back. Everything the app sees happens on the one UI thread (Looper.MainLooper).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Uri = Android.Net.Uri;

namespace Android.App
{
    // An app of another package the device offers: the camera (writes a blank JPEG to EXTRA_OUTPUT and returns Ok),
    // the PDF viewer and the package installer (they show what they were asked to open until Back).
    internal sealed class StandInApp : Activity
    {
        internal string Name;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Title = Name;
            if (Name != Device.Camera) return;
            try
            {
                if (Intent.Extras?.Get(MediaStore.ExtraOutput) is Uri output) File.WriteAllBytes(output.Path, BlankJpeg);
                SetResult(Result.Ok);
            }
            catch (IOException) { SetResult(Result.Canceled); }
            Finish();
        }

        // An 8x8 grey baseline JPEG.
        static readonly byte[] BlankJpeg = new byte[] { 0xFF, 0xD8, 0xFF, 0xDB, 0x00, 0x43, 0x00 }.Concat(Enumerable.Repeat((byte)1, 64))
            .Concat(new byte[] { 0xFF, 0xC0, 0x00, 0x0B, 0x08, 0x00, 0x08, 0x00, 0x08, 0x01, 0x01, 0x11, 0x00 })
            .Concat(new byte[] { 0xFF, 0xC4, 0x00, 0x14, 0x00, 0x01 }).Concat(new byte[16])
            .Concat(new byte[] { 0xFF, 0xC4, 0x00, 0x14, 0x10, 0x01 }).Concat(new byte[16])
            .Concat(new byte[] { 0xFF, 0xDA, 0x00, 0x08, 0x01, 0x01, 0x00, 0x00, 0x3F, 0x00, 0x3F, 0xFF, 0xD9 }).ToArray();
    }

    public static class Device
    {
        internal const string Camera = "camera", PdfViewer = "pdf viewer", Installer = "package installer";
        static readonly object _lock = new object();
        static readonly List<Activity> _stack = new List<Activity>();
        static readonly List<Dialog> _dialogs = new List<Dialog>();
        static readonly List<Toast> _toasts = new List<Toast>();
        static readonly SortedDictionary<int, Notification> _notifications = new SortedDictionary<int, Notification>();
        static readonly List<(string App, Intent Intent)> _opened = new List<(string, Intent)>();
        static readonly List<Exception> _crashes = new List<Exception>();
        static readonly List<PendingIntent> _alarms = new List<PendingIntent>();
        static readonly NotificationManager _notificationManager = new NotificationManager();
        static readonly AlarmManager _alarmManager = new AlarmManager();
        static int _toastsShown;

        internal static volatile int Generation;
        internal static Application App;
        internal static readonly IWindowManager WindowManager = new WindowManager();

        // ---- host API: process ----

        // Raised on the UI thread when the app's process ends (JavaSystem.Exit or a crash), with the exit status.
        public static event Action<int> ProcessEnded;
        // Raised on the UI thread before the app's process starts (again).
        public static event Action ProcessStarting;
        // The stand-in apps the device has; a host may remove one (e.g. "pdf viewer").
        public static ISet<string> InstalledApps { get; } = new HashSet<string> { Camera, PdfViewer, Installer };
        public static Display Display => WindowManager.DefaultDisplay;
        public static Resources Resources => Resources.App;

        // Points the resource registry at the app (folder with Resources/, Assets/, AndroidManifest.xml; its Resource class),
        // then starts its process as Android does: the [Application] class and its OnCreate, then the MainLauncher activity.
        public static void Start(string appFolder, Type resourceClass)
        {
            AppResources.Configure(appFolder, resourceClass);
            var launcher = resourceClass.Assembly.GetTypes().FirstOrDefault(t => (t.GetCustomAttribute<ActivityAttribute>(false))?.MainLauncher == true)
                ?? throw new InvalidOperationException("No activity has [Activity(MainLauncher = true)].");
            Do(() => () =>
            {
                if (App != null) return;
                StartProcess();
                App?.StartActivity(new Intent(App, launcher).AddFlags(ActivityFlags.NewTask));
            });
        }

        // Ends the process and forgets everything recorded, so a test starts from a clean device.
        public static void Reset() => Host(() =>
        {
            if (App != null) EndProcess(0);
            lock (_lock) { _toasts.Clear(); _notifications.Clear(); _opened.Clear(); _crashes.Clear(); _alarms.Clear(); _toastsShown = 0; }
            InstalledApps.Clear();
            InstalledApps.UnionWith(new[] { Camera, PdfViewer, Installer });
            return 0;
        });

        // True once nothing is queued or running on the UI thread and no async handler, timer or alarm is pending.
        public static bool WaitIdle(int timeoutMillis = 10000, int quietMillis = 50) => Looper.MainLooper.WaitIdle(timeoutMillis, quietMillis);
        public static T Run<T>(Func<T> func) => Looper.MainLooper.Call(func);

        // ---- host API: what is on screen ----

        public static Activity CurrentActivity => Host(() => Top);
        public static IReadOnlyList<Dialog> Dialogs => Host(() => ScreenDialogs().ToList());
        public static IReadOnlyList<Toast> Toasts { get { lock (_lock) return _toasts.ToList(); } }
        public static IReadOnlyDictionary<int, Notification> Notifications { get { lock (_lock) return new Dictionary<int, Notification>(_notifications); } }
        public static IReadOnlyList<(string App, Intent Intent)> Opened { get { lock (_lock) return _opened.ToList(); } }
        // The exceptions no app code caught and the app's handler did not handle, which ended the process.
        public static IReadOnlyList<Exception> Crashes { get { lock (_lock) return _crashes.ToList(); } }

        // The n-th visible view, dialog first, whose id name (Resource.Id.<key>), text or type (as the screen prints it)
        // is key; of views with that text, those a tap acts on come first.
        public static View Find(string key, int index = 0)
            => Host(() => Windows().SelectMany(Visible).Where(v => (v.Id != View.NoId && AppResources.NameOf(v.Id) == key) || (v as TextView)?.Text == key || v.GetType().Name == key)
                .OrderBy(v => !v.Clickable && (v as TextView)?.Text == key).Skip(index).FirstOrDefault());

        // The screen as text: activity and title, each visible view (type, id, text, state), list rows, dialogs,
        // toasts shown since the last call, notifications.
        public static string Screen() => Host(() =>
        {
            var sb = new StringBuilder();
            var top = Top;
            sb.AppendLine(top == null ? "(home screen)" : top is StandInApp app
                ? $"App: {app.Name} {app.Intent.Data} {app.Intent.Type}"
                : $"Activity: {top.GetType().Name} \"{top.Title}\"" + (top.ShownActionBar?.HomeAsUp == true ? " [up]" : ""));
            if (top != null && !(top is StandInApp))
                foreach (var w in ActivityWindows(top)) Describe(sb, w, 1, "");
            foreach (var d in ScreenDialogs())
            {
                var a = d as AlertDialog;
                sb.AppendLine($"Dialog: {d.GetType().Name}" + (a?.Title != null ? $" \"{a.Title}\"" : "") + (a?.Message != null ? $" \"{a.Message}\"" : "")
                    + (a == null ? "" : string.Concat(a.Buttons.Values.Select(b => $" [{b.Text}]"))));
                Describe(sb, d.Frame, 1, "");
            }
            lock (_lock)
            {
                foreach (var t in _toasts.Skip(_toastsShown)) sb.AppendLine($"Toast: \"{t.Text}\"");
                _toastsShown = _toasts.Count;
                foreach (var n in _notifications) sb.AppendLine($"Notification {n.Key}: \"{n.Value.ContentTitle}\" \"{n.Value.ContentText}\"");
            }
            return sb.ToString();
        });

        // ---- host API: touching the screen (each call runs on the UI thread; the app's handlers may post more work) ----

        public static void Click(string key, int index = 0) => Click(Find(key, index) ?? throw new ArgumentException("No view " + key));

        // A tap: the nearest clickable view (a button, or one with Click handlers) gets PerformClick; a plain row of a
        // list gets the list's ItemClick.
        public static void Click(View view) => Do(() => { Tappable(view); return ClickAction(view); });

        public static void Type(View view, string text) => Do(() =>
        {
            Tappable(view);
            var edit = view as EditText ?? throw new ArgumentException("Not an EditText: " + view);
            // Typing hides an error shown on the field unless the edit itself sets one (Android's TextView.hideErrorIfUnchanged).
            return () => { edit.RequestFocus(); var error = edit.Error; edit.Text = text; if (edit.Error == error) edit.Error = null; };
        });

        public static void Check(View view, bool isChecked) => Do(() =>
        {
            Tappable(view);
            var box = view as CompoundButton ?? throw new ArgumentException("Not a check box or radio button: " + view);
            if (box.Checked == isChecked) return () => { };
            if (box is RadioButton && !isChecked) throw new InvalidOperationException("A radio button cannot be unchecked by tapping it.");
            return () => box.PerformClick();
        });

        // Picks a spinner choice (ItemSelected when it changes) or taps a list row.
        public static void Pick(View view, int position) => Do(() =>
        {
            Tappable(view);
            if (!view.Enabled) throw new InvalidOperationException("The view is disabled.");
            var list = view as AdapterView ?? throw new ArgumentException("Not a list or spinner: " + view);
            if (list.RawAdapter == null || position < 0 || position >= list.RawAdapter.Count) throw new ArgumentOutOfRangeException(nameof(position));
            if (list is Spinner spinner) return () => { spinner.SetSelection(position); spinner.Layout(); };
            return ClickAction(list.GetChildAt(position) ?? throw new InvalidOperationException("The list has not laid out its rows yet."));
        });

        // Presses a button of the top dialog, by its text or as "positive", "negative", "neutral".
        public static void Press(string button) => Do(() =>
        {
            var dialog = ScreenDialogs().LastOrDefault() as AlertDialog ?? throw new InvalidOperationException("No dialog with buttons is showing.");
            var which = dialog.Buttons.FirstOrDefault(b => string.Equals(b.Value.Text, button, StringComparison.OrdinalIgnoreCase)).Key;
            if (which == 0) which = Array.IndexOf(new[] { "positive", "negative", "neutral" }, button.ToLowerInvariant()) is var i && i >= 0 ? -1 - i : 0;
            if (!dialog.Buttons.ContainsKey(which)) throw new ArgumentException("The dialog has no button " + button);
            return () => dialog.Press(which);
        });

        // Back: cancels a cancelable dialog, closes a stand-in app, or calls the activity's OnBackPressed.
        public static void Back() => Do(() =>
        {
            var dialog = ScreenDialogs().LastOrDefault();
            if (dialog != null) return () => { if (dialog.Cancelable) dialog.Cancel(); };
            var top = Top ?? throw new InvalidOperationException("No activity is showing.");
            return top is StandInApp ? (Action)top.Finish : top.OnBackPressed;
        });

        // The options menu's titles (OnCreateOptionsMenu runs the first time), and choosing one (OnOptionsItemSelected).
        public static IReadOnlyList<string> Menu() => Host(() => OptionsMenu().Items.Select(i => i.Title).ToList());

        public static void ChooseMenuItem(string title) => Do(() =>
        {
            var top = Top;
            var item = OptionsMenu().Items.FirstOrDefault(i => string.Equals(i.Title, title, StringComparison.OrdinalIgnoreCase)) ?? throw new ArgumentException("No menu item " + title);
            return () => top.OnOptionsItemSelected(item);
        });

        // The action bar's up button (android.R.id.home).
        public static void Up() => Do(() =>
        {
            var top = Top;
            if (top?.ShownActionBar?.HomeAsUp != true || ScreenDialogs().Any()) throw new InvalidOperationException("No up button is showing.");
            return () => top.OnOptionsItemSelected(new MenuItem(0x102002c, top.Title));
        });

        public static void TapNotification(int id) => Do(() =>
        {
            Notification n;
            lock (_lock) n = _notifications.TryGetValue(id, out var found) ? found : throw new ArgumentException("No notification " + id);
            return () => { if (n.AutoCancel) Notify(id, null); n.ContentIntent?.Send(); };
        });

        // ---- the activity manager ----

        static Activity Top { get { lock (_lock) return _stack.LastOrDefault(); } }

        // The app activity (a Type) or stand-in app (its name) that handles the intent, or null.
        internal static object Resolve(Intent intent)
        {
            if (intent.Action == Intent.ActionChooser) return intent.Target == null ? null : Resolve(intent.Target);
            var type = intent.Component;
            if (type != null) return typeof(Activity).IsAssignableFrom(type) && !type.IsAbstract && type.IsDefined(typeof(ActivityAttribute), false) ? type : null;
            var app = intent.Action == MediaStore.ActionImageCapture ? Camera
                : intent.Action == Intent.ActionView && intent.Type == "application/pdf" ? PdfViewer
                : intent.Action == Intent.ActionInstallPackage || (intent.Action == Intent.ActionView && intent.Type == "application/vnd.android.package-archive") ? Installer : null;
            return app != null && InstalledApps.Contains(app) ? app : null;
        }

        // Checks the intent now (throwing as Android does); the activity starts after the current UI message.
        internal static void StartActivity(Intent intent, Activity from, int requestCode)
        {
            if (from == null && (intent.Flags & ActivityFlags.NewTask) == 0)
                throw new Java.Lang.RuntimeException("android.util.AndroidRuntimeException: Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag.");
            var target = Resolve(intent) ?? throw new ActivityNotFoundException("No Activity found to handle " + intent);
            var copy = new Intent(intent.Action == Intent.ActionChooser ? intent.Target : intent);
            var generation = Generation;
            Looper.MainLooper.Post(() => { if (generation == Generation) Launch(copy, target, from, requestCode); });
        }

        static void Launch(Intent intent, object target, Activity from, int requestCode)
        {
            var top = Top;
            var type = target as Type;
            var flags = intent.Flags;
            var cleared = new List<Activity>();
            Activity existing = null;
            lock (_lock)
            {
                if ((flags & (ActivityFlags.NewTask | ActivityFlags.ClearTask)) == (ActivityFlags.NewTask | ActivityFlags.ClearTask)) cleared.AddRange(_stack);
                else if (type != null && (flags & ActivityFlags.ClearTop) != 0)
                {
                    var i = _stack.FindLastIndex(a => a.GetType() == type && !a.IsFinishing);
                    if (i >= 0 && (flags & ActivityFlags.SingleTop) != 0) existing = _stack[i];
                    if (i >= 0) cleared.AddRange(_stack.Skip(existing != null ? i + 1 : i));
                }
                else if (type != null && (flags & ActivityFlags.SingleTop) != 0 && top?.GetType() == type) existing = top;
            }
            if (top?.LifeState == Activity.State.Resumed) Try(top.PerformPause);
            if (existing != null)
            {
                Clear(cleared);
                if (existing.LifeState == Activity.State.Stopped) { Try(existing.PerformRestart); Try(existing.PerformStart); }
                Try(() => existing.PerformNewIntent(intent));
                Resume(existing);
                return;
            }
            var next = type != null ? Create(type) : new StandInApp { Name = (string)target };
            if (next == null) { if (top?.LifeState == Activity.State.Paused) Resume(top); return; }
            next.Intent = intent;
            if (requestCode >= 0) { next.ResultTo = from; next.RequestCode = requestCode; }
            lock (_lock) { _stack.Add(next); if (next is StandInApp app) _opened.Add((app.Name, intent)); }
            Try(next.PerformCreate);
            if (next.IsFinishing)
            {
                next.ResultTo?.PendingResults.Add((next.RequestCode, next.ResultCode, next.ResultData));
                Destroy(next);
                Clear(cleared);
                if (Top?.LifeState == Activity.State.Paused) Resume(Top);
                return;
            }
            Try(next.PerformStart);
            Resume(next);
            Clear(cleared.Where(a => a != next).ToList());
            if (top != null && top.LifeState == Activity.State.Paused && !next.Translucent)
            {
                Stop(top);
                if (top.GetType().GetCustomAttribute<ActivityAttribute>(false)?.NoHistory == true) Destroy(top);
            }
        }

        static Activity Create(Type type)
        {
            try { return (Activity)Activator.CreateInstance(type); }
            catch (Exception e) { Uncaught(e is TargetInvocationException t ? t.InnerException : e); return null; }
        }

        internal static void Finish(Activity activity)
        {
            var generation = Generation;
            Looper.MainLooper.Post(() => { if (generation == Generation) Finished(activity); });
        }

        // Android's order: pause it, bring back the one below (restart, start, results, resume), then stop and destroy it.
        static void Finished(Activity a)
        {
            lock (_lock) if (!_stack.Contains(a) || a.LifeState == Activity.State.Destroyed) return;
            var wasTop = a == Top;
            if (a.LifeState == Activity.State.Resumed) Try(a.PerformPause);
            lock (_lock) _stack.Remove(a);
            a.ResultTo?.PendingResults.Add((a.RequestCode, a.ResultCode, a.ResultData));
            var next = Top;
            if (wasTop && next != null)
            {
                if (next.LifeState == Activity.State.Stopped) { Try(next.PerformRestart); Try(next.PerformStart); }
                if (next.LifeState != Activity.State.Resumed) Resume(next);
            }
            if (a.LifeState == Activity.State.Paused || a.LifeState == Activity.State.Started) Try(a.PerformStop);
            Destroy(a);
        }

        static void Resume(Activity a)
        {
            foreach (var r in a.PendingResults.ToList()) { a.PendingResults.Remove(r); Try(() => a.PerformActivityResult(r.RequestCode, r.Code, r.Data)); }
            Try(a.PerformResume);
        }

        static void Stop(Activity a)
        {
            if (!a.IsFinishing) Try(a.PerformSaveInstanceState);
            Try(a.PerformStop);
        }

        static void Destroy(Activity a)
        {
            Try(a.PerformDestroy);
            lock (_lock) { _stack.Remove(a); _dialogs.RemoveAll(d => d.Context == a); }
        }

        static void Clear(List<Activity> activities)
        {
            foreach (var a in Enumerable.Reverse(activities))
            {
                a.IsFinishing = true;
                if (a.LifeState == Activity.State.Resumed) Try(a.PerformPause);
                if (a.LifeState == Activity.State.Paused || a.LifeState == Activity.State.Started) Try(a.PerformStop);
                Destroy(a);
            }
        }

        // ---- the process ----

        static void StartProcess()
        {
            ProcessStarting?.Invoke();
            var type = AppResources.ResourceClass.Assembly.GetTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && t.IsDefined(typeof(ApplicationAttribute), false)) ?? typeof(Application);
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null);
            App = (Application)(ctor != null ? ctor.Invoke(new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer }) : Activator.CreateInstance(type, true));
            Application.Context = App;
            Try(App.OnCreate);
        }

        // The process dies: no more lifecycle calls; what it queued is dropped. System records (notifications, alarms) stay.
        static void EndProcess(int status)
        {
            if (App == null) return;
            lock (_lock)
            {
                foreach (var a in _stack) a.LifeState = Activity.State.Destroyed;
                _stack.Clear();
                _dialogs.Clear();
            }
            Generation++;
            App = null;
            Application.Context = null;
            AndroidEnvironment.Reset();
            Looper.MainLooper.Clear();
            ProcessEnded?.Invoke(status);
        }

        internal static void Exit(int status)
        {
            if (Looper.MainLooper.IsCurrent) EndProcess(status);
            else Looper.MainLooper.Post(() => EndProcess(status), true);
            throw new ProcessExit();
        }

        sealed class ProcessExit : Exception
        {
            internal ProcessExit() : base("The app's process has ended.") { }
        }

        // Runs a UI message: an exception nothing caught goes to AndroidEnvironment.UnhandledExceptionRaiser; unhandled, it crashes the app.
        internal static void Guard(Action action)
        {
            try { action(); }
            catch (ProcessExit) { }
            catch (Exception e) { try { Uncaught(e); } catch (ProcessExit) { } }
        }

        static void Try(Action action)
        {
            try { action(); }
            catch (ProcessExit) { throw; }
            catch (Exception e) { Uncaught(e); }
        }

        static void Uncaught(Exception e)
        {
            if (App == null) return;
            var handled = false;
            try { handled = AndroidEnvironment.Raise(e); }
            catch (ProcessExit) { throw; }
            catch (Exception) { }
            if (handled) return;
            lock (_lock) _crashes.Add(e);
            EndProcess(1);
            throw new ProcessExit();
        }

        // ---- system services ----

        internal static Java.Lang.Object SystemService(string name)
            => name == Context.NotificationService ? _notificationManager : name == Context.AlarmService ? (Java.Lang.Object)_alarmManager : null;

        internal static void Record(Toast toast)
        {
            lock (_lock) _toasts.Add(toast);
        }

        internal static void Notify(int id, Notification notification)
        {
            lock (_lock) if (notification == null) _notifications.Remove(id); else _notifications[id] = notification;
        }

        internal static void ShowDialog(Dialog d) { lock (_lock) _dialogs.Add(d); }
        internal static void HideDialog(Dialog d) { lock (_lock) _dialogs.Remove(d); }

        // Starts the pending intent's activity, first starting the app's process if it has ended.
        internal static void Send(PendingIntent pending) => Looper.MainLooper.Call(() =>
        {
            if (App == null && AppResources.ResourceClass != null) Guard(StartProcess);
            App?.StartActivity(new Intent(pending.Intent));
            return 0;
        });

        internal static void SetAlarm(long delayMillis, PendingIntent operation)
        {
            lock (_lock) { _alarms.RemoveAll(p => p.RequestCode == operation.RequestCode); _alarms.Add(operation); }
            Looper.MainLooper.OperationStarted();
            Task.Delay(TimeSpan.FromMilliseconds(delayMillis)).ContinueWith(_ => Looper.MainLooper.Post(() =>
            {
                try { bool due; lock (_lock) due = _alarms.Remove(operation); if (due) Guard(operation.Send); }
                finally { Looper.MainLooper.OperationCompleted(); }
            }, true));
        }

        // ---- helpers for the host API ----

        static T Host<T>(Func<T> func) => Looper.MainLooper.Call(func);

        // prepare checks the request (its exceptions go back to the host); the action it returns is the app's to run.
        static void Do(Func<Action> prepare) => Host(() => { Guard(prepare()); return 0; });

        static IEnumerable<Dialog> ScreenDialogs()
        {
            var top = Top;
            lock (_lock) return _dialogs.Where(d => !(d.Context is Activity a) || a == top).ToList();
        }

        static IEnumerable<View> ActivityWindows(Activity a)
            => new View[] { a.TitleContainer, a.ShownActionBar?.ShowCustom == true ? a.ShownActionBar.Holder : null, a.Content }.Where(w => w != null);

        static IEnumerable<View> Windows()
        {
            var top = Top;
            return ScreenDialogs().Reverse().Select(d => (View)d.Frame).Concat(top == null || top is StandInApp ? new View[0] : ActivityWindows(top));
        }

        static IEnumerable<View> Visible(View v)
        {
            if (v.Visibility != ViewStates.Visible) yield break;
            yield return v;
            if (v is ViewGroup g)
                for (var i = 0; i < g.ChildCount; i++)
                    foreach (var c in Visible(g.GetChildAt(i))) yield return c;
        }

        // The texts of a view and its visible children, as a row shows them.
        internal static string TextOf(View view) => string.Join(" ", Visible(view).OfType<TextView>().Select(t => t.Text).Where(t => t != ""));

        static void Describe(StringBuilder sb, View v, int depth, string prefix)
        {
            if (v.Visibility != ViewStates.Visible) return;
            var id = v.Id == View.NoId ? null : AppResources.NameOf(v.Id);
            var state = v.Describe();
            if (v.WindowOwner == null || v.Parent != null)
                sb.Append(' ', depth * 2).Append(prefix).Append(v.GetType().Name).Append(id == null ? "" : " #" + id).Append(state == "" ? "" : " " + state).AppendLine(v.Enabled ? "" : " (disabled)");
            if (v is ViewGroup g)
                for (var i = 0; i < g.ChildCount; i++) Describe(sb, g.GetChildAt(i), v.WindowOwner != null && v.Parent == null ? depth : depth + 1, v is ListView ? $"[{i}] " : "");
        }

        // A view can be touched when it and its parents are visible in the top window: the top dialog, or the top
        // activity when no dialog covers it.
        static void Tappable(View view)
        {
            var owner = view.OwnerWindow ?? throw new InvalidOperationException("The view is not on screen.");
            for (var v = view; v != null; v = v.Parent as View)
                if (v.Visibility != ViewStates.Visible) throw new InvalidOperationException("The view is not visible.");
            var dialog = ScreenDialogs().LastOrDefault();
            if (owner is Dialog d ? d != dialog : owner != Top || dialog != null) throw new InvalidOperationException("The view is covered by " + (dialog?.GetType().Name ?? "another window") + ".");
        }

        static Action ClickAction(View view)
        {
            for (var v = view; v != null; v = v.Parent as View)
            {
                if (v.Clickable)
                {
                    if (!v.Enabled) throw new InvalidOperationException("The view is disabled.");
                    var target = v;
                    return () => target.PerformClick();
                }
                if (v.Parent is AdapterView list && !(list is Spinner))
                {
                    var row = v;
                    return () => list.PerformItemClick(row, list.IndexOfChild(row));
                }
            }
            return () => { };
        }

        static Menu OptionsMenu()
        {
            var top = Top;
            if (top == null || top is StandInApp || ScreenDialogs().Any()) throw new InvalidOperationException("No activity menu is showing.");
            if (top.OptionsMenu == null)
            {
                var menu = new Menu();
                var show = false;
                Guard(() => show = top.OnCreateOptionsMenu(menu));
                top.OptionsMenu = show ? menu : new Menu();
            }
            return top.OptionsMenu;
        }
    }
}
