/*
 * Locks and unlocks the screen orientation of the MvvmCross current top activity. LockOrientation
 * reads the orientation from the application configuration and the display rotation. From these it
 * picks a fixed normal or reverse orientation, so the screen stays as the user currently sees it.
 * UnlockOrientation returns the choice to the system. GetOrientationLock joins the two as a
 * disposable lock, and the top activity is looked up again on every call.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Views;
using Cirrious.CrossCore.Droid.Platform;
using Reach.ElvoVia.Contracts;

namespace Reach.ElvoVia.Android.Services
{
    /// <summary>
    /// Utility methods for controlling data from the screen device
    /// </summary>
    public class DroidScreen : IScreen
    {
        private IMvxAndroidCurrentTopActivity _CurrentTopActivity;

        /// <summary>
        /// Initializes a new instance of the <see cref="DroidScreen"/> class.
        /// </summary>
        /// <param name="currentTopActivity">The current top activity.</param>
        public DroidScreen(IMvxAndroidCurrentTopActivity currentTopActivity)
        {
            _CurrentTopActivity = currentTopActivity;
        }

        public IScreenOrientationLock GetOrientationLock()
        {
            // DroidScreenLock calls LockOrientation in its constructor and UnlockOrientation in
            // Dispose, so the lock applies on creation and lifts on dispose.
            return new DroidScreenLock(_CurrentTopActivity.Activity, LockOrientation, UnlockOrientation);
        }

        /// <summary>
        /// Locks the screen to its current orientation
        /// </summary>
        public void LockOrientation()
        {
            var activity = _CurrentTopActivity.Activity;
            // If the configuration is neither portrait nor landscape, no orientation is requested
            // and the screen stays unlocked.
            if (Application.Context.Resources.Configuration.Orientation == Orientation.Portrait)
            {
                // Portrait with rotation 0 or 270 maps to Portrait; any other rotation, such as 90
                // or 180, maps to ReversePortrait.
                if (activity.WindowManager.DefaultDisplay.Rotation == SurfaceOrientation.Rotation0 || activity.WindowManager.DefaultDisplay.Rotation == SurfaceOrientation.Rotation270)
                {
                    activity.RequestedOrientation = ScreenOrientation.Portrait;
                }
                else
                {
                    activity.RequestedOrientation = ScreenOrientation.ReversePortrait;
                }
            }
            else if (Application.Context.Resources.Configuration.Orientation == Orientation.Landscape)
            {
                // Landscape with rotation 0 or 90 maps to Landscape; rotation 180 or 270 maps to
                // ReverseLandscape.
                if (activity.WindowManager.DefaultDisplay.Rotation == SurfaceOrientation.Rotation90 || activity.WindowManager.DefaultDisplay.Rotation == SurfaceOrientation.Rotation0)
                {
                    activity.RequestedOrientation = ScreenOrientation.Landscape;
                }
                else
                {
                    activity.RequestedOrientation = ScreenOrientation.ReverseLandscape;
                }

            }
        }

        /// <summary>
        /// Unlocks the screen orientation
        /// </summary>
        public void UnlockOrientation ()
        {
 	         // Applies to whichever activity is on top at unlock time, which may differ from the
 	         // one that was locked.
 	         _CurrentTopActivity.Activity.RequestedOrientation = ScreenOrientation.Unspecified;
        }
    }
}
