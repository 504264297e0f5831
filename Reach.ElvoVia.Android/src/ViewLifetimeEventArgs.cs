/*
 * Event data that pairs an Activity with the lifecycle event it went through.
 */
using Android.App;

namespace Reach.ElvoVia.Android
{
    public class ViewLifetimeEventArgs : System.EventArgs
    {
        public ViewLifetimeEventArgs(Activity activity, LifecycleEventType lifecycleEvent)
        {
            LifecycleEvent = lifecycleEvent;
            Activity = activity;
        }

        /// <summary>
        /// Set only by the constructor, while Activity stays publicly settable.
        /// </summary>
        public LifecycleEventType LifecycleEvent { get; private set; }
        public Activity Activity { get; set; }
    }
}
