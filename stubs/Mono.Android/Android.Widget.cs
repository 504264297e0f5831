// Stand-in for Android.Widget: the widgets the app and its layouts use, holding text/checked/selection state and
// raising their events; adapter views ask their adapter for every row, so rows can be read and tapped.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        Toast(string text, ToastLength duration) { Text = text; Duration = duration; }
        public string Text { get; }
        public ToastLength Duration { get; }
        /// <summary>
        /// Records the toast with Device instead of showing it on screen as Android does.
        /// </summary>
        public void Show() => Device.Record(this);
        public static Toast MakeText(Context context, string text, ToastLength duration)
            => Looper.MyLooper() != null ? new Toast(text, duration) : throw new Java.Lang.RuntimeException("Can't toast on a thread that has not called Looper.prepare()");
    }

    public class TextView : View
    {
        string _text = "";

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            if (attrs is XmlAttributes a) { _text = a.Text("text") ?? ""; Hint = a.Text("hint"); }
        }
        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public string Text
        {
            get => _text;
            set
            {
                CheckThread();
                var before = _text;
                _text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs(_text, 0, before.Length, _text.Length));
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs());
            }
        }
        public string Hint { get; set; }
        public string Error { get; set; }
        public GravityFlags Gravity { get; set; }
        public InputTypes InputType { get; set; }
        public TextUtils.TruncateAt Ellipsize { get; set; }
        /// <summary>
        /// The icon is ignored and only the error text is kept, while Android also shows the icon.
        /// </summary>
        public void SetError(string error, Drawable icon) => Error = error;
        /// <summary>
        /// This setter and the ones after it, down to SetWidth, ignore their arguments, unlike
        /// Android, where they change how the text is drawn and measured.
        /// </summary>
        public void SetHintTextColor(Color color) { }
        public void SetLines(int lines) { }
        public void SetMaxWidth(int maxpixels) { }
        public void SetMarqueeRepeatLimit(int marqueeLimit) { }
        public void SetSingleLine(bool singleLine) { }
        public void SetTextColor(Color color) { }
        public void SetTextSize(ComplexUnitType unit, float size) { }
        public void SetTypeface(Typeface tf, TypefaceStyle style) { }
        public void SetWidth(int pixels) { }
        internal override string Describe() => "\"" + _text + "\"" + (_text == "" && Hint != null ? " hint \"" + Hint + "\"" : "") + (Error != null ? " error \"" + Error + "\"" : "");
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// The style argument is ignored here, while Android applies it as the widget's default
        /// style.
        /// </summary>
        public EditText(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { }
        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class CheckedTextView : TextView
    {
        public CheckedTextView(Context context) : base(context) { }
        public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
        internal override bool Clickable => true;
    }

    public abstract class CompoundButton : Button
    {
        bool _checked;

        protected CompoundButton(Context context) : base(context) { }
        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { _checked = (attrs as XmlAttributes)?.Bool("checked", false) == true; }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        // Raises CheckedChange when the state changes; a radio button being checked unchecks its group's others first.
        public bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value) return;
                CheckThread();
                _checked = value;
                if (value && this is RadioButton radio && Parent is RadioGroup group) group.UncheckAllBut(radio);
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }
        public virtual void Toggle() => Checked = !Checked;
        public override bool PerformClick() { Toggle(); return base.PerformClick(); }
        public void SetButtonDrawable(int resid) { }
        internal override string Describe() => (_checked ? "[x] " : "[ ] ") + base.Describe();

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public override void Toggle() { if (!Checked) Checked = true; }
    }

    public class ImageView : View
    {
        int _image;
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { _image = (attrs as XmlAttributes)?.Reference("src") ?? 0; }
        public void SetImageResource(int resId) => _image = resId;
        /// <summary>
        /// Does nothing, while Android stores the scale type and uses it to fit the image into the
        /// view.
        /// </summary>
        public void SetScaleType(ScaleType scaleType) { }
        internal override string Describe() => _image == 0 ? "" : "image " + (Android.Content.Res.AppResources.NameOf(_image, "drawable") ?? "#" + _image);

        public sealed class ScaleType : Java.Lang.Object
        {
            ScaleType() { }
            public static ScaleType CenterInside { get; } = new ScaleType();
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        internal override bool Clickable => true;
    }

    public class ProgressBar : View
    {
        int _progress, _max = 100;
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            if (attrs is XmlAttributes a) { _max = a.Int("max", 100); Progress = a.Int("progress", 0); }
        }
        public int Max { get => _max; set { _max = Math.Max(0, value); _progress = Math.Min(_progress, _max); } }
        public int Progress { get => _progress; set => _progress = Math.Max(0, Math.Min(value, _max)); }
        public Drawable IndeterminateDrawable { get; set; } = new Drawable();
        internal override string Describe() => _progress + "/" + _max;
    }

    public class Space : View
    {
        public Space(Context context) : base(context) { }
        public Space(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public override LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new MarginLayoutParams(attrs);
        protected override LayoutParams GenerateDefaultLayoutParams() => new MarginLayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
        internal override LayoutParams Convert(LayoutParams p) => p as MarginLayoutParams ?? new MarginLayoutParams(p);
    }

    public class RelativeLayout : FrameLayout
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { FillViewport = (attrs as XmlAttributes)?.Bool("fillViewport", false) == true; }
        public bool FillViewport { get; set; }
        public override void AddView(View child, int index, LayoutParams @params)
        {
            if (ChildCount > 0) throw new Java.Lang.RuntimeException("java.lang.IllegalStateException: ScrollView can host only one direct child");
            base.AddView(child, index, @params);
        }
    }

    // Shows one child at a time; SetText puts the text into the next TextView child and shows it.
    public class TextSwitcher : FrameLayout
    {
        int _shown;
        public TextSwitcher(Context context) : base(context) { }
        public TextSwitcher(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public override void AddView(View child, int index, LayoutParams @params)
        {
            base.AddView(child, index, @params);
            child.Visibility = ChildCount == 1 ? ViewStates.Visible : ViewStates.Gone;
        }
        public void SetText(string text)
        {
            if (ChildCount == 0) throw new Java.Lang.RuntimeException("java.lang.NullPointerException: TextSwitcher has no TextView children");
            _shown = (_shown + 1) % ChildCount;
            ((TextView)GetChildAt(_shown)).Text = text;
            for (var i = 0; i < ChildCount; i++) GetChildAt(i).Visibility = i == _shown ? ViewStates.Visible : ViewStates.Gone;
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { Orientation = (attrs as XmlAttributes)?["orientation"] == "vertical" ? Orientation.Vertical : Orientation.Horizontal; }
        public Orientation Orientation { get; set; }
        /// <summary>
        /// Both gravity setters do nothing, while Android uses the gravity to place the children.
        /// </summary>
        public void SetHorizontalGravity(GravityFlags horizontalGravity) { }
        public void SetVerticalGravity(GravityFlags verticalGravity) { }
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(attrs);
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
            => Orientation == Orientation.Horizontal ? new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent) : new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
        internal override ViewGroup.LayoutParams Convert(ViewGroup.LayoutParams p) => p as LayoutParams ?? new LayoutParams(p);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            internal LayoutParams(IAttributeSet attrs) : base(attrs) { Weight = float.TryParse((attrs as XmlAttributes)?["layout_weight"], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var w) ? w : 0; }
            public GravityFlags Gravity { get; set; }
            public float Weight { get; set; }
        }
    }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context) { Orientation = Orientation.Vertical; }
        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { Orientation = (attrs as XmlAttributes)?["orientation"] == "horizontal" ? Orientation.Horizontal : Orientation.Vertical; }
        public void ClearCheck() { foreach (var r in Buttons()) r.Checked = false; }
        internal void UncheckAllBut(RadioButton keep) { foreach (var r in Buttons().Where(r => r != keep)) r.Checked = false; }
        IEnumerable<RadioButton> Buttons() => Enumerable.Range(0, ChildCount).Select(GetChildAt).OfType<RadioButton>().ToList();

        public new class LayoutParams : LinearLayout.LayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h) { }
        }
    }

    public interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter { }
    public interface ISpinnerAdapter : IAdapter { View GetDropDownView(int position, View convertView, ViewGroup parent); }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        internal event Action Changed;
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public void NotifyDataSetChanged() => Changed?.Invoke();
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }

    // Rows are the resource layout (its root a TextView) showing each object's ToString().
    public class ArrayAdapter<T> : BaseAdapter<T>
    {
        readonly IList<T> _objects;
        readonly int _resource;
        int _dropDownResource;

        public ArrayAdapter(Context context, int textViewResourceId) : this(context, textViewResourceId, new List<T>()) { }
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) { Context = context; _resource = _dropDownResource = textViewResourceId; _objects = objects; }
        public Context Context { get; }
        public override int Count => _objects.Count;
        public override T this[int position] => _objects[position];
        public override Java.Lang.Object GetItem(int position) => _objects[position] as Java.Lang.Object ?? new Java.Lang.Boxed(_objects[position]);
        public override long GetItemId(int position) => position;
        public override View GetView(int position, View convertView, ViewGroup parent) => Row(position, convertView, parent, _resource);
        public override View GetDropDownView(int position, View convertView, ViewGroup parent) => Row(position, convertView, parent, _dropDownResource);
        public void SetDropDownViewResource(int resource) => _dropDownResource = resource;

        View Row(int position, View convertView, ViewGroup parent, int resource)
        {
            var view = convertView ?? LayoutInflater.From(Context).Inflate(resource, parent, false);
            var text = view as TextView ?? throw new Java.Lang.RuntimeException("java.lang.IllegalStateException: ArrayAdapter requires the resource ID to be a TextView");
            // A null item shows as empty text here, while Android's ArrayAdapter calls toString on
            // it and throws NullPointerException.
            text.Text = _objects[position]?.ToString();
            return view;
        }
    }

    // Rows come from the adapter in a layout pass posted after the current UI message (as Android lays out),
    // and again, reusing the old rows, when the adapter's data changes. A spinner shows its selected row.
    public abstract class AdapterView : ViewGroup
    {
        IAdapter _adapter;
        int _selected = -1, _notified = -1, _shown = -1;
        bool _layoutPending, _fresh, _changed, _adding;

        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public int SelectedItemPosition => _selected;
        public Java.Lang.Object SelectedItem => _adapter != null && _selected >= 0 && _selected < _adapter.Count ? _adapter.GetItem(_selected) : null;
        public void SetSelection(int position) { _selected = position; RequestLayout(); }
        internal virtual bool ShowsSelection => false;

        internal IAdapter RawAdapter
        {
            get => _adapter;
            set
            {
                if (_adapter is BaseAdapter old) old.Changed -= DataChanged;
                _adapter = value;
                if (value is BaseAdapter b) b.Changed += DataChanged;
                _selected = ShowsSelection && value != null && value.Count > 0 ? 0 : -1;
                _notified = -1;
                _fresh = true;
                RequestLayout();
            }
        }

        public override void AddView(View child, int index, LayoutParams @params)
        {
            if (!_adding) throw new Java.Lang.RuntimeException("java.lang.UnsupportedOperationException: addView(View, LayoutParams) is not supported in AdapterView");
            base.AddView(child, index, @params);
        }

        void DataChanged() { _changed = true; RequestLayout(); }

        void RequestLayout()
        {
            if (_layoutPending) return;
            _layoutPending = true;
            Looper.MainLooper.Post(Layout);
        }

        internal void Layout()
        {
            _layoutPending = false;
            var count = _adapter?.Count ?? 0;
            if (_fresh || _changed || (ShowsSelection && _selected != _shown))
            {
                var old = _fresh ? new List<View>() : Enumerable.Range(0, ChildCount).Select(GetChildAt).ToList();
                _fresh = _changed = false;
                _shown = _selected;
                RemoveAllViews();
                // A ListView asks the adapter for a row at every position, not only for the rows
                // that fit on screen as in Android, so a large adapter has all its rows built at
                // once. A spinner gets only its selected row.
                var positions = !ShowsSelection ? Enumerable.Range(0, count).ToArray() : _selected >= 0 && _selected < count ? new[] { _selected } : new int[0];
                _adding = true;
                try { for (var i = 0; i < positions.Length; i++) AddView(_adapter.GetView(positions[i], i < old.Count ? old[i] : null, this)); }
                finally { _adding = false; }
            }
            if (ShowsSelection && _selected != _notified && _selected >= 0 && _selected < count)
            {
                _notified = _selected;
                ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, GetChildAt(0), _selected, _adapter.GetItemId(_selected)));
            }
        }

        internal void PerformItemClick(View view, int position) => ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, _adapter.GetItemId(position)));

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public IListAdapter Adapter { get => (IListAdapter)RawAdapter; set => RawAdapter = value; }
    }

    public class Spinner : AdapterView
    {
        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ISpinnerAdapter Adapter { get => (ISpinnerAdapter)RawAdapter; set => RawAdapter = value; }
        /// <summary>
        /// Does nothing, while Android uses the gravity to place the selected item's view.
        /// </summary>
        public void SetGravity(GravityFlags gravity) { }
        internal override bool ShowsSelection => true;

        // The choices as the drop-down shows them.
        internal override string Describe() => Adapter == null ? "" : "choices: " + string.Join(" | ", Enumerable.Range(0, Adapter.Count).Select(i => Device.TextOf(Adapter.GetDropDownView(i, null, this))));
    }
}
