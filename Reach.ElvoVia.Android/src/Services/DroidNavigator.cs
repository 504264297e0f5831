/*
 * Opens app screens by starting activities from the context given at construction. Home, login and
 * work allocation are started with ClearTop. If one of them is already in the task, the activities
 * above it are finished and it comes to the front. Settings and about are started with no flags,
 * so each call stacks a new activity. The class is marked obsolete, and new navigation is directed
 * to MvvmCross methods such as ShowViewModel.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using System;

namespace Reach.ElvoVia.Android.Services
{
    [Obsolete("Looking to make this class obsolete, so don't add anything new, and use mvx navigation methods if possible, such as ShowViewModel<TViewModel>().")]
    public class DroidNavigator : Reach.ElvoVia.Contracts.INavigator
    {
        /// <summary>
        /// Every intent is built from and started on this context, so it must be non-null.
        /// </summary>
        private Context _ParentContext;

        /// <summary>
        /// Initializes a new instance of the <see cref="DroidNavigator"/> class.
        /// </summary>
        /// <param name="parentContext">The parent context.</param>
        public DroidNavigator(Context parentContext)
        {
            _ParentContext = parentContext;
            // A null context only breaks into an attached debugger; construction continues, and
            // later navigation calls fail on the null context.
            if (_ParentContext == null)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        #region INavigator Members

        /// <summary>
        /// Loads the home screen.
        /// </summary>
        public void LoadHomeScreen()
        {
            Intent homeScreen = new Intent(_ParentContext, typeof(HomeView));
            // ClearTop finishes the activities above an existing HomeView instead of stacking a
            // second home screen.
            homeScreen.AddFlags(ActivityFlags.ClearTop);
            _ParentContext.StartActivity(homeScreen);
        }

        /// <summary>
        /// Loads the settings screen.
        /// </summary>
        public void LoadSettingsScreen()
        {
            Intent settingsScreen = new Intent(_ParentContext, typeof(SettingsView));
            // No flags, so repeated calls stack several settings screens.
            _ParentContext.StartActivity(settingsScreen);
        }

        /// <summary>
        /// Loads the login screen.
        /// </summary>
        public void LoadLoginScreen()
        {
            Intent loginScreen = new Intent(_ParentContext, typeof(LoginView));
            loginScreen.AddFlags(ActivityFlags.ClearTop);
            _ParentContext.StartActivity(loginScreen);
        }

        public void LoadAboutScreen()
        {
            Intent aboutScreen = new Intent(_ParentContext, typeof(AboutView));
            _ParentContext.StartActivity(aboutScreen);
        }

        public void LoadWorkAllocationScreen()
        {
            Intent workAllocationScreen = new Intent(_ParentContext, typeof(WorkAllocationActivity));
            // Same ClearTop behaviour as home and login.
            workAllocationScreen.AddFlags(ActivityFlags.ClearTop);
            _ParentContext.StartActivity(workAllocationScreen);
        }

        #endregion
    }
}
