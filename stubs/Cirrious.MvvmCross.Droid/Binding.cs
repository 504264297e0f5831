// Stand-in for MvvmCross 3 data binding: small replacement of binding descriptions (the Swiss "MvxBind" text and
// fluent binding sets), source paths watched through INotifyPropertyChanged, target bindings and their factory
// registry, and value converters found by name; used by the Android part and the app's layouts (Reach.ElvoVia.Android).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Android.Views;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Binding.Bindings;
using Cirrious.MvvmCross.Binding.Bindings.Target;
using Cirrious.MvvmCross.Binding.Bindings.Target.Construction;
using Cirrious.MvvmCross.Binding.Droid.Target;

namespace Cirrious.MvvmCross.Binding
{
    /// <summary>
    /// This enum has only TwoWay and OneWay, whereas MvvmCross's MvxBindingMode also has Default,
    /// OneTime and OneWayToSource.
    /// </summary>
    public enum MvxBindingMode
    {
        TwoWay,
        OneWay
    }

    internal static class MvxBindingHelpers
    {
        /// <summary>The most derived public instance property of that name (so `new` properties win), or null.</summary>
        internal static PropertyInfo FindProperty(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var property = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null && property.GetIndexParameters().Length == 0) return property;
            }
            return null;
        }

        /// <summary>null gives the type's default; strings are parsed and other values changed with the current culture.</summary>
        internal static object ConvertTo(object value, Type type)
        {
            if (type == null || type.IsInstanceOfType(value)) return value;
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || (value as string == "" && underlying != type)) return type.IsValueType && underlying == type ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return Convert.ToString(value, CultureInfo.CurrentCulture);
            if (value is string text) return TypeDescriptor.GetConverter(underlying).ConvertFromString(null, CultureInfo.CurrentCulture, text);
            return underlying.IsEnum ? Enum.ToObject(underlying, value) : Convert.ChangeType(value, underlying, CultureInfo.CurrentCulture);
        }

        /// <summary>Runs on the UI thread through the registered dispatcher (inline without one).</summary>
        internal static void OnMainThread(Action action)
        {
            if (Mvx.TryResolve(out IMvxMainThreadDispatcher dispatcher)) dispatcher.RequestMainThreadAction(action);
            else action();
        }
    }
}

namespace Cirrious.MvvmCross.Binding.Bindings
{
    /// <summary>One binding: target property name, source path, converter and its parameter.</summary>
    public class MvxBindingDescription
    {
        public string TargetName { get; set; }
        public string SourcePath { get; set; }
        public IMvxValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }

        /// <summary>Reads "Target Source[, Converter=Name][, CommandParameter=v]; Target2 Source2".</summary>
        public static List<MvxBindingDescription> ParseSwiss(string text)
        {
            var result = new List<MvxBindingDescription>();
            foreach (var part in Split(text, ';'))
            {
                var items = Split(part, ',');
                var head = items[0].Trim();
                if (head == "") continue;
                var space = head.IndexOfAny(new[] { ' ', '\t', '\r', '\n' });
                var description = new MvxBindingDescription { TargetName = space < 0 ? head : head.Substring(0, space), SourcePath = space < 0 ? "" : head.Substring(space).Trim() };
                // Only Converter and CommandParameter are read here. ConverterParameter, Mode and
                // FallbackValue, which MvvmCross's Swiss syntax accepts, are only traced as
                // unknown and then ignored.
                foreach (var option in items.Skip(1))
                {
                    var equals = option.IndexOf('=');
                    var key = (equals < 0 ? option : option.Substring(0, equals)).Trim();
                    var value = equals < 0 ? "" : option.Substring(equals + 1).Trim();
                    if (key == "Converter") description.Converter = MvxTargetBindingFactoryRegistry.Current.FindConverter(value);
                    else if (key == "CommandParameter")
                    {
                        description.Converter = new MvxCommandParameterValueConverter();
                        description.ConverterParameter = Literal(value);
                    }
                    else Trace.TraceWarning("MvxBind: unknown option " + key + " in \"" + text + "\"");
                }
                result.Add(description);
            }
            return result;
        }

        /// <summary>Splits on the separator outside quotes and brackets.</summary>
        static List<string> Split(string text, char separator)
        {
            var parts = new List<string>();
            var current = new StringBuilder();
            char quote = '\0';
            var depth = 0;
            foreach (var c in text ?? "")
            {
                if (quote != '\0') { if (c == quote) quote = '\0'; }
                else if (c == '\'' || c == '"') quote = c;
                else if (c == '[' || c == '(') depth++;
                else if (c == ']' || c == ')') depth--;
                else if (c == separator && depth == 0) { parts.Add(current.ToString()); current.Clear(); continue; }
                current.Append(c);
            }
            parts.Add(current.ToString());
            return parts;
        }

