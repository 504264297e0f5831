/*
 * Minimal application that registers only AppStart as the start object. None of the services,
 * repositories or plugins that BaseTacticalApp sets up are registered.
 */
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Reach.ElvoVia.Credentials;
using Reach.ElvoVia.Data.Repos;
using Reach.ElvoVia.Services;
using Reach.ElvoVia.Support;
using Reach.ElvoVia.Sync;
using Reach.ElvoVia.ViewModels;

using Cirrious.MvvmCross.Localization;
using Cirrious.MvvmCross.Plugins.Messenger;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia
{
    public class DummyApp : MvxApplication
    {
        public DummyApp()
        {
            InitialiseServices();
            InitialiseStartNavigation();
        }

        protected void InitialiseStartNavigation()
        {
            Mvx.RegisterSingleton<IMvxAppStart>(new AppStart());
        }

        /// <summary>
        /// Empty, so the constructor registers nothing before the start object.
        /// </summary>
        protected void InitialiseServices()
        {
        }

        void InitialisePlugins()
        {
        }
    }
}
