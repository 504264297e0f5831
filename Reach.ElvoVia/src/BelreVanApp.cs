/*
 * Concrete application that keeps every registration from BaseTacticalApp and adds AppStart as the
 * start object.
 */
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.Messenger;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Services;
using Reach.ElvoVia.Credentials;
using Reach.ElvoVia.ViewModels;
using Reach.ElvoVia.Data.Repos;
using Cirrious.MvvmCross.Localization;
using Reach.ElvoVia.Support;
using Reach.ElvoVia.Sync;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia
{
    public class BelreVanApp : BaseTacticalApp
    {
        public BelreVanApp()
        {            
            // The base constructor has already registered all services by this point, so AppStart
            // can resolve them later when Start runs.
            InitialiseStartNavigation();
        }               

        protected sealed override void InitialiseStartNavigation()
        {
            Mvx.RegisterSingleton<IMvxAppStart>(new AppStart());
        }
    }
}