        static object Literal(string value)
        {
            if (value.Length >= 2 && (value[0] == '\'' || value[0] == '"') && value[value.Length - 1] == value[0]) return value.Substring(1, value.Length - 2);
            if (value == "null") return null;
            if (bool.TryParse(value, out var flag)) return flag;
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number)) return number;
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var real)) return real;
            return value;
        }
    }

    /// <summary>A path such as "A.B['key'][0].C" read from a root object; every INotifyPropertyChanged object along it
    /// is watched (an indexer by "Item[]"), and Changed is raised on the UI thread.</summary>
    public sealed class MvxSourcePath : IDisposable
    {
        readonly List<(string Name, object Key)> _steps = new List<(string, object)>();
        readonly List<Action> _unsubscribe = new List<Action>();
        object _root;
        bool _disposed;

        public MvxSourcePath(string path)
        {
            foreach (Match m in Regex.Matches(path ?? "", @"(\w+)|\[\s*(?:'([^']*)'|""([^""]*)""|(-?\d+))\s*\]"))
                _steps.Add(m.Groups[1].Success ? (m.Groups[1].Value, null)
                    : (null, m.Groups[4].Success ? int.Parse(m.Groups[4].Value, CultureInfo.InvariantCulture) : (object)(m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value)));
        }

        public event Action Changed;

        public object Root
        {
            get { return _root; }
            set { _root = value; Rewire(); }
        }

        public object Value => Walk(_steps.Count);

        /// <summary>Sets the last step's property (or indexer) on the object before it, converted to its type.</summary>
        public void SetValue(object value)
        {
            if (_steps.Count == 0) return;
            var parent = Walk(_steps.Count - 1);
            var last = _steps[_steps.Count - 1];
            var property = parent == null ? null : last.Name != null ? MvxBindingHelpers.FindProperty(parent.GetType(), last.Name) : Indexer(parent.GetType(), last.Key);
            if (property == null || !property.CanWrite) return;
            property.SetValue(parent, MvxBindingHelpers.ConvertTo(value, property.PropertyType), last.Name != null ? null : new[] { last.Key });
        }

        object Walk(int count)
        {
            var current = _root;
            for (var i = 0; i < count && current != null; i++) current = Get(current, _steps[i]);
            return current;
        }

        static object Get(object source, (string Name, object Key) step)
        {
            try
            {
                return step.Name != null ? MvxBindingHelpers.FindProperty(source.GetType(), step.Name)?.GetValue(source)
                    : Indexer(source.GetType(), step.Key)?.GetValue(source, new[] { step.Key });
            }
            catch (Exception e)
            {
                Trace.TraceWarning("MvxBind: reading " + (step.Name ?? "[" + step.Key + "]") + " of " + source.GetType().Name + " failed: " + e.GetBaseException().Message);
                return null;
            }
        }

        static PropertyInfo Indexer(Type type, object key)
            => type.GetProperties().FirstOrDefault(p => p.GetIndexParameters() is var ps && ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(key));

        void Rewire()
        {
            foreach (var unsubscribe in _unsubscribe) unsubscribe();
            _unsubscribe.Clear();
            var current = _root;
            foreach (var step in _steps)
            {
                if (current == null) break;
                if (current is INotifyPropertyChanged notifying)
                {
                    var name = step.Name ?? "Item[]";
                    PropertyChangedEventHandler handler = (s, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name)
                            MvxBindingHelpers.OnMainThread(() => { if (!_disposed) { Rewire(); Changed?.Invoke(); } });
                    };
                    notifying.PropertyChanged += handler;
                    _unsubscribe.Add(() => notifying.PropertyChanged -= handler);
                }
                current = Get(current, step);
            }
        }

        public void Dispose()
        {
            _disposed = true;
            _root = null;
            Rewire();
        }
    }

    /// <summary>Joins a source path to a target binding: source changes set the target (OneWay, TwoWay; OneTime on a new
    /// data context); target changes set the source (TwoWay, OneWayToSource).</summary>
    public class MvxFullBinding : IDisposable
    {
        readonly IMvxTargetBinding _target;
        readonly MvxBindingDescription _description;
        readonly MvxSourcePath _source;
        object _targetValue;
        bool _updatingTarget, _disposed;

        public MvxFullBinding(IMvxTargetBinding target, MvxBindingDescription description)
        {
            _target = target;
            _description = description;
            _source = new MvxSourcePath(description.SourcePath);
            _source.Changed += UpdateTarget;
            if (target.DefaultMode == MvxBindingMode.TwoWay) target.ValueChanged += UpdateSource;
        }

        public object DataContext
        {
            get { return _source.Root; }
            set
            {
                _source.Root = value;
                UpdateTarget();
            }
        }

        void UpdateTarget()
        {
            if (_disposed) return;
            try
            {
                var value = _source.Value;
                if (_description.Converter != null) value = _description.Converter.Convert(value, _target.TargetType, _description.ConverterParameter, CultureInfo.CurrentUICulture);
                _updatingTarget = true;
                _targetValue = value;
                _target.SetValue(value);
            }
            catch (Exception e)
            {
                Trace.TraceWarning("MvxBind: setting " + _description.TargetName + " from " + _description.SourcePath + " failed: " + e.GetBaseException().Message);
            }
            finally
            {
                _updatingTarget = false;
            }
        }

        void UpdateSource(object value)
        {
            if (_disposed || _updatingTarget || Equals(value, _targetValue)) return;
            _targetValue = value;
            try
            {
                if (_description.Converter != null) value = _description.Converter.ConvertBack(value, typeof(object), _description.ConverterParameter, CultureInfo.CurrentUICulture);
                _source.SetValue(value);
            }
            catch (Exception e)
            {
                Trace.TraceWarning("MvxBind: setting " + _description.SourcePath + " from " + _description.TargetName + " failed: " + e.GetBaseException().Message);
            }
        }

        public void Dispose()
        {
            _disposed = true;
            _source.Dispose();
            _target.Dispose();
        }
    }

    /// <summary>"CommandParameter=value": the bound command is executed with that value.</summary>
    public class MvxCommandParameterValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is ICommand command ? new MvxWrappingCommand(command, parameter) : value;

        sealed class MvxWrappingCommand : ICommand
        {
            readonly ICommand _command;
            readonly object _parameter;

            public MvxWrappingCommand(ICommand command, object parameter)
            {
                _command = command;
                _parameter = parameter;
            }

            public event EventHandler CanExecuteChanged
            {
                add { _command.CanExecuteChanged += value; }
                remove { _command.CanExecuteChanged -= value; }
            }

            public bool CanExecute(object parameter) => _command.CanExecute(_parameter);

            public void Execute(object parameter) => _command.Execute(_parameter);
        }
    }
}

