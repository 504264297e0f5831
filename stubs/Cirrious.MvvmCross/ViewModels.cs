// Stand-in for MvvmCross 3 view models: small replacement of view-model bases, navigation requests, the
// view-model loader (construct -> Init -> InitFromBundle -> ReloadFromBundle -> Start), commands and
// application/app-start types used by the core (Reach.ElvoVia) and the Android app (Reach.ElvoVia.Android).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Views;

namespace Cirrious.MvvmCross.Views
{
    /// <summary>Registered by the platform; shows view models and changes the presentation (e.g. closes one).</summary>
    public interface IMvxViewDispatcher
    {
        bool ShowViewModel(MvxViewModelRequest request);
        bool ChangePresentation(MvxPresentationHint hint);
    }
}

namespace Cirrious.MvvmCross.Platform
{
    public enum MvxLifetimeEvent
    {
        Launching,
        ActivatedFromMemory,
        ActivatedFromDisk,
        Deactivating,
        Closing
    }

    public class MvxLifetimeEventArgs : EventArgs
    {
        public MvxLifetimeEventArgs(MvxLifetimeEvent lifetimeEvent) { LifetimeEvent = lifetimeEvent; }

        public MvxLifetimeEvent LifetimeEvent { get; private set; }
    }
}

namespace Cirrious.MvvmCross.ViewModels
{
    public interface IMvxApplication { }

    /// <summary>
    /// This class is empty in this stub. MvvmCross's MvxApplication has Initialize,
    /// RegisterAppStart and plugin-loading members.
    /// </summary>
    public class MvxApplication : IMvxApplication { }

    public interface IMvxAppStart
    {
        void Start(object hint = null);
    }

    public interface IMvxViewModel
    {
        void Start();
        void SaveState(IMvxBundle state);
    }

    public interface IMvxBundle
    {
        IDictionary<string, string> Data { get; }
    }

    public class MvxBundle : IMvxBundle
    {
        public MvxBundle(IDictionary<string, string> data = null)
        {
            Data = data == null ? new Dictionary<string, string>() : new Dictionary<string, string>(data);
        }

        public IDictionary<string, string> Data { get; private set; }
    }

    public class MvxViewModelRequest
    {
        public MvxViewModelRequest() : this((Type)null) { }

        public MvxViewModelRequest(Type viewModelType, IDictionary<string, string> parameterValues = null, IDictionary<string, string> presentationValues = null)
        {
            ViewModelType = viewModelType;
            ParameterValues = parameterValues ?? new Dictionary<string, string>();
            PresentationValues = presentationValues ?? new Dictionary<string, string>();
        }

        public Type ViewModelType { get; set; }
        public IDictionary<string, string> ParameterValues { get; set; }
        public IDictionary<string, string> PresentationValues { get; set; }
    }

    public class MvxPresentationHint { }

    public class MvxClosePresentationHint : MvxPresentationHint
    {
        public MvxClosePresentationHint(IMvxViewModel viewModelToClose) { ViewModelToClose = viewModelToClose; }

        public IMvxViewModel ViewModelToClose { get; private set; }
    }

