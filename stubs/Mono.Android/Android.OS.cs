// Stand-in for Android.OS: bundles and parcels kept by value, the one UI thread (Looper) with its queue, handlers,
// CountDownTimer, build information and external storage (a folder set by ELVOVIA_EXTERNAL_STORAGE).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Java.Interop;

namespace Android.OS
{
    public enum BuildVersionCodes { Kitkat = 19 }

    /// <summary>
    /// Model, SDK level and release are fixed values here, whereas on Android they come from the
    /// device.
    /// </summary>
    public static class Build
    {
        public static string Model => "ElvoVia stand-in device";
        public static class VERSION
        {
            public static string Sdk => "19";
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Kitkat;
            public static string Release => "4.4.2";
        }
    }

    public static class Environment
    {
        public static string DirectoryPictures => "Pictures";
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Root());
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(new Java.IO.File(Root()), type);

        static string Root()
        {
            var path = System.Environment.GetEnvironmentVariable("ELVOVIA_EXTERNAL_STORAGE");
            if (string.IsNullOrEmpty(path)) path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "elvovia-sdcard");
            System.IO.Directory.CreateDirectory(path);
            return path;
        }
    }

    public enum ParcelableWriteFlags { None = 0, ReturnValue = 1 }

    public interface IParcelable
    {
        int DescribeContents();
        void WriteToParcel(Parcel dest, ParcelableWriteFlags flags);
    }

    public interface IParcelableCreator
    {
        Java.Lang.Object CreateFromParcel(Parcel source);
        Java.Lang.Object[] NewArray(int size);
    }

    public sealed class Parcel : Java.Lang.Object
    {
        readonly List<object> _items = new List<object>();
        int _position;
        internal Parcel() { }
        public void WriteInt(int v) => _items.Add(v);
        public void WriteString(string v) => _items.Add(v);
        public int ReadInt() => _position < _items.Count ? (int)_items[_position++] : 0;
        public string ReadString() => _position < _items.Count ? (string)_items[_position++] : null;
        internal Parcel Rewind() { _position = 0; return this; }
    }

    public sealed class Bundle : Java.Lang.Object
    {
        // A parcelable written out when it was put, rebuilt through its CREATOR when read: kept by value.
        sealed class Parceled
        {
            internal IParcelableCreator Creator;
            internal Parcel Data;
        }

        readonly Dictionary<string, object> _map = new Dictionary<string, object>();

        public Bundle() { }
        public Bundle(Bundle b)
        {
            // Nested bundles are copied in depth, so changing one in the copy leaves the original
            // alone; Android's copy constructor is shallow and shares them.
            foreach (var p in b._map) _map[p.Key] = p.Value is Bundle nested ? new Bundle(nested) : p.Value;
        }

        public bool ContainsKey(string key) => _map.ContainsKey(key);
        public ICollection<string> KeySet() => _map.Keys.ToList();
        public void Remove(string key) => _map.Remove(key);
        public void PutString(string key, string value) => _map[key] = value;
        public void PutInt(string key, int value) => _map[key] = value;
        public void PutBoolean(string key, bool value) => _map[key] = value;
        /// <summary>
        /// A copy is stored, so later changes to value are not seen through this bundle; Android
        /// keeps the bundle reference itself.
        /// </summary>
        public void PutBundle(string key, Bundle value) => _map[key] = value == null ? null : new Bundle(value);
        public void PutParcelable(string key, IParcelable value)
        {
            var creator = value == null ? null : Creator(value.GetType());
            if (creator == null) { _map[key] = value; return; }
            var parcel = new Parcel();
            value.WriteToParcel(parcel, ParcelableWriteFlags.None);
            _map[key] = new Parceled { Creator = creator, Data = parcel };
        }
        public string GetString(string key) => _map.TryGetValue(key, out var v) ? v as string : null;
        public Bundle GetBundle(string key) => _map.TryGetValue(key, out var v) ? v as Bundle : null;

        public Java.Lang.Object Get(string key)
        {
            if (!_map.TryGetValue(key, out var v)) return null;
            switch (v)
            {
                case string s: return new Java.Lang.String(s);
                case int _: case bool _: return new Java.Lang.Boxed(v);
                // Each read rebuilds a new object from the parcel, so two Gets of one key give
                // different instances and changes to either are not kept; Android returns the
                // object that was put until the bundle is parceled.
                case Parceled p: lock (p) return p.Creator.CreateFromParcel(p.Data.Rewind());
                default: return v as Java.Lang.Object;
            }
        }

        static IParcelableCreator Creator(Type type)
        {
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            var m = type.GetMethods(all).FirstOrDefault(x => x.GetParameters().Length == 0 && x.GetCustomAttribute<ExportFieldAttribute>()?.Name == "CREATOR");
            return (m?.Invoke(null, null) ?? type.GetField("CREATOR", all)?.GetValue(null)) as IParcelableCreator;
        }
    }

    // The device's single UI thread: a queue run by one dedicated thread, with a SynchronizationContext that posts to it.
    public sealed class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new Looper();
        public static Looper MyLooper() => MainLooper.IsCurrent ? MainLooper : null;

        readonly object _lock = new object();
        readonly LinkedList<(Action Action, bool Keep)> _queue = new LinkedList<(Action, bool)>();
        Thread _thread;
        bool _busy;
        int _operations;
        DateTime _lastWork = DateTime.UtcNow;

        Looper() { Context = new UiContext(this); }

        internal SynchronizationContext Context { get; }
        internal bool IsCurrent => Thread.CurrentThread == _thread;

        internal void Post(Action action, bool keep = false)
        {
            lock (_lock)
            {
                if (_thread == null) { _thread = new Thread(Loop) { IsBackground = true, Name = "main" }; _thread.Start(); }
                _queue.AddLast((action, keep));
                Monitor.PulseAll(_lock);
            }
        }

        // A delayed action counts as pending work until it has run, so WaitIdle waits for it.
        internal void PostDelayed(Action action, long delayMillis)
        {
            OperationStarted();
            var generation = Device.Generation;
            Task.Delay(TimeSpan.FromMilliseconds(Math.Max(0, delayMillis))).ContinueWith(_ => Post(() =>
            {
                try { if (generation == Device.Generation) action(); }
                finally { OperationCompleted(); }
            }, true));
        }

        // Runs f on the UI thread and hands back its result or exception (inline when already on it).
        internal T Call<T>(Func<T> f)
        {
            if (IsCurrent) return f();
            T result = default;
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() => { try { result = f(); } catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); } finally { done.Set(); } }, true);
                if (!done.Wait(TimeSpan.FromSeconds(60))) throw new TimeoutException("The UI thread is blocked.");
            }
            error?.Throw();
            return result;
        }

        // Drops what the ended process had queued; host calls and timers stay.
        internal void Clear()
        {
            lock (_lock)
                for (var n = _queue.First; n != null;) { var next = n.Next; if (!n.Value.Keep) _queue.Remove(n); n = next; }
        }

        internal void OperationStarted() { lock (_lock) _operations++; }
        internal void OperationCompleted() { lock (_lock) { _operations = Math.Max(0, _operations - 1); _lastWork = DateTime.UtcNow; Monitor.PulseAll(_lock); } }

        // Idle: nothing queued or running, no async void handler, timer or alarm pending, for quietMillis in a row.
        internal bool WaitIdle(int timeoutMillis, int quietMillis)
        {
            if (IsCurrent) throw new InvalidOperationException("WaitIdle cannot be called on the UI thread.");
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMillis);
            lock (_lock)
                while (true)
                {
                    var now = DateTime.UtcNow;
                    if (_queue.Count == 0 && !_busy && _operations == 0 && (now - _lastWork).TotalMilliseconds >= quietMillis) return true;
                    if (now >= end) return false;
                    Monitor.Wait(_lock, 10);
                }
        }

        void Loop()
        {
            while (true)
            {
                Action action;
                lock (_lock)
                {
                    while (_queue.Count == 0) Monitor.Wait(_lock);
                    action = _queue.First.Value.Action;
                    _queue.RemoveFirst();
                    _busy = true;
                }
                SynchronizationContext.SetSynchronizationContext(Context);
                Device.Guard(action);
                lock (_lock) { _busy = false; _lastWork = DateTime.UtcNow; Monitor.PulseAll(_lock); }
            }
        }

        sealed class UiContext : SynchronizationContext
        {
            readonly Looper _looper;
            internal UiContext(Looper looper) { _looper = looper; }
            public override void Post(SendOrPostCallback d, object state) => _looper.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => _looper.Call(() => { d(state); return 0; });
            public override void OperationStarted() => _looper.OperationStarted();
            public override void OperationCompleted() => _looper.OperationCompleted();
            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class Handler : Java.Lang.Object
    {
        public Handler() { if (Looper.MyLooper() == null) throw new Java.Lang.RuntimeException("Can't create handler inside thread that has not called Looper.prepare()"); }
        /// <summary>
        /// The looper argument is ignored and posts always go to MainLooper, unlike Android, which
        /// runs them on the given looper's thread.
        /// </summary>
        public Handler(Looper looper) { }
        public bool Post(Action action) { Looper.MainLooper.Post(action); return true; }
        public bool PostDelayed(Action action, long delayMillis) { Looper.MainLooper.PostDelayed(action, delayMillis); return true; }
    }

    // Ticks every interval and finishes after millisInFuture, on the UI thread.
    public abstract class CountDownTimer : Java.Lang.Object
    {
        readonly long _millisInFuture, _interval;
        long _stopAt;
        int _run;

        protected CountDownTimer(long millisInFuture, long countDownInterval) { _millisInFuture = millisInFuture; _interval = countDownInterval; }
        public abstract void OnFinish();
        public abstract void OnTick(long millisUntilFinished);
        public void Cancel() => Interlocked.Increment(ref _run);

        public CountDownTimer Start()
        {
            var run = Interlocked.Increment(ref _run);
            _stopAt = System.Environment.TickCount64 + _millisInFuture;
            Looper.MainLooper.PostDelayed(() => Step(run), 0);
            return this;
        }

        void Step(int run)
        {
            if (run != _run) return;
            var left = _stopAt - System.Environment.TickCount64;
            if (left <= 0) { OnFinish(); return; }
            if (left < _interval) { Looper.MainLooper.PostDelayed(() => Step(run), left); return; }
            OnTick(left);
            Looper.MainLooper.PostDelayed(() => Step(run), Math.Min(_interval, Math.Max(0, _stopAt - System.Environment.TickCount64)));
        }
    }
}