namespace Cirrious.MvvmCross.Binding.Bindings.Target
{
    public interface IMvxTargetBinding : IDisposable
    {
        Type TargetType { get; }
        MvxBindingMode DefaultMode { get; }
        void SetValue(object value);
        /// <summary>Raised with the target's new value when the user changes it.</summary>
        event Action<object> ValueChanged;
    }

    public abstract class MvxTargetBinding : IMvxTargetBinding
    {
        protected MvxTargetBinding(object target) { Target = target; }

        protected object Target { get; private set; }

        public abstract Type TargetType { get; }

        public virtual MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public abstract void SetValue(object value);

        public event Action<object> ValueChanged;

        protected void FireValueChanged(object newValue) => ValueChanged?.Invoke(newValue);

        public void Dispose()
        {
            Dispose(true);
            Target = null;
        }

        protected virtual void Dispose(bool isDisposing) { }
    }
}

namespace Cirrious.MvvmCross.Binding.Bindings.Target.Construction
{
    public interface IMvxTargetBindingFactoryRegistry
    {
        void RegisterFactory(Type targetType, string targetName, Func<object, IMvxTargetBinding> creator);
    }

    /// <summary>Makes target bindings (custom factories first, then Click on views, then a property of that name) and
    /// holds the value converters, named after their class without "Mvx" and "(Value)Converter".</summary>
    public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
    {
        static readonly MvxTargetBindingFactoryRegistry Fallback = new MvxTargetBindingFactoryRegistry();
        readonly List<(Type Type, string Name, Func<object, IMvxTargetBinding> Create)> _factories = new List<(Type, string, Func<object, IMvxTargetBinding>)>();
        readonly Dictionary<string, IMvxValueConverter> _converters = new Dictionary<string, IMvxValueConverter>();

        public MvxTargetBindingFactoryRegistry() { AddConverters(new[] { GetType().Assembly }); }

        /// <summary>The one the setup registered, else one with this assembly's converters.</summary>
        public static MvxTargetBindingFactoryRegistry Current
            => Mvx.TryResolve(out IMvxTargetBindingFactoryRegistry registry) && registry is MvxTargetBindingFactoryRegistry ours ? ours : Fallback;

        public void RegisterFactory(Type targetType, string targetName, Func<object, IMvxTargetBinding> creator) => _factories.Insert(0, (targetType, targetName, creator));

        public void AddConverters(IEnumerable<Assembly> assemblies)
        {
            foreach (var type in assemblies.Distinct().SelectMany(a => a.GetTypes())
                .Where(t => !t.IsAbstract && typeof(IMvxValueConverter).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null))
                _converters[Regex.Replace(type.Name, "^Mvx|(Value)?Converter$", "")] = (IMvxValueConverter)Activator.CreateInstance(type);
        }

        public IMvxValueConverter FindConverter(string name)
        {
            if (_converters.TryGetValue(name, out var converter)) return converter;
            Trace.TraceWarning("MvxBind: no value converter " + name);
            return null;
        }

        public IMvxTargetBinding CreateBinding(object target, string targetName)
        {
            var factory = _factories.FirstOrDefault(f => f.Name == targetName && f.Type.IsInstanceOfType(target));
            if (factory.Create != null) return factory.Create(target);
            if (targetName == "Click" && target is View view) return new MvxViewClickBinding(view);
            var property = MvxBindingHelpers.FindProperty(target.GetType(), targetName);
            return property == null || !property.CanWrite ? null : new MvxPropertyInfoTargetBinding(target, property);
        }
    }

