/*
 * Sets up the shared application container for the app's subclasses. Its constructor loads
 * plugins, then registers the text provider, services, data repositories and error system in a
 * fixed order. Types registered lazily are built once on first resolve and then shared, while
 * those registered with RegisterType get a new instance on each resolve. Start navigation is left
 * to subclasses, which must call InitialiseStartNavigation themselves because the base constructor
 * does not.
 */
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.Localization;
using Reach.ElvoVia.Services;
using Reach.ElvoVia.Credentials;
using Reach.ElvoVia.ViewModels;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Repos;
using Reach.ElvoVia.Data.Repos;
using Reach.ElvoVia.Support;
using Reach.ElvoVia.Sync;

namespace Reach.ElvoVia
{
    public abstract class BaseTacticalApp : MvxApplication
    {
        protected BaseTacticalApp()
        {
            InitialisePlugins();
            InitialiseText();
            InitialiseServices();
            InitialiseDataRepositories();
            InitialiseErrorSystem();
            InitialiseViewModels();
        }

        /// <summary>
        /// Subclasses register their IMvxAppStart here. BelreVanApp calls it from its own
        /// constructor, after this base constructor has finished.
        /// </summary>
        protected abstract void InitialiseStartNavigation();

        void InitialiseViewModels()
        {
        }

        private void InitialisePlugins()
        {
            // Runs first in the constructor, ahead of every registration below.
            PluginLoader.Instance.EnsureLoaded();
        }

        private void InitialiseErrorSystem()
        {
            // One instance is registered under both interfaces so errors passed to
            // IErrorReporter.ReportError raise the ErrorReported event that IErrorSource
            // subscribers listen to. Two separate instances would never reach each other.
            var errorApplicationObject = new ErrorApplicationObject();
            Mvx.RegisterSingleton<IErrorSource>(errorApplicationObject);
            Mvx.RegisterSingleton<IErrorReporter>(errorApplicationObject);
        }

        void InitialiseServices()
        {
            Mvx.LazyConstructAndRegisterSingleton<IEventLog, SerilogEventLog>();
            Mvx.LazyConstructAndRegisterSingleton<ILogger, EventLogLogger>();
            Mvx.LazyConstructAndRegisterSingleton<IApplicationStartupService, ApplicationStartupService>();
            Mvx.LazyConstructAndRegisterSingleton<IApplicationResetService, ApplicationResetService>();
            Mvx.RegisterType<ILoginService, LoginService>();
            // Registers the concrete type against itself so that view models taking a
            // ViewModelContext in their constructor can have a fresh one resolved.
            Mvx.RegisterType(typeof(ViewModelContext), typeof(ViewModelContext));
            Mvx.RegisterType<IVersionInfoService, VersionInfoService>();
            Mvx.RegisterType<IApplicationUpdateChecker, ApplicationUpdateChecker>();
            Mvx.RegisterType<ICompatibilityChecker, CompatibilityChecker>();
            Mvx.LazyConstructAndRegisterSingleton<IReachCredentialStore, ReachCredentialStore>();
            Mvx.LazyConstructAndRegisterSingleton<ITextProvider, TextProvider>();
            Mvx.RegisterType<IRestApi, RestApi>();
            Mvx.RegisterType<ISyncManager, SyncManager>();
            Mvx.RegisterType<ISecureHasher, SecureHasher>();
            Mvx.RegisterType<ISupportTasks, SupportTasks>();
        }

        void InitialiseDataRepositories()
        {
			// None of these repositories is created here; each is constructed on its first resolve
			// and reused afterwards.
			Mvx.LazyConstructAndRegisterSingleton<IApplicationSettingsData, ApplicationSettingsData>();
            Mvx.LazyConstructAndRegisterSingleton<IUserData, UserData>();
            Mvx.LazyConstructAndRegisterSingleton<INotificationData, NotificationData>();
            Mvx.LazyConstructAndRegisterSingleton<IUserSettingsData, UserSettingsData>();
            Mvx.LazyConstructAndRegisterSingleton<IServerData, ServerData>();
            Mvx.LazyConstructAndRegisterSingleton<ICampaignData, CampaignData>();
            Mvx.LazyConstructAndRegisterSingleton<IOutletData, OutletData>();
            Mvx.LazyConstructAndRegisterSingleton<ICampaignUserActionsData, CampaignUserActionsData>();
            Mvx.LazyConstructAndRegisterSingleton<ICampaignVisitsViewModelData, CampaignVisitsViewModelData>();
            Mvx.LazyConstructAndRegisterSingleton<IVisitsViewModelData, VisitsViewModelData>();
            Mvx.LazyConstructAndRegisterSingleton<IPeriodVisitsViewModelData, PeriodVisitsViewModelData>();            
            Mvx.LazyConstructAndRegisterSingleton<ISurveyData, SurveyData>();
            Mvx.LazyConstructAndRegisterSingleton<ICallfileData, CallfileData>();
        }

        void InitialiseText()
        {
            // Unlike the lazy registrations, the text provider is built immediately, during
            // construction.
            Mvx.RegisterSingleton<IMvxTextProvider>(new TextProviderBuilder().TextProvider);
        }
    }
}
