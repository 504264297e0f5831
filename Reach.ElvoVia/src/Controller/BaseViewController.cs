/*
 * Supplies the shared base for screen controllers: menu visibility flags that default to true,
 * menu actions that forward to the subclass's view, a logout sequence, and accessors for common
 * services. Each subclass supplies its view through the abstract View property and must assign
 * _RestApi, as the controllers here do in their constructors, because the base leaves it null.
 * Most service accessors resolve from the MvvmCross container on every read rather than caching
 * the instance.
 */
using System;
using Cirrious.CrossCore;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Repos;
using Reach.ElvoVia.Services;

namespace Reach.ElvoVia.Controller
{

	public abstract class BaseViewController
	{

		/// <summary>
		/// Stays null until a subclass sets it; Logout and the RestApi accessor both read it.
		/// </summary>
		protected IRestApi _RestApi = null;

		protected abstract IView View { get; }

        protected IScreen Screen { get { return Mvx.Resolve<IScreen>(); } }

        public virtual bool DisplayHomeMenu { get { return true; } }
        public virtual bool DisplaySettingsMenu { get { return true; } }
        public virtual bool DisplayLogoutMenu { get { return true; } }
        public virtual bool DisplayAboutMenu { get { return true; } }

        #region Standard Action Methods
        public void HomeMenuSelected()
        {
            View.LoadHomeScreen();
        }

        public void SettingsMenuSelected()
        {
            View.LoadSettingsScreen();
        }

        public void Logout()
        {
            // The order matters here. The email is logged while the user is still current, and the
            // logged-out flag and cleared settings are set before UserData.Update persists the
            // user. The login screen loads only after the stored credentials are cleared.
            EventLog.Log(EventSeverity.InformationOnly, string.Format("User '{0}' logging out", Application.CurrentUser.Email));
            Application.CurrentUser.IsLoggedIn = false;
            Application.CurrentUserSettings = null;
            _RestApi.CredentialStore.ClearCredentials();
            UserData.Update(Application.CurrentUser);
            View.LoadLoginScreen();
        }

        public void AboutMenuSelected()
        {
            View.LoadAboutScreen();
        }
        #endregion

        #region Access to Common Resources
        public IEventLog EventLog { get { return Mvx.Resolve<IEventLog>(); } }
        public IRestApi RestApi { get { return _RestApi; } }
        public IStoragePathProvider StorageLocations { get { return Mvx.Resolve<IStoragePathProvider>(); } }
        public IApplication Application { get { return Mvx.Resolve<IApplication>(); } }
        public IUserData UserData { get { return Mvx.Resolve<IUserData>(); } }
        public INotificationData NotificationsData { get { return Mvx.Resolve<INotificationData>(); } }
        public IUserSettingsData UserSettingsData { get { return Mvx.Resolve<IUserSettingsData>(); } }
        public IApplicationSettingsData ApplicationSettingsData { get { return Mvx.Resolve<IApplicationSettingsData>(); } }
        public ICompatibilityChecker CompatibilityChecker { get { return Mvx.Resolve<ICompatibilityChecker>(); } }
        #endregion
    }


}
