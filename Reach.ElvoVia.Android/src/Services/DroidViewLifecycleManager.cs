/*
 * Keeps an ordered list of live activities from the lifecycle callbacks. An activity moves to the
 * end whenever it is created, started or resumed and is dropped when destroyed, so the last entry
 * is the current one. A lock guards the list. LifetimeChanged is raised outside the lock, after
 * the list is updated, so handlers see the new state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;

namespace Reach.ElvoVia.Android.Services
{
    /// <summary>
    /// Follows every activity through the application's lifecycle callbacks: the live activities,
    /// the current one (the last created, started or resumed that is not destroyed) and a
    /// LifetimeChanged event for each step.
    /// </summary>
    public class DroidViewLifecycleManager : Java.Lang.Object, IDroidViewLifecycleManager
    {
        private readonly object _SyncRoot = new object();
        private readonly List<Activity> _Activities = new List<Activity>();

        public event EventHandler<ViewLifetimeEventArgs> LifetimeChanged;

        public Activity GetCurrentActivity()
        {
            lock (_SyncRoot)
            {
                // Null when no activity is alive, for example before the first OnActivityCreated
                // or after the last activity is destroyed.
                return _Activities.LastOrDefault();
            }
        }

        public int ActivityCount
        {
            get { lock (_SyncRoot) { return _Activities.Count; } }
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            // Example: with A then B in the list, resuming A gives B then A, so A becomes current.
            MakeCurrent(activity);
            RaiseLifetimeChanged(activity, LifecycleEventType.Created);
        }

        public void OnActivityStarted(Activity activity)
        {
            MakeCurrent(activity);
            RaiseLifetimeChanged(activity, LifecycleEventType.Started);
        }

        public void OnActivityResumed(Activity activity)
        {
            MakeCurrent(activity);
            RaiseLifetimeChanged(activity, LifecycleEventType.Resumed);
        }

        /// <summary>
        /// Pause and stop leave the list unchanged, so a paused activity stays current until
        /// another one is created, started or resumed.
        /// </summary>
        public void OnActivityPaused(Activity activity)
        {
            RaiseLifetimeChanged(activity, LifecycleEventType.Paused);
        }

        public void OnActivityStopped(Activity activity)
        {
            RaiseLifetimeChanged(activity, LifecycleEventType.Stopped);
        }

        public void OnActivityDestroyed(Activity activity)
        {
            lock (_SyncRoot)
            {
                // Removed before the event is raised, so a Destroyed handler that calls
                // GetCurrentActivity no longer gets this activity.
                _Activities.Remove(activity);
            }
            RaiseLifetimeChanged(activity, LifecycleEventType.Destroyed);
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        private void MakeCurrent(Activity activity)
        {
            lock (_SyncRoot)
            {
                // Removing first keeps each activity in the list only once; Remove does nothing if
                // the activity is not there yet.
                _Activities.Remove(activity);
                _Activities.Add(activity);
            }
        }

        private void RaiseLifetimeChanged(Activity activity, LifecycleEventType lifecycleEvent)
        {
            // Copied to a local, so a handler that unsubscribes between the null check and the
            // call cannot leave a null delegate to invoke.
            var handler = LifetimeChanged;
            if (handler != null)
                handler(this, new ViewLifetimeEventArgs(activity, lifecycleEvent));
        }
    }
}
