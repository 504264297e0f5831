// Stand-in for MvvmCross 3 on Android: small replacement of the setup run by the splash activity, the activity and
// fragment bases (view model loading, binding inflation, lifetime calls), the view presenter, the view lookup
// (view model -> activity) and the request carried in intents; used by the Android app (Reach.ElvoVia.Android).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Bindings.Target.Construction;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Views;

namespace Cirrious.CrossCore.Droid.Platform
{
    public interface IMvxAndroidCurrentTopActivity
    {
        Activity Activity { get; }
    }
}

namespace Cirrious.MvvmCross.Droid.Platform
{
    /// <summary>The app's Setup derives from this. Initialize: InitializePrimary (InitializeFirstChance, then the
    /// lifetime monitor), then InitializeSecondary (bootstrap actions, CreateApp, view lookup, CreateViewPresenter,
    /// converters and FillTargetFactories).</summary>
    public abstract class MvxAndroidSetup
    {
        static bool _initialized, _watchingProcess;
        readonly MvxAndroidViewDispatcher _dispatcher = new MvxAndroidViewDispatcher();

        protected MvxAndroidSetup(Context applicationContext) { ApplicationContext = applicationContext; }

        protected Context ApplicationContext { get; private set; }

        /// <summary>Creates the class named Setup of that assembly with the application context and initializes it, once
        /// per app process (a new process starts with an empty IoC container).</summary>
        internal static void EnsureInitialized(Assembly assembly, Context applicationContext)
        {
            if (!_watchingProcess)
            {
                _watchingProcess = true;
                Device.ProcessStarting += () => { _initialized = false; MvxActivity.Live.Clear(); Mvx.ClearAll(); };
            }
            if (_initialized) return;
            var type = assembly.GetTypes().FirstOrDefault(t => t.Name == "Setup" && typeof(MvxAndroidSetup).IsAssignableFrom(t))
                ?? throw new InvalidOperationException("No class named Setup deriving from MvxAndroidSetup in " + assembly.GetName().Name);
            ((MvxAndroidSetup)Activator.CreateInstance(type, applicationContext)).Initialize();
            _initialized = true;
        }

        public virtual void Initialize()
        {
            InitializePrimary();
            InitializeSecondary();
        }

        public virtual void InitializePrimary()
        {
            InitializeFirstChance();
            InitializeLifetimeMonitor();
        }

        public virtual void InitializeSecondary()
        {
            foreach (var type in GetType().Assembly.GetTypes().Where(t => !t.IsAbstract && !t.ContainsGenericParameters && typeof(IMvxBootstrapAction).IsAssignableFrom(t)))
                ((IMvxBootstrapAction)Activator.CreateInstance(type)).Run();
            var app = CreateApp();
            Mvx.RegisterSingleton(app);
            var viewAssemblies = AndroidViewAssemblies;
            var views = new MvxAndroidViewsContainer(viewAssemblies, viewAssemblies.Concat(new[] { app.GetType().Assembly }));
            Mvx.RegisterSingleton(views);
            Mvx.RegisterSingleton<IMvxAndroidViewModelRequestTranslator>(views);
            _dispatcher.Presenter = CreateViewPresenter();
            Mvx.RegisterSingleton(_dispatcher.Presenter);
            Mvx.RegisterSingleton<IMvxViewDispatcher>(_dispatcher);
            var registry = new MvxTargetBindingFactoryRegistry();
            registry.AddConverters(new[] { GetType().Assembly, app.GetType().Assembly });
            FillTargetFactories(registry);
            Mvx.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(registry);
        }

        /// <summary>Registers the UI-thread dispatcher and, unless registered, the view-model loader.</summary>
        protected virtual void InitializeFirstChance()
        {
            Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(_dispatcher);
            if (!Mvx.CanResolve<IMvxViewModelLoader>()) Mvx.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
        }

        protected virtual MvxAndroidLifetimeMonitor CreateLifetimeMonitor() => new MvxAndroidLifetimeMonitor();

        /// <summary>Every MvxActivity reports its lifetime to the monitor; it is the current top activity unless one is registered.</summary>
        protected virtual void InitializeLifetimeMonitor()
        {
            var monitor = CreateLifetimeMonitor();
            Mvx.RegisterSingleton<IMvxAndroidActivityLifetimeListener>(monitor);
            if (!Mvx.CanResolve<IMvxAndroidCurrentTopActivity>()) Mvx.RegisterSingleton<IMvxAndroidCurrentTopActivity>(monitor);
        }

