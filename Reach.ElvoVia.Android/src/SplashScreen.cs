/*
 * Launcher splash activity that shows the SplashScreen layout; NoHistory keeps it off the back
 * stack.
 */
using Android.App;
using Android.OS;

namespace Reach.ElvoVia.Android
{
    [Activity(Label = "BelreVan", MainLauncher = true, Icon = "@drawable/icon", NoHistory = true)]
    public class SplashScreen : Cirrious.MvvmCross.Droid.Views.MvxSplashScreenActivity
    {
        public SplashScreen()
            :base(Resource.Layout.SplashScreen)
        { 
        }

        /// <summary>
        /// Adds nothing beyond the base behaviour.
        /// </summary>
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
        }
    }
}