    public static class MvxTargetBindingFactoryRegistryExtensions
    {
        public static void RegisterCustomBindingFactory<TView>(this IMvxTargetBindingFactoryRegistry registry, string customName, Func<TView, IMvxTargetBinding> creator) where TView : class
            => registry.RegisterFactory(typeof(TView), customName, target => creator((TView)target));
    }
}

namespace Cirrious.MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContext
    {
        object DataContext { get; set; }
        void Bind(object target, MvxBindingDescription description);
        void ClearAllBindings();
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    /// <summary>The bindings of one view owner; a new DataContext goes to each of them.</summary>
    public class MvxBindingContext : IMvxBindingContext
    {
        readonly List<MvxFullBinding> _bindings = new List<MvxFullBinding>();
        object _dataContext;

        public object DataContext
        {
            get { return _dataContext; }
            set
            {
                _dataContext = value;
                foreach (var binding in _bindings.ToList()) binding.DataContext = value;
            }
        }

        public void Bind(object target, MvxBindingDescription description)
        {
            var targetBinding = MvxTargetBindingFactoryRegistry.Current.CreateBinding(target, description.TargetName);
            if (targetBinding == null)
            {
                Trace.TraceWarning("MvxBind: " + target.GetType().Name + " has no bindable " + description.TargetName);
                return;
            }
            var binding = new MvxFullBinding(targetBinding, description);
            _bindings.Add(binding);
            binding.DataContext = _dataContext;
        }

        public void ClearAllBindings()
        {
            foreach (var binding in _bindings) binding.Dispose();
            _bindings.Clear();
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TTarget, TSource> CreateBindingSet<TTarget, TSource>(this TTarget target) where TTarget : class, IMvxBindingContextOwner
            => new MvxFluentBindingDescriptionSet<TTarget, TSource>(target);
    }

    /// <summary>Bindings described in code; Apply adds them to the owner's binding context.</summary>
    public class MvxFluentBindingDescriptionSet<TOwningTarget, TSource> where TOwningTarget : class, IMvxBindingContextOwner
    {
        readonly TOwningTarget _owner;
        readonly List<Action> _bindings = new List<Action>();

        public MvxFluentBindingDescriptionSet(TOwningTarget owner) { _owner = owner; }

        public MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget) where TChildTarget : class
        {
            var description = new MvxFluentBindingDescription<TChildTarget, TSource>();
            _bindings.Add(() => _owner.BindingContext.Bind(childTarget, description.Description));
            return description;
        }

        public void Apply()
        {
            foreach (var bind in _bindings) bind();
            _bindings.Clear();
        }
    }

    /// <summary>
    /// Only For and To are offered here, unlike MvvmCross's fluent description, which also has
    /// WithConversion and mode setters such as OneWay and TwoWay.
    /// </summary>
    public class MvxFluentBindingDescription<TTarget, TSource> where TTarget : class
    {
        internal readonly MvxBindingDescription Description = new MvxBindingDescription();

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetPropertyPath)
        {
            Description.TargetName = PathOf(targetPropertyPath);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourcePropertyPath)
        {
            Description.SourcePath = PathOf(sourcePropertyPath);
            return this;
        }

        static string PathOf(LambdaExpression expression)
        {
            var names = new List<string>();
            for (var body = expression.Body is UnaryExpression unary ? unary.Operand : expression.Body; body is MemberExpression member; body = member.Expression)
                names.Insert(0, member.Member.Name);
            return string.Join(".", names);
        }
    }
}
