// Stand-in for MvvmCross 3 CrossCore: small replacement of the IoC container (Mvx), main-thread dispatch,
// value converters and plugin bootstrap used by the core (Reach.ElvoVia) and the Android app (Reach.ElvoVia.Android).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.Platform;

namespace Cirrious.CrossCore
{
    /// <summary>IoC container: registrations by type, constructor injection from registered types only.</summary>
    public static class Mvx
    {
        static readonly object Lock = new object();
        static readonly Dictionary<Type, Func<object>> Resolvers = new Dictionary<Type, Func<object>>();

        static void Register(Type type, Func<object> resolver) { lock (Lock) Resolvers[type] = resolver; }

        public static void ClearAll() { lock (Lock) Resolvers.Clear(); }

        public static void RegisterSingleton<TInterface>(TInterface service) => Register(typeof(TInterface), () => service);

        public static void RegisterType<TInterface, TType>() where TType : class, TInterface => RegisterType(typeof(TInterface), typeof(TType));

        public static void RegisterType(Type tInterface, Type tType) => Register(tInterface, () => IocConstruct(tType));

        public static void RegisterType<TInterface>(Func<TInterface> constructor) => Register(typeof(TInterface), () => constructor());

        public static void LazyConstructAndRegisterSingleton<TInterface, TType>() where TType : class, TInterface
            => LazyConstructAndRegisterSingleton<TInterface>(() => (TInterface)IocConstruct(typeof(TType)));

        /// <summary>Built on first resolve (one thread builds, others wait); a failed build is tried again next time.</summary>
        public static void LazyConstructAndRegisterSingleton<TInterface>(Func<TInterface> constructor)
        {
            var gate = new object();
            object instance = null;
            Register(typeof(TInterface), () => { lock (gate) return instance ??= constructor(); });
        }

        public static bool CanResolve<T>() => CanResolve(typeof(T));

        public static bool CanResolve(Type type) { lock (Lock) return Resolvers.ContainsKey(type); }

        public static T Resolve<T>() => (T)Resolve(typeof(T));

        public static object Resolve(Type type)
        {
            Func<object> resolver;
            lock (Lock)
                if (!Resolvers.TryGetValue(type, out resolver))
                    throw new MvxIoCResolveException("No IoC registration for " + type.FullName);
            return resolver();
        }

        public static bool TryResolve<T>(out T resolved)
        {
            resolved = default(T);
            if (!CanResolve<T>()) return false;
            resolved = Resolve<T>();
            return true;
        }

        public static T IocConstruct<T>() => (T)IocConstruct(typeof(T));

        /// <summary>Uses the public constructor with the most parameters whose types are all registered.</summary>
        public static object IocConstruct(Type type)
        {
            var ctor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => CanResolve(p.ParameterType)));
            if (ctor == null)
                throw new MvxIoCResolveException("No public constructor of " + type.FullName + " has only registered parameter types; unregistered: "
                    + string.Join(", ", type.GetConstructors().SelectMany(c => c.GetParameters()).Select(p => p.ParameterType).Where(t => !CanResolve(t)).Distinct()));
            var args = ctor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
            return ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}

namespace Cirrious.CrossCore.Platform
{
    public class MvxIoCResolveException : Exception
    {
        public MvxIoCResolveException(string message) : base(message) { }
    }

    /// <summary>Run once at start-up by the Android setup.</summary>
    public interface IMvxBootstrapAction
    {
        void Run();
    }
}

namespace Cirrious.CrossCore.Core
{
    /// <summary>Register one in IoC to run actions on the UI thread; without one they run inline.</summary>
    public interface IMvxMainThreadDispatcher
    {
        bool RequestMainThreadAction(Action action);
    }

    public abstract class MvxMainThreadDispatchingObject
    {
        protected void InvokeOnMainThread(Action action) => Dispatch(action);

        internal static void Dispatch(Action action)
        {
            if (Mvx.TryResolve(out IMvxMainThreadDispatcher dispatcher)) dispatcher.RequestMainThreadAction(action);
            else action();
        }
    }
}

namespace Cirrious.CrossCore.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    /// <summary>Passes values through unchanged unless overridden.</summary>
    public abstract class MvxValueConverter : IMvxValueConverter
    {
        /// <summary>
        /// Both methods return the value unchanged in this stub. MvvmCross's base MvxValueConverter
        /// throws NotImplementedException from Convert and ConvertBack unless a subclass overrides
        /// them.
        /// </summary>
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value;

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value;
    }
}

namespace Cirrious.CrossCore.Plugins
{
    /// <summary>A plugin's loader, reached through its static Instance.</summary>
    public interface IMvxPluginLoader
    {
        void EnsureLoaded();
    }

    public class MvxPluginBootstrapAction<TLoader> : IMvxBootstrapAction where TLoader : IMvxPluginLoader
    {
        public virtual void Run()
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static;
            var instance = typeof(TLoader).GetField("Instance", flags)?.GetValue(null) ?? typeof(TLoader).GetProperty("Instance", flags)?.GetValue(null)
                ?? throw new InvalidOperationException(typeof(TLoader).FullName + " has no static Instance");
            ((IMvxPluginLoader)instance).EnsureLoaded();
        }
    }
}
