// Stand-in for Android.Views: views that hold state and raise events (nothing is drawn), view groups with Android's
// layout params, and the LayoutInflater that builds view trees from the app's Resources/layout/*.xml.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views.Animations;
using Android.Widget;

namespace Android.Views
{
    [Flags]
    public enum GravityFlags { NoGravity = 0, CenterHorizontal = 1, Left = 3, Right = 5, CenterVertical = 16, Center = 17, Top = 48, Bottom = 80 }
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum WindowFeatures { NoTitle = 1, CustomTitle = 7, ActionBar = 8 }
    [Flags]
    public enum SoftInput { StateUnspecified = 0, StateHidden = 2 }
    public enum SurfaceOrientation { Rotation0 = 0, Rotation90 = 1, Rotation180 = 2, Rotation270 = 3 }

    public class InflateException : Java.Lang.RuntimeException
    {
        public InflateException(string message) : base(message) { }
    }

    public interface IViewParent { }
    public interface IWindowManager { Display DefaultDisplay { get; } }

    public class Display : Java.Lang.Object
    {
        // The host turns the device by setting this.
        public SurfaceOrientation Rotation { get; set; }
    }

    internal sealed class WindowManager : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    public interface IMenuItem
    {
        Java.Lang.ICharSequence TitleFormatted { get; }
        int ItemId { get; }
    }

    public interface IMenu { IMenuItem Add(int titleRes); }