        protected abstract IMvxApplication CreateApp();

        protected virtual IMvxAndroidViewPresenter CreateViewPresenter() => new MvxAndroidViewPresenter();

        protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry) { }

        /// <summary>Where views are looked for; a Setup adds its own assembly.</summary>
        protected virtual IList<Assembly> AndroidViewAssemblies => new List<Assembly> { typeof(MvxAndroidSetup).Assembly };
    }
}

namespace Cirrious.MvvmCross.Droid.Views
{
    public interface IMvxAndroidViewPresenter
    {
        void Show(MvxViewModelRequest request);
        void ChangePresentation(MvxPresentationHint hint);
    }

    public interface IMvxAndroidViewModelRequestTranslator
    {
        Intent GetIntentFor(MvxViewModelRequest request);
    }

    public interface IMvxAndroidActivityLifetimeListener
    {
        void OnCreate(Activity activity);
        void OnStart(Activity activity);
        void OnRestart(Activity activity);
        void OnResume(Activity activity);
        void OnPause(Activity activity);
        void OnStop(Activity activity);
        void OnDestroy(Activity activity);
        void OnViewNewIntent(Activity activity);
    }

    /// <summary>Keeps the last created or resumed activity as the top one.</summary>
    public class MvxAndroidLifetimeMonitor : IMvxAndroidActivityLifetimeListener, IMvxAndroidCurrentTopActivity
    {
        public Activity Activity { get; private set; }
        public virtual void OnCreate(Activity activity) { Activity = activity; }
        public virtual void OnStart(Activity activity) { }
        public virtual void OnRestart(Activity activity) { }
        public virtual void OnResume(Activity activity) { Activity = activity; }
        public virtual void OnPause(Activity activity) { }
        public virtual void OnStop(Activity activity) { }
        public virtual void OnDestroy(Activity activity) { if (Activity == activity) Activity = null; }
        public virtual void OnViewNewIntent(Activity activity) { }
    }

    /// <summary>Runs actions on the UI thread (inline when already on it) and hands view-model navigation to the presenter there.</summary>
    public class MvxAndroidViewDispatcher : IMvxMainThreadDispatcher, IMvxViewDispatcher
    {
        public IMvxAndroidViewPresenter Presenter { get; set; }

        public bool RequestMainThreadAction(Action action)
        {
            // Any thread with a Looper runs the action inline, not only the main thread. Posting
            // happens only from threads without a Looper, and the method reports true either way.
            if (Looper.MyLooper() != null) action();
            else new Handler(Looper.MainLooper).Post(action);
            return true;
        }

        public bool ShowViewModel(MvxViewModelRequest request) => RequestMainThreadAction(() => Presenter.Show(request));

        public bool ChangePresentation(MvxPresentationHint hint) => RequestMainThreadAction(() => Presenter.ChangePresentation(hint));
    }

    /// <summary>Shows a request by starting its activity from the current top activity; closes a view model by finishing its activity.</summary>
    public class MvxAndroidViewPresenter : IMvxAndroidViewPresenter
    {
        public virtual void Show(MvxViewModelRequest request) => Show(CreateIntentForRequest(request));

        protected virtual Intent CreateIntentForRequest(MvxViewModelRequest request) => Mvx.Resolve<IMvxAndroidViewModelRequestTranslator>().GetIntentFor(request);

        protected virtual void Show(Intent intent)
        {
            var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            if (activity != null) activity.StartActivity(intent);
            else Application.Context.StartActivity(intent);
        }

        public virtual void ChangePresentation(MvxPresentationHint hint)
        {
            if (hint is MvxClosePresentationHint close) Close(close.ViewModelToClose);
        }

        /// <summary>
        /// This finishes the most recently created live activity that shows the given view model,
        /// whether or not it is on top. MvvmCross 3's presenter instead looks only at the current
        /// top activity and finishes it when its view model matches.
        /// </summary>
        public virtual void Close(IMvxViewModel viewModel) => MvxActivity.Live.LastOrDefault(a => a.ViewModel == viewModel && !a.IsFinishing)?.Finish();
    }

