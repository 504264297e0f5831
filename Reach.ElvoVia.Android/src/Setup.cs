/*
 * Configures MvvmCross for the Android app. It supplies the app object and a view presenter,
 * registers platform services in the IoC container during first-chance initialisation, and hooks a
 * lifetime monitor into the activity lifecycle callbacks. It also adds this assembly to where
 * views are looked up and adds a Text binding for TextSwitcher. The presenter and lifecycle
 * manager are registered as singletons so other code resolves the same instances.
 */
using Android.Content;
using Cirrious.MvvmCross.Droid.Platform;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;
using RestSharp.Portable;
using Android.OS;
using Reach.ElvoVia.Android.Bindings;
using Reach.ElvoVia.Android.Services;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Repos;
using Reach.ElvoVia.Android.Repos.SQLite;
using Cirrious.MvvmCross.Binding.Bindings.Target.Construction;
using Serilog;
using Serilog.Sinks.RollingFileAlternate;
using Reach.ElvoVia.Services;
using Android.App;
using System.Reflection;
using System.Collections.Generic;
using Android.Widget;

namespace Reach.ElvoVia.Android
{
    public class Setup : MvxAndroidSetup
    {
        public Setup(Context applicationContext) : base(applicationContext)
        {
            
        }

        protected override IMvxApplication CreateApp()
        {
            return new BelreVanApp();
        }

        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
            var presenter = Mvx.IocConstruct<DroidViewPresenter>();
            // Registered as a singleton so code elsewhere, such as SettingsView, resolves this
            // exact presenter and can cast it to DroidViewPresenter.
            Mvx.RegisterSingleton<IMvxAndroidViewPresenter>(presenter);
            return presenter;
        }

        protected override void InitializeFirstChance()
        {
            try
            {
                // LazyConstructAndRegisterSingleton defers construction until the first resolve
                // and reuses that instance afterwards.
                Mvx.LazyConstructAndRegisterSingleton<IHttpClientFactory, RestSharpHttpClientFactory>();

                // One StoragePathProvider, built from the external storage root, is registered as
                // a singleton. The logger and database factories below capture it, so log files
                // and the database file both take their paths from it.
                var sdCardPath = Environment.ExternalStorageDirectory.ToString();
                var storagePathProvider = new StoragePathProvider(sdCardPath);
                Mvx.RegisterSingleton<IStoragePathProvider>(storagePathProvider);

                // Serilog writes rolling log files under LogsPath. The logger is built only when
                // first resolved.
                Mvx.LazyConstructAndRegisterSingleton<Serilog.ILogger>(() => new LoggerConfiguration()
                    .WriteTo.RollingFileAlternate(storagePathProvider.LogsPath)
                    .CreateLogger());

                Mvx.LazyConstructAndRegisterSingleton<IFileSystem, DroidFileSystem>();
                Mvx.LazyConstructAndRegisterSingleton<IDatabaseUpgrader, DatabaseUpgrader>();
                Mvx.LazyConstructAndRegisterSingleton<ISqlDatabase>(() => new SQLiteDatabase(storagePathProvider.DbFilePath));

                var app = MainApp.Current;

                // The running application object is both registered and handed to the push
                // manager, so they share one instance.
                Mvx.RegisterSingleton<IApplication>(app);
                Mvx.RegisterSingleton<IPushMessagingManager>(new GcmPushMessagingManager(app));

                // RegisterType creates a new instance per resolve. Each INavigator therefore wraps
                // whichever activity is current when it is resolved, not the one current at setup.
                Mvx.RegisterType<IModalProvider, DroidModalProvider>();
                Mvx.RegisterType<INavigator>(() => new DroidNavigator(app.CurrentActivity));
                Mvx.LazyConstructAndRegisterSingleton<IScreen, DroidScreen>();

                Mvx.LazyConstructAndRegisterSingleton<IFragmentTypeLookup, FragmentTypeLookup>();

                // Called after every registration above, so they are in place before the base
                // first-chance work runs.
                base.InitializeFirstChance();
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        protected override MvxAndroidLifetimeMonitor CreateLifetimeMonitor()
        {
            // One lifecycle manager instance is hooked into the application's activity lifecycle
            // callbacks and registered under both lifecycle interfaces. The monitor itself is
            // registered as the current-top-activity provider.
            var lifetimeMonitor = new DroidLifetimeMonitor(new DroidViewLifecycleManager());
            MainApp.Current.RegisterActivityLifecycleCallbacks(lifetimeMonitor.LifecycleManager);

            Mvx.RegisterSingleton<IViewLifecycleManager>(lifetimeMonitor.LifecycleManager);
            Mvx.RegisterSingleton<IDroidViewLifecycleManager>(lifetimeMonitor.LifecycleManager);
            Mvx.RegisterSingleton<Cirrious.CrossCore.Droid.Platform.IMvxAndroidCurrentTopActivity>(lifetimeMonitor);
            return lifetimeMonitor;
        }

        protected override void InitializeLifetimeMonitor()
        {
            base.InitializeLifetimeMonitor();
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public override void InitializePrimary()
        {
            base.InitializePrimary();
        }

        public override void InitializeSecondary()
        {
            base.InitializeSecondary();
        }

        protected override IList<Assembly> AndroidViewAssemblies
        {
            get
            {
                // Appends this assembly to the base list so MvvmCross also searches it for views.
                var views = base.AndroidViewAssemblies;
                views.Add(GetType().Assembly);
                return views;
            }
        }

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            // Registered before the base defaults are filled. It lets bindings target the Text of
            // a TextSwitcher.
            registry.RegisterCustomBindingFactory<TextSwitcher>("Text", textSwitcher => new TextSwitcherTextTargetBinding(textSwitcher));

            base.FillTargetFactories(registry);
        }
    }
}
