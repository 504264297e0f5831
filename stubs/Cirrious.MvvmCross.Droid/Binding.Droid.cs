// Stand-in for MvvmCross 3 Android bindings: small replacement of binding inflation (views with local:MvxBind
// bound to the owner's DataContext), Android target bindings (view properties, Click to a command), MvxSpinner with
// item templates, and the Visibility plugin's converters; used by the app's layouts and views (Reach.ElvoVia.Android).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore.Converters;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Bindings;
using Cirrious.MvvmCross.Binding.Bindings.Target;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.Views;

namespace Cirrious.MvvmCross.Binding.Droid.BindingContext
{
    public interface IMvxAndroidBindingContextOwner : IMvxBindingContextOwner { }

    public static class MvxAndroidBindingContextHelpers
    {
        const string ResAuto = "http://schemas.android.com/apk/res-auto";

        public static View BindingInflate(this IMvxAndroidBindingContextOwner owner, int resourceId, ViewGroup viewGroup)
        {
            var context = owner as Context ?? (owner as Fragment)?.Activity ?? Application.Context;
            return owner.BindingInflate(new LayoutInflater(context), inflater => inflater.Inflate(resourceId, viewGroup));
        }

        /// <summary>Runs the inflation with a factory that notes each view's local:MvxBind, then binds those views in
        /// the owner's binding context, in layout order.</summary>
        internal static T BindingInflate<T>(this IMvxBindingContextOwner owner, LayoutInflater inflater, Func<LayoutInflater, T> inflate)
        {
            var found = new List<(View View, string Bind)>();
            var previous = inflater.Factory;
            inflater.Factory = new BindingFactory(inflater, found);
            T result;
            try { result = inflate(inflater); }
            finally { inflater.Factory = previous; }
            foreach (var (view, bind) in found)
                foreach (var description in MvxBindingDescription.ParseSwiss(bind)) owner.BindingContext.Bind(view, description);
            return result;
        }

        sealed class BindingFactory : Java.Lang.Object, LayoutInflater.IFactory
        {
            readonly LayoutInflater _inflater;
            readonly List<(View, string)> _found;

            public BindingFactory(LayoutInflater inflater, List<(View, string)> found)
            {
                _inflater = inflater;
                _found = found;
            }

            public View OnCreateView(string name, Context context, IAttributeSet attrs)
            {
                var view = _inflater.CreateView(name, null, attrs);
                var bind = attrs.GetAttributeValue(ResAuto, "MvxBind");
                if (bind != null) _found.Add((view, bind));
                return view;
            }
        }
    }
}

namespace Cirrious.MvvmCross.Binding.Droid.Target
{
    /// <summary>Values reach SetValueImpl converted to TargetType.</summary>
    public abstract class MvxAndroidTargetBinding : MvxTargetBinding
    {
        protected MvxAndroidTargetBinding(object target) : base(target) { }

        public override void SetValue(object value)
        {
            var target = Target;
            if (target != null) SetValueImpl(target, MvxBindingHelpers.ConvertTo(value, TargetType));
        }

        protected abstract void SetValueImpl(object target, object value);
    }

    /// <summary>A view property by name; two-way for the ones the user edits (EditText.Text, CompoundButton.Checked,
    /// MvxSpinner.SelectedItem), one-way otherwise.</summary>
    public class MvxPropertyInfoTargetBinding : MvxAndroidTargetBinding
    {
        static readonly (Type View, string Name, Action<object, Action> Subscribe)[] Editable =
        {
            (typeof(EditText), "Text", (view, changed) => ((EditText)view).TextChanged += (s, e) => changed()),
            (typeof(CompoundButton), "Checked", (view, changed) => ((CompoundButton)view).CheckedChange += (s, e) => changed()),
            (typeof(MvxSpinner), "SelectedItem", (view, changed) => ((MvxSpinner)view).ItemSelected += (s, e) => changed()),
        };

        readonly PropertyInfo _property;
        readonly bool _twoWay;

        public MvxPropertyInfoTargetBinding(object target, PropertyInfo property) : base(target)
        {
            _property = property;
            var editable = Editable.FirstOrDefault(e => e.Name == property.Name && e.View.IsInstanceOfType(target));
            _twoWay = editable.Subscribe != null;
            editable.Subscribe?.Invoke(target, () => { if (Target != null) FireValueChanged(_property.GetValue(Target)); });
        }

        public override Type TargetType => _property.PropertyType;

        public override MvxBindingMode DefaultMode => _twoWay ? MvxBindingMode.TwoWay : MvxBindingMode.OneWay;

        protected override void SetValueImpl(object target, object value)
        {
            if (!_property.CanRead || !Equals(_property.GetValue(target), value)) _property.SetValue(target, value);
        }
    }

    /// <summary>Click runs the bound command when it can execute; the view is enabled while it can.</summary>
    public class MvxViewClickBinding : MvxAndroidTargetBinding
    {
        ICommand _command;

        public MvxViewClickBinding(View view) : base(view) { view.Click += OnClick; }

        public override Type TargetType => typeof(ICommand);