    /// <summary>View lookup (view model -> activity: the activity's ViewModel property type, else by name, FooViewModel ->
    /// FooView or FooActivity) and the request carried in an intent's extras.</summary>
    public class MvxAndroidViewsContainer : IMvxAndroidViewModelRequestTranslator
    {
        const string RequestExtra = "MvxLaunchData";
        readonly Dictionary<Type, Type> _views = new Dictionary<Type, Type>();

        public MvxAndroidViewsContainer(IEnumerable<Assembly> viewAssemblies, IEnumerable<Assembly> viewModelAssemblies)
        {
            var viewModels = viewModelAssemblies.Distinct().SelectMany(a => a.GetTypes()).Where(t => !t.IsAbstract && typeof(IMvxViewModel).IsAssignableFrom(t)).ToList();
            var pairs = viewAssemblies.Distinct().SelectMany(a => a.GetTypes()).Where(t => !t.IsAbstract && !t.ContainsGenericParameters && typeof(Activity).IsAssignableFrom(t))
                .Select(view => (View: view, Typed: TypedViewModel(view), Named: viewModels.FirstOrDefault(vm => vm.Name == Regex.Replace(view.Name, "(View|Activity)$", "") + "ViewModel")));
            foreach (var pair in pairs.OrderBy(p => p.Typed == null).Where(p => (p.Typed ?? p.Named) != null)) _views.TryAdd(pair.Typed ?? pair.Named, pair.View);
        }

        static Type TypedViewModel(Type viewType)
        {
            var type = MvxBindingHelpers.FindProperty(viewType, "ViewModel")?.PropertyType;
            return type != null && !type.IsAbstract && typeof(IMvxViewModel).IsAssignableFrom(type) ? type : null;
        }

        /// <summary>The view model an activity shows, or null.</summary>
        public static Type ViewModelTypeFor(Type viewType)
            => TypedViewModel(viewType) ?? (Mvx.TryResolve(out MvxAndroidViewsContainer container) ? container._views.FirstOrDefault(p => p.Value == viewType).Key : null);

        public Type GetViewType(Type viewModelType)
            => _views.TryGetValue(viewModelType, out var view) ? view : throw new KeyNotFoundException("No view found for " + viewModelType.FullName);

        public Intent GetIntentFor(MvxViewModelRequest request)
        {
            var extra = new Bundle();
            extra.PutString("type", request.ViewModelType.AssemblyQualifiedName);
            extra.PutBundle("parameters", ToBundle(request.ParameterValues));
            extra.PutBundle("presentation", ToBundle(request.PresentationValues));
            return new Intent(Application.Context, GetViewType(request.ViewModelType)).PutExtra(RequestExtra, extra).AddFlags(ActivityFlags.NewTask);
        }

        public static MvxViewModelRequest RequestFrom(Intent intent)
        {
            var extra = intent?.GetBundleExtra(RequestExtra);
            return extra == null ? null : new MvxViewModelRequest(Type.GetType(extra.GetString("type"), true), FromBundle(extra.GetBundle("parameters")), FromBundle(extra.GetBundle("presentation")));
        }

        internal static Bundle ToBundle(IDictionary<string, string> values)
        {
            var bundle = new Bundle();
            foreach (var value in values) bundle.PutString(value.Key, value.Value);
            return bundle;
        }

        internal static Dictionary<string, string> FromBundle(Bundle bundle) => bundle?.KeySet().ToDictionary(k => k, bundle.GetString) ?? new Dictionary<string, string>();
    }

    /// <summary>On create loads its view model (the intent's request, else the default request for its view-model type),
    /// sets ViewModel (the binding DataContext) and calls OnViewModelSet; SetContentView(int) inflates with bindings;
    /// lifetime steps go to the registered IMvxAndroidActivityLifetimeListener.</summary>
    public abstract class MvxActivity : Activity, IMvxAndroidBindingContextOwner
    {
        const string SavedStateKey = "MvxSavedState";
        internal static readonly List<MvxActivity> Live = new List<MvxActivity>();
        IMvxViewModel _viewModel;

        protected MvxActivity() { BindingContext = new MvxBindingContext(); }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get { return BindingContext.DataContext; }
            set { BindingContext.DataContext = value; }
        }

        public IMvxViewModel ViewModel
        {
            get { return _viewModel; }
            set
            {
                _viewModel = value;
                DataContext = value;
                OnViewModelSet();
            }
        }

        protected virtual void OnViewModelSet() { }

