/*
 * Turns activity lifecycle callbacks into application-level MvvmCross lifetime events, relying on
 * an injected lifecycle manager for the number of live activities and for the current activity. A
 * creation when the count is one raises ActivatedFromDisk, and a destruction when the count is
 * zero raises Closing. Every other callback does nothing.
 */
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.Platform;
using System;
using Android.App;
using Reach.ElvoVia.Android.Services;

namespace Reach.ElvoVia.Android
{
    public class DroidLifetimeMonitor
        : MvxAndroidLifetimeMonitor,
          IMvxAndroidCurrentTopActivity
    {
        public event System.EventHandler<MvxLifetimeEventArgs> MvxLifetimeChanged;

        protected void FireMvxLifetimeChange(MvxLifetimeEvent which)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot leave a null delegate to invoke.
            var evt = MvxLifetimeChanged;
            if (evt != null)
                evt(this, new MvxLifetimeEventArgs(which));
        }

        private IDroidViewLifecycleManager _lifecycleManager;

        public DroidLifetimeMonitor(IDroidViewLifecycleManager lifecycleManager)
        {
            _lifecycleManager = lifecycleManager;
        }

        public override void OnCreate(Activity activity)
        {
            // Reads the count the manager reports at the moment of the call, so the event depends
            // on the manager having already counted this activity.
            if (_lifecycleManager.ActivityCount == 1)
                FireMvxLifetimeChange(MvxLifetimeEvent.ActivatedFromDisk);
        }

        public override void OnDestroy(Activity activity)
        {
            if (_lifecycleManager.ActivityCount == 0)
                FireMvxLifetimeChange(MvxLifetimeEvent.Closing);
        }
        public override void OnPause(Activity activity) { }
        public override void OnRestart(Activity activity) { }
        public override void OnResume(Activity activity) { }
        public override void OnStart(Activity activity) { }
        public override void OnStop(Activity activity) { }
        public override void OnViewNewIntent(Activity activity) { }

        /// <summary>
        /// Returns the manager's current activity; this class does not track one itself.
        /// </summary>
        public Activity Activity
        {
            get
            {
                return _lifecycleManager.GetCurrentActivity();
            }
        }

        public IDroidViewLifecycleManager LifecycleManager
        {
            get
            {
                return _lifecycleManager;
            }
        }
    }
}
