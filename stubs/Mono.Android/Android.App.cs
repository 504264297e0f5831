// Stand-in for Android.App: activities with Android's lifecycle (driven by Device), the application and its lifecycle
// callbacks, dialogs (recorded by Device so a host can press their buttons), fragments, notifications and alarms.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result { Canceled = 0, FirstUser = 1, Ok = -1 }
    public enum AlarmType { RtcWakeup = 0, Rtc = 1, ElapsedRealtimeWakeup = 2, ElapsedRealtime = 3 }
    [Flags]
    public enum PendingIntentFlags { UpdateCurrent = 0x8000000, CancelCurrent = 0x10000000, NoCreate = 0x20000000, OneShot = 0x40000000 }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Icon { get; set; }
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public string Theme { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ApplicationAttribute : Attribute { }

    public class Application : Context
    {
        readonly List<IActivityLifecycleCallbacks> _callbacks = new List<IActivityLifecycleCallbacks>();

        public Application() { }
        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public static Android.Content.Context Context { get; internal set; }
        public static SynchronizationContext SynchronizationContext => Looper.MainLooper.Context;
        public virtual void OnCreate() { }
        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => _callbacks.Add(callback);
        internal void Dispatch(Action<IActivityLifecycleCallbacks> call) { foreach (var c in _callbacks.ToArray()) call(c); }

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }
    }

    public class Activity : Context
    {
        internal enum State { New, Created, Started, Resumed, Paused, Stopped, Destroyed }
        internal State LifeState;
        internal Activity ResultTo;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal readonly List<(int RequestCode, Result Code, Intent Data)> PendingResults = new List<(int, Result, Intent)>();
        internal readonly HashSet<WindowFeatures> Features = new HashSet<WindowFeatures>();
        internal readonly FrameLayout Content, TitleContainer;
        internal Menu OptionsMenu;
        bool _super;
        ActionBar _actionBar;
        FragmentManager _fragments;
        LayoutInflater _inflater;
        Window _window;

        public Activity()
        {
            Content = new FrameLayout(this) { Id = 0x1020002, WindowOwner = this };
            TitleContainer = new FrameLayout(this) { WindowOwner = this };
            var label = (Attribute.GetCustomAttribute(GetType(), typeof(ActivityAttribute), false) as ActivityAttribute)?.Label;
            Title = label ?? GetType().Name;
        }

        public string Title { get; set; }
        public Intent Intent { get; set; }
        public bool IsFinishing { get; internal set; }
        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;
        public Application Application => Device.App;
        public FragmentManager FragmentManager => _fragments ??= new FragmentManager(this);
        public LayoutInflater LayoutInflater => _inflater ??= new LayoutInflater(this);
        public Window Window => _window ??= new Window(this);
        public IWindowManager WindowManager => Device.WindowManager;
        internal bool Translucent => (Attribute.GetCustomAttribute(GetType(), typeof(ActivityAttribute), false) as ActivityAttribute)?.Theme?.IndexOf("Dialog", StringComparison.OrdinalIgnoreCase) >= 0;
        // No action bar once the title is hidden or replaced; a dialog theme has none unless it is requested.
        public ActionBar ActionBar => Features.Contains(WindowFeatures.NoTitle) || Features.Contains(WindowFeatures.CustomTitle)
            || (Translucent && !Features.Contains(WindowFeatures.ActionBar)) ? null : _actionBar ??= new ActionBar(this);
        internal ActionBar ShownActionBar => ActionBar != null ? _actionBar : null;

        public View FindViewById(int id) => Content.FindViewById(id) ?? TitleContainer.FindViewById(id) ?? ShownActionBar?.Holder.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public bool RequestWindowFeature(WindowFeatures featureId)
        {
            if (Content.ChildCount > 0) throw new Java.Lang.RuntimeException("requestFeature() must be called before adding content");
            Features.Add(featureId);
            return true;
        }

        public virtual void SetContentView(int layoutResID) { Content.RemoveAllViews(); LayoutInflater.Inflate(layoutResID, Content, true); }
        public virtual void SetContentView(View view) { Content.RemoveAllViews(); Content.AddView(view, new ViewGroup.MarginLayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)); }
        public void AddContentView(View view, ViewGroup.LayoutParams @params) => Content.AddView(view, @params);

        public void RunOnUiThread(Action action) { if (Looper.MainLooper.IsCurrent) action(); else Looper.MainLooper.Post(action); }
        public override void StartActivity(Intent intent) => Device.StartActivity(intent, this, -1);
        public virtual void StartActivityForResult(Intent intent, int requestCode) => Device.StartActivity(intent, this, requestCode);
        internal void SetResult(Result resultCode, Intent data = null) { ResultCode = resultCode; ResultData = data; }
        public virtual void Finish() { if (IsFinishing) return; IsFinishing = true; Device.Finish(this); }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnBackPressed() { if (!FragmentManager.PopBackStackImmediate()) Finish(); }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnCreate(Bundle savedInstanceState) { _super = true; Dispatch(c => c.OnActivityCreated(this, savedInstanceState)); }
        protected virtual void OnStart() { _super = true; Dispatch(c => c.OnActivityStarted(this)); }
        protected virtual void OnRestart() { _super = true; }
        protected virtual void OnResume() { _super = true; Dispatch(c => c.OnActivityResumed(this)); }
        protected virtual void OnPause() { _super = true; Dispatch(c => c.OnActivityPaused(this)); }
        protected virtual void OnStop() { _super = true; Dispatch(c => c.OnActivityStopped(this)); }
        protected virtual void OnDestroy() { _super = true; Dispatch(c => c.OnActivityDestroyed(this)); }

        void Dispatch(Action<Application.IActivityLifecycleCallbacks> call) { if (!(this is StandInApp)) Device.App?.Dispatch(call); }

        // Device drives the lifecycle through these, checking that each override called its base, as Android does.
        void Step(Action call, string name, State state)
        {
            _super = false;
            call();
            if (!_super) throw new Java.Lang.RuntimeException("android.util.SuperNotCalledException: Activity " + GetType().Name + " did not call through to super." + name + "()");
            if (state != State.New) LifeState = state;
        }
        internal void PerformCreate() => Step(() => OnCreate(null), "onCreate", State.Created);
        internal void PerformStart() => Step(OnStart, "onStart", State.Started);
        internal void PerformRestart() => Step(OnRestart, "onRestart", State.New);
        internal void PerformResume() => Step(OnResume, "onResume", State.Resumed);
        internal void PerformPause() => Step(OnPause, "onPause", State.Paused);
        internal void PerformStop() => Step(OnStop, "onStop", State.Stopped);
        internal void PerformDestroy() => Step(OnDestroy, "onDestroy", State.Destroyed);
        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
        internal void PerformSaveInstanceState() { var b = new Bundle(); OnSaveInstanceState(b); Dispatch(c => c.OnActivitySaveInstanceState(this, b)); }
    }

    public class ActionBar : Java.Lang.Object
    {
        internal readonly FrameLayout Holder;
        internal bool HomeAsUp, ShowCustom;
        internal ActionBar(Activity activity) { Holder = new FrameLayout(activity) { WindowOwner = activity }; }

        public class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
            public GravityFlags Gravity { get; set; }
        }

        /// <summary>
        /// An empty body: the drawable is dropped and nothing is painted, unlike Android, which
        /// makes it the bar's background.
        /// </summary>
        public void SetBackgroundDrawable(Drawable d) { }
        public void SetCustomView(View view, LayoutParams layoutParams) { Holder.RemoveAllViews(); Holder.AddView(view, layoutParams); }
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => HomeAsUp = showHomeAsUp;
        public void SetDisplayShowCustomEnabled(bool showCustom) => ShowCustom = showCustom;
        /// <summary>
        /// The flag is ignored in this stub; on Android it shows or hides the activity title in the
        /// bar.
        /// </summary>
        public void SetDisplayShowTitleEnabled(bool showTitle) { }
        /// <summary>
        /// Ignored here, whereas Android enables or disables the home button in the bar.
        /// </summary>
        public void SetHomeButtonEnabled(bool enabled) { }
    }

    public class Dialog : Java.Lang.Object
    {
        internal readonly FrameLayout Frame;
        internal bool Cancelable = true;

        public Dialog(Context context)
        {
            if (Looper.MyLooper() == null) throw new Java.Lang.RuntimeException("Can't create handler inside thread that has not called Looper.prepare()");
            Context = context;
            Frame = new FrameLayout(context) { WindowOwner = this };
        }

        public Context Context { get; }
        public bool IsShowing { get; private set; }
        public void SetCancelable(bool flag) => Cancelable = flag;
        public void Cancel() => Dismiss();
        public void Dismiss() { if (IsShowing) { IsShowing = false; Device.HideDialog(this); } }

        public virtual void Show()
        {
            if (Context is Activity a && (a.LifeState == Activity.State.Destroyed || a.IsFinishing))
                throw new Java.Lang.RuntimeException("android.view.WindowManager$BadTokenException: Unable to add window -- is your activity running?");
            if (!IsShowing) { IsShowing = true; Device.ShowDialog(this); }
        }
    }

    public class AlertDialog : Dialog
    {
        internal string Title, Message;
        // Keyed by which: -1 positive, -2 negative, -3 neutral.
        internal readonly SortedDictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons = new SortedDictionary<int, (string, EventHandler<DialogClickEventArgs>)>(Comparer<int>.Create((x, y) => y.CompareTo(x)));

        protected internal AlertDialog(Context context) : base(context) { }
        public void SetMessage(string message) => Message = message;
        public void SetView(View view) { Frame.RemoveAllViews(); Frame.AddView(view); }

        // A button runs its listener, then the dialog goes away.
        internal void Press(int which)
        {
            Buttons[which].Handler?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
        }

        public class Builder : Java.Lang.Object
        {
            readonly Context _context;
            readonly Dictionary<int, (string, EventHandler<DialogClickEventArgs>)> _buttons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();
            bool _cancelable = true;
            string _message;

            public Builder(Context context) { _context = context; }
            public Builder SetCancelable(bool cancelable) { _cancelable = cancelable; return this; }
            public Builder SetMessage(string message) { _message = message; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { _buttons[-1] = (text, handler); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { _buttons[-2] = (text, handler); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { _buttons[-3] = (text, handler); return this; }

            public AlertDialog Create()
            {
                var d = new AlertDialog(_context) { Message = _message, Cancelable = _cancelable };
                foreach (var b in _buttons) d.Buttons[b.Key] = b.Value;
                return d;
            }

            public AlertDialog Show() { var d = Create(); d.Show(); return d; }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
        /// <summary>
        /// The indeterminate argument is ignored; on Android it decides whether the progress bar is
        /// indeterminate.
        /// </summary>
        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate)
        {
            var d = new ProgressDialog(context) { Title = title, Message = message, Cancelable = false };
            d.Show();
            return d;
        }
    }

    public class DatePickerDialog : AlertDialog
    {
        int _year, _month, _day;

        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            UpdateDate(year, monthOfYear, dayOfMonth);
            Buttons[-1] = ("OK", (s, e) => callBack?.Invoke(this, new DateSetEventArgs(_year, _month, _day)));
            Buttons[-2] = ("Cancel", null);
        }

        // What the user dials in; monthOfYear counts from 0.
        public void UpdateDate(int year, int monthOfYear, int dayOfMonth) { _year = year; _month = monthOfYear; _day = dayOfMonth; Message = $"{year:D4}-{monthOfYear + 1:D2}-{dayOfMonth:D2}"; }

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(int year, int monthOfYear, int dayOfMonth) { Year = year; MonthOfYear = monthOfYear; DayOfMonth = dayOfMonth; }
            public int Year { get; }
            public int MonthOfYear { get; }
            public int DayOfMonth { get; }
            public DateTime Date => new DateTime(Year, MonthOfYear + 1, DayOfMonth);
        }
    }

    public class TimePickerDialog : AlertDialog
    {
        int _hour, _minute;

        /// <summary>
        /// is24HourView is ignored: UpdateTime always writes the message as a 24-hour HH:mm string,
        /// whereas Android uses the flag to choose a 12- or 24-hour picker.
        /// </summary>
        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            UpdateTime(hourOfDay, minute);
            Buttons[-1] = ("OK", (s, e) => callBack?.Invoke(this, new TimeSetEventArgs(_hour, _minute)));
            Buttons[-2] = ("Cancel", null);
        }

        public void UpdateTime(int hourOfDay, int minuteOfHour) { _hour = hourOfDay; _minute = minuteOfHour; Message = $"{hourOfDay:D2}:{minuteOfHour:D2}"; }

        public class TimeSetEventArgs : EventArgs
        {
            public TimeSetEventArgs(int hourOfDay, int minute) { HourOfDay = hourOfDay; Minute = minute; }
            public int HourOfDay { get; }
            public int Minute { get; }
        }
    }

    public class Fragment : Java.Lang.Object
    {
        internal int ContainerId;
        public Activity Activity { get; internal set; }
        public View View { get; internal set; }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnDestroy() { }
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly Activity _activity;
        readonly List<Fragment> _added = new List<Fragment>();
        readonly Stack<(Fragment In, List<Fragment> Out)> _backStack = new Stack<(Fragment, List<Fragment>)>();

        internal FragmentManager(Activity activity) { _activity = activity; }
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        public Fragment FindFragmentById(int id) => _added.LastOrDefault(f => f.ContainerId == id);
        internal int BackStackCount => _backStack.Count;

        public bool PopBackStackImmediate()
        {
            if (_backStack.Count == 0) return false;
            var (added, replaced) = _backStack.Pop();
            Remove(added, true);
            foreach (var f in replaced) Add(f, f.ContainerId, false);
            return true;
        }

        internal void Replace(int containerId, Fragment fragment, bool addToBackStack)
        {
            var replaced = _added.Where(f => f.ContainerId == containerId).ToList();
            foreach (var f in replaced) Remove(f, !addToBackStack);
            Add(fragment, containerId, true);
            if (addToBackStack) _backStack.Push((fragment, replaced));
        }

        void Add(Fragment f, int containerId, bool create)
        {
            var container = _activity.FindViewById(containerId) as ViewGroup
                ?? throw new Java.Lang.RuntimeException("java.lang.IllegalArgumentException: No view found for id 0x" + containerId.ToString("x") + " for fragment " + f.GetType().Name);
            f.Activity = _activity;
            f.ContainerId = containerId;
            _added.Add(f);
            if (create) f.OnCreate(null);
            f.View = f.OnCreateView(_activity.LayoutInflater, container, null);
            if (f.View != null) container.AddView(f.View);
        }

        void Remove(Fragment f, bool destroy)
        {
            _added.Remove(f);
            (f.View?.Parent as ViewGroup)?.RemoveView(f.View);
            f.View = null;
            if (destroy) f.OnDestroy();
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager _manager;
        readonly List<(int, Fragment)> _replace = new List<(int, Fragment)>();
        bool _addToBackStack;

        internal FragmentTransaction(FragmentManager manager) { _manager = manager; }
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) { _replace.Add((containerViewId, fragment)); return this; }
        public FragmentTransaction AddToBackStack(string name) { _addToBackStack = true; return this; }

        // Runs on the UI thread after the current message, as Android commits do.
        public int Commit()
        {
            Looper.MainLooper.Post(() => { foreach (var (id, f) in _replace) _manager.Replace(id, f, _addToBackStack); });
            return _addToBackStack ? _manager.BackStackCount : -1;
        }
    }

    public class Notification : Java.Lang.Object
    {
        public string ContentTitle { get; private set; }
        public string ContentText { get; private set; }
        public int Icon { get; private set; }
        public PendingIntent ContentIntent { get; private set; }
        public bool AutoCancel { get; private set; }

        public class Builder : Java.Lang.Object
        {
            readonly Notification _n = new Notification();
            public Builder(Context context) { }
            public Builder SetContentTitle(string title) { _n.ContentTitle = title; return this; }
            public Builder SetContentText(string text) { _n.ContentText = text; return this; }
            public Builder SetSmallIcon(int icon) { _n.Icon = icon; return this; }
            public Builder SetContentIntent(PendingIntent intent) { _n.ContentIntent = intent; return this; }
            public Builder SetAutoCancel(bool autoCancel) { _n.AutoCancel = autoCancel; return this; }
            public Notification Notification => (Notification)_n.MemberwiseClone();
        }
    }

    public class NotificationManager : Java.Lang.Object
    {
        public void Notify(int id, Notification notification) => Device.Notify(id, notification);
        public void Cancel(int id) => Device.Notify(id, null);
    }

    public sealed class PendingIntent : Java.Lang.Object
    {
        internal readonly Intent Intent;
        internal readonly int RequestCode;
        PendingIntent(Intent intent, int requestCode) { Intent = intent; RequestCode = requestCode; }
        /// <summary>
        /// The context and flags are ignored and each call builds a new object, so NoCreate never
        /// yields null and UpdateCurrent or CancelCurrent touch no earlier pending intent, unlike
        /// Android, which honours these flags.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
            => new PendingIntent(new Intent(intent).AddFlags(ActivityFlags.NewTask), requestCode);
        // Starts its activity, starting the app's process first if it has ended.
        public void Send() => Device.Send(this);
    }

    public class AlarmManager : Java.Lang.Object
    {
        // Wall-clock (Rtc) or since-boot (ElapsedRealtime) trigger time; a later alarm with the same request code replaces it.
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            var now = type <= AlarmType.Rtc ? Java.Lang.JavaSystem.CurrentTimeMillis() : System.Environment.TickCount64;
            Device.SetAlarm(Math.Max(0, triggerAtMillis - now), operation);
        }
    }
}