    public abstract class MvxNotifyPropertyChanged : MvxMainThreadDispatchingObject, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            RaisePropertyChanged(((MemberExpression)body).Member.Name);
        }

        public void RaisePropertyChanged(string whichProperty)
            => InvokeOnMainThread(() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(whichProperty)));
    }

    public abstract class MvxNavigatingObject : MvxNotifyPropertyChanged
    {
        /// <summary>Parameters are the object's public readable properties as invariant strings; nulls are left out.</summary>
        protected bool ShowViewModel<TViewModel>(object parameterValuesObject = null) where TViewModel : IMvxViewModel
        {
            var values = new Dictionary<string, string>();
            if (parameterValuesObject is IDictionary<string, string> dictionary) values = new Dictionary<string, string>(dictionary);
            else if (parameterValuesObject != null)
                foreach (var property in parameterValuesObject.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
                {
                    var value = property.GetValue(parameterValuesObject);
                    if (value != null) values[property.Name] = Convert.ToString(value, CultureInfo.InvariantCulture);
                }
            return ShowViewModel<TViewModel>(values);
        }

        protected bool ShowViewModel<TViewModel>(IDictionary<string, string> parameterValues) where TViewModel : IMvxViewModel
            => Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(new MvxViewModelRequest(typeof(TViewModel), new Dictionary<string, string>(parameterValues ?? new Dictionary<string, string>())));

        protected bool ChangePresentation(MvxPresentationHint hint) => Mvx.Resolve<IMvxViewDispatcher>().ChangePresentation(hint);
    }

    public abstract class MvxViewModel : MvxNavigatingObject, IMvxViewModel
    {
        public virtual void Start() { }

        protected virtual void InitFromBundle(IMvxBundle parameters) { }

        protected virtual void ReloadFromBundle(IMvxBundle state) { }

        protected virtual void SaveStateToBundle(IMvxBundle bundle) { }

        public void SaveState(IMvxBundle state) => SaveStateToBundle(state);

        protected bool Close(IMvxViewModel viewModel) => ChangePresentation(new MvxClosePresentationHint(viewModel));

        internal void CallInitFromBundle(IMvxBundle parameters) => InitFromBundle(parameters);

        internal void CallReloadFromBundle(IMvxBundle state) => ReloadFromBundle(state);
    }

    public interface IMvxViewModelLoader
    {
        IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState);
    }

    public class MvxViewModelLoader : IMvxViewModelLoader
    {
        public IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState)
        {
            var viewModel = (IMvxViewModel)Mvx.IocConstruct(request.ViewModelType);
            var parameters = new MvxBundle(request.ParameterValues);
            CallBundleMethods(viewModel, "Init", parameters);
            (viewModel as MvxViewModel)?.CallInitFromBundle(parameters);
            if (savedState != null)
            {
                CallBundleMethods(viewModel, "ReloadState", savedState);
                (viewModel as MvxViewModel)?.CallReloadFromBundle(savedState);
            }
            viewModel.Start();
            return viewModel;
        }

        /// <summary>Calls every public method of that name: one class-typed parameter gets a new object filled from
        /// the bundle's values by property name; otherwise each parameter gets the value of its name.</summary>
        static void CallBundleMethods(object viewModel, string methodName, IMvxBundle bundle)
        {
            foreach (var method in viewModel.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == methodName && !m.IsAbstract))
            {
                var parameters = method.GetParameters();
                // A method whose only parameter is an IMvxBundle does not get the bundle here,
                // unlike in MvvmCross, which passes the bundle itself. An interface type is not
                // IsClass, so such a parameter falls to the lookup by name. For example,
                // Init(IMvxBundle parameters) finds no "parameters" key and gets null.
                var args = parameters.Length == 1 && parameters[0].ParameterType.IsClass && parameters[0].ParameterType != typeof(string)
                    ? new[] { Read(bundle.Data, parameters[0].ParameterType) }
                    : parameters.Select(p => bundle.Data.TryGetValue(p.Name, out var text) ? ConvertValue(text, p.ParameterType)
                        : p.HasDefaultValue ? p.DefaultValue : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
                method.Invoke(viewModel, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }

        static object Read(IDictionary<string, string> data, Type type)
        {
            var result = Activator.CreateInstance(type);
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite && data.ContainsKey(p.Name)))
                property.SetValue(result, ConvertValue(data[property.Name], property.PropertyType));
            return result;
        }

        static object ConvertValue(string text, Type type) => TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
    }

    public abstract class MvxCommandBase
    {
        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged() => MvxMainThreadDispatchingObject.Dispatch(() => CanExecuteChanged?.Invoke(this, EventArgs.Empty));
    }

    public class MvxCommand : MvxCommandBase, ICommand
    {
        readonly Action _execute;
        readonly Func<bool> _canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter = null) => _canExecute == null || _canExecute();

        public void Execute(object parameter = null)
        {
            if (CanExecute(parameter)) _execute();
        }
    }

    public class MvxCommand<T> : MvxCommandBase, ICommand
    {
        readonly Action<T> _execute;
        readonly Func<T, bool> _canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// A parameter that is not a T becomes default(T) here, both for the check and for the call
        /// in Execute. MvvmCross casts the parameter instead, converting it first with
        /// Convert.ChangeType when T is a value type. For example, with MvxCommand&lt;int&gt; and a
        /// parameter of "3", this stub passes 0, where MvvmCross passes 3.
        /// </summary>
        public bool CanExecute(object parameter) => _canExecute == null || _canExecute(parameter is T value ? value : default(T));

        public void Execute(object parameter)
        {
            if (CanExecute(parameter)) _execute(parameter is T value ? value : default(T));
        }
    }
}