        void OnClick(object sender, EventArgs e)
        {
            if (_command != null && _command.CanExecute(null)) _command.Execute(null);
        }

        protected override void SetValueImpl(object target, object value)
        {
            if (_command != null) _command.CanExecuteChanged -= OnCanExecuteChanged;
            _command = value as ICommand;
            if (_command != null) _command.CanExecuteChanged += OnCanExecuteChanged;
            OnCanExecuteChanged(null, EventArgs.Empty);
        }

        void OnCanExecuteChanged(object sender, EventArgs e)
        {
            if (Target is View view) view.Enabled = _command != null && _command.CanExecute(null);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (_command != null) _command.CanExecuteChanged -= OnCanExecuteChanged;
            if (Target is View view) view.Click -= OnClick;
        }
    }
}

namespace Cirrious.MvvmCross.Binding.Droid.Views
{
    /// <summary>A spinner whose rows are its local:MvxItemTemplate (drop-down: local:MvxDropDownItemTemplate), each
    /// bound to its item; bindable ItemsSource and SelectedItem.</summary>
    public class MvxSpinner : Spinner
    {
        readonly MvxAdapter _adapter;

        public MvxSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Adapter = _adapter = new MvxAdapter(context) { ItemTemplateId = TemplateId(attrs, "MvxItemTemplate"), DropDownItemTemplateId = TemplateId(attrs, "MvxDropDownItemTemplate") };
        }

        public IEnumerable ItemsSource
        {
            get { return _adapter.ItemsSource; }
            set { _adapter.ItemsSource = value; Adapter = _adapter; }
        }

        public new object SelectedItem
        {
            get { return _adapter.GetRawItem(SelectedItemPosition); }
            set
            {
                var position = _adapter.GetPosition(value);
                if (position >= 0) SetSelection(position);
            }
        }

        static int TemplateId(IAttributeSet attrs, string name)
        {
            var value = attrs?.GetAttributeValue("http://schemas.android.com/apk/res-auto", name);
            return value == null ? 0 : AppResources.GetId("layout", value.Substring(value.IndexOf('/') + 1));
        }
    }

    public class MvxAdapter : BaseAdapter
    {
        readonly Context _context;
        IEnumerable _itemsSource;
        List<object> _items = new List<object>();

        public MvxAdapter(Context context) { _context = context; }

        public int ItemTemplateId { get; set; }
        public int DropDownItemTemplateId { get; set; }

        public IEnumerable ItemsSource
        {
            get { return _itemsSource; }
            set
            {
                if (_itemsSource is INotifyCollectionChanged old) old.CollectionChanged -= OnCollectionChanged;
                _itemsSource = value;
                if (value is INotifyCollectionChanged observable) observable.CollectionChanged += OnCollectionChanged;
                OnCollectionChanged(null, null);
            }
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _items = _itemsSource?.Cast<object>().ToList() ?? new List<object>();
            NotifyDataSetChanged();
        }

        public override int Count => _items.Count;
        public object GetRawItem(int position) => position >= 0 && position < _items.Count ? _items[position] : null;
        public int GetPosition(object item) => _items.IndexOf(item);
        /// <summary>
        /// Items that are not Java objects give null in this stub, unlike MvvmCross, whose adapter
        /// wraps each item in a Java container; GetRawItem gives the item itself.
        /// </summary>
        public override Java.Lang.Object GetItem(int position) => GetRawItem(position) as Java.Lang.Object;
        public override long GetItemId(int position) => position;
        public override View GetView(int position, View convertView, ViewGroup parent) => Row(position, convertView, ItemTemplateId);
        public override View GetDropDownView(int position, View convertView, ViewGroup parent) => Row(position, convertView, DropDownItemTemplateId);

        View Row(int position, View convertView, int templateId)
        {
            var row = convertView as MvxListItemView;
            if (row == null || row.TemplateId != templateId) row = new MvxListItemView(_context, templateId);
            row.DataContext = GetRawItem(position);
            return row;
        }
    }

    /// <summary>One row: the template inflated with bindings to DataContext.</summary>
    public class MvxListItemView : FrameLayout, IMvxBindingContextOwner
    {
        public MvxListItemView(Context context, int templateId) : base(context)
        {
            TemplateId = templateId;
            BindingContext = new MvxBindingContext();
            this.BindingInflate(new LayoutInflater(context), inflater => inflater.Inflate(templateId, this, true));
        }

        public int TemplateId { get; private set; }
        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get { return BindingContext.DataContext; }
            set { BindingContext.DataContext = value; }
        }
    }
}

namespace Cirrious.MvvmCross.Plugins.Visibility
{
    /// <summary>"Visibility": true (or any non-bool non-null value) is Visible, false or null is Gone.</summary>
    public class MvxVisibilityValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => IsVisible(value) ? ViewStates.Visible : ViewStates.Gone;

        protected virtual bool IsVisible(object value) => value is bool visible ? visible : value != null;
    }

    /// <summary>"InvertedVisibility": the opposite.</summary>
    public class MvxInvertedVisibilityValueConverter : MvxVisibilityValueConverter
    {
        protected override bool IsVisible(object value) => !base.IsVisible(value);
    }
}