    internal sealed class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();
        public IMenuItem Add(int titleRes) { var item = new MenuItem(0, Resources.App.GetString(titleRes)); Items.Add(item); return item; }
    }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        internal readonly string Title;
        internal MenuItem(int id, string title) { ItemId = id; Title = title; }
        public Java.Lang.ICharSequence TitleFormatted => new Java.Lang.String(Title);
        public int ItemId { get; }
    }

    public class Window : Java.Lang.Object
    {
        readonly Activity _activity;
        internal Window(Activity activity) { _activity = activity; }
        /// <summary>
        /// Does nothing, unlike Android, which sets the window's soft input mode.
        /// </summary>
        public void SetSoftInputMode(SoftInput mode) { }

        // The custom title shows only when that feature was requested before the content.
        public void SetFeatureInt(WindowFeatures featureId, int value)
        {
            if (featureId != WindowFeatures.CustomTitle || !_activity.Features.Contains(WindowFeatures.CustomTitle)) return;
            _activity.TitleContainer.RemoveAllViews();
            _activity.LayoutInflater.Inflate(value, _activity.TitleContainer, true);
        }
    }

    public class ViewConfiguration : Java.Lang.Object
    {
        static bool sHasPermanentMenuKey; // the app clears it through reflection (BaseActivity.MoveMenuToActionBar)
        public static ViewConfiguration Get(Context context) => new ViewConfiguration();
    }

    public class View : Java.Lang.Object
    {
        public const int NoId = -1;
        Dictionary<int, Java.Lang.Object> _tags;
        ViewStates _visibility;
        bool _enabled = true;
        // Set on the root of a window (an activity's content, title or action bar, or a dialog): the Activity or Dialog.
        internal object WindowOwner;

        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context)
        {
            if (!(attrs is XmlAttributes a)) return;
            if (a["id"] != null) Id = a.Reference("id");
            _visibility = a["visibility"] == "gone" ? ViewStates.Gone : a["visibility"] == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            _enabled = a.Bool("enabled", true);
            if (a["tag"] != null) Tag = new Java.Lang.String(a.Text("tag"));
        }
        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context { get; }
        public int Id { get; set; } = NoId;
        public IViewParent Parent { get; internal set; }
        public Java.Lang.Object Tag { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public bool Selected { get; set; }
        public Drawable Background { get; private set; }
        public Animation Animation { get; private set; }
        public bool Enabled { get => _enabled; set { CheckThread(); _enabled = value; } }
        public ViewStates Visibility { get => _visibility; set { CheckThread(); _visibility = value; } }
        public event EventHandler Click;

        public Java.Lang.Object GetTag(int key) => _tags != null && _tags.TryGetValue(key, out var t) ? t : null;
        public void SetTag(int key, Java.Lang.Object tag) => (_tags ??= new Dictionary<int, Java.Lang.Object>())[key] = tag;
        public View FindViewById(int id) => id == NoId ? null : Find(v => v.Id == id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        public virtual bool PerformClick() { var click = Click; click?.Invoke(this, EventArgs.Empty); return click != null; }
        /// <summary>
        /// Only reports whether the view is visible and enabled. Unlike Android, it does not check
        /// focusability, and no view actually takes focus.
        /// </summary>
        public bool RequestFocus() => Visibility == ViewStates.Visible && Enabled;
        /// <summary>
        /// Clears the background instead of setting a ColorDrawable of that color as Android does.
        /// </summary>
        public void SetBackgroundColor(Color color) => Background = null;
        public void SetBackgroundDrawable(Drawable background) => Background = background;
        /// <summary>
        /// Any nonzero id gives a blank Drawable, and the resource itself is not loaded, unlike
        /// Android.
        /// </summary>
        public void SetBackgroundResource(int resid) => Background = resid == 0 ? null : new Drawable();
        /// <summary>
        /// These three setters ignore their arguments, while Android records the minimum sizes and
        /// padding and uses them in measuring and layout.
        /// </summary>
        public void SetMinimumHeight(int minHeight) { }
        public void SetMinimumWidth(int minWidth) { }
        public void SetPadding(int left, int top, int right, int bottom) { }
        public void StartAnimation(Animation animation) => Animation = animation;

        internal virtual View Find(Func<View, bool> match) => match(this) ? this : null;
        internal virtual bool Clickable => Click != null;
        internal virtual string Describe() => "";

        internal object OwnerWindow
        {
            get { var v = this; while (v.Parent is View p) v = p; return v.WindowOwner; }
        }

        // Views on screen may only be changed on the UI thread.
        internal void CheckThread()
        {
            if (!Looper.MainLooper.IsCurrent && OwnerWindow != null)
                throw new Java.Lang.RuntimeException("android.view.ViewRootImpl$CalledFromWrongThreadException: Only the original thread that created a view hierarchy can touch its views.");
        }
    }

    public class ViewGroup : View, IViewParent
    {
        readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int ChildCount => _children.Count;
        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;
        internal int IndexOfChild(View child) => _children.IndexOf(child);
        public void AddView(View child) => AddView(child, -1, null);
        public void AddView(View child, int index) => AddView(child, index, null);
        public void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);

        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child.Parent != null) throw new Java.Lang.RuntimeException("java.lang.IllegalStateException: The specified child already has a parent. You must call removeView() on the child's parent first.");
            CheckThread();
            child.LayoutParameters = Convert(@params ?? child.LayoutParameters ?? GenerateDefaultLayoutParams());
            // An index past the end appends the child here, where Android throws
            // IndexOutOfBoundsException; a negative index appends in both.
            if (index < 0 || index > _children.Count) _children.Add(child); else _children.Insert(index, child);
            child.Parent = this;
        }

        public void RemoveView(View view) { CheckThread(); if (_children.Remove(view)) view.Parent = null; }
        public void RemoveAllViews() { CheckThread(); foreach (var c in _children) c.Parent = null; _children.Clear(); }

        public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(attrs);
        protected virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        // Params of another kind are converted to this group's kind, as addView does.
        internal virtual LayoutParams Convert(LayoutParams p) => p;

        internal override View Find(Func<View, bool> match)
        {
            if (match(this)) return this;
            foreach (var c in _children) { var v = c.Find(match); if (v != null) return v; }
            return null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) : this(source.Width, source.Height) { }
            internal LayoutParams(IAttributeSet attrs)
            {
                var a = attrs as XmlAttributes;
                // A missing layout_width or layout_height falls back to WrapContent here, while
                // Android's inflater throws a RuntimeException when either attribute is missing.
                Width = a?.Dimension("layout_width", WrapContent) ?? WrapContent;
                Height = a?.Dimension("layout_height", WrapContent) ?? WrapContent;
            }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source)
            {
                if (source is MarginLayoutParams m) SetMargins(m.LeftMargin, m.TopMargin, m.RightMargin, m.BottomMargin);
            }
            internal MarginLayoutParams(IAttributeSet attrs) : base(attrs)
            {
                if (!(attrs is XmlAttributes a)) return;
                var all = a.Dimension("layout_margin", 0);
                SetMargins(a.Dimension("layout_marginLeft", all), a.Dimension("layout_marginTop", all), a.Dimension("layout_marginRight", all), a.Dimension("layout_marginBottom", all));
            }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        // Lets a host (MvvmCross) create views itself, e.g. to read their binding attributes; null falls back to CreateView.
        public interface IFactory { View OnCreateView(string name, Context context, IAttributeSet attrs); }

        static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        public LayoutInflater(Context context) { Context = context; }
        public Context Context { get; }
        public IFactory Factory { get; set; }
        public static LayoutInflater From(Context context) => context is Activity a ? a.LayoutInflater : new LayoutInflater(context);
        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var file = AppResources.FindFile("layout", resource)
                ?? throw new Resources.NotFoundException("Resource ID #0x" + resource.ToString("x") + " (layout " + AppResources.NameOf(resource, "layout") + ")");
            var e = XDocument.Load(file).Root;
            if (e.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot) throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                AddChildren(e, root);
                return root;
            }
            var attrs = new XmlAttributes(e);
            var view = Create(e, attrs);
            var lp = root?.GenerateLayoutParams(attrs);
            if (view is ViewGroup g) AddChildren(e, g);
            if (root != null && attachToRoot) { root.AddView(view, lp); return root; }
            if (lp != null) view.LayoutParameters = lp;
            return view;
        }

        void AddChildren(XElement parent, ViewGroup group)
        {
            foreach (var e in parent.Elements())
            {
                var attrs = new XmlAttributes(e);
                // A requestFocus element is skipped, so unlike Android its parent view is not
                // given focus.
                if (e.Name.LocalName == "requestFocus") continue;
                if (e.Name.LocalName == "include")
                {
                    var layout = AppResources.Reference((string)e.Attribute("layout"));
                    var file = AppResources.FindFile("layout", layout);
                    if (file != null && XDocument.Load(file).Root.Name.LocalName == "merge") { Inflate(layout, group, true); continue; }
                    var included = Inflate(layout, group, false);
                    // Only the include tag's id and layout params are applied to the included
                    // view; Android also applies the tag's visibility attribute.
                    if (attrs["id"] != null) included.Id = attrs.Reference("id");
                    if (attrs["layout_width"] != null) included.LayoutParameters = group.GenerateLayoutParams(attrs);
                    group.AddView(included);
                    continue;
                }
                var view = Create(e, attrs);
                var lp = group.GenerateLayoutParams(attrs);
                if (view is ViewGroup g) AddChildren(e, g);
                group.AddView(view, lp);
            }
        }

        View Create(XElement e, XmlAttributes attrs)
        {
            var name = e.Name.LocalName == "view" ? (string)e.Attribute("class") : e.Name.LocalName;
            return Factory?.OnCreateView(name, Context, attrs) ?? CreateView(name, null, attrs);
        }

        // A bare name is a stand-in widget (TextView, LinearLayout, ...); a dotted one is the app's own view class.
        // Either is built with its (Context, IAttributeSet) constructor.
        public View CreateView(string name, string prefix, IAttributeSet attrs)
        {
            var type = ViewType(prefix + name) ?? throw new InflateException("Binary XML file: Error inflating class " + name);
            try { return (View)Activator.CreateInstance(type, Context, attrs); }
            catch (TargetInvocationException x) { ExceptionDispatchInfo.Capture(x.InnerException).Throw(); throw; }
            catch (MissingMethodException) { throw new InflateException("Binary XML file: " + name + " has no (Context, IAttributeSet) constructor"); }
        }

        static Type ViewType(string name)
        {
            lock (_types)
            {
                if (_types.TryGetValue(name, out var t)) return t;
                t = name.Contains('.')
                    ? AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types).FirstOrDefault(x => string.Equals(x.FullName, name, StringComparison.OrdinalIgnoreCase) && typeof(View).IsAssignableFrom(x))
                    : new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." }.Select(p => typeof(View).Assembly.GetType(p + name)).FirstOrDefault(x => x != null && typeof(View).IsAssignableFrom(x));
                if (t != null) _types[name] = t;
                return t;
            }
        }

        static IEnumerable<Type> Types(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException x) { return x.Types.Where(t => t != null); }
        }
    }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }
        public bool FillAfter { get; set; }
    }

    public class AlphaAnimation : Animation
    {
        /// <summary>
        /// Both alpha values are ignored. Starting this animation only records it on the view,
        /// while Android fades the view from one alpha to the other.
        /// </summary>
        public AlphaAnimation(float fromAlpha, float toAlpha) { }
    }
}