        public override void SetContentView(int layoutResID) => this.BindingInflate(LayoutInflater, inflater => { base.SetContentView(layoutResID); return 0; });

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Live.Add(this);
            var viewModelType = MvxAndroidViewsContainer.ViewModelTypeFor(GetType());
            var request = MvxAndroidViewsContainer.RequestFrom(Intent) ?? (viewModelType == null ? null : new MvxViewModelRequest(viewModelType));
            var saved = bundle?.GetBundle(SavedStateKey);
            if (request != null) ViewModel = Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(request, saved == null ? null : new MvxBundle(MvxAndroidViewsContainer.FromBundle(saved)));
            Lifetime(l => l.OnCreate(this));
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            if (ViewModel == null) return;
            var state = new MvxBundle();
            ViewModel.SaveState(state);
            outState.PutBundle(SavedStateKey, MvxAndroidViewsContainer.ToBundle(state.Data));
        }

        protected override void OnStart() { base.OnStart(); Lifetime(l => l.OnStart(this)); }
        protected override void OnRestart() { base.OnRestart(); Lifetime(l => l.OnRestart(this)); }
        protected override void OnResume() { base.OnResume(); Lifetime(l => l.OnResume(this)); }
        protected override void OnPause() { base.OnPause(); Lifetime(l => l.OnPause(this)); }
        protected override void OnStop() { base.OnStop(); Lifetime(l => l.OnStop(this)); }
        protected override void OnNewIntent(Intent intent) { base.OnNewIntent(intent); Lifetime(l => l.OnViewNewIntent(this)); }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Live.Remove(this);
            Lifetime(l => l.OnDestroy(this));
            BindingContext.ClearAllBindings();
        }

        void Lifetime(Action<IMvxAndroidActivityLifetimeListener> call)
        {
            if (Mvx.TryResolve(out IMvxAndroidActivityLifetimeListener listener)) call(listener);
        }
    }

    public abstract class MvxActivity<TViewModel> : MvxActivity where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get { return (TViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }
    }

    /// <summary>The launcher: runs the app's Setup (once per process) before anything else, shows its layout, and
    /// when resumed the first time starts the app through IMvxAppStart.</summary>
    public abstract class MvxSplashScreenActivity : MvxActivity
    {
        readonly int _resourceId;
        bool _started;

        protected MvxSplashScreenActivity(int resourceId = 0) { _resourceId = resourceId; }

        protected override void OnCreate(Bundle bundle)
        {
            // This stub runs the whole setup synchronously on the UI thread, before the base
            // OnCreate. MvvmCross 3's splash screen instead runs the secondary initialization on a
            // background thread and starts the app once that finishes.
            Cirrious.MvvmCross.Droid.Platform.MvxAndroidSetup.EnsureInitialized(GetType().Assembly, ApplicationContext);
            base.OnCreate(bundle);
            if (_resourceId != 0) SetContentView(_resourceId);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_started) return;
            _started = true;
            Mvx.Resolve<IMvxAppStart>().Start();
        }
    }
}

namespace Cirrious.MvvmCross.Droid.FullFragging
{
    // The library's Android resource class; the app's Resource.UpdateIdValues() copies its ids into it.
    public partial class Resource
    {
        public partial class String
        {
            public static int ApplicationName;
            public static int Hello;
        }
    }
}

namespace Cirrious.MvvmCross.Droid.FullFragging.Fragments
{
    public interface IMvxFragmentView : IMvxBindingContextOwner
    {
        IMvxViewModel ViewModel { get; set; }
    }

    /// <summary>ViewModel is the binding DataContext; each OnCreateView starts with no bindings (BindingInflate makes new ones).</summary>
    public abstract class MvxFragment : Fragment, IMvxFragmentView, IMvxAndroidBindingContextOwner
    {
        protected MvxFragment() { BindingContext = new MvxBindingContext(); }

        public IMvxBindingContext BindingContext { get; set; }

        public IMvxViewModel ViewModel
        {
            get { return BindingContext.DataContext as IMvxViewModel; }
            set { BindingContext.DataContext = value; }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            BindingContext.ClearAllBindings();
            return null;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            BindingContext.ClearAllBindings();
        }
    }

    public abstract class MvxFragment<TViewModel> : MvxFragment where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get { return (TViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }
    }

    public static class MvxFragmentExtensions
    {
        public static Fragment ToFragment(this IMvxFragmentView fragmentView) => (Fragment)fragmentView;
    }
}
